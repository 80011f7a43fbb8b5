using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Full-screen fade on the Canvas child "Fade" (an Image). Inactive while no fade runs.
/// </summary>
public class FadeScript : MonoBehaviour
{
    public float duration = 0.5f;

    /// <summary>
    /// "FadeFromWhite" shows the image white and fades it out, then switches it off again.
    /// </summary>
    public void Fade(string aFadeName)
    {
        Debug.Log("[FadeScript] Fade(). Fade was " + aFadeName);

        Image image = GetComponent<Image>();

        switch (aFadeName)
        {
            case "FadeFromWhite":
                gameObject.SetActive(true);
                image.color = Color.white;
                image.DOFade(0f, duration).OnComplete(() => gameObject.SetActive(false));
                break;
        }
    }
}
