/*
 * Shows the latest screenshot, resizing its container so the image keeps the sprite's proportions,
 * and reveals every direct child after a short intro.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PreviewPanelScript : PanelScript
{
    public RectTransform previewImageContainer;
    public Image photo;
    public float spriteRatio;

    protected override void InitializeSpecific()
    {

        previewImageContainer = transform.Find("PreviewImageContainer").GetComponent<RectTransform>();
        // The photo is reached through the container's path, so both names must exist under this
        // panel.
        photo = transform.Find("PreviewImageContainer/Photo").GetComponent<Image>();

        photo.sprite = Gallery.lastScreenshot.sprite;

        // Example: a 1920 by 1080 sprite gives about 1.78, so a container 400 units tall becomes
        // about 711 wide; only the width changes.
        spriteRatio = (photo.sprite.rect.width) / (photo.sprite.rect.height);

        //update width of the image container to match the sprite's aspect ratio
        previewImageContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (spriteRatio) * (previewImageContainer.rect.height));

        InterfaceScript.instance.PlayXTweens(gameObject);
    }

    protected override IEnumerator Sequence()
    {
        Debug.Log("[" + GetType().Name + "] Sequence().");
        sequenceInProgress = true;
        yield return new WaitForSeconds(0.1f);
        SkipSequence();
    }

    public override void SkipSequence()
    {
        Debug.Log("[" + GetType().Name + "] SkipSequence().");
        foreach (Transform tm in transform)
        {
            tm.gameObject.SetActive(true);
        }
        sequenceInProgress = false;
        sequenceRanOnce = true;
    }
}
