// Stand-in for the engine's (Unity's) cameras, renderers, animator and physics rays. The renderer
// is not rebuilt: renderers only hold whether they are shown. The camera's rays and the box
// colliders' hits are real geometry; the animator plays named states from its clips and sends
// their animation events by name, as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Screen points become world rays from the camera, the animator plays the first clip whose
    /// condition bool is set and fires its events by time, and Raycast tests rays only against
    /// enabled box colliders in the mask, returning the nearest hit within range.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Read-only here and always the screen's ratio, while Unity's Camera.aspect can also be
        /// set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Enabled state is not checked here, whereas Unity's Camera.main gives the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

        public Vector3 ScreenToViewportPoint(Vector3 aPosition) { return new Vector3(aPosition.x / Screen.width, aPosition.y / Screen.height, aPosition.z); }

        public Ray ScreenPointToRay(Vector3 aPosition)
        {
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2f * aPosition.x / Screen.width - 1f) * t * aspect, (2f * aPosition.y / Screen.height - 1f) * t, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class GL
    {
        public static bool invertCulling { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    /// <summary>One state of the stand-in animator: played while its bool parameter is true.</summary>
    [Serializable]
    public class AnimatorClip
    {
        public string state;
        public string condition;
        public float length = 1f;
        public bool loop = true;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public struct AnimatorStateInfo
    {
        internal string fullName;
        public bool IsName(string aName) { return fullName == aName || fullName.EndsWith("." + aName); }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public List<AnimatorClip> clips { get; set; } = new List<AnimatorClip>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorClip current;
        float stateTime;

        public void SetBool(string aName, bool aValue) { bools[aName] = aValue; }
        public bool GetBool(string aName) { return bools.TryGetValue(aName, out var v) && v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int aLayer)
        {
            return new AnimatorStateInfo { fullName = "Base Layer." + (current != null ? current.state : "Idle") };
        }

        internal static void StepAll(float aDelta)
        {
            foreach (var a in FindObjectsOfType<Animator>()) a.Advance(aDelta * a.speed);
        }

        void Advance(float aDelta)
        {
            AnimatorClip next = clips.FirstOrDefault(c => GetBool(c.condition));
            if (next != current) { current = next; stateTime = 0f; FireEvents(-1f, 0f); }
            if (current == null) return;
            float before = stateTime;
            stateTime += aDelta;
            FireEvents(before, stateTime);
            if (current != null && current.loop && stateTime >= current.length && current.length > 0f)
            {
                stateTime -= current.length;
                FireEvents(-1f, stateTime);
            }
        }

        void FireEvents(float aFrom, float aTo)
        {
            if (current == null) return;
            foreach (var e in current.events.ToList())
            {
                if (e.time > aFrom && e.time <= aTo && (current.loop || e.time <= current.length)) gameObject.SendMessage(e.functionName, e.stringParameter);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string aName)
        {
            int i = names.IndexOf(aName);
            // Unknown names are added as new layers here; Unity's NameToLayer returns -1 for them.
            if (i < 0) { names.Add(aName); i = names.Count - 1; }
            return i;
        }

        public static int GetMask(params string[] aNames) { return aNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
    }

    public static class Physics
    {
        public static bool Raycast(Ray aRay, out RaycastHit aHit, float aMaxDistance, int aLayerMask)
        {
            aHit = default(RaycastHit);
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (aLayerMask & 1 << box.gameObject.layer) == 0) continue;
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(aRay.origin) - box.center;
                Vector3 d = t.InverseTransformPoint(aRay.origin + aRay.direction) - box.center - o;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float h = box.size[i] * 0.5f;
                    if (Math.Abs(d[i]) < 1e-9f) { miss = o[i] < -h || o[i] > h; continue; }
                    float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (miss || near > far || far < 0) continue;
                // A ray starting inside a box hits it at distance 0 here, while Unity's Raycast
                // does not detect colliders that contain the ray's origin.
                Vector3 p = t.TransformPoint(o + d * Math.Max(near, 0f) + box.center);
                float dist = Vector3.Distance(aRay.origin, p);
                if (dist <= aMaxDistance && (!found || dist < aHit.distance))
                {
                    aHit = new RaycastHit { collider = box, point = p, distance = dist };
                    found = true;
                }
            }
            return found;
        }
    }
}
