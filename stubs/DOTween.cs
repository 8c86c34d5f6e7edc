// Stands in for the DOTween tween package: float, scale and fade tweens, sequences and delayed calls,
// stepped each frame by a hidden object kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutCubic, OutQuint, OutExpo, OutBack }

    public enum LoopType { Restart, Yoyo }

    public static class DOTween
    {
        static Runner runner;
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(null, () => new Vector3(getter(), 0f, 0f), v => setter(v.x), new Vector3(endValue, 0f, 0f), duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            if (!runner)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(tween);
        }

        private class Runner : MonoBehaviour
        {
            void Update()
            {
                // Tweens made during this frame start on the next one.
                foreach (Tween t in tweens.ToArray())
                {
                    if (t.nested || (t.created != Time.unscaledTime && t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)))
                    {
                        tweens.Remove(t);
                    }
                }
            }
        }
    }

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal float duration, delay, elapsed;
        internal float created = Time.unscaledTime;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal bool unscaled, started, killed, nested;
        internal Action onComplete, onStepComplete;

        protected Tween()
        {
            DOTween.Add(this);
        }

        public bool IsActive()
        {
            return !killed;
        }

        public virtual void Kill()
        {
            killed = true;
        }

        public void Complete()
        {
            if (killed) return;
            Begin();
            Render(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            End();
        }

        internal void Begin()
        {
            if (!started)
            {
                started = true;
                OnStart();
            }
        }

        internal void End()
        {
            killed = true;
            if (onComplete != null) onComplete();
        }

        protected virtual void OnStart() { }

        // p: position in the current loop, 0 to 1, before easing.
        protected abstract void Render(float p);

        internal virtual bool Advance(float dt)
        {
            if (killed) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            Begin();
            float t = elapsed - delay;
            int end = duration > 0f ? Math.Min((int)(t / duration), loops) : loops;
            while (done < end)
            {
                done++;
                Render(loopType == LoopType.Yoyo && done % 2 == 0 ? 0f : 1f);
                if (onStepComplete != null) onStepComplete();
                if (killed) return true;
            }
            if (done >= loops)
            {
                End();
                return true;
            }
            float p = (t - done * duration) / duration;
            Render(loopType == LoopType.Yoyo && done % 2 == 1 ? 1f - p : p);
            return false;
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        Vector3 from, to;
        bool fromSet;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.to = to;
            this.duration = duration;
        }

        // Starts at the given end value and goes back to the current one.
        public Tweener From()
        {
            from = to;
            to = get();
            fromSet = true;
            set(from);
            return this;
        }

        protected override void OnStart()
        {
            if (!fromSet) from = get();
        }

        protected override void Render(float p)
        {
            set(p >= 1f ? to : from + (to - from) * DOVirtual.Evaluate(ease, p));
        }

        internal override bool Advance(float dt)
        {
            // A tween whose target was destroyed dies with it.
            if ((object)target != null && !target) Kill();
            return base.Advance(dt);
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// atPosition is ignored in this stub, so each inserted tween starts with the sequence;
        /// DOTween starts it that many seconds in.
        /// </summary>
        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.nested = true;
            tweens.Add(tween);
            return this;
        }

        public override void Kill()
        {
            base.Kill();
            foreach (Tween t in tweens) t.Kill();
        }

        protected override void Render(float p)
        {
            if (p >= 1f)
            {
                foreach (Tween t in tweens) t.Complete();
            }
        }

        // Lasts as long as its longest tween; an empty one ends on its first step.
        internal override bool Advance(float dt)
        {
            if (killed) return true;
            elapsed += dt;
            if (elapsed < delay) return false;
            bool finished = true;
            foreach (Tween t in tweens)
            {
                if (!t.Advance(dt)) finished = false;
            }
            if (finished && !killed) End();
            return finished;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStepComplete<T>(this T t, Action action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Tweens play on their own from the next frame.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform transform, float endValue, float duration)
        {
            return transform.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            return new Tweener(transform, () => transform.localScale, v => transform.localScale = v, endValue, duration);
        }

        /// <summary>
        /// x and z are fixed here at their values when the tween is made; DOTween's DOScaleY
        /// changes only y.
        /// </summary>
        public static Tweener DOScaleY(this Transform transform, float endValue, float duration)
        {
            Vector3 s = transform.localScale;
            return transform.DOScale(new Vector3(s.x, endValue, s.z), duration);
        }

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return new Tweener(group, () => new Vector3(group.alpha, 0f, 0f), v => group.alpha = v.x, new Vector3(endValue, 0f, 0f), duration);
        }
    }

    public static class DOVirtual
    {
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * Evaluate(easeType, lifetimePercentage);
        }

        // Goes on in unscaled time unless told otherwise.
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true)
        {
            Sequence s = new Sequence();
            s.delay = delay;
            s.unscaled = ignoreTimeScale;
            s.onComplete = callback;
            return s;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.OutQuint: return 1f - u * u * u * u * u;
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack: return 1f - u * u * (2.70158f * u - 1.70158f);
                default: return 1f - u * u;
            }
        }
    }

    public enum DOTweenAnimationType { Scale, Fade }

    // A tween set up on an object: its localScale, or its CanvasGroup's alpha, to an end value.
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public DOTweenAnimationType animationType;
        public float endValueFloat;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public float delay;
        public Tween tween;

        public void CreateTween()
        {
            Tweener t = animationType == DOTweenAnimationType.Fade ? GetComponent<CanvasGroup>().DOFade(endValueFloat, duration) : transform.DOScale(endValueFloat, duration);
            tween = t.SetEase(easeType).SetDelay(delay);
        }
    }
}
