/*
 * Switches the app between AR tracking and a selfie mode where the current animal is shown without
 * a target and moved by SelfieObjectController. One component, kept in the static instance, backs
 * the static active and allowRotate properties, so a SelfieMode must have run Awake before Toggle,
 * Activate or Deactivate are called. Activate stops tracking and, after a short delay, shows the
 * animal, stops its movement script, resets the AR camera and adds the controller. Deactivate
 * undoes each of these steps. While active is set, TrackerHandler ignores tracking state changes.
 */
using UnityEngine;
using Prototype;

public class SelfieMode : MonoBehaviour {
	
	/// <summary>
	/// Manager object made by Initialize and destroyed by Reset.
	/// </summary>
	static GameObject parentObject = null;

	static string className;
	static string classColor;
	static string classLogName;

	/// <summary>
	/// Guards Initialize so the manager object is made once; OnDestroy clears it so a later
	/// Initialize can make it again.
	/// </summary>
	public static bool initialized = false;


	[SerializeField] private bool Active;
	[SerializeField] private bool AllowRotate = false;

  /// <summary>
  /// Set in Awake and cleared in OnDestroy; the static properties and Activate dereference it, so
  /// they throw while it is null.
  /// </summary>
  private static SelfieMode instance { get; set; }
  
  public static bool active
  {
    get { return instance.Active; }
    set { instance.Active = value; }
  }

	public static bool allowRotate
	{
		get { return instance.AllowRotate; }
		set { instance.AllowRotate = value; }
	}

	public static void Initialize()
	{
		if (initialized) {
			return;
		}

		// The declaring type's name, read by reflection, names the manager object and forms the
		// log prefix.
		className = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name;
		classLogName = "["+className+"] ";

		parentObject = Utils.CreateManagerObject(className);

		// Check to see if we're going to hide editor object
		if (!Game.showDynamicGameObjects) {
			parentObject.hideFlags = HideFlags.HideInHierarchy;
		}
		initialized = true;
	}

	private void Awake()
	{
		// The last SelfieMode to wake is the one the static API drives.
		instance = this;
		Log("Available...");
	}

	private void OnDestroy()
	{
    initialized = false;
		instance = null;
	}

	public static void Reset()
	{
    Destroy(parentObject);
	}

	private static void Log(string aLog)
	{
    // classLogName is set in Initialize, so messages logged before that have no prefix.
    Debug.Log(classLogName+aLog);
	}

	public static void Toggle()
	{
    Log ("Toggle().");

		if(active)
		{
      Deactivate();
		}
		else
		{
			Activate();
		}

    // Runs after the mode has flipped, on every platform except the Windows player and editor.
    if(Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor )
    {
      XVuforia.ToggleCamera();
    }


  }

	public static  void Activate()
	{
    Log ("Activate().");
    // Tracking is stopped and the searching prompt cleared before active is set.
    XVuforia.StopTracking();

    InterfaceScript.instance.gamePanelScript.searchingTarget = false;
    active = true;
    // The setup runs 0.33 seconds later through Invoke on the instance, so Toggle has already
    // toggled the camera by then.
    instance.Invoke("SetupSelfieAnimal", 0.33f);
   
	}

  /// <summary>
  /// Runs only through the Invoke in Activate; it creates the animal if none exists yet, then shows
  /// it even though no target is tracked.
  /// </summary>
  void SetupSelfieAnimal()
  {
    if (Animals.currentAnimal == null) Animals.Create();
    Animals.currentAnimal.SetActive(true);

    Animals.currentAnimal.GetComponent<TargetRendererToggler>().ShowTrackedObject();


    // The Lemur prefab has its AnimalJumpScript stopped and any other prefab its AnimalWalkScript,
    // so the looked-up component must exist on the chosen prefab.
    if (GameData.animals.currentARAnimal.prefabName == "Lemur") {
      Animals.currentAnimal.GetComponentInChildren<AnimalJumpScript>().StopAll();
    }
    else
    {
      Animals.currentAnimal.GetComponentInChildren<AnimalWalkScript>().StopAll();
    }

    // ARCamera and its first child are reset and the focus and gyro components on that child are
    // turned off, so the camera stays fixed while the animal is moved instead.
    GameObject ARCamera = GameObject.Find("ARCamera");
    ARCamera.transform.Reset(false);

    GameObject cam = ARCamera.transform.GetChild(0).gameObject;
    cam.transform.Reset(false);
    if(cam.GetComponent<ARCameraFocus>() != null)
    {
      cam.GetComponent<ARCameraFocus>().enabled = false;
    }
    if(cam.GetComponent<ARGyroCamera>() != null)
    {
      cam.GetComponent<ARGyroCamera>().enabled = false;
    }

    // From its own Awake and Start, the controller takes over placing, panning, zooming and
    // rotating the animal.
    Animals.currentAnimal.AddComponent<SelfieObjectController>();
  }

  /// <summary>
  /// Expects Animals.currentAnimal to exist; it reverses Activate step by step and clears active
  /// last.
  /// </summary>
  public static void Deactivate()
  {
    Log ("Deactivate().");
    XVuforia.StartTracking();
    InterfaceScript.instance.gamePanelScript.searchingTarget = true;
    
    SelfieObjectController controller = Animals.currentAnimal.GetComponent<SelfieObjectController>();
    // Destroying the controller runs its OnDestroy, which turns inverted culling off on iOS.
    if(controller != null) Destroy(controller);


    Animals.currentAnimal.transform.Reset(false);

    // The controller negates the Y scale on iOS; taking the absolute value turns, for example, -1
    // back into 1.
    var localScale = Animals.currentAnimal.transform.localScale;
    localScale.y = Mathf.Abs(localScale.y);
    Animals.currentAnimal.transform.localScale = localScale;

    GameObject ARCamera = GameObject.Find("ARCamera");
    ARCamera.transform.Reset(false);
    GameObject cam = ARCamera.transform.GetChild(0).gameObject;
    cam.transform.Reset(false);
    // Only components that are present are turned back on, the same ones Activate turned off.
    if(cam.GetComponent<ARCameraFocus>() != null)
    {
      cam.GetComponent<ARCameraFocus>().enabled = true;
    }
    if(cam.GetComponent<ARGyroCamera>() != null)
    {
      cam.GetComponent<ARGyroCamera>().enabled = true;
    }


    active = false;
  }
}
