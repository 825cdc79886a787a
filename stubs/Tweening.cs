// Stand-in for the DOTween tween package (not the package itself): tweens and sequences that
// carry values over game time, written from the scripts' callers.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool completed;
        internal bool killed;
        internal bool nested;
        internal TweenCallback onComplete;

        /// <summary>
        /// Stops the tween where it is, without its callback.
        /// </summary>
        public void Kill() => killed = true;

        /// <summary>
        /// Jumps to the end and runs the callback.
        /// </summary>
        public void Complete() => Goto(duration);

        internal virtual bool Alive() => true;
        internal abstract void Begin();
        internal abstract void Apply(float time);

        internal void Goto(float time)
        {
            if (killed || completed) return;
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed = Math.Min(time, duration);
            Apply(elapsed);
            if (elapsed >= duration && !killed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt;

        /// <summary>
        /// A tween goes into a sequence that has not started yet; otherwise it plays on its own.
        /// </summary>
        bool Take(Tween t)
        {
            if (started || killed || nested || t.started || t.nested) return false;
            t.nested = true;
            DOTween.active.Remove(t);
            return true;
        }

        public Sequence Append(Tween t)
        {
            if (!Take(t)) return this;
            lastAt = duration;
            items.Add((duration, t));
            duration += t.duration;
            return this;
        }

        public Sequence Join(Tween t)
        {
            if (!Take(t)) return this;
            items.Add((lastAt, t));
            duration = Math.Max(duration, lastAt + t.duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (started || nested) return this;
            lastAt = duration;
            duration += interval;
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float time)
        {
            foreach (var (at, tween) in items.ToList())
            {
                if (time < at) continue;
                if (!tween.Alive()) tween.killed = true;
                tween.Goto(time - at);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Play<T>(T tween) where T : Tween
        {
            active.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Play(new Sequence());

        /// <summary>
        /// The complete argument is ignored, so tweens stop where they are, unlike DOTween, which
        /// brings them to their end values first when it is true.
        /// </summary>
        public static void KillAll(bool complete = false)
        {
            foreach (var t in active.ToList()) t.Kill();
            active.Clear();
        }

        /// <summary>
        /// Moves every playing tween on by one frame; a tween whose target is gone stops.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (var t in active.ToList())
            {
                if (!t.Alive()) t.Kill();
                try
                {
                    if (!t.killed && !t.nested) t.Goto(t.elapsed + deltaTime);
                }
                catch (Exception e)
                {
                    t.Kill();
                    Debug.LogException(e);
                }
            }
            active.RemoveAll(t => t.killed || t.completed || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Sets the callback, replacing any set before.
        /// </summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// The scripts ask for absolute end values only, which is what a tween plays here.
        /// </summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            // isRelative is ignored, so the end value is reached as given, unlike DOTween, which
            // adds it to the start value.
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<T> To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp) =>
            DOTween.Play(new TweenerCore<T>(target, get, set, end, duration, lerp));

        static TweenerCore<Vector3> To(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            To(t, get, set, end, duration, Vector3.Lerp);

        static TweenerCore<float> To(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) =>
            To(target, get, set, end, duration, (a, b, k) => a + (b - a) * k);

        public static TweenerCore<Vector3> DOMove(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.position, v => t.position = v, end, duration);

        public static TweenerCore<Vector3> DOLocalMove(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static TweenerCore<float> DOLocalMoveX(this Transform t, float end, float duration) =>
            To(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, duration);

        public static TweenerCore<float> DOLocalMoveY(this Transform t, float end, float duration) =>
            To(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration);

        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static TweenerCore<Vector3> DOScale(this Transform t, float end, float duration) =>
            t.DOScale(new Vector3(end, end, end), duration);

        public static TweenerCore<Quaternion> DORotate(this Transform t, Vector3 endEuler, float duration) =>
            To(t, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endEuler.x, endEuler.y, endEuler.z), duration, Quaternion.Slerp);

        public static TweenerCore<Quaternion> DOLocalRotate(this Transform t, Vector3 endEuler, float duration) =>
            To(t, () => t.localRotation, q => t.localRotation = q, Quaternion.Euler(endEuler.x, endEuler.y, endEuler.z), duration, Quaternion.Slerp);

        public static TweenerCore<Color> DOColor(this Graphic g, Color end, float duration) =>
            To(g, () => g.color, c => g.color = c, end, duration, Color.Lerp);

        public static TweenerCore<float> DOFade(this Graphic g, float end, float duration) =>
            To(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration);

        public static TweenerCore<float> DOFade(this AudioSource s, float end, float duration) =>
            To(s, () => s.volume, v => s.volume = v, end, duration);
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Carries a value from where it is when the tween starts to the end value.
    /// </summary>
    public sealed class TweenerCore<T> : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T from;

        internal TweenerCore(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override bool Alive() => target != null;

        internal override void Begin() => from = get();

        /// <summary>
        /// The value moves linearly in time here, unlike DOTween, whose default ease is OutQuad, so
        /// values part way through differ.
        /// </summary>
        internal override void Apply(float time) => set(lerp(from, end, duration > 0 ? time / duration : 1));
    }
}
