/*
 * Wraps the Facebook Unity SDK in one MonoBehaviour whose static properties forward to serialized
 * fields on the live instance, so every static accessor needs Awake to have run first. Initialize
 * builds a persistent manager object under the third-party parent. Awake starts the SDK, and
 * OnInit logs an app-opened event and replays OnLogin when a session already exists. Login goes
 * from FB.LogInWithReadPermissions to OnLogin, which stores the token and starts two Graph
 * requests whose callbacks fill userDetails. Photo upload starts at PrepareUploadToAlbum, which
 * tries the partner's stored page tokens one by one through ShareToAlbum, then asks a backend for
 * one more token through GetFallback before giving up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using Prototype;

using Facebook.Unity;

/* ————————————————————————————————————————— */
public class XFacebook : MonoBehaviour {
 
   [SerializeField] private bool LoggedIn;
   [SerializeField] private bool UserCancelled;
   [SerializeField] private XFacebookUserDetails UserDetails;
   [SerializeField] private XFacebookGraphResult GraphResult;

   /// <summary>
   /// Set true in GetUserDetails and cleared in OnLogin and in OnGetUserDetails on both of its
   /// paths; OnGetPicture leaves it untouched.
   /// </summary>
   [SerializeField] private bool WaitingForCallback;
   [SerializeField] private string State;
   [SerializeField] private AccessToken AccessToken;
   [SerializeField] private string AccessTokenString;

   /// <summary>
   /// Only ever written as Connected, in OnLogin.
   /// </summary>
   [SerializeField] private FacebookStateTypes LastState;
   /// <summary>
   /// Passed to LogInWithReadPermissions; being serialized, a value set in the inspector replaces
   /// this initializer.
   /// </summary>
   [SerializeField] private List<string> ReadPermissions = new List<string>() { "public_profile", "email", "user_friends" };

   [SerializeField] private bool CallsAllowed;
   [SerializeField] private bool UseJavascriptAPI;

   /// <summary>
   /// True only while a session found at SDK start-up is being restored, so OnGetUserDetails skips
   /// opening the panels and then clears the flag.
   /// </summary>
   [SerializeField] private bool InstaLogin;

   [SerializeField] private FallbackTokenResult FallbackResult;

   /* ————————————————————————————————————————— */

   public static XFacebook instance { get; private set; }

   /// <summary>
   /// Each static accessor dereferences instance, so any use before Awake or after OnDestroy throws
   /// a NullReferenceException.
   /// </summary>
   public static bool loggedIn { get { return instance.LoggedIn; } set { instance.LoggedIn = value; } }

   public static bool userCancelled { get { return instance.UserCancelled; } set { instance.UserCancelled = value; } }

   public static XFacebookUserDetails userDetails { get { return instance.UserDetails; } set { instance.UserDetails = value; } }

   public static XFacebookGraphResult graphResult { get { return instance.GraphResult; } set { instance.GraphResult = value; } }

   public static bool waitingForCallback { get { return instance.WaitingForCallback; } set { instance.WaitingForCallback = value; } }

   public static string state { get { return instance.State; } set { instance.State = value; } }

   public static AccessToken accessToken { get { return instance.AccessToken; } set { instance.AccessToken = value; } }

   public static string accessTokenString { get { return instance.AccessTokenString; } set { instance.AccessTokenString = value; } }

   public static FacebookStateTypes lastState { get { return instance.LastState; } set { instance.LastState = value; } }

   public static bool callsAllowed { get { return instance.CallsAllowed; } set { instance.CallsAllowed = value; } }

   public static bool useJavascriptAPI { get { return instance.UseJavascriptAPI; } set { instance.UseJavascriptAPI = value; } }

   public static List<string> readPermissions { get { return instance.ReadPermissions; } set { instance.ReadPermissions = value; } }

   public static bool instaLogin { get { return instance.InstaLogin; } set { instance.InstaLogin = value; } }



   /* ————————————————————————————————————————— */

   /* Class specific variables ————————————————————————————————————————— */
   private static string className;
   private static string classColor;
   static string classLogName;
   /// <summary>
   /// Guards Initialize; OnDestroy clears it so a later Initialize builds a new manager object.
   /// </summary>
   public static bool initialized = false;
   public static GameObject parentObject = null;
   public static string pageID = string.Empty;
   public static string pageAccessToken = string.Empty;
   public static string albumID = string.Empty;
   /// <summary>
   /// Starts at -1 because UploadToAlbum increments before indexing, so the first attempt uses
   /// token index 0.
   /// </summary>
   public static int tries = -1;
   public static bool uploadSuccess = false;
   /// <summary>
   /// Set by GetFallback, which limits each PrepareUploadToAlbum run to one backend request; a
   /// second pass past the token list stops instead.
   /// </summary>
   public static bool fallbackUsed = false;

   /* ————————————————————————————————————————— */

   /* Class specific enumerators ————————————————————————————————————————— */
   public enum AppEvents {
      AppOpened, 
      AnimalInstantiated, 
      TookPhoto, 
      ClickLearnMore, 
      Purchase, 
      ClickSupportUs, 
      Bounce
   }

   public enum FacebookStateTypes {
      Unknown, 
      NotAuthorized, 
      Connected
   }

   /// <summary>
   /// Sent as the routeToPurchase parameter of Purchase events, so callers set it before logging
   /// one.
   /// </summary>
   public static string routeToShop = string.Empty;
   /* ————————————————————————————————————————— */

   /* ————————————————————————————————————————— */
   [System.Serializable]
   public class FallbackTokenResult {
      public bool error = true;
      public string accessToken = "0";

      /// <summary>
      /// Reverses the token's characters before ShareToAlbum uses it, e.g. "abc" becomes "cba"; a
      /// null or empty token is left as is.
      /// </summary>
      public void ReverseAccessToken() {
         if (!string.IsNullOrEmpty(accessToken)) {
            accessToken = accessToken.Reverse();
         }
      }
   }
   /* ————————————————————————————————————————— */

   public static void Initialize() {
      // A second call is ignored, so only one manager object exists while initialized stays true.
      if (initialized) {
         return;
      }

      className = MethodBase.GetCurrentMethod().DeclaringType.Name;
      classColor = new Color().RGB(59, 89, 152).ToHex();
      classLogName = "[<color=" + classColor + ">" + className + "</color>] ";

      /* Initialize parent gameobjects ————————————————————————————————————————— */
      parentObject = Utils.CreateManagerObject(className, true);
      // ThirdPartyAssets.parentObject must already exist, or this line throws.
      parentObject.transform.parent = ThirdPartyAssets.parentObject.transform;
      // Keeps the manager object alive across scene loads.
      DontDestroyOnLoad(parentObject);
      /* ————————————————————————————————————————— */

      initialized = true;
   }

   /* ————————————————————————————————————————— */

   void Awake() {
      instance = this;

      // FB.Init runs only once per process; OnInit is its completion callback.
      if (!FB.IsInitialized) {
         // Initialize the Facebook SDK
         FB.Init(OnInit, OnHideUnity);
      }

      callsAllowed = true;

      Log("Available...");
   }

/* ————————————————————————————————————————— */

   void OnDestroy() {
      initialized = false;
      instance = null;
   }

/* ————————————————————————————————————————— */
   
   void Update() {
   }

/* ————————————————————————————————————————— */
   public static void Reset() {
      // Unity defers Destroy to the end of the frame, so the object and its state remain until
      // then.
      Destroy(parentObject);
   }

/* ————————————————————————————————————————— */   

   /* Class specific methods ————————————————————————————————————————— */
   private static void Log(string aLog) {
      Debug.Log(classLogName + aLog);
   }

   /* Class specific methods ————————————————————————————————————————— */
   private void OnApplicationPause(bool pauseStatus) {
      // pauseStatus false means the app is resuming.
      if(!pauseStatus) {
         //app resume
         if (FB.IsInitialized) {
            // On resume without an initialized SDK, Init is called with no callbacks, so OnInit's
            // session replay and app-opened event do not run on this path.
            FB.ActivateApp();
         } else {
            //Handle FB.Init
            FB.Init(null, null);
         }
      }
   }

/* ————————————————————————————————————————— FB SDK ————————————————————————————————————————— */

   /* ————————————————————————————————————————— Initialize ————————————————————————————————————————— */
   private static void OnInit() {
      if (FB.IsInitialized) {
         Log("OnInit(). Facebook SDK initialized.");

         // Only in the editor while playing: the SDK plugin object is marked DontSave so it is not
         // written into the scene.
         if (Application.isEditor && Application.isPlaying) {
            GameObject.Find("UnityFacebookSDKPlugin").hideFlags = HideFlags.DontSave;
         } 

         if (FB.IsLoggedIn) {
            Log("OnInit(). We are already logged in!");
            // Passing null to OnLogin is acceptable here because FB.IsLoggedIn is true, so only
            // the logged-in branch runs and GetUserDetails ignores the result.
            instaLogin = true;
            instance.OnLogin(null);
         }

         // Signal an app activation App Event
         FB.ActivateApp();

         // Logs AppOpened only after a successful init, never after the resume path.
         LogAppEvent(AppEvents.AppOpened);
      }
      else {
         Log("OnInit(). Failed to Initialize the Facebook SDK");
      }
   }

/* ————————————————————————————————————————— */

   private static void OnHideUnity(bool isGameShown) {
   }

   /* ————————————————————————————————————————— LoGIN ————————————————————————————————————————— */

   public static bool EvaluateLogin() {
      // The waiting panel is shown whatever the outcome, so a caller receiving false must handle
      // hiding it.
      InterfaceScript.instance.SetPanelActive("WaitingPanel", true);

      if (FB.IsInitialized && FB.IsLoggedIn) {
         return true;
      }

         return false;
   }

/* ————————————————————————————————————————— */

   public static void DelayLogin() {
      InterfaceScript.instance.SetPanelActive("WaitingPanel", true);

      // Invoke looks up the method by name string, so renaming Login breaks this delayed call; the
      // 0.3 second delay lets the waiting panel appear first.
      instance.Invoke("Login", 0.3f);
   }

/* ————————————————————————————————————————— */

   public void Login() {
      Log("Login(). Trying to login...");
      FB.LogInWithReadPermissions(readPermissions, OnLogin);
   }

/* ————————————————————————————————————————— */

   void OnLogin(ILoginResult result) {
      // Cleared first, then set again by GetUserDetails when the login succeeded.
      waitingForCallback = false;

      if (FB.IsLoggedIn) {
         Log("OnLogin(). User logged in.");
         loggedIn = true;

         XFacebook.accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;

         // The raw token string is kept separately because GetFallback sends and hashes it.
         XFacebook.accessTokenString = XFacebook.accessToken.TokenString;

         XFacebook.lastState = XFacebook.FacebookStateTypes.Connected;
         GetUserDetails(result);
      } else {
         Log("OnLogin(). User cancelled login");

         InterfaceScript.instance.SetPanelActive("WaitingPanel", false);

         // A user cancel and any other failure pick different dialog keys.
         if (result.Cancelled) {
            InterfaceScript.instance.dialog.Show("FacebookLoginCancelled");
         } else {
            InterfaceScript.instance.dialog.Show("FacebookLoginError");
         }
         XFacebook.userCancelled = true;
      }
   }

/* ————————————————————————————————————————— */

   private static void GetUserDetails(ILoginResult result) {
      XFacebook.userDetails = new XFacebookUserDetails();
      // The user ID comes from the token, not from the Graph response.
      XFacebook.userDetails.userID = XFacebook.accessToken.UserId;
      XFacebook.waitingForCallback = true;

      // The two requests are independent and their callbacks can arrive in either order; both
      // write into the userDetails object created just above.
      FB.API("/me?fields=id,email,name", HttpMethod.GET, OnGetUserDetails);
      FB.API("/me/picture?type=square&height=32&width=32", HttpMethod.GET, OnGetPicture);
   }

/* ————————————————————————————————————————— */

   private static void OnGetUserDetails(IGraphResult graphResult) {
      // On error email and name stay unset, the wait flag clears and the waiting panel hides.
      if (!string.IsNullOrEmpty(graphResult.Error)) {
         Log("OnGetUserDetails(). Could not get userdetails.");
         XFacebook.waitingForCallback = false;
         InterfaceScript.instance.SetPanelActive("WaitingPanel", false);

         return;
      }

      Log("OnGetUserDetails().");

      // email is present only when the user granted it, so each field is copied only when its key
      // exists.
      if (graphResult.ResultDictionary.ContainsKey("email")) {
         XFacebook.userDetails.email = (string)graphResult.ResultDictionary["email"];
      }

      if (graphResult.ResultDictionary.ContainsKey("name")) {
         XFacebook.userDetails.name = (string)graphResult.ResultDictionary["name"];
      }

      XFacebook.waitingForCallback = false;

      // A normal login moves from the waiting panel to the share panel; a silent start-up restore
      // does not.
      if (!instaLogin) {
         InterfaceScript.instance.SetPanelActive("WaitingPanel", false);
         InterfaceScript.instance.SetPanelActive("SupportSharePanel", true);
      }

      instaLogin = false;
   }

/* ————————————————————————————————————————— */

   private static void OnGetPicture(IGraphResult graphResult) {
      // A picture error only logs; profileImage stays null.
      if (!string.IsNullOrEmpty(graphResult.Error)) {
         Debug.Log(classLogName + "could not get picture.");
         return;
      }

      // The sprite spans the whole returned texture (32 by 32 as requested) with its pivot at the
      // bottom-left corner.
      XFacebook.userDetails.profileImage = Sprite.Create(graphResult.Texture, new Rect(0, 0, graphResult.Texture.width, graphResult.Texture.height), new Vector2(0, 0));
      XFacebook.userDetails.profileImage.name = "ProfileImage";
   }

   /* ————————————————————————————————————————— Share ————————————————————————————————————————— */
   public static void ShareURL() {
      // Without an initialized SDK and a session it returns silently with no dialog.
      if (!FB.IsInitialized || !FB.IsLoggedIn) {
         return;
      }

      System.Uri link = new System.Uri("https://www.facebook.com/safaricentralgame/");
      string contentTitle = "Safari Central";
      string contentDescription = "Safari Central Game";

      FB.ShareLink(link, contentTitle, contentDescription, null, OnShareResult);
   }

/* ————————————————————————————————————————— */

   private static void OnShareResult(IShareResult shareResult) {
      Debug.Log(shareResult.ToStringNullOk());
   }

   /* ————————————————————————————————————————— Like ————————————————————————————————————————— */

   public static void Like() {
   }

/* ————————————————————————————————————————— */

   private static void OnLike(IGraphResult result) {
      Debug.Log(result.ToStringNullOk());
   }

   /* ————————————————————————————————————————— https://developers.facebook.com/docs/graph-api/photo-uploads ————————————————————————————————————————— */

   public static FallbackTokenResult fallbackResult {
      get {
         return instance.FallbackResult;
      }

      set {
         instance.FallbackResult = value;
      }
   }

/* ————————————————————————————————————————— */

   public static void PrepareUploadToAlbum() {
      // Resets the retry state so each upload run starts from the first stored token with the
      // fallback unused.
      tries = -1;
      uploadSuccess = false;
      fallbackUsed = false;

      pageID = GameData.partners.mainPartner.facebookData.pageID;
      // Only the first configured album is used.
      albumID = GameData.partners.mainPartner.facebookData.photoAlbums[0].albumID;

      UploadToAlbum();
   }

/* ————————————————————————————————————————— */

   public static void UploadToAlbum() {
      // Increment before the bound check: with 3 stored tokens, calls 1 to 3 use indices 0, 1 and
      // 2, and call 4 has tries 3 >= 3, so it goes to the fallback.
      tries++;

      if (tries >= GameData.partners.mainPartner.facebookData.accesstokens.Count) {
         if (fallbackUsed) {
            Log("UploadToAlbum(). Fallback used. Fallback failed. Stopping");

            // After the fallback token has also been rejected, the run ends on the failure dialog
            // and leaves the waiting screen.
            InterfaceScript.instance.dialog.Show("Custom");
            InterfaceScript.instance.OnButton("WaitingBackButton");
         } else {
            Log("UploadToAlbum(). Maximum amount of tries reached. Trying the fallback!");

            instance.StartCoroutine(instance.GetFallback());
         }
      } else {
         // The log shows the attempt number counted from 1.
         Log("UploadToAlbum(). Try: " + (tries + 1));

         pageAccessToken = GameData.partners.mainPartner.facebookData.accesstokens[tries];
         instance.StartCoroutine(instance.ShareToAlbum(pageID, albumID, pageAccessToken));
      }
   }

/* ————————————————————————————————————————— */

   private IEnumerator ShareToAlbum(string aPageID, string anAlbumID, string aPageAccessToken) {
      // The user's token is needed for its UserId, which the tags field uses.
      bool initialError = false;

      if (accessToken == null) {
         initialError = true;
      } else if (string.IsNullOrEmpty(accessToken.UserId)) {
         initialError = true;
      }

      if (initialError) {
         UploadFailure();
         Log("No accessToken or no proper userID");

         yield break;
      }

      WWWForm form = new WWWForm();

      // The request is authorized with the page token passed in, not the user's token.
      form.AddField("access_token", aPageAccessToken); // Access token for the Safari Central Facebook Page

      // The IDs of other profiles that you can also tag in this post
      string json = JsonUtility.ToJson(new XFacebookTag(accessToken.UserId));
      // Graph expects a JSON array, so the single tag object is wrapped in brackets.
      form.AddField("tags", "[" + json + "]");

      // The name of a location associated with this post
      form.AddField("place", aPageID);

      // The caption of the upload to the album
      string message = GameData.animals.currentARAnimal.animalName + " ";
      string hashtags = string.Empty;

      // Partner hashtags come first, then the animal's, each followed by a space; the last space
      // is then trimmed, e.g. name "Lion", ["#a"] and ["#b"] give "Lion #a #b". With no hashtags
      // the message keeps a trailing space.
      foreach (string hashtag in GameData.partners.mainPartner.facebookData.hashTags) {
         hashtags += hashtag + " ";
      }

      foreach (string hashtag in GameData.animals.currentARAnimal.hashTags) {
         hashtags += hashtag + " ";
      }

      if (hashtags.Length > 0) {
         hashtags = hashtags.Substring(0, hashtags.Length - 1);
      }
      message += hashtags;

      form.AddField("message", message);

      // The image to upload. The image must be at least 200 pixels wide, and its aspect ratio must be between 9:16 and 16:9.
      byte[] dataToSave = Gallery.lastScreenshot.texture.EncodeToPNG();
      // The last screenshot is sent as PNG bytes in the multipart form.
      form.AddBinaryData("image", dataToSave, "SafariCentral.png");

      // Posts to the album's photos edge on the Graph endpoint.
      string url = "https://graph.facebook.com/" + anAlbumID + "/photos";
      using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form)) {
         // The coroutine suspends until the request completes.
         yield return www.Send();
         // isError covers only transport failures; HTTP error statuses arrive in the else branch
         // with a body.
         if (www.isError) {
            UploadFailure();
            Log(www.isError + " - " + www.error);
         } else {
            string outputLog = "ShareToAlbum(). " + www.responseCode + " - " + www.url + "\n";
            var headers = www.GetResponseHeaders();

            foreach (KeyValuePair<string, string> entry in headers) {
               outputLog += entry.Key + " - " + entry.Value + "\n";
            }

            Log(outputLog);
            Log(www.downloadHandler.text);

            // A fresh object per response so fields from an earlier attempt do not carry over.
            graphResult = new XFacebookGraphResult();
            JsonUtility.FromJsonOverwrite(www.downloadHandler.text, graphResult);

            if (www.responseCode == 200) {
               uploadSuccess = true;
               UploadSuccess();
            } else {
               // Code 190 marks an invalid page token, so the next stored token, and finally the
               // fallback, is tried. Any other non-200 code but 322 is a failure.
               if (graphResult.hasError && graphResult.error.code == 190) {
                  // Error validating access token.
                  uploadSuccess = false;
                  // Starts the next attempt as a new coroutine; this one then ends.
                  UploadToAlbum();
               } else if (graphResult.hasError && graphResult.error.code == 322) {
                  uploadSuccess = true;
                  UploadSuccess();
               } else {
                  UploadFailure();
               }
            }
         }
      }
   }

/* ————————————————————————————————————————— */

   private static void UploadFailure() {
      // Shows the generic dialog and presses the waiting screen's back button to leave it.
      InterfaceScript.instance.dialog.Show("Custom");
      InterfaceScript.instance.OnButton("WaitingBackButton");
   }

/* ————————————————————————————————————————— */

   private static void UploadSuccess() {
      // Same exit as UploadFailure but with the success dialog.
      InterfaceScript.instance.dialog.Show("PhotoSupportShareDone");
      InterfaceScript.instance.OnButton("WaitingBackButton");
   }

/* ————————————————————————————————————————— */

   private IEnumerator GetFallback() {
      Log("GetFallback()");
      // Set before the request, so if the fallback token is rejected with code 190, UploadToAlbum
      // stops instead of fetching again.
      fallbackUsed = true;

      string url = "https://safaricentral.backend.example/backup/helper.php";
      WWWForm form = new WWWForm();
      // Requires a logged-in user; a null accessToken throws here.
      string userID = accessToken.UserId;
      string condiment = GameData.partners.mainPartner.facebookData.condiment;
      form.AddField("userID", userID);
      form.AddField("accessToken", accessTokenString);
      // The hash covers userID, token and the partner value concatenated in that order, so
      // changing the order changes the hash.
      string preHash = userID + accessTokenString + condiment;
      form.AddField("hash", preHash.ToMD5());

      UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form);

      www.SetRequestHeader("user-agent", "SafariCentralApp");

      using (www) {
         yield return www.Send();
         if (www.isError) {
            UploadFailure();
            Log(www.isError + " - " + www.error);
         } else {
            // Any status other than 200 fails without parsing the body.
            if (www.responseCode != 200) {
               UploadFailure();
            } else {
               fallbackResult = new FallbackTokenResult();
               JsonUtility.FromJsonOverwrite(www.downloadHandler.text, fallbackResult);
               // The token must be reversed before it is used in ShareToAlbum.
               fallbackResult.ReverseAccessToken();

               if (fallbackResult.error) {
                  UploadFailure();
               } else {
                  // Uses the page and album stored by PrepareUploadToAlbum.
                  instance.StartCoroutine(instance.ShareToAlbum(pageID, albumID, fallbackResult.accessToken));
               }
            }
         }
      }
   }


   /* ————————————————————————————————————————— AppEvents ————————————————————————————————————————— */

   public static void LogAppEvent(AppEvents anAppEvent) {
      // Forwards with no payload, so Purchase must use the two-argument overload.
      LogAppEvent(anAppEvent, null);
   }

/* ————————————————————————————————————————— */

   public static void LogAppEvent(AppEvents anAppEvent, System.Object anObject) {
      Log("LogAppEvent(). AppEvent is " + anAppEvent);

      switch (anAppEvent) {
         case AppEvents.AppOpened:
            FB.LogAppEvent("AppOpened", 1, null);
            break;
         case AppEvents.AnimalInstantiated:
            FB.LogAppEvent("AnimalInstantiated", 1, null);
            break;
         case AppEvents.TookPhoto:
            FB.LogAppEvent("TookPhoto", 1, null);
            break;
         case AppEvents.ClickLearnMore:
            FB.LogAppEvent("ClickLearnMore", 1, null);
            break;
         case AppEvents.ClickSupportUs:
            FB.LogAppEvent("ClickSupportUs", 1, null);
            break;
         case AppEvents.Bounce:
            FB.LogAppEvent("Bounce", 1, null);
            break;
         case AppEvents.Purchase:
            // Purchase requires the billing product as anObject; another type throws
            // InvalidCastException and null throws on the next property read.
            VoxelBusters.NativePlugins.BillingProduct bp = (VoxelBusters.NativePlugins.BillingProduct)anObject;
            var parameters = new Dictionary<string, object>();
            parameters["productID"] = bp.ProductIdentifier;
            parameters["routeToPurchase"] = routeToShop;

            // Sends the product price and currency with the product ID and route parameters.
            FB.LogPurchase(bp.Price, bp.CurrencyCode, parameters);
            break;
      }
   }

/* ————————————————————————————————————————— */
}
