// Stand-in for the engine's (Unity's) Transform and RectTransform: a parent/child hierarchy with
// local position, rotation and scale, and the world values derived from them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void ReplaceWith(Transform aNew)
        {
            aNew.Attach(gameObject);
            aNew.localPosition = localPosition;
            aNew.localRotation = localRotation;
            aNew.localScale = localScale;
            aNew.children.AddRange(children);
            foreach (Transform c in children) c.parentTransform = aNew;
            children.Clear();
            if (parentTransform != null)
            {
                int i = parentTransform.children.IndexOf(this);
                parentTransform.children[i] = aNew;
                aNew.parentTransform = parentTransform;
            }
            destroyed = true;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform aParent) { SetParent(aParent, true); }
        public void SetParent(Transform aParent, bool aWorldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = aParent;
            aParent?.children.Add(this);
            if (aWorldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = aParent == null ? Vector3.one : aParent.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            Player.ActivationChanged(gameObject);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Transform GetChild(int anIndex) { return children[anIndex]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform Find(string aPath)
        {
            Transform t = this;
            foreach (string part in aPath.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 aPoint)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, aPoint);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 aPoint)
        {
            Vector3 p = parentTransform == null ? aPoint : parentTransform.InverseTransformPoint(aPoint);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(Vector3 aTranslation, Space aSpace)
        {
            position += aSpace == Space.World ? aTranslation : rotation * aTranslation;
        }

        public void Rotate(Vector3 anAxis, float anAngle, Space aSpace)
        {
            if (aSpace == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(anAngle, anAxis);
            else rotation = Quaternion.AngleAxis(anAngle, anAxis) * rotation;
        }

        public void LookAt(Vector3 aWorldPosition, Vector3 anUp)
        {
            Vector3 d = aWorldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, anUp);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Here the rect comes from sizeDelta and pivot alone, as if both anchors met at one point,
        /// and SetSizeWithCurrentAnchors writes sizeDelta directly; Unity's RectTransform also
        /// counts the span between its anchors, so with stretched anchors the real rect is larger.
        /// With the defaults the rect is (-50, -50, 100, 100).
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis anAxis, float aSize)
        {
            Vector2 s = sizeDelta;
            if (anAxis == Axis.Horizontal) s.x = aSize; else s.y = aSize;
            sizeDelta = s;
        }
    }
}
