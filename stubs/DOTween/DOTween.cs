// Stand-in for DOTween and DOTween Pro's DOTweenAnimation: tweens that move their values over the frame
// loop's time, advanced by an updater object as DOTween's own component does (linear easing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween here runs linear and ignores its ease and snapping arguments, unlike DOTween,
    /// which applies them; DOTweenAnimation only tracks its Position and moves no target, unlike
    /// DOTween Pro's component, which tweens the object it is set on.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }

    public class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal Action<float> apply;     // the value at a fraction 0..1 of the tween
        internal Action onComplete, onKill;
        internal bool killed, completed;

        // Moves to a point in time; returns true once every loop has run.
        internal virtual bool Goto(float t)
        {
            elapsed = t;
            int loop = duration <= 0 ? 0 : (int)(t / duration);
            bool done = loops >= 0 && (duration <= 0 || loop >= loops);
            Apply(done ? duration : t - loop * duration);
            return done;
        }

        // Sets the values for a point in time inside one loop.
        internal virtual void Apply(float local) => apply?.Invoke(duration <= 0 ? 1 : local / duration);

        internal void Advance(float dt)
        {
            if (killed || completed) return;
            if (Goto(elapsed + dt))
            {
                completed = true;
                onComplete?.Invoke();
                this.Kill();
            }
        }
    }

    public sealed class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        internal override bool Goto(float t)
        {
            // A loop that has passed ends all its tweens first, as DOTween completes a loop before the next.
            if (duration > 0 && (int)(t / duration) > (int)(elapsed / duration)) foreach (var i in items) i.Goto(i.duration);
            return base.Goto(t);
        }

        internal override void Apply(float local)
        {
            float start = 0;
            foreach (var i in items)
            {
                if (local >= start) i.Goto(Math.Min(local - start, i.duration));
                start += i.duration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Updater updater;

        internal sealed class Updater : MonoBehaviour
        {
            void Update() { foreach (var t in tweens.ToList()) t.Advance(Time.deltaTime); }
            void OnDestroy() => tweens.Clear();
        }

        internal static T Play<T>(T t) where T : Tween
        {
            if (!updater)
            {
                updater = new GameObject("[DOTween]").AddComponent<Updater>();
                UnityEngine.Object.DontDestroyOnLoad(updater.gameObject);
            }
            tweens.Add(t);
            return t;
        }

        internal static Tweener Make(float duration, Action<float> apply) => Play(new Tweener { duration = duration, apply = apply });

        public delegate T DOGetter<out T>();
        public delegate void DOSetter<in T>(T value);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float? from = null;
            return Make(duration, f => { from ??= getter(); setter(from.Value + (endValue - from.Value) * f); });
        }

        public static Sequence Sequence() => Play(new Sequence());

        /// <summary>
        /// The destroy argument is ignored, so the updater object stays, unlike DOTween, where true
        /// also destroys its own object.
        /// </summary>
        public static int Clear(bool destroy = false)
        {
            int n = tweens.Count;
            tweens.Clear();
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, Action action) where T : Tween { t.onKill = action; return t; }
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.tweens.Remove(t);
            s.items.Add(t);
            s.duration += t.duration;
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && !t.completed) { t.Goto(t.duration * Math.Max(1, t.loops)); t.completed = true; t.onComplete?.Invoke(); }
            t.killed = true;
            DOTween.tweens.Remove(t);
            t.onKill?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            Vector3? from = null;
            return DOTween.Make(duration, f => { from ??= get(); set(Vector3.Lerp(from.Value, end(from.Value), f)); });
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Move(() => t.localPosition, v => t.localPosition = v, v => new Vector3(endValue, v.y, v.z), duration);
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Move(() => t.position, v => t.position = v, _ => endValue, duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Move(() => t.localScale, v => t.localScale = v, v => new Vector3(endValue, v.y, v.z), duration);

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(t, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        /// <summary>
        /// Vibrato and randomness are ignored, so each frame takes a fresh random offset, unlike
        /// DOTween, which builds its shake from them.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3? origin = null;
            return DOTween.Make(duration, f =>
            {
                origin ??= t.localPosition;
                float k = f >= 1 ? 0 : fadeOut ? 1 - f : 1;
                t.localPosition = origin.Value + new Vector3(strength.x * (UnityEngine.Random.value * 2 - 1), strength.y * (UnityEngine.Random.value * 2 - 1), 0) * k;
            });
        }

        static Tweener Fade(Func<float> get, Action<float> set, float endValue, float duration)
        {
            float? from = null;
            return DOTween.Make(duration, f => { from ??= get(); set(from.Value + (endValue - from.Value) * f); });
        }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Fade(() => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Fade(() => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue, duration);
        public static Tweener DOFade(this AudioSource s, float endValue, float duration) => Fade(() => s.volume, v => s.volume = v, endValue, duration);
    }

    // DOTween Pro's component: plays a tween of its own duration after its delay.
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1;
        /// <summary>Where the animation stands, 0 at its start and 1 at its end.</summary>
        public float Position { get; private set; }
        float direction;

        void Update()
        {
            if (direction == 0) return;
            float runFor = Time.time - startTime - (direction > 0 ? delay : 0);
            if (runFor < 0) return;
            Position = Mathf.Clamp01(startPosition + direction * (duration <= 0 ? 1 : runFor / duration));
            if (Position == (direction > 0 ? 1 : 0)) direction = 0;
        }

        float startTime, startPosition;
        bool killed;    // a killed tween is gone: the component's later calls find nothing to play
        void Play(float dir) { if (killed) return; direction = dir; startTime = Time.time; startPosition = Position; }

        public void DOPlay() => Play(1);
        public void DOPlayForward() => Play(1);
        public void DOPlayBackwards() => Play(-1);
        public void DORewind() { if (killed) return; direction = 0; Position = 0; }
        public void DORestart() { if (killed) return; Position = 0; Play(1); }
        public void DOKill() { direction = 0; killed = true; }
    }
}
