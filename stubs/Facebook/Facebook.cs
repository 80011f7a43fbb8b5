// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt). The host says how the
// next sign-in answers (a user, a cancel or an error) and whether a session is already signed in;
// the Graph calls the game makes answer with that user; app events, purchases and shares are
// recorded where a test can read them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }
    public interface IShareResult : IResult { }

    class Result : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
        public string Shared { get; set; }
        public override string ToString() { return "Result: error=" + Error + " cancelled=" + Cancelled + " shared=" + Shared; }
    }

    public class AccessToken
    {
        public AccessToken(string aTokenString, string aUserId) { TokenString = aTokenString; UserId = aUserId; }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    public static class FB
    {
        public enum LoginAnswer { Accept, Cancel, Error }

        #region What the host and tests set and read
        /// <summary>How the next sign-in answers; unset, the sign-in waits for it.</summary>
        public static LoginAnswer? nextLogin;
        public static string userId, userName, userEmail;
        public static readonly List<(string name, float? value, Dictionary<string, object> parameters)> loggedEvents = new List<(string, float?, Dictionary<string, object>)>();
        public static readonly List<(float amount, string currency, Dictionary<string, object> parameters)> loggedPurchases = new List<(float, string, Dictionary<string, object>)>();
        public static readonly List<Uri> sharedLinks = new List<Uri>();
        static FacebookDelegate<ILoginResult> pendingLogin;

        /// <summary>Sets how the sign-in answers, and answers one that is waiting.</summary>
        public static void AnswerLogin(LoginAnswer anAnswer, string aUserId = null, string aName = null, string anEmail = null)
        {
            nextLogin = anAnswer;
            if (aUserId != null) { userId = aUserId; userName = aName; userEmail = anEmail; }
            if (pendingLogin != null) { var cb = pendingLogin; pendingLogin = null; Answer(cb); }
        }

        /// <summary>A session that is already signed in when the game starts.</summary>
        public static void SignedInAtStart(string aUserId, string aName, string anEmail)
        {
            userId = aUserId; userName = aName; userEmail = anEmail;
            IsLoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken(Token(aUserId), aUserId);
        }

        public static void Reset()
        {
            IsInitialized = false; IsLoggedIn = false; nextLogin = null; pendingLogin = null;
            userId = userName = userEmail = null;
            AccessToken.CurrentAccessToken = null;
            loggedEvents.Clear(); loggedPurchases.Clear(); sharedLinks.Clear();
        }
        #endregion

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        /// <summary>
        /// Permissions are ignored and no dialog shows; the answer comes from nextLogin, at once or
        /// later through AnswerLogin.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (nextLogin == null) pendingLogin = callback;
            else Answer(callback);
        }

        static string Token(string aUserId) { return "user-token-" + aUserId; }

        static void Answer(FacebookDelegate<ILoginResult> aCallback)
        {
            var r = new Result();
            if (nextLogin == LoginAnswer.Accept)
            {
                IsLoggedIn = true;
                AccessToken.CurrentAccessToken = new AccessToken(Token(userId), userId);
            }
            else if (nextLogin == LoginAnswer.Cancel) r.Cancelled = true;
            else r.Error = "Login failed";
            aCallback?.Invoke(r);
        }

        /// <summary>
        /// The method is ignored and only queries beginning with /me are answered, from the
        /// host-set user, with a blank 32 by 32 texture for /me/picture; the Graph API also answers
        /// other paths.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var r = new Result();
            if (!IsLoggedIn) r.Error = "Not signed in";
            else if (query.StartsWith("/me/picture")) r.Texture = new Texture2D(32, 32);
            else if (query.StartsWith("/me"))
            {
                r.ResultDictionary["id"] = userId;
                if (userName != null) r.ResultDictionary["name"] = userName;
                if (userEmail != null) r.ResultDictionary["email"] = userEmail;
            }
            else r.Error = "Unknown query " + query;
            callback?.Invoke(r);
        }

        /// <summary>
        /// No share dialog opens: the title, description and photo are ignored, and the callback
        /// gets a success at once, never a cancel.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            sharedLinks.Add(contentURL);
            callback?.Invoke(new Result { Shared = contentURL.ToString() });
        }

        /// <summary>
        /// App events and purchases are only recorded here for the host to read; the SDK sends them
        /// on.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            loggedEvents.Add((logEvent, valueToSum, parameters));
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            loggedPurchases.Add((logPurchase, currency, parameters));
        }
    }

    public static class Utilities
    {
        public static string ToStringNullOk(this object anObject) { return anObject == null ? "null" : anObject.ToString(); }
    }
}
