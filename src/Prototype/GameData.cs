using UnityEngine;
using System.Reflection;

namespace Prototype
{
    /// <summary>
    /// Script can be used to create scene independend GameObjects or information that is stored 'always'
    /// in the game.
    /// </summary>
    public class GameData : MonoBehaviour
    {
        #region Manager fields
        // Script ClassName
        static string className;
        static string classLogName;

        // Starting sequence...
        public static bool initialized = false;

        public static bool showDynamicGameObjects = false;
        #endregion

        // Our main object
        /// <summary>
        /// Creates instance within scene in order to mimic an Singleton Instance (AS3) which was best
        /// parctice to small projects in development.
        /// </summary>
        static GameObject parentObject = null;
        static GameData instance { get; set; }

        [SerializeField]
        private GameDataWrapper gameDataWrapper;

        #region Game Data Variables
        // Accessors...
        public static int amountOfPhotosPerBronzePurchase
        {
            // All accessors throw until Awake sets instance, and again after OnDestroy. Setters
            // change only the runtime copy.
            get { return instance.gameDataWrapper.amountOfPhotosPerBronzePurchase; }
            set { instance.gameDataWrapper.amountOfPhotosPerBronzePurchase = value; }
        }

        public static GameDataAnimals animals
        {
            get { return instance.gameDataWrapper.animals; }
            set { instance.gameDataWrapper.animals = value; }
        }

        public static GameDataPartners partners
        {
            get { return instance.gameDataWrapper.partners; }
            set { instance.gameDataWrapper.partners = value; }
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
            // Hides the object only from the Hierarchy window. It still runs.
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
        void Awake()
        {
            instance = this;

            // Load GameDataWrapper
            gameDataWrapper = Instantiate(Resources.Load<GameDataWrapper>("Data/GameDataWrapper"));
            // In play mode this picks the main partner, so partners.mainPartner is set once Awake
            // finishes.
            gameDataWrapper.Initialize();

            // Initilized...
            Log("Available...");
        }

        void OnDestroy()
        {
            // Clearing the flag lets Initialize create a fresh manager after Reset.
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

        // Update is called once per frame
        void Update()
        {

        }
    }
}
