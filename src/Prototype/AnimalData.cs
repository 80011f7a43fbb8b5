/*
 * Serializable per-animal record with model and hashtags, display info, remaining photo count and
 * store product IDs. Bronze adds photos to the count, by default
 * GameData.amountOfPhotosPerBronzePurchase, and silver only sets a flag. ChargePhoto spends photos
 * unless the animal is silver or the user's progress is golden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Prototype
{
	[Serializable]
	public class AnimalData 
	{
        [Header("Model")]
        public string prefabName;
        public List<string> hashTags;
        public bool isBronze;
        public bool isSilver;

        [Header("Animal info & identifiers")]
        public string animalType = "Unknown";
        public string animalName = "Unknown";
        public string organization = "Unknown";
        public float sizeMultiplier = 1.0f;
        public float speedMultiplier = 1.0f;

        // PHOTOS
        // Gives photos left, if 0 dominant video buildup...
        [Header("Details")]
        public int amountOfPhotosLeft = 5;

        [Header("Product IDs")]
        public string bronzeProductID = string.Empty;
        public string silverProductID = string.Empty;

        /***********************************************************/

        #region Animal Functions

        public void SetBronze()
        {
            SetBronze(GameData.amountOfPhotosPerBronzePurchase);
        }

        public void SetBronze(int anAmount)
        {
            isBronze = true;
            // Adds to the photos still left rather than resetting them: 2 left plus a 5-photo
            // purchase gives 7.
            amountOfPhotosLeft += anAmount;
        }

        public void SetSilver()
        {
            isSilver = true;
        }

        public void ChargePhoto()
        {
            ChargePhoto(1);
        }

        public void ChargePhoto(int anAmount)
        {
            if (isSilver || User.progress.isGolden)
                return;

            // Clamped at zero: with 2 left, charging 5 leaves 0, not -3.
            amountOfPhotosLeft = Mathf.Max(0, amountOfPhotosLeft - anAmount);
        }

        #endregion
    }
}
