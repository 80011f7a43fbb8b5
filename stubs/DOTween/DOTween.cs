// Stand-in for the DOTween plug-in: tweens of transforms, colours and sizes that the engine
// stand-in's frame step advances, with eases, callbacks, kill, and sequences with loops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal int loops = 1;
        internal bool inSequence;
        internal object target;
        public bool active { get; internal set; } = true;

        protected Tween() { DOTween.Add(this); }

        public void Kill() { active = false; }

        /// <summary>
        /// Play has an empty body in this stub, and no tween here can be paused; in DOTween, Play
        /// resumes a paused tween.
        /// </summary>
        public void Play() { }

        internal abstract void Apply(float aProgress);
        internal abstract void Restart();
        internal virtual bool TargetGone { get { return false; } }

        /// <summary>Advances by aDelta; true while the tween goes on.</summary>
        internal bool Advance(float aDelta)
        {
            if (!active) return false;
            if (TargetGone) { active = false; return false; }
            elapsed += aDelta;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            Apply(Eased(t));
            if (elapsed < duration) return true;
            if (loops < 0 || --loops > 0) { elapsed = 0f; Restart(); return true; }
            active = false;
            onComplete?.Invoke();
            return false;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>A tween of one value: its start is read when it first runs, as DOTween does.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> step;

        internal Tweener(UnityEngine.Object aTarget, float aDuration, Func<Action<float>> aBegin) { target = aTarget; duration = aDuration; begin = aBegin; }

        internal override bool TargetGone { get { return (UnityEngine.Object)target == null; } }
        internal override void Apply(float aProgress) { step = step ?? begin(); step(aProgress); }
        internal override void Restart() { }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();
        int current;

        public Sequence Append(Tween aTween)
        {
            aTween.inSequence = true;
            parts.Add(aTween);
            duration += aTween.duration;
            return this;
        }

        /// <summary>
        /// SetLoops exists only on Sequence here and takes no LoopType, so every loop starts over
        /// from the beginning; DOTween offers SetLoops on any tween, with an optional LoopType.
        /// </summary>
        public Sequence SetLoops(int aLoops) { loops = aLoops; return this; }

        internal override bool TargetGone { get { return parts.Any(p => p.TargetGone); } }

        internal override void Apply(float aProgress)
        {
            float at = elapsed;
            for (int i = 0; i < parts.Count; i++)
            {
                Tween p = parts[i];
                if (i < current) continue;
                float before = parts.Take(i).Sum(x => x.duration);
                if (at < before) break;
                p.active = true;
                p.elapsed = 0f;
                p.Advance(Math.Min(at - before, p.duration));
                if (at - before >= p.duration) current = i + 1;
            }
        }

        internal override void Restart()
        {
            current = 0;
            foreach (var p in parts) { p.Restart(); p.loops = 1; }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Kills the tweens (sequences too) whose target is aTarget; returns how many.</summary>
        public static int Kill(object aTarget)
        {
            var killed = tweens.Where(t => t.active && !t.inSequence && ReferenceEquals(t.target, aTarget)).ToList();
            killed.ForEach(t => t.Kill());
            return killed.Count;
        }

        public static int TotalPlayingTweens() { return tweens.Count(t => t.active && !t.inSequence); }

        internal static void Add(Tween aTween)
        {
            if (!hooked)
            {
                hooked = true;
                Player.frameUpdate += Update;
                Player.onReset += () => tweens.Clear();
            }
            tweens.Add(aTween);
        }

        static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.inSequence) { tweens.Remove(t); continue; }
                if (!t.Advance(Time.deltaTime)) tweens.Remove(t);
            }
        }

    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T aTween, Ease anEase) where T : Tween { aTween.ease = anEase; return aTween; }
        public static T OnComplete<T>(this T aTween, TweenCallback anAction) where T : Tween { aTween.onComplete = anAction; return aTween; }
        public static T SetTarget<T>(this T aTween, object aTarget) where T : Tween { aTween.target = aTarget; return aTween; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(UnityEngine.Object aTarget, float aDuration, Func<T> aGet, Action<T> aSet, T anEnd, Func<T, T, float, T> aLerp)
        {
            return new Tweener(aTarget, aDuration, () => { T start = aGet(); return p => aSet(aLerp(start, anEnd, p)); });
        }

        static Vector3 L(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        static Color L(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
        static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        /// <summary>
        /// This stub takes only a target point and a duration, and always uses world up; DOTween's
        /// DOLookAt also accepts an optional axis constraint and up vector.
        /// </summary>
        public static Tweener DOLookAt(this Transform aTarget, Vector3 aTowards, float aDuration)
        {
            return new Tweener(aTarget, aDuration, () =>
            {
                Quaternion start = aTarget.rotation;
                Vector3 d = aTowards - aTarget.position;
                Quaternion end = d == Vector3.zero ? start : Quaternion.LookRotation(d, Vector3.up);
                return p => aTarget.rotation = Quaternion.Slerp(start, end, p);
            });
        }

        public static int DOKill(this Component aTarget) { return DOTween.Kill(aTarget); }

        public static Tweener DOScale(this Transform aTarget, Vector3 anEnd, float aDuration) { return To(aTarget, aDuration, () => aTarget.localScale, v => aTarget.localScale = v, anEnd, L); }
        public static Tweener DOLocalMoveZ(this Transform aTarget, float anEnd, float aDuration)
        {
            return To(aTarget, aDuration, () => aTarget.localPosition.z, z => aTarget.localPosition = new Vector3(aTarget.localPosition.x, aTarget.localPosition.y, z), anEnd, (a, b, t) => a + (b - a) * t);
        }
        public static Tweener DOSizeDelta(this RectTransform aTarget, Vector2 anEnd, float aDuration)
        {
            return To<Vector3>(aTarget, aDuration, () => aTarget.sizeDelta, v => aTarget.sizeDelta = v, anEnd, L);
        }
        public static Tweener DOFade(this SpriteRenderer aTarget, float anEnd, float aDuration) { return To(aTarget, aDuration, () => aTarget.color, c => aTarget.color = c, WithAlpha(aTarget.color, anEnd), (a, b, t) => WithAlpha(a, a.a + (anEnd - a.a) * t)); }
        public static Tweener DOFade(this Graphic aTarget, float anEnd, float aDuration) { return To(aTarget, aDuration, () => aTarget.color, c => aTarget.color = c, WithAlpha(aTarget.color, anEnd), (a, b, t) => WithAlpha(a, a.a + (anEnd - a.a) * t)); }
    }
}
