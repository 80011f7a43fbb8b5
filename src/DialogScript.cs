using UnityEngine;
using TMPro;

/// <summary>
/// Message box on the Canvas child "Dialog"; its child "Text" shows the message. Inactive while
/// no message is shown.
/// </summary>
public class DialogScript : MonoBehaviour
{
    /// <summary>
    /// Seconds a message stays up before the dialog hides itself.
    /// </summary>
    public float duration = 3f;

    /// <summary>
    /// Shows the text of the key aDialogName + "DialogText", e.g. "CustomDialogText" for "Custom".
    /// </summary>
    public void Show(string aDialogName)
    {
        Debug.Log("[DialogScript] Show(). Dialog was " + aDialogName);

        transform.Find("Text").GetComponent<TextMeshProUGUI>().text = XLocalization.Get(aDialogName + "DialogText");
        gameObject.SetActive(true);

        // A newer message gets the full time again.
        CancelInvoke("Hide");
        Invoke("Hide", duration);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
