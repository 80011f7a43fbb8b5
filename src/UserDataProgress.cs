using System;
using System.Collections.Generic;
using Prototype;

/// <summary>
/// The user's progress: the gold upgrade and the user's own copy of each animal, which holds its
/// photos left and its bronze/silver purchases.
/// </summary>
[Serializable]
public class UserDataProgress
{
    /// <summary>
    /// Where GetAnimal stores the animal it finds: GameData.animals.currentARAnimal (AR) or
    /// currentShopAnimal (Shop).
    /// </summary>
    public enum StoreAsTypes { AR, Shop }

    public bool isGolden = false;

    /// <summary>
    /// Empty until the first start copies GameData's available animals in.
    /// </summary>
    public List<AnimalData> animals = new List<AnimalData>();

    /// <summary>
    /// The user's animal whose prefabName is aName, stored as the current AR or shop animal. Null
    /// when there is none (e.g. "Gold"), and null is then stored.
    /// </summary>
    public AnimalData GetAnimal(string aName, StoreAsTypes aType)
    {
        AnimalData result = null;

        foreach (AnimalData animal in animals)
        {
            if (animal.prefabName == aName)
            {
                result = animal;
                break;
            }
        }

        switch (aType)
        {
            case StoreAsTypes.AR:
                GameData.animals.currentARAnimal = result;
                break;
            case StoreAsTypes.Shop:
                GameData.animals.currentShopAnimal = result;
                break;
        }

        return result;
    }
}
