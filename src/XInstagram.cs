/*
 * Sets up a persistent manager object for Instagram the same way the Facebook wrapper does.
 * Initialize builds it once under the third-party parent, Awake publishes the instance, and
 * OnDestroy clears both so Initialize can run again.
 */
using UnityEngine;
using System.Reflection;

/* ----------------------------------------------------------------------- */
public class XInstagram : MonoBehaviour {
	/// <summary>
	/// Guards Initialize; OnDestroy resets it.
	/// </summary>
	public static bool initialized = false;
	public static GameObject parentObject = null;

/* ----------------------------------------------------------------------- */
	/* Class specific variables */
	private static string className;
   private static string classColor;
   static string classLogName;
/* ----------------------------------------------------------------------- */

	public static XInstagram instance {
		get;
		private set;
	}

	public static void Initialize() {
		if (initialized) {
			return;
		}

      className = MethodBase.GetCurrentMethod().DeclaringType.Name;
      classLogName = "[" + className + "] ";
      classColor = new Color().RGB(206, 37, 137).ToHex();
      classLogName = "[<color=" + classColor + ">" + className + "</color>] ";

      /* Initialize parent gameobjects ————————————————————————————————————————— */
      parentObject = Utils.CreateManagerObject(className, true);
		// ThirdPartyAssets.parentObject must exist before Initialize.
		parentObject.transform.parent = ThirdPartyAssets.parentObject.transform;
		DontDestroyOnLoad(parentObject);
      /* ————————————————————————————————————————— */

      initialized = true;
	}

/* ----------------------------------------------------------------------- */

	void Awake() {
		instance = this;
		Log("Available...");
	}

/* ----------------------------------------------------------------------- */

	void OnDestroy() {
		initialized = false;
		instance = null;
	}

/* ----------------------------------------------------------------------- */

	void Update() {
	}

/* ----------------------------------------------------------------------- */

	public static void Reset() {
      // Unity destroys the object at the end of the frame.
      Destroy(parentObject);
	}

/* ----------------------------------------------------------------------- */

   /* Class specific methods ————————————————————————————————————————— */
   private static void Log(string aLog) {
      // Uses the colored prefix built in Initialize; before that, the prefix is null and the
      // message is logged alone.
      Debug.Log(classLogName + aLog);
   }

/* ----------------------------------------------------------------------- */
}
