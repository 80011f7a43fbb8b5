using UnityEngine;

[System.Serializable]
public class GameState 
{
    /// <summary>
    /// Starts in Initializing and is read-only in the inspector.
    /// </summary>
    [ReadOnly]
    public States currentState = States.Initializing;
    public bool paused;             // pause menu (complete)
    public bool incognito;          // privacy mode on/off
    public bool adBlockerActive;    // adBlock active/inactive
    public bool pauseAllowed = true;// pausing during gameplay

    /// <summary>
    /// focus and pageVisibility default to true, so the page counts as visible until set otherwise.
    /// </summary>
    public bool focus = true;       // Is the webpage open/selected/in focus > No means background/minimized
    public bool pageVisibility = true;  // Do we see the webpage

    /// <summary>
    /// Game States
    /// 
    /// Initializing   :    Gamestate when starting splash screen
    /// Loading        :    Nothing visible, nothing happening > preparing stuff that won't be visible
    /// Sitelocked     :    User has not signed in
    /// Gaming         :    Application becomes visible and can be played
    /// </summary>
    public enum States { Initializing, Loading, Sitelocked, Gaming }
}
