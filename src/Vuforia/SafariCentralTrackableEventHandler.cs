/*
 * Attaches the current animal to this tracked target while it is found and detaches it when lost.
 * It registers with the TrackableBehaviour on the same object and computes the animal's scale once
 * in Start, from this object's scale and the current animal's size multiplier. On each status
 * change it either shows, scales and parents the animal and hides the searching prompt, or
 * unparents it, rescales it to one, hides it and shows the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using Prototype;

namespace Vuforia
{
  /// <summary>
  /// A custom handler that implements the ITrackableEventHandler interface.
  /// </summary>
  public class SafariCentralTrackableEventHandler : MonoBehaviour,
                                            ITrackableEventHandler
  {
    #region PRIVATE_MEMBER_VARIABLES



    private TrackableBehaviour mTrackableBehaviour;

    private Vector3 scale;
    #endregion // PRIVATE_MEMBER_VARIABLES

    #region UNTIY_MONOBEHAVIOUR_METHODS
    void Start()
    {
      mTrackableBehaviour = GetComponent<TrackableBehaviour>();
      if(mTrackableBehaviour)
      {
        mTrackableBehaviour.RegisterTrackableEventHandler(this);
      }

      // Computed once, so later changes of animal or multiplier are not reflected; e.g. a local
      // scale of 2 with multiplier 0.5 gives 1.
      scale = transform.localScale * GameData.animals.currentARAnimal.sizeMultiplier;
    }

    // OnDisable unregisters, so enabling again registers anew; the first enable comes before Start,
    // which registers then.
    void OnEnable()
    {
      if(mTrackableBehaviour)
      {
        mTrackableBehaviour.RegisterTrackableEventHandler(this);
      }
    }

  

  #endregion // UNTIY_MONOBEHAVIOUR_METHODS

  void OnDisable()
  {
    mTrackableBehaviour.UnregisterTrackableEventHandler(this);
  }
    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
      // DETECTED, TRACKED and EXTENDED_TRACKED count as found; any other status, NO_POSE included,
      // counts as lost.
      if (newStatus == TrackableBehaviour.Status.DETECTED ||
          newStatus == TrackableBehaviour.Status.TRACKED ||
          newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
      {
        OnTrackingFound();
      }
      else
      {
        OnTrackingLost();
      }
    }

    #endregion // PUBLIC_METHODS

    #region PRIVATE_METHODS

    private void OnTrackingFound()
    {
        Animals.currentAnimal.SetActive(true);
      // Assigning transform.parent keeps the world pose, so the scale set here is the animal's
      // world scale and its local scale is recomputed under this target.
      Animals.currentAnimal.transform.localScale = scale;
      Animals.currentAnimal.transform.parent =  this.transform;

      Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

       InterfaceScript.instance.gamePanelScript.searchingTarget = false;
    }


    private void OnTrackingLost()
    {
       // Unparenting first keeps the world pose; the scale is then reset to one before the animal
       // is hidden.
       Animals.currentAnimal.transform.parent = null;
       Animals.currentAnimal.transform.localScale = Vector3.one;
       Animals.currentAnimal.SetActive(false);

      Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

     InterfaceScript.instance.gamePanelScript.searchingTarget = true;
    }

    #endregion // PRIVATE_METHODS
  }
}//end namespace Vuforia
