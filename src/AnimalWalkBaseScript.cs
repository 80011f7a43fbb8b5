/*
 * Shared base for the movement scripts. It subscribes to the InputVisuals marker event on the
 * InputManager singleton, forwards each marker to the overridable OnTouchTargetPlace, and supplies
 * the Animator that subclasses drive.
 */
using UnityEngine;

public class AnimalWalkBaseScript : MonoBehaviour
{
    protected Animator animatorComponent;

    [SerializeField]
    string animationLayer = "Base Layer";

    protected void ListenToTouchVisualsIfPossible()
    {
        // When the manager has no InputVisuals, no markers ever arrive.
        if (InputManager.Instance.GetComponent<InputVisuals>() != null)
            InputManager.Instance.GetComponent<InputVisuals>().TouchTargetPlaceEvent += OnTouchTargetPlace;
    }

    /// <summary>
    /// Unsubscribes again, so a destroyed animal's script is no longer called on a tap.
    /// </summary>
    protected void OnDestroy()
    {
        if (InputManager.Instance != null && InputManager.Instance.GetComponent<InputVisuals>() != null)
            InputManager.Instance.GetComponent<InputVisuals>().TouchTargetPlaceEvent -= OnTouchTargetPlace;
    }

    protected virtual void OnTouchTargetPlace(TouchTargetVisuals _targetVisuals)
    {
    }

    protected virtual void HandleTouchTargetPlace(TouchTargetVisuals _targetVisuals)
    {
    }

    protected void GetAnimatorComponent()
    {
        animatorComponent = GetComponent<Animator>();

        // A missing Animator is added with a warning rather than failing, so animatorComponent is
        // set after this call.
        if (animatorComponent == null)
        {
            animatorComponent = this.gameObject.AddComponent<Animator>();
            Debug.LogWarning("There was no animator component, but it is needed by this script. Added through code.");
        }
    }

    protected bool IsStatePlaying(string state)
    {
        // Checks layer 0 only, against the full state path, for example "Base Layer.Walk".
        return animatorComponent.GetCurrentAnimatorStateInfo(0).IsName(animationLayer + "." + state);
    }
}
