// A small working replacement for DOTween (DG.Tweening), written from its callers in the game:
// tweens, sequences and the shortcuts they use, advanced every frame by a hidden behaviour.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist, and Progress treats every ease but Linear as OutQuad; DOTween has
    /// many more.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public static class DOTween
    {
        class Updater : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in active.ToArray()) t.Advance(Time.deltaTime);
            }
        }

        static readonly List<Tween> active = new List<Tween>();
        static Updater updater;

        internal static void Add(Tween t)
        {
            if (updater == null)
            {
                var g = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(g);
                updater = g.AddComponent<Updater>();
            }
            active.Add(t);
        }

        internal static void Remove(Tween t) => active.Remove(t);

        public static Sequence Sequence() => new Sequence();
    }

    public abstract class Tween
    {
        /// <summary>
        /// Each tween's own timeScale scales its step, but there is no global DOTween.timeScale as
        /// in DOTween.
        /// </summary>
        public float timeScale = 1f;
        public bool isBackwards { get; private set; }
        internal float duration, position;
        internal bool playing = true, killed, autoKill = true, started, yoyoBack;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onComplete, onStepComplete;

        protected Tween(float duration, Ease ease)
        {
            this.duration = duration;
            this.ease = ease;
            DOTween.Add(this);
        }

        internal abstract void Startup();
        internal abstract void Apply();

        protected float Progress
        {
            get
            {
                float p = duration > 0 ? Math.Clamp(position / duration, 0f, 1f) : 1f;
                if (yoyoBack) p = 1f - p;
                return ease == Ease.Linear ? p : p * (2f - p);
            }
        }

        internal void Advance(float dt)
        {
            if (killed || !playing) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            float step = dt * timeScale;
            if (isBackwards)
            {
                position -= step;
                if (position > 0) { Apply(); return; }
                position = 0;
                Apply();
                playing = false;
                onStepComplete?.Invoke();
                return;
            }
            position += step;
            if (position < duration) { Apply(); return; }
            if (loops < 0 || ++completedLoops < loops)
            {
                position = Math.Min(position - duration, duration);
                Apply();
                if (loopType == LoopType.Yoyo) yoyoBack = !yoyoBack;
                onStepComplete?.Invoke();
                return;
            }
            position = duration;
            Apply();
            playing = false;
            onStepComplete?.Invoke();
            onComplete?.Invoke();
            if (autoKill) Kill();
        }

        public void PlayForward()
        {
            if (killed) return;
            isBackwards = false;
            playing = position < duration;
        }

        public void PlayBackwards()
        {
            if (killed) return;
            isBackwards = true;
            playing = position > 0;
        }

        public void Rewind()
        {
            if (killed) return;
            position = 0;
            completedLoops = 0;
            if (started) Apply();
            playing = false;
        }

        public void Kill()
        {
            killed = true;
            playing = false;
            DOTween.Remove(this);
        }

        public bool IsPlaying() => playing && !killed;
    }

    /// <summary>A tween of one value, from what it was when the tween first started to its end value.</summary>
    public class Tweener : Tween
    {
        readonly Action start;
        readonly Action<float> set;

        internal Tweener(float duration, Action start, Action<float> set) : base(duration, Ease.OutQuad)
        {
            this.start = start;
            this.set = set;
        }

        internal override void Startup() => start();
        internal override void Apply() => set(Progress);
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();

        internal Sequence() : base(0f, Ease.Linear) { }

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            parts.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        internal override void Startup() { }

        internal override void Apply()
        {
            foreach (var (at, t) in parts)
            {
                float local = Math.Min(position - at, t.duration);
                if (local < 0 || (t.started && t.position >= t.duration)) continue;
                if (!t.started)
                {
                    t.started = true;
                    t.Startup();
                }
                t.position = local;
                t.Apply();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Takes no snapping argument, unlike DOTween's DOMove.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(duration, () => from = target.position, k => target.position = Vector3.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = target.position.y,
                k => target.position = new Vector3(target.position.x, from + (endValue - from) * k, target.position.z));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default, by = default;
            return new Tweener(duration, () =>
            {
                from = target.eulerAngles;
                by = new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
            }, k => target.eulerAngles = from + by * k);
        }

        // The shortest turn from one angle to another, as DOTween's default rotate mode takes.
        static float Delta(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

        /// <summary>
        /// Only the float form, which scales all three axes to the same value; DOTween also has a
        /// Vector3 form.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(duration, () => from = target.localScale,
                k => target.localScale = Vector3.LerpUnclamped(from, new Vector3(endValue, endValue, endValue), k));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = target.alpha, k => target.alpha = from + (endValue - from) * k);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, () => from = target.color.a,
                k => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * k));
        }
    }
}
