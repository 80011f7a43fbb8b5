/*
 * Shows or hides every renderer under the animal, blob shadow included. It follows TrackerHandler:
 * renderers appear when tracked and disappear on NO_POSE or a tracking timeout.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class TargetRendererToggler : MonoBehaviour {

	Renderer[] objectRenderers;
	SpriteRenderer blobShadow;

	bool isInitialized = false;

	/// <summary>
	/// Reads only the first renderer, so Init must have found at least one.
	/// </summary>
	public bool IsVisible { get { return objectRenderers[0].enabled; } }

	/// <summary>
	/// Subscribes and caches only on its first call and returns at once afterwards; Show and Hide
	/// call it lazily.
	/// </summary>
	public TargetRendererToggler Init()
	{
		if(isInitialized)
		{
			return this;
		}

		TrackerHandler.Instance.TrackableStateChangeEvent += OnTrackableStateChange;
		TrackerHandler.Instance.TrackingLostTimeoutEvent += OnTrackingTimeout;

		objectRenderers = GetComponentsInChildren<Renderer>();
		blobShadow = GetComponentInChildren<SpriteRenderer>();

		if(objectRenderers == null)
		{
			objectRenderers = GetComponentsInChildren<Renderer>();
			if(objectRenderers == null)
			{
				Object.Destroy(this);
			}
		}

		isInitialized = true;

		return this;
	}

	void Update()
	{
	
	}

	void OnTrackingTimeout ()
	{
		HideTrackedObject();
	}

	void OnTrackableStateChange (TrackableBehaviour.Status status)
	{
		// && binds tighter than ||, so TRACKED always shows the renderers and EXTENDED_TRACKED
		// only when they are hidden; TrackerHandler raises this every active frame.
		if(status == TrackableBehaviour.Status.TRACKED || status == TrackableBehaviour.Status.EXTENDED_TRACKED && !IsVisible)
		{
			ShowTrackedObject();
		} else if(status == TrackableBehaviour.Status.NO_POSE)
		{
			HideTrackedObject();
		}
	}

	public void ShowTrackedObject()
	{
		if(!isInitialized)Init();

		foreach(var renderer in objectRenderers)
		{
			renderer.enabled = true;
		}

		blobShadow.enabled = true;
	}



	public void HideTrackedObject()
	{
		if(!isInitialized)Init();

		foreach(var renderer in objectRenderers)
		{
			renderer.enabled = false;
		}

		blobShadow.enabled = false;
	}

}
