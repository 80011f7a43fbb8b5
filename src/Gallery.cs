using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;

public class Gallery : MonoBehaviour
{
    #region Manager fields
    // Script ClassName
    static string className;
    static string classColor;
    static string classLogName;

    // Starting sequence...
    public static bool initialized = false;
    #endregion

    // Our main object
    /// <summary>
    /// Creates instance within scene in order to mimic an Singleton Instance (AS3) which was best
    /// parctice to small projects in development.
    /// </summary>
    static GameObject parentObject = null;
    static Gallery instance { get; set; }

    /// <summary>
    /// TakingScreenshot for the length of a capture, Idle otherwise.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private States state = States.Idle;


    #region Game Variables
    public static List<AlbumData> albums
    {
        get { return instance.Albums; }
        set { instance.Albums = value; }
    }
    [SerializeField]
    private List<AlbumData> Albums = new List<AlbumData>
    {
        new AlbumData(Game.details.name)
    };

    public static string defaultAlbum
    {
        get { return instance.DefaultAlbum; }
        set { instance.DefaultAlbum = value; }
    }
    [SerializeField]
    [ReadOnly]
    private string DefaultAlbum = Game.details.name;

    public static PhotoData lastScreenshot
    {
        get { return instance.LastScreenshot; }
        set { instance.LastScreenshot = value; }
    }
    [SerializeField]
    private PhotoData LastScreenshot = null;

    public static float durationOfLastScreenshot
    {
        get { return instance.DurationOfLastScreenshot; }
        set { instance.DurationOfLastScreenshot = value; }
    }
    private float DurationOfLastScreenshot = 0f;

    /// <summary>
    /// Gamestate info
    /// /// 
    /// Idle            :       Gamestate ready for a photolaunch
    /// TakingScreenshot:       Gamestate while taking screenshot, blocked in order to prevent auto-issues..?
    /// </summary>  
    public enum States { Idle, TakingScreenshot }  
    #endregion

    #region ManagerFunctions

    /// <summary>
    /// Creates instance in the scene which should create an singleton instance called: instance, in the current class.
    /// </summary>
    public static void Initialize()
    {
        if (initialized)
            return;

        className = MethodBase.GetCurrentMethod().DeclaringType.Name;
        classColor = new Color().RGB(234, 122, 47).ToHex();
        // Rich-text color tag, so the class name shows colored in the Console.
        classLogName = "[<color=" + classColor + ">" + className + "</color>] ";

        parentObject = Utils.CreateManagerObject(className);

        // Showing/hiding gameobject...
        if (!Game.showDynamicGameObjects) parentObject.hideFlags = HideFlags.HideInHierarchy;

        // As we are keeping our Manager alive globally, we should attach it ot a DontDestroyOnLoad object
        DontDestroyOnLoad(parentObject);

        initialized = true;
    }

    /// <summary>
    /// Created awake function which should be as small as possible
    /// </summary>
    void Awake()
    {
        instance = this;

        // Initilized...
        Log("Available...");
    }

    void OnDestroy()
    {
        initialized = false;
        instance = null;
    }

    public static void Reset()
    {
        Destroy(parentObject);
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

    // Update is called once per frame
    void Update ()
    {
	
	}

    //////////////////////////
    //      SCREENSHOT      //

    public void EditorButtonScreenshot()
    {
        TakeScreenshot();
    }

    public static void TakeScreenshot()
    {
        Log("TakeScreenshot()");

        // The coroutine runs on the instance, so the Gallery must be awake.
        instance.StartCoroutine(instance.TakeScreenshotCoroutine());
    }

    IEnumerator TakeScreenshotCoroutine()
    {
        // Set state in order that no other screenshot will break it...
        state = States.TakingScreenshot;

        // Timing stuff
        float duration = Time.realtimeSinceStartup;

        // Must be here...
        yield return new WaitForEndOfFrame();

        // Do the capture stuff...
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply uploads the read pixels so the sprite built from this texture shows them.
        screenshot.Apply();

        // Write down data
        PhotoData photo = new PhotoData(null, screenshot);

        // Timing...
        durationOfLastScreenshot = Time.realtimeSinceStartup - duration;
        Log("Screenshot taken! Duration was " + durationOfLastScreenshot + "ms");

        // Added before lastScreenshot is set, so the stored photo already has its id and name.
        AddToAlbum(photo);

        // Set last the last screenshot...
        lastScreenshot = photo;

        // Clear lock
        state = States.Idle;
    }

    public static void AddToAlbum(PhotoData aPhoto)
    {
        AddToAlbum(defaultAlbum, aPhoto);
    }

    public static void AddToAlbum(string anAlbumName, PhotoData aPhoto)
    {
        // The first album with a matching name wins. With no match, the photo is only logged and
        // not stored.
        foreach(AlbumData album in albums)
        {
            if (album.name == anAlbumName)
            {
                album.Add(aPhoto);
                Log("Photo added to " + album.name + " album.");
                return;
            }
        }

        Log("No album with name: " + anAlbumName);
    }
}
