/*
 * ScriptableObject holding the photo purchase size and the animal and partner data. Initialize
 * picks the main partner, but only in play mode.
 */
using UnityEngine;

namespace Prototype
{
    public class GameDataWrapper : ScriptableObject
    {
        public int amountOfPhotosPerBronzePurchase = 5;

        public GameDataAnimals animals = new GameDataAnimals();

        public GameDataPartners partners = new GameDataPartners();
        
        public void Initialize()
        {
            if (Application.isPlaying) partners.SetMainPartner();
        }
    }
}
