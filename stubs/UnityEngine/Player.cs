// Stand-in for the engine's (Unity's) player loop. Not the engine: it keeps the scene's objects,
// sends the MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy), runs coroutines, Invoke and delayed Destroy, and loads scenes through a builder that
// the host hands in. The host calls Player.Start once and Player.Step for every frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static bool buildingAsset;
        static int loading;
        static readonly List<GameObject> pendingAwake = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly object NextFrame = new object(), EndOfFrame = new object();
        static string pendingScene;

        /// <summary>Builds the named scene's objects, as the scene file would hold them (the host's part).</summary>
        public static Action<string> sceneBuilder;
        /// <summary>The game's scripts, where prefab component names and start methods are looked up.</summary>
        public static Assembly gameAssembly;
        /// <summary>Runs once a frame after Update (the tween stand-in advances here).</summary>
        internal static Action frameUpdate;
        internal static Action onReset;

        /// <summary>Starts the game as the engine does: start methods, then the first scene.</summary>
        public static void Start(Assembly aGameAssembly, string aFirstScene)
        {
            gameAssembly = aGameAssembly;
            RunStartMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
            LoadSceneNow(aFirstScene);
            RunStartMethods(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunStartMethods(RuntimeInitializeLoadType aType)
        {
            foreach (Type t in gameAssembly.GetTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && a.loadType == aType) m.Invoke(null, null);
                }
            }
        }

        /// <summary>Steps one frame of aDeltaTime seconds.</summary>
        public static void Step(float aDeltaTime = 1f / 60f)
        {
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
            Time.Advance(aDeltaTime);
            Input.BeginFrame();
            foreach (var b in Behaviours())
            {
                if (b.isActiveAndEnabled && b.awoken && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Send(b, "Start", null) is IEnumerator e) StartCoroutine(b, e, "Start");
                }
            }
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "Update", null);
            foreach (var inv in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Send(inv.owner, inv.method, null);
            }
            ResumeCoroutines(false);
            frameUpdate?.Invoke();
            Animator.StepAll(aDeltaTime);
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate", null);
            foreach (var cam in Camera.allCameras)
            {
                var onCamera = cam.GetComponents<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToArray();
                foreach (var m in onCamera) Send(m, "OnPreRender", null);
                foreach (var m in onCamera) Send(m, "OnPostRender", null);
            }
            ResumeCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.target);
            }
        }

        /// <summary>Destroys every object and clears all engine state (between tests).</summary>
        public static void Reset()
        {
            foreach (var go in sceneObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            sceneObjects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            SceneManagement.SceneManager.Clear();
            Resources.Clear();
            Time.Clear();
            Input.Clear();
            onReset?.Invoke();
        }

        #region Scenes
        internal static void RequestScene(string aName) { pendingScene = aName; }

        static void LoadSceneNow(string aName)
        {
            foreach (var go in sceneObjects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(go);
            SceneManagement.SceneManager.SetActive(aName);
            BeginLoading();
            sceneBuilder?.Invoke(aName);
            EndLoading();
            SceneManagement.SceneManager.RaiseLoaded(aName);
        }

        internal static void BeginLoading() { loading++; }
        internal static void EndLoading()
        {
            if (--loading > 0) return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var go in list) Refresh(go, false);
        }
        #endregion

        #region Objects and messages
        internal static void Register(GameObject aGameObject)
        {
            sceneObjects.Add(aGameObject);
            if (loading > 0) pendingAwake.Add(aGameObject);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return sceneObjects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void ActivationChanged(GameObject aGameObject) { Refresh(aGameObject, true); }
        internal static void EnabledChanged(Behaviour aBehaviour) { Refresh(aBehaviour); }

        internal static void ComponentAdded(Component aComponent)
        {
            if (aComponent.gameObject.isAsset) return;
            if (loading > 0) { if (!pendingAwake.Contains(aComponent.gameObject)) pendingAwake.Add(aComponent.gameObject); return; }
            if (aComponent is Behaviour b) Refresh(b);
        }

        static void Refresh(GameObject aGameObject, bool aChildren)
        {
            if (aGameObject.isAsset || aGameObject.destroyed) return;
            foreach (var b in aGameObject.components.OfType<Behaviour>().ToList()) Refresh(b);
            if (aChildren) foreach (Transform c in aGameObject.transform) Refresh(c.gameObject, true);
        }

        static void Refresh(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (go.isAsset || b.destroyed || loading > 0 && pendingAwake.Contains(go)) return;
            if (go.activeInHierarchy)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake", null);
                }
                if (b.enabled && !b.enabledCalled && !b.destroyed && go.activeInHierarchy)
                {
                    b.enabledCalled = true;
                    Send(b, "OnEnable", null);
                }
            }
            if (b.enabledCalled && !(b.enabled && go.activeInHierarchy))
            {
                b.enabledCalled = false;
                Send(b, "OnDisable", null);
                if (!go.activeInHierarchy && b is MonoBehaviour m) StopCoroutines(m, c => true);
            }
        }

        internal static MethodInfo FindMethod(Type aType, string aName, int anArgs)
        {
            if (methods.TryGetValue((aType, aName, anArgs), out var found)) return found;
            for (Type t = aType; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == aName && m.GetParameters().Length == anArgs);
            }
            methods[(aType, aName, anArgs)] = found;
            return found;
        }

        internal static object Send(Component aTarget, string aMethod, object anArgument)
        {
            MethodInfo m = anArgument != null ? FindMethod(aTarget.GetType(), aMethod, 1) : null;
            m = m ?? FindMethod(aTarget.GetType(), aMethod, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(aTarget, m.GetParameters().Length == 1 ? new[] { anArgument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void QueueDestroy(Object aTarget, float aTime) { destroyQueue.Add((aTarget, aTime)); }

        internal static void DestroyNow(Object aTarget)
        {
            if (aTarget == null) return;
            if (aTarget is GameObject go)
            {
                foreach (Transform c in go.transform) DestroyNow(c.gameObject);
                foreach (var comp in go.components.ToList()) DestroyComponent(comp);
                go.transform.parent?.children.Remove(go.transform);
                sceneObjects.Remove(go);
                go.destroyed = true;
            }
            else if (aTarget is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else aTarget.destroyed = true;
        }

        static void DestroyComponent(Component aComponent)
        {
            if (aComponent is Behaviour b)
            {
                if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable", null); }
                if (b.awoken) Send(b, "OnDestroy", null);
                if (b is MonoBehaviour m) { StopCoroutines(m, c => true); CancelInvokes(m); }
            }
            aComponent.destroyed = true;
        }

        /// <summary>Instantiate: copies the hierarchy and each component's serialized fields.</summary>
        internal static GameObject Clone(GameObject anOriginal)
        {
            var map = new Dictionary<Object, Object>();
            bool asset = buildingAsset;
            buildingAsset = false;
            BeginLoading();
            GameObject copy = CloneTree(anOriginal, null, map);
            copy.name = anOriginal.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c) Serialization.CopyFields(c, pair.Value, map);
            EndLoading();
            buildingAsset = asset;
            return copy;
        }

        static GameObject CloneTree(GameObject anOriginal, Transform aParent, Dictionary<Object, Object> aMap)
        {
            var copy = new GameObject(anOriginal.name, false) { tag = anOriginal.tag, layer = anOriginal.layer };
            aMap[anOriginal] = copy;
            foreach (var c in anOriginal.components)
            {
                Component cc;
                if (c is Transform)
                {
                    if (c is RectTransform) copy.AddComponent<RectTransform>();
                    cc = copy.transform;
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.Attach(copy);
                    copy.components.Add(cc);
                    if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                }
                aMap[c] = cc;
            }
            copy.transform.localPosition = anOriginal.transform.localPosition;
            copy.transform.localRotation = anOriginal.transform.localRotation;
            copy.transform.localScale = anOriginal.transform.localScale;
            if (aParent != null) copy.transform.SetParent(aParent, false);
            foreach (Transform child in anOriginal.transform) CloneTree(child.gameObject, copy.transform, aMap);
            if (!anOriginal.activeSelf) copy.SetActive(false);
            return copy;
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour anOwner, IEnumerator aRoutine, string aName)
        {
            var co = new Coroutine { owner = anOwner, methodName = aName };
            co.stack.Push(aRoutine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); break; }
                if (!moved) { co.stack.Pop(); continue; }
                object cur = top.Current;
                co.waitFrame = Time.frameCount;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (cur is Coroutine || cur is AsyncOperation) co.waitingFor = cur;
                else if (cur is WaitForSeconds w) co.waitingFor = Time.time + w.seconds;
                else if (cur is WaitForEndOfFrame) co.waitingFor = EndOfFrame;
                else co.waitingFor = NextFrame;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(bool anEndOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                object w = co.waitingFor;
                bool go;
                // When a coroutine waits on an AsyncOperation, the frame blocks for up to ten
                // seconds on its task here and resumes in that same frame if the task finishes,
                // while Unity never blocks and resumes on a later frame once the operation is
                // done.
                if (anEndOfFrame) go = w == EndOfFrame;
                else if (w == EndOfFrame) go = false;
                else if (co.waitFrame >= Time.frameCount) go = false;
                else if (w is float t) go = Time.time >= t - 1e-5f;
                else if (w is Coroutine c) go = c.done;
                else if (w is AsyncOperation op) go = op.task == null || op.task.Wait(10000);
                else go = true;
                if (go) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour anOwner, Func<Coroutine, bool> aMatch)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)anOwner && aMatch(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour anOwner, string aMethod, float aDelay) { invokes.Add((anOwner, aMethod, Time.time + aDelay)); }
        internal static void CancelInvokes(MonoBehaviour anOwner, string aMethod = null) { invokes.RemoveAll(i => i.owner == (object)anOwner && (aMethod == null || i.method == aMethod)); }
        #endregion
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This gives game time, which advances only through Step, while Unity's
        /// realtimeSinceStartup follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; private set; }
        internal static void Advance(float aDelta) { deltaTime = aDelta; time += aDelta; frameCount++; }
        internal static void Clear() { time = 0; deltaTime = 0; frameCount = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object aMessage) { Write(aMessage, LogType.Log); }
        public static void LogWarning(object aMessage) { Write(aMessage, LogType.Warning); }
        public static void LogError(object aMessage) { Write(aMessage, LogType.Error); }
        public static void LogException(Exception anException) { Write(anException, LogType.Exception); }
        static void Write(object aMessage, LogType aType)
        {
            string text = aMessage == null ? "Null" : aMessage.ToString();
            Console.Out.WriteLine(aType == LogType.Log ? text : aType + ": " + text);
            Application.Raise(text, aType);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string aSceneName) { Player.RequestScene(aSceneName); }
        internal static void SetActive(string aName) { active = new Scene { name = aName }; }
        internal static void RaiseLoaded(string aName) { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
        internal static void Clear() { sceneLoaded = null; active = default(Scene); }
    }
}
