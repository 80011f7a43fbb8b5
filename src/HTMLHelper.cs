/*
 * Tracks page details for the browser build. Initialize first makes sure ThirdPartyAssets is
 * initialized, then creates an object through Utils.CreateManagerObject under that parent. Awake
 * stores the instance, keeps its object across scene loads, allows calls only in a WebGL player
 * and takes the domain from the page URL. When the user permits geolocation, Awake also fetches it
 * into User.geoLocation. The static browser and domain properties go through that instance, so
 * they fail before Awake has run.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;

public class HTMLHelper : MonoBehaviour
{
    public static bool initialized = false;

    public static HTMLHelper instance { get; private set; }
    static string className;

    static public bool callsAllowed;

    [SerializeField]
    private string Browser = "Offline";
    [SerializeField]
    private string Domain = "localHost";

    public static string browser
    {
        get { return instance.Browser; }
        set { instance.Browser = value; }
    }

    public static string domain
    {
        get { return instance.Domain; }
        set { instance.Domain = value; }
    }

    public static GameObject parentObject = null;

    // Methods
    public static void Initialize()
    {
        if (initialized)
            return;

        if (ThirdPartyAssets.initialized == false)
            ThirdPartyAssets.Initialize();

        className = MethodBase.GetCurrentMethod().DeclaringType.Name;

        parentObject = Utils.CreateManagerObject(className);
        // This parenting needs ThirdPartyAssets.parentObject to exist, which is why
        // ThirdPartyAssets is initialized first.
        parentObject.transform.parent = ThirdPartyAssets.parentObject.transform;

        initialized = true;
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        callsAllowed = Application.platform == RuntimePlatform.WebGLPlayer;
        domain = Utils.GetDomain(Application.absoluteURL);
        
        if (User.allowGeoLocation)
            StartCoroutine(GetGeoData());

        Debug.Log("[" + className + "] Available...");
    }

    public static void Reset()
    {
       
    }
    
    IEnumerator GetGeoData()
    {
        User.geoLocation = new UserDataGeoLocation();
        using (WWW someRequest = new WWW("https://freegeoip.net/json/"))
        {
            yield return someRequest;
            // FromJsonOverwrite fills the object created above and keeps its defaults for any keys
            // the response lacks.
            JsonUtility.FromJsonOverwrite(someRequest.text, User.geoLocation);
        }
    }
}
