using UnityEngine;
using System.IO;
using System.Reflection;
using Prototype;

/// <summary>
/// Keeps the user's data (progress, location, location consent) for the whole game and saves it
/// under DataIO's LocalPath, so the next start reads it back.
/// </summary>
public class User : MonoBehaviour
{
    #region Manager fields
    // Script ClassName
    static string className;
    static string classLogName;

    // Starting sequence...
    public static bool initialized = false;

    // User data Scriptable container
    [SerializeField]
    private UserData userData;
    #endregion

    #region ManagerOnly
    // Our main object
    static GameObject parentObject = null;
    static User instance { get; set; }
    #endregion

    #region User Variables
    // Access to the user's data...
    public static UserDataProgress progress
    {
        // These accessors throw until Awake sets instance, and again after OnDestroy clears it.
        get { return instance.userData.progress; }
        set { instance.userData.progress = value; }
    }

    public static UserDataGeoLocation geoLocation
    {
        get { return instance.userData.geoLocation; }
        set { instance.userData.geoLocation = value; }
    }

    public static bool allowGeoLocation
    {
        get { return instance.userData.allowGeoLocation; }
        set { instance.userData.allowGeoLocation = value; }
    }

    /// <summary>
    /// The save file: UserData.json in DataIO's LocalPath.
    /// </summary>
    static string savePath
    {
        get { return Path.Combine(DataIO.GetPath(DataIO.DataLocations.LocalPath), "UserData.json"); }
    }
    #endregion

    #region ManagerFunctions
    /// <summary>
    /// Creates instance in the scene which should create an singleton instance called: instance, in the current class.
    /// Needs GameData first, because a first start copies its animals.
    /// </summary>
    public static void Initialize()
    {
        // Repeat calls do nothing until OnDestroy clears the flag.
        if (initialized)
            return;

        className = MethodBase.GetCurrentMethod().DeclaringType.Name;
        classLogName = "[" + className + "] ";

        parentObject = Utils.CreateManagerObject(className);

        // Hides the object from the Hierarchy window only. It still exists and runs.
        if (!Game.showDynamicGameObjects) parentObject.hideFlags = HideFlags.HideInHierarchy;

        // As we are keeping our Manager alive globally, we should attach it ot a DontDestroyOnLoad object
        DontDestroyOnLoad(parentObject);

        initialized = true;
    }

    /// <summary>
    /// Loads the default user data, then the saved file over it when there is one. A user without
    /// animals (first start) gets copies of GameData's available animals.
    /// </summary>
    void Awake()
    {
        instance = this;

        // Load UserData
        userData = Instantiate(Resources.Load<UserData>("Data/UserData"));

        if (File.Exists(savePath))
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(savePath), userData);
            Log("Loaded " + savePath);
        }

        // Copies, so photos left and purchases stay the user's own and GameData keeps its defaults.
        if (progress.animals.Count == 0)
        {
            foreach (AnimalData animal in GameData.animals.availableAnimals)
            {
                progress.animals.Add(JsonUtility.FromJson<AnimalData>(JsonUtility.ToJson(animal)));
            }
        }

        // Initilized...
        Log("Available...");
    }

    void OnDestroy()
    {
        // Clearing the flag lets Initialize build a new manager after Reset.
        initialized = false;
        instance = null;
    }

    /// <summary>
    /// Log for normal operation
    /// </summary>
    /// <param name="aLog"></param>
    static void Log(string aLog)
    {
        Debug.Log(classLogName + aLog);
    }
    #endregion

    /// <summary>
    /// Writes the user's data as JSON to savePath, replacing the previous save.
    /// </summary>
    public static void Save()
    {
        File.WriteAllText(savePath, JsonUtility.ToJson(instance.userData));
        Log("Save(). Saved to " + savePath);
    }
}
