// Stand-in for the engine's (Unity's) object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour with their messages, coroutines and Invoke. Not the engine: enough of
// a player that the game's scripts run; the frame loop is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        int id = nextId++;
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return id; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !Alive(a);
            if (ReferenceEquals(a, null)) return !Alive(b);
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && !Alive(this); }
        public override int GetHashCode() { return id; }
        /// <summary>
        /// The type name is given without its namespace here, e.g. "Player (GameObject)", while
        /// Unity writes the full name, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object anObject) { Destroy(anObject, 0f); }
        public static void Destroy(Object anObject, float aDelay)
        {
            if (!Alive(anObject)) return;
            Player.QueueDestroy(anObject, Time.time + aDelay);
        }

        public static void DontDestroyOnLoad(Object anObject)
        {
            GameObject go = anObject as GameObject ?? (anObject as Component)?.gameObject;
            // For a child object this stub marks the child's root as kept, while Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning for a child.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Player.Clone(go);
            if (original is Component c) return Player.Clone(c.gameObject).GetComponent(c.GetType());
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Serialization.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        /// <summary>
        /// Only components on active scene objects are searched here, so a type that is not a
        /// Component, such as a ScriptableObject, always gives an empty array, while Unity also
        /// returns such loaded objects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type aType)
        {
            var found = Player.sceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => aType.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)).ToList();
            Array result = Array.CreateInstance(aType, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool isAsset;
        bool active = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string aName) : this(aName, Player.buildingAsset) { }
        public GameObject(string aName, params Type[] aComponents) : this(aName, Player.buildingAsset)
        {
            foreach (Type t in aComponents) AddComponent(t);
        }
        internal GameObject(string aName, bool anAsset)
        {
            name = aName;
            isAsset = anAsset;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            if (!isAsset) Player.Register(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool aValue)
        {
            if (active == aValue) return;
            active = aValue;
            Player.ActivationChanged(this);
        }

        /// <summary>
        /// Any string is compared here, while Unity logs an error when the tag is not defined in
        /// its tag list.
        /// </summary>
        public bool CompareTag(string aTag) { return tag == aTag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type aType)
        {
            foreach (RequireComponent rc in aType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            if (aType == typeof(RectTransform) || aType.IsSubclassOf(typeof(Transform)))
            {
                var rt = (Transform)Activator.CreateInstance(aType);
                transform.ReplaceWith(rt);
                components[0] = rt;
                transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(aType, true);
            c.Attach(this);
            components.Add(c);
            Player.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type aType) { return components.FirstOrDefault(c => aType.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool anIncludeInactive = false) { return GetComponentsInChildren<T>(anIncludeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool anIncludeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, anIncludeInactive, result);
            return result.ToArray();
        }
        static void Collect<T>(Transform t, bool anIncludeInactive, List<T> aResult)
        {
            if (!anIncludeInactive && !t.gameObject.activeInHierarchy) return;
            aResult.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t) Collect(child, anIncludeInactive, aResult);
        }

        public void SendMessage(string aMethodName, object aValue = null)
        {
            // A method name that no component declares is skipped silently here, while Unity's
            // default RequireReceiver option logs an error when nothing receives the message.
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) Player.Send(c, aMethodName, aValue);
        }

        public static GameObject Find(string aName)
        {
            // Only an exact name matches here, while Unity also takes a path through the hierarchy
            // separated by '/'.
            return Player.sceneObjects.FirstOrDefault(g => g.name == aName && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject aGameObject) { owner = aGameObject; }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type aType) { return owner.GetComponent(aType); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool anIncludeInactive = false) { return owner.GetComponentInChildren<T>(anIncludeInactive); }
        public T[] GetComponentsInChildren<T>(bool anIncludeInactive = false) { return owner.GetComponentsInChildren<T>(anIncludeInactive); }
        public bool CompareTag(string aTag) { return owner.CompareTag(aTag); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, enabledCalled;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Player.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal object waitingFor;
        internal int waitFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float aSeconds) { seconds = aSeconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator aRoutine) { return Player.StartCoroutine(this, aRoutine, null); }
        public Coroutine StartCoroutine(string aMethodName)
        {
            MethodInfo m = Player.FindMethod(GetType(), aMethodName, 0);
            return Player.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), aMethodName);
        }
        public void StopCoroutine(string aMethodName) { Player.StopCoroutines(this, c => c.methodName == aMethodName); }
        public void Invoke(string aMethodName, float aTime) { Player.Invoke(this, aMethodName, aTime); }
        public void CancelInvoke() { Player.CancelInvokes(this); }
        public void CancelInvoke(string aMethodName) { Player.CancelInvokes(this, aMethodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// No Awake or OnEnable is sent to the new instance here, while Unity calls both on a
        /// ScriptableObject it creates.
        /// </summary>
        public static ScriptableObject CreateInstance(Type aType) { return (ScriptableObject)Activator.CreateInstance(aType, true); }
    }

    #region Attributes
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute { }
    /// <summary>
    /// These three constructors drop their arguments, while Unity's attributes keep them in the
    /// fields header, tooltip, min and max.
    /// </summary>
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string aHeader) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string aTooltip) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float aMin, float aMax) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type aType) { m_Type0 = aType; }
        public RequireComponent(Type aType, Type aType1) { m_Type0 = aType; m_Type1 = aType1; }
    }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType;
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType aLoadType) { loadType = aLoadType; }
    }
    #endregion
}
