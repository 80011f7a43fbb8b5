/*
 * Drives an in-app purchase panel that steps through a fixed list of animal sets plus a gold set.
 * For the chosen entry it shows how many photos the user has left and which buy buttons or
 * unlocked badges apply. InitializeSpecific caches child objects by hierarchy path, requests
 * billing products, activates every child and then draws the first state. The navigation and
 * selection methods only move purchaseAnimalsIndex and then call UpdatePurchaseSet, which rebuilds
 * the whole panel from User.progress each time. The panel's sequence is a short wait that ends at
 * once, and Submit can skip it.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Prototype;

public class PurchasePanelScript : PanelScript
{	
	public string purchaseAnimal;
	/// <summary>
	/// Order matters: purchaseAnimalsIndex indexes this list, and the navigation methods wrap
	/// around at its ends.
	/// </summary>
	public List<string> purchaseAnimals = new List<string>() { "Elephant", "Rhino", "Lemur", "Pangolin", "Jaguar", "Grizzly", "Gold" };
	public AnimalData animalData;

	TextMeshProUGUI navigationHeaderText;
	/// <summary>
	/// Index into purchaseAnimals; purchaseAnimal is rederived from it on every UpdatePurchaseSet.
	/// </summary>
	public int purchaseAnimalsIndex;
	GameObject purchaseAnimalPreviousButton;
	GameObject purchaseAnimalNextButton;

	GameObject purchaseLogo;
	GameObject purchaseInfoButton;

	GameObject purchaseSetBronze;
	GameObject purchaseSetSilver;
	GameObject purchaseSetGold;

	GameObject youHave;
	GameObject goldDescription;
	GameObject photosLeft;
	GameObject circle;
	GameObject infiniteIcon;
	GameObject photos;
	TextMeshProUGUI photosText;

	protected override void InitializeSpecific()
	{
		// Every cached reference must be found before the UpdatePurchaseSet call at the end, which
		// uses them all; a missing path throws here.
		purchaseSetBronze = transform.Find("PurchaseSetBronze").gameObject;
		purchaseSetSilver = transform.Find("PurchaseSetSilver").gameObject;
		purchaseSetGold = transform.Find("PurchaseSetGold").gameObject;

		navigationHeaderText = transform.Find("Navigation/Header").GetComponent<TextMeshProUGUI>();
		purchaseAnimalPreviousButton = transform.Find("Navigation/PurchaseAnimalPreviousButton").gameObject;
		purchaseAnimalNextButton = transform.Find("Navigation/PurchaseAnimalNextButton").gameObject;

		purchaseLogo = transform.Find("PurchaseLogo").gameObject;
		purchaseInfoButton = transform.Find("PurchaseInfoButton").gameObject;

		youHave = transform.Find("Navigation/YouHave").gameObject;
		goldDescription = transform.Find("Navigation/GoldDescription").gameObject;
		photosLeft = transform.Find("Navigation/Value").gameObject;
		circle = transform.Find("Navigation/Circle").gameObject;
		infiniteIcon = transform.Find("Navigation/InfiniteIcon").gameObject;
		photos = transform.Find("Navigation/Photos").gameObject;
		photosText = photos.GetComponent<TextMeshProUGUI>();

		XNativePlugins.RequestBillingProducts();

		// Turns every direct child on so UpdatePurchaseSet starts from a fully active panel and
		// then hides what the current entry doesn't need.
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(true);
		}

		UpdatePurchaseSet();
	}

	protected override System.Collections.IEnumerator Sequence()
	{
		Debug.Log("[" + GetType().Name + "] Sequence().");

		sequenceInProgress = true;

		// The wait exists only to let one frame pass before the sequence finishes itself.
		yield return new WaitForSeconds(0.1f);

		SkipSequence();
	}

	public override void SkipSequence()
	{
		Debug.Log("[" + GetType().Name + "] SkipSequence().");

		sequenceInProgress = false;
		sequenceRanOnce = true;
	}

	protected override void Update()
	{
		if (sequenceInProgress && sequenceSkippable && Input.GetButton("Submit"))
		{
			// Stops the running Sequence so its own closing SkipSequence call doesn't run a second
			// time after this one.
			StopCoroutine("Sequence");

			InterfaceScript.instance.fade.Fade("FadeFromWhite");

			Audio.PlaySFX("Interface/Next");
			SkipSequence();
		}
	}

	public void PreviousPurchaseAnimal()
	{
		// Wraps from the first entry to the last: with seven entries, index 0 becomes -1 and then
		// 6.
		this.purchaseAnimalsIndex--;
		if (this.purchaseAnimalsIndex < 0)
		{
			this.purchaseAnimalsIndex = this.purchaseAnimals.Count - 1;
		}
		this.UpdatePurchaseSet();
	}

	public void NextPurchaseAnimal()
	{
		// Wraps from the last entry to the first: with seven entries, index 6 becomes 7, which is
		// above 6, so it resets to 0.
		this.purchaseAnimalsIndex++;
		if (this.purchaseAnimalsIndex > this.purchaseAnimals.Count - 1)
		{
			this.purchaseAnimalsIndex = 0;
		}
		this.UpdatePurchaseSet();
	}

	public void SetPurchaseSet(string anAnimalName)
	{
		// IndexOf returns -1 for an unknown name, and Max clamps that to 0, so an unknown name
		// selects the first entry.
		this.purchaseAnimalsIndex = Mathf.Max(0, this.purchaseAnimals.IndexOf(anAnimalName));

		this.purchaseAnimal = this.purchaseAnimals[this.purchaseAnimalsIndex];

		this.UpdatePurchaseSet();
	}

	public void ResetPurchaseSet()
	{
		this.purchaseAnimalsIndex = 0;
		this.purchaseAnimal = this.purchaseAnimals[this.purchaseAnimalsIndex];

		this.UpdatePurchaseSet();
	}

	public void UpdatePurchaseSet()
	{
		bool purchasingGold = false;

		this.purchaseAnimal = this.purchaseAnimals[this.purchaseAnimalsIndex];
		// A null result is how this method decides the entry is the gold set rather than an
		// animal.
		this.animalData = User.progress.GetAnimal(purchaseAnimal, UserDataProgress.StoreAsTypes.Shop);
		if (animalData == null)
		{
			Debug.Log("[PurchasePanelScript] UpdatePurchaseSet().No animalData. Gold???");
			purchasingGold = true;
		}	

		this.navigationHeaderText.text = purchasingGold ? XLocalization.Get("BuyGoldIAPText") : XLocalization.Get("Buy" + purchaseAnimal + "IAPSText");

		//Initialize: default behavior
		string photoAmount = "Bronze";
		if (!purchasingGold)
		{
			youHave.SetActive(true);
			goldDescription.SetActive(false);

			photosText.text = XLocalization.Get("PhotosText");
			if (User.progress.isGolden)
			{
				photoAmount = "Gold";
			}
			else if (animalData.isSilver)
			{
				photoAmount = "Silver";
			}
			else if (animalData.amountOfPhotosLeft > 1)
			{
				photoAmount = "Bronze";
			}
			else if (animalData.amountOfPhotosLeft == 1)
			{
				photoAmount = "OneLeft";
				// With exactly one photo left, the singular label replaces the plural one set
				// above.
				photosText.text = XLocalization.Get("PhotoText");
			}
			else if (animalData.amountOfPhotosLeft == 0)
			{
				photoAmount = "Empty";
			}
			circle.GetComponent<UnityEngine.UI.Image>().sprite = InterfaceScript.instance.GetSprite("Circle" + photoAmount);
			// Gold and Silver show an infinite icon in place of a count, so the number is hidden.
			if (photoAmount == "Gold" || photoAmount == "Silver")
			{
				photosLeft.SetActive(false);
				infiniteIcon.SetActive(true);
			}
			else
			{
				photosLeft.GetComponent<TextMeshProUGUI>().text = animalData.amountOfPhotosLeft.ToString();
				photosLeft.SetActive(true);
				infiniteIcon.SetActive(false);
			}
			circle.SetActive(true);
			photos.SetActive(true);
		}
		else
		{
			//Initialize: default behavior
			youHave.SetActive(false);
			photosLeft.SetActive(false);
			circle.SetActive(false);
			photos.SetActive(false);
			if (User.progress.isGolden)
			{
				goldDescription.SetActive(true);
			}
			else
			{
				goldDescription.SetActive(false);
			}
		}

		// Exactly one kind of set is visible: bronze and silver for an animal, gold for the gold
		// entry.
		purchaseSetBronze.SetActive(!purchasingGold);
		purchaseSetSilver.SetActive(!purchasingGold);
		purchaseSetGold.SetActive(purchasingGold);

		if (!purchasingGold)
		{
			purchaseSetBronze.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = InterfaceScript.instance.GetSprite("Animals/" + purchaseAnimal + "Icon");
			purchaseSetSilver.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = InterfaceScript.instance.GetSprite("Animals/" + purchaseAnimal + "Icon");

			InterfaceScript.instance.PlayXTweens(purchaseSetBronze);
			InterfaceScript.instance.PlayXTweens(purchaseSetSilver);

			// When the animal is already unlimited, the bronze and silver buy buttons are swapped
			// for Unlocked badges.
			if (photoAmount == "Gold" || photoAmount == "Silver")
			{
				purchaseSetBronze.transform.Find("PurchaseBronzeBackgroundButton").gameObject.SetActive(false);
				purchaseSetBronze.transform.Find("PurchaseBronzeButton").gameObject.SetActive(false);
				purchaseSetSilver.transform.Find("PurchaseSilverBackgroundButton").gameObject.SetActive(false);
				purchaseSetSilver.transform.Find("PurchaseSilverButton").gameObject.SetActive(false);

				purchaseSetBronze.transform.Find("Unlocked").gameObject.SetActive(true);
				purchaseSetSilver.transform.Find("Unlocked").gameObject.SetActive(true);
			}
			else
			{
				purchaseSetBronze.transform.Find("PurchaseBronzeBackgroundButton").gameObject.SetActive(true);
				purchaseSetBronze.transform.Find("PurchaseBronzeButton").gameObject.SetActive(true);
				purchaseSetSilver.transform.Find("PurchaseSilverBackgroundButton").gameObject.SetActive(true);
				purchaseSetSilver.transform.Find("PurchaseSilverButton").gameObject.SetActive(true);

				purchaseSetBronze.transform.Find("Unlocked").gameObject.SetActive(false);
				purchaseSetSilver.transform.Find("Unlocked").gameObject.SetActive(false);
			}
		}
		else
		{
			InterfaceScript.instance.PlayXTweens(purchaseSetGold);

			// A golden user has already bought gold, so its buy buttons give way to the Unlocked
			// badge.
			if (User.progress.isGolden)
			{
				purchaseSetGold.transform.Find("PurchaseGoldBackgroundButton").gameObject.SetActive(false);
				purchaseSetGold.transform.Find("PurchaseGoldButton").gameObject.SetActive(false);

				purchaseSetGold.transform.Find("Unlocked").gameObject.SetActive(true);
			}
			else
			{
				purchaseSetGold.transform.Find("PurchaseGoldBackgroundButton").gameObject.SetActive(true);
				purchaseSetGold.transform.Find("PurchaseGoldButton").gameObject.SetActive(true);

				purchaseSetGold.transform.Find("Unlocked").gameObject.SetActive(false);
			}
		}

		if (!purchasingGold)
		{
			// The logo sprite is changed only for animals, because it is hidden for the gold set.
			this.purchaseLogo.GetComponent<UnityEngine.UI.Image>().sprite = InterfaceScript.instance.GetSprite("Animals/" + purchaseAnimal + "Logo");
		}
		purchaseLogo.SetActive(!purchasingGold);

		purchaseInfoButton.SetActive(!purchasingGold);
	}
}
