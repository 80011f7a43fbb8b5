using UnityEngine;
using System.Reflection;
using UnityEngine.SceneManagement;

/// <summary>
/// Script can be used to create scene independend GameObjects or information that is stored 'always'
/// in the game.
/// </summary>
public class Game : MonoBehaviour
{
    #region Manager fields
    // Script ClassName
    static string className;
    static string classLogName;

    // Starting sequence...
    public static bool initialized = false;

    // Game data Scriptable container
    [SerializeField]
    private GameWrapper gameWrapper;
    #endregion

    #region ManagerOnly
    public static bool showDynamicGameObjects = false;

    // Our main object
    /// <summary>
    /// Creates instance within scene in order to mimic an Singleton Instance (AS3) which was best
    /// parctice to small projects in development.
    /// </summary>
    static GameObject parentObject = null;
    static Game instance { get; set; }
    #endregion

    #region Game Variables
    // Access to wrapper objects...
    public static GameDetails details
    {
        // These accessors throw until Awake sets instance, and again after OnDestroy clears it.
        get { return instance.gameWrapper.details; }
        set { instance.gameWrapper.details = value; }
    }

    public static GamePlatform platform
    {
        get { return instance.gameWrapper.platform; }
        set { instance.gameWrapper.platform = value; }
    }

    public static GameState state
    {
        get { return instance.gameWrapper.state; }
        set { instance.gameWrapper.state = value; }
    }

    #endregion

    #region ManagerFunctions
    /// <summary>
    /// Creates instance in the scene which should create an singleton instance called: instance, in the current class.
    /// </summary>
    public static void Initialize()
	{
		// Repeat calls do nothing until OnDestroy clears the flag.
		if (initialized)
			return;

		className = MethodBase.GetCurrentMethod().DeclaringType.Name;
		classLogName = "[" + className + "] ";

        parentObject = Utils.CreateManagerObject(className);

        // Loading showDynamicGameObjects globally
        showDynamicGameObjects = Resources.Load<GameConfiguration>("GameConfiguration").showDynamicGameObjects;
        // Hides the object from the Hierarchy window only. It still exists and runs.
        if (!showDynamicGameObjects) parentObject.hideFlags = HideFlags.HideInHierarchy;

        // As we are keeping our Manager alive globally, we should attach it ot a DontDestroyOnLoad object
        DontDestroyOnLoad(parentObject);

        initialized = true;
	}

    public static void Reset()
    {
        Destroy(parentObject);
    }

    /// <summary>
    /// Created awake function which should be as small as possible
    /// </summary>
    void Awake () 
	{
        instance = this;

        // Load GameWrapper
        gameWrapper = Instantiate(Resources.Load<GameWrapper>("Data/GameWrapper"));
        gameWrapper.Initialize();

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

    void Update ()
    {
        // Debugs and Cheats get their per-frame tick here. Cheats does nothing until its own
        // Initialize.
        Debugs.Update();
        Cheats.Update();
    }

    // Function to load scenes correcetly...
    public static void LoadScene()
    {
        LoadScene("Game");
    }

    public static void LoadScene(string aSceneName)
    {
        Log("LoadScene().");

        // Subscribe before loading so the handler sees this load. The handler removes itself, so
        // each call handles exactly one load.
        SceneManager.sceneLoaded += SceneLoaded;
        SceneManager.LoadScene(aSceneName);
    }

    private static void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        Log("SceneLoaded().");

        // Unsubscribe NOW...
        SceneManager.sceneLoaded -= SceneLoaded;

        switch (scene.name)
        {
            // Only the "Game" scene starts game-level managers such as SelfieMode.
            case "Game":
                instance.InitializeGame();
                break;
            default:
                instance.InitializeScene();
                break;
        }
    }
    void InitializeScene()
    {
    }

    void InitializeGame()
    {
        // Game level managers should be loaded here...
        SelfieMode.Initialize();

        // The animal exists, hidden, before the target can be found; the target handler shows it.
        Animals.Create().SetActive(false);
    }
}
