using UnityEngine;
using System.Collections.Generic;

namespace Prototype
{

	[System.Serializable]
	public class GameDataAnimals 
	{
		#region ARME GAME Animals

		/// <summary>
		/// The order fixes each animal's integer value. Reordering changes the meaning of stored
		/// values.
		/// </summary>
		public enum AnimalOrder
		{
			Pangolin,
			Elephant, 
			Grizzly,
			Jaguar,
			Rhino,
			Lemur
		}

        #endregion

        [ReadOnly]
        public AnimalData currentARAnimal;

        [ReadOnly]
        public AnimalData currentShopAnimal;
        
        public List<AnimalData> availableAnimals;

        // Product ID of the gold upgrade, which unlocks every animal at once.
        public string goldProductID = string.Empty;
    }
}
