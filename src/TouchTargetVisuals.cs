using UnityEngine;
using DG.Tweening;

/// <summary>
/// The tap marker ("Touch Target Pivot") with its inner icon "Touch Target Icon". InputVisuals
/// places it; the movement scripts remove it when the animal gets there.
/// </summary>
public class TouchTargetVisuals : MonoBehaviour
{
    public float fadeDuration = 0.25f;

    float highestY;
    bool isRemoving = false;

    /// <summary>
    /// The inner icon's highest local height (where it drops in from); an animated removal sends it
    /// back up there.
    /// </summary>
    public void SetHighestY(float aY)
    {
        highestY = aY;
    }

    /// <summary>
    /// Fades the marker out, then destroys it. anAnimate (the animal got there) also lifts the
    /// inner icon back to its highest height; false (the marker was replaced) only fades. Calls
    /// after the first do nothing.
    /// </summary>
    public void Remove(bool anAnimate = true)
    {
        if (isRemoving)
            return;

        isRemoving = true;

        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.DOFade(0f, fadeDuration);
        }

        if (anAnimate)
        {
            transform.Find("Touch Target Icon").DOLocalMoveZ(highestY, fadeDuration);
        }

        Destroy(gameObject, fadeDuration);
    }

    public void RemoveImmediate()
    {
        isRemoving = true;
        Destroy(gameObject);
    }
}
