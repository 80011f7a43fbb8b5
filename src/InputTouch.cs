using UnityEngine;

/// <summary>
/// Start on the press frame, Down while held, Up on the release frame.
/// </summary>
public enum TouchState { Start, Down, Up }

/// <summary>
/// One pointer event from InputManager: screen position and state.
/// </summary>
public class InputTouch
{
    public Vector2 Position { get; private set; }
    public TouchState State { get; private set; }

    public InputTouch(Vector2 aPosition, TouchState aState)
    {
        Position = aPosition;
        State = aState;
    }
}
