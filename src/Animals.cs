using UnityEngine;
using Prototype;

/// <summary>
/// The animal shown in the Game scene.
/// </summary>
public static class Animals
{
    /// <summary>
    /// The animal's root object; a scene object, so it reads null again after a scene change.
    /// </summary>
    public static GameObject currentAnimal = null;
    public static bool animalInstantiated = false;

    /// <summary>
    /// Instantiates the prefab of the current AR animal (Resources "Prefabs/" + prefabName) and
    /// makes it the current animal.
    /// </summary>
    public static GameObject Create()
    {
        currentAnimal = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + GameData.animals.currentARAnimal.prefabName));

        Debug.Log("[Animals] Create(). Animal was " + GameData.animals.currentARAnimal.prefabName);

        return currentAnimal;
    }
}
