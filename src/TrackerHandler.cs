/*
 * Turns Vuforia trackable status changes into events for the animal: a first in-range track that
 * creates and places it, re-entry into range after a lost-tracking timeout, the timeout itself,
 * and changes of distance state. OnTrackableStateChanged records the current and previous status.
 * Update checks distance and the timeout each frame while the object tracker runs.
 * ReEvaluateDistanceState raises DistanceStateChangeEvent only when the state changes. Instance
 * finds or creates one handler by name, and status changes are ignored while SelfieMode is active.
 */
using UnityEngine;
using Vuforia;
using Prototype;

public class TrackerHandler : MonoBehaviour, ITrackableEventHandler
{
	public delegate void TrackerEventHandler();
	public delegate void TrackerStateEventHandler(TrackableBehaviour.Status status);
	public delegate void TrackerDistanceStateChangeEventHandler(TrackerDistanceState distanceState);

	/// <summary>
	/// Plain delegate fields, each raised only when it has subscribers.
	/// </summary>
	public TrackerEventHandler InitialTrackEvent;
	public TrackerStateEventHandler TrackableStateChangeEvent;
	public TrackerEventHandler InitialInRangeTrackEvent;
	public TrackerEventHandler InRangeAfterLostEvent;
	public TrackerEventHandler TrackingLostTimeoutEvent;
	public TrackerDistanceStateChangeEventHandler DistanceStateChangeEvent;


	/// <summary>
	/// Cleared in OnDestroy, so the next Instance access finds or creates a handler again.
	/// </summary>
	private static TrackerHandler instance;

  /// <summary>
  /// Set by OnInitialTrackEvent; until then ResetAnimal does nothing.
  /// </summary>
  [SerializeField] [ReadOnly] private GameObject animal;
	[SerializeField] private float minTrackDistance;
	[SerializeField] private float maxTrackDistance;
	/// <summary>
	/// Seconds after NO_POSE before TrackingLostTimeoutEvent fires.
	/// </summary>
	[SerializeField] private float trackingTimeout = 2f;

	[SerializeField] private TrackableBehaviour mTrackableBehaviour;
	[SerializeField] private TrackableBehaviour.Status currentStatus;
	[SerializeField] private TrackableBehaviour.Status previousStatus;
	[SerializeField] private bool isActive = false;

	private TrackerDistanceState currentDistanceState;
	/// <summary>
	/// isInitiallyTracked and isInitiallyInRangeTracked are only ever set to true, so their events
	/// fire once per handler; isTimedOut turns into wasTimedOut when tracking returns.
	/// </summary>
	private bool isInitiallyTracked = false, isInitiallyInRangeTracked = false, isTimedOut = false;
	private float trackingLostTimeStamp;
	private bool wasTimedOut = false;

	public static TrackerHandler Instance
	{
		get
		{
			if ( instance == null )
			{
				// An object named [TrackerHandler] is looked up before a new one is created, so
				// one placed in the scene is reused.
				GameObject go = GameObject.Find ( "[TrackerHandler]" );

				if( go == null )
				{
					go = new GameObject ( "[TrackerHandler]" );
					go.AddComponent<TrackerHandler>();
				}

				instance = go.GetComponent<TrackerHandler>();
			}
			return instance;
		}
	}

	public TrackableBehaviour.Status Status { get { return currentStatus; } }
	public float DistanceCamToTarget
	{
		get
		{
			if ( Camera.main == null ) return 0f;
			// Measures to the world origin, not to any trackable's transform, and returns 0
			// without a main camera.
			return Vector3.Distance (Camera.main.transform.position, Vector3.zero );
		}
	}

	/// <summary>
	/// Both limits are inclusive, matching ReEvaluateDistanceState, where a distance of exactly min
	/// or max counts as InRange.
	/// </summary>
	public bool IsTargetInRange { get {return DistanceCamToTarget <= maxTrackDistance && DistanceCamToTarget >= minTrackDistance; } }
	public TargetRendererToggler AnimalRendererToggler { get; private set; }



	void Start ()
	{
		DistanceStateChangeEvent += OnTrackerDistanceStateChange;
		InitialTrackEvent += OnInitialTrackEvent;
		TrackingLostTimeoutEvent += ResetAnimal;

		// Registers with every TrackableBehaviour present at Start.
		TrackableBehaviour[] behaviours = FindObjectsOfType<TrackableBehaviour>();
		foreach(var behaviour in behaviours)
		{
			behaviour.RegisterTrackableEventHandler (this);
		}
	}


	void OnInitialTrackEvent ()
	{
		Debug.Log ( "Initial track" );

		if ( Animals.currentAnimal == null )
		{
			// The animal is created only if none exists, and the app event is logged only for that
			// creation.
			animal = Animals.Create();
			Animals.animalInstantiated = true;
			XFacebook.LogAppEvent(XFacebook.AppEvents.AnimalInstantiated);
		}
		else
		{
			animal = Animals.currentAnimal;
		}


		animal.tag = "SpawnCreature";
		ResetAnimal();
	}

	void OnDestroy ()
	{
		DistanceStateChangeEvent -= OnTrackerDistanceStateChange;
		InitialTrackEvent -= OnInitialTrackEvent;
		TrackingLostTimeoutEvent -= ResetAnimal;

		instance = null;
	}

	protected void Update()
	{
		isActive = TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive;
		if(!isActive){return;}

		if(currentStatus == TrackableBehaviour.Status.TRACKED || currentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			var isInRange = IsTargetInRange;
			// Distance is re-evaluated only when range membership flips, e.g. from InRange to out
			// of range.
			if(currentDistanceState == TrackerDistanceState.InRange)
			{
				if(!isInRange)
				{
					ReEvaluateDistanceState();
				}
			}
			else
			{
				if(isInRange)
				{
					ReEvaluateDistanceState();
				}
			}

			// InitialTrackEvent waits until the target is both tracked and in range.
			if(isInRange && !isInitiallyTracked)
			{
				if ( InitialTrackEvent!=null) InitialTrackEvent();
				isInitiallyTracked = true;
			}
		}
		else if(previousStatus == TrackableBehaviour.Status.TRACKED || previousStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			// Reached once the status is no longer tracked after having been; example: lost at 10
			// s with a 2 s timeout fires on the first frame at or after 12 s, once until tracking
			// returns.
			if(!isTimedOut && Time.time >= trackingLostTimeStamp + trackingTimeout)
			{
				if(TrackingLostTimeoutEvent != null) TrackingLostTimeoutEvent();
				isTimedOut = true;
			}
		}

		// Sent every active frame, not only on change; TargetRendererToggler shows or hides the
		// animal from it.
		if ( TrackableStateChangeEvent != null ) TrackableStateChangeEvent ( currentStatus );
	}

	#region ITrackableEventHandler implementation

	public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
    Debug.Log("trackablestate changed : new state: " +newStatus);
    // In selfie mode the change is dropped entirely, so currentStatus keeps its last value.
    if (SelfieMode.active) return;
		this.previousStatus = currentStatus;
		currentStatus = newStatus;

		switch ( newStatus )
		{
			case TrackableBehaviour.Status.TRACKED:
			case TrackableBehaviour.Status.EXTENDED_TRACKED:
				InterfaceScript.instance.gamePanelScript.searchingTarget = false;
				// previousStatus here is the parameter from Vuforia, not the field set above;
				// coming back from NO_POSE places the animal again.
				if(previousStatus == TrackableBehaviour.Status.NO_POSE)
				{
					ResetAnimal();
				}
				// A timeout ended by tracking turns into wasTimedOut, letting
				// InRangeAfterLostEvent fire on the next InRange state.
				if ( isTimedOut )
				{
					wasTimedOut = true;
					isTimedOut = false;
				}
				break;
			case TrackableBehaviour.Status.NO_POSE:
				// Starts the timeout window that Update checks.
				trackingLostTimeStamp = Time.time;
				InterfaceScript.instance.gamePanelScript.searchingTarget = true;

				break;
		}

		// Runs after currentStatus is updated, so a status that is not tracked yields None.
		ReEvaluateDistanceState();
	}


	#endregion
	#region Private Methods

	void ResetAnimal()
	{
		Debug.Log("ResetAnimal");

    if (animal == null) return;
		animal.transform.GetChild(0).Reset(false);
		// The returned toggler is exposed as AnimalRendererToggler.
		AnimalRendererToggler = animal.GetComponent<TargetRendererToggler>().Init();
		animal.GetComponent<TurnToCamOnCreation>().TurnToCam();

    if (GameData.animals.currentARAnimal.prefabName == "Lemur") {
      Animals.currentAnimal.GetComponentInChildren<AnimalJumpScript>(true).StopAll();

    }
    else
    {
      Animals.currentAnimal.GetComponentInChildren<AnimalWalkScript>(true).StopAll();
    }
		ReEvaluateDistanceState();
	}

	void OnTrackerDistanceStateChange (TrackerDistanceState state)
	{
		switch (state) 
		{
			case TrackerDistanceState.TooClose:
				break;
			case TrackerDistanceState.InRange:
				// InRangeAfterLostEvent fires once per timeout; InitialInRangeTrackEvent fires
				// once per handler.
				if(wasTimedOut)
				{
					if(InRangeAfterLostEvent!=null)InRangeAfterLostEvent();
					wasTimedOut = false;
				}

				if(!isInitiallyInRangeTracked)
				{
					if(InitialInRangeTrackEvent != null)InitialInRangeTrackEvent();
					isInitiallyInRangeTracked = true;
				}

				break;
			case TrackerDistanceState.TooFar:
				break;
		}
	}

	void ReEvaluateDistanceState()
	{
		var cameraDistance = DistanceCamToTarget;
		TrackerDistanceState state;
		// Example: with min 0.5 and max 2, a distance of 2.5 is TooFar, 0.3 is TooClose and 1 is
		// InRange.
		if(cameraDistance > maxTrackDistance)
		{
			state = TrackerDistanceState.TooFar;
		}else if(cameraDistance < minTrackDistance)
		{
			state = TrackerDistanceState.TooClose;
		}else
		{
			state = TrackerDistanceState.InRange;
		}

		// TRACKED and EXTENDED_TRACKED both count as tracked, as everywhere else; any other status
		// yields None.
		if(Status != TrackableBehaviour.Status.TRACKED && Status != TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			state = TrackerDistanceState.None;
		}
			
		// Listeners see only transitions; repeated calls with the same state raise nothing.
		if(currentDistanceState != state)
		{
			currentDistanceState = state;
			if(DistanceStateChangeEvent != null) DistanceStateChangeEvent(currentDistanceState);
		}
	}
}

#endregion
