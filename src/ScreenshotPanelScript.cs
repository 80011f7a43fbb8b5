/*
 * Captures a screenshot from the AR view, charges one photo to the current AR animal, logs the
 * event, saves the user and then reports completion through the interface's button handler. The
 * touch target is hidden before capture and shown again in SkipSequence.
 */
using UnityEngine;
using System.Collections;
using Prototype;

public class ScreenshotPanelScript : PanelScript
{
	GameObject touchTarget;

	protected override void InitializeSpecific()
	{
		// GameObject.Find only returns active objects, so the reference is kept here in order to
		// reactivate the object later.
		touchTarget = GameObject.Find("Touch Target Pivot");
		if (touchTarget != null)
		{
			touchTarget.SetActive(false);
		}

		//Show all tweens
		InterfaceScript.instance.PlayXTweens(gameObject);
	}

	protected override System.Collections.IEnumerator Sequence()
	{
		Debug.Log("[" + GetType().Name + "] Sequence().");

		sequenceInProgress = true;

		yield return new WaitForSeconds(0.1f);

		Audio.PlaySFX("Interface/TakePicture");
		// The photo is charged and the user saved only after the capture call, so a skipped
		// sequence charges nothing.
		Gallery.TakeScreenshot();

		GameData.animals.currentARAnimal.ChargePhoto();

		XFacebook.LogAppEvent(XFacebook.AppEvents.TookPhoto);
		User.Save();

		yield return new WaitForSeconds(0.1f);

		SkipSequence();
	}

	public override void SkipSequence()
	{
		Debug.Log("[" + GetType().Name + "] SkipSequence().");
		
		sequenceInProgress = false;
		sequenceRanOnce = true;

		//Turn the Touch Target back on now that the screenshot has been captured.
		if (touchTarget != null)
		{
			touchTarget.SetActive(true);
			// Clearing the reference keeps a later SkipSequence from touching the object again.
			touchTarget = null;
		}
		
		// Hands control back to the interface as if the done button had been pressed.
		InterfaceScript.instance.OnButton("ScreenshotDoneButton");
	}
}
