// Stand-in for DOTween's public API (DG.Tweening): the DOTween entry point, the Ease curves, Tween/Tweener with the
// settings the game calls, and WaitForCompletion. Tweens tick on UnityEngine.Host.TweenUpdate (see Core.cs).
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InCubic, OutCubic, InOutCubic, OutExpo, InBack, OutBack, OutElastic }

    public static class DOTween
    {
        // Tweens made while this is set run on unscaled time (Time.unscaledDeltaTime), others on Time.deltaTime.
        public static bool defaultTimeScaleIndependent;

        public static void Init() => TweenManager.EnsureHooked();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
            => TweenManager.Add(new TweenerCore<float>(null, getter, setter, endValue, duration, ValuePlugins.Lerp));
        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
            => TweenManager.Add(new TweenerCore<int>(null, getter, setter, endValue, duration, ValuePlugins.Lerp));
        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
            => TweenManager.Add(new TweenerCore<Vector2>(null, getter, setter, endValue, duration, ValuePlugins.Lerp));

        // Kills every live tween whose target is targetOrId; with complete they first jump to their end.
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.KillTarget(targetOrId, complete);
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool independent = DOTween.defaultTimeScaleIndependent;
        internal Ease ease = Ease.OutQuad;   // DOTween's default ease
        internal AnimationCurve curve;
        internal Action onComplete;
        internal TweenState state = TweenState.Waiting;

        internal abstract void Begin();            // reads the start value
        internal abstract void Apply(float eased); // eased progress, may overshoot 0..1
        internal abstract void SetEnd();           // the end value exactly

        internal float Evaluate(float t) => curve != null ? curve.Evaluate(t) : EaseCurves.Evaluate(ease, t);

        // Ends the tween; with complete it first jumps to the end value and runs OnComplete.
        public void Kill(bool complete = false)
        {
            if (state == TweenState.Dead) return;
            if (!complete) { state = TweenState.Dead; return; }
            Finish();
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal void Finish()
        {
            if (TargetGone) { state = TweenState.Dead; return; }
            SetEnd();
            state = TweenState.Dead;
            onComplete?.Invoke();
        }

        public bool IsPlaying() => state != TweenState.Dead;

        // Yield it in a coroutine to wait until the tween completes or is killed.
        public YieldInstruction WaitForCompletion() => new WaitForTween(this);
    }

    public abstract class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    }

    sealed class WaitForTween : CustomYieldInstruction
    {
        readonly Tween tween;
        public WaitForTween(Tween tween) { this.tween = tween; }
        public override bool keepWaiting => tween.IsPlaying();
    }

    // The usual easing curves on normalized time t in 0..1.
    static class EaseCurves
    {
        const float Overshoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1; return u * u * u + 1; }
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBack: { float u = t - 1; return u * u * ((Overshoot + 1) * u + Overshoot) + 1; }
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
                default: return t * (2 - t); // OutQuad
            }
        }
    }
}
