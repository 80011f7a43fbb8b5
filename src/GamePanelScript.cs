using UnityEngine;

/// <summary>
/// Panel of the Game scene. Its child "SearchingTarget" is the hint shown while the camera looks
/// for the target picture.
/// </summary>
public class GamePanelScript : PanelScript
{
    [SerializeField]
    private bool SearchingTarget = true;

    /// <summary>
    /// While true the panel shows its "SearchingTarget" child. Works while the panel is inactive
    /// too.
    /// </summary>
    public bool searchingTarget
    {
        get { return SearchingTarget; }
        set
        {
            SearchingTarget = value;
            transform.Find("SearchingTarget").gameObject.SetActive(value);
        }
    }
}
