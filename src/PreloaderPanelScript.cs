/*
 * Shows a loading label in steps for at least minimumTime, then hands over from the preloader
 * panel to the splash panel through InterfaceScript. The label starts with localized text and is
 * then overwritten with fixed dotted strings; holding Submit during a skippable run stops the
 * coroutine, fades, plays a sound and hands over at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class PreloaderPanelScript : PanelScript
{
	private GameObject description;
	private TextMeshProUGUI descriptionText;
	private string loadingText;
	public bool gameLoaded = false;
	public float minimumTime;

	protected override void InitializeSpecific()
	{
		// Requires a direct child named PreloaderDescription with a TextMeshProUGUI, or
		// initialization throws.
		description = transform.Find ("PreloaderDescription").gameObject;
		descriptionText = description.GetComponent<TextMeshProUGUI> ();
		loadingText = XLocalization.Get("LoadingText");
		descriptionText.text = loadingText;
	}

	protected override IEnumerator Sequence()
	{
		Debug.Log("[" + GetType().Name + "] Sequence().");
		sequenceInProgress = true;

		// Total run is four 0.05-second waits plus minimumTime; for example minimumTime 2 gives
		// about 2.2 seconds before SkipSequence.
		yield return new WaitForSeconds (0.05f);
		description.SetActive (true);
		yield return new WaitForSeconds (0.05f);
		descriptionText.text = "Loading.";
		yield return new WaitForSeconds (0.05f);
		descriptionText.text = "Loading..";
		yield return new WaitForSeconds(minimumTime);
		descriptionText.text = "Loading...";
		yield return new WaitForSeconds(0.05f);

        // Once completed
        SkipSequence();

    }

	public override void SkipSequence ()
	{
		
		Debug.Log("[" + GetType().Name + "] SkipSequence().");
		sequenceInProgress = false;
		sequenceRanOnce = true;
		InterfaceScript.instance.SetPanelActive ("PreloaderPanel", false);
		InterfaceScript.instance.SetPanelActive ("SplashPanel", true);
	}

	protected override void Update()
	{
		if (sequenceInProgress == true && sequenceSkippable == true && Input.GetButton("Submit"))
		{
			StopCoroutine("Sequence");
			InterfaceScript.instance.fade.Fade("FadeFromWhite");
			Audio.PlaySFX("Interface/Next");
			SkipSequence();
		}
	}

	private IEnumerator WaitForGameLoaded()
	{
		while(gameLoaded == false)
		{
			yield return 0;
		}
	}

}
