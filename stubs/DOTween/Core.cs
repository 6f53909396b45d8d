// Stand-in for DOTween's core: the tween list ticked once a frame by the engine stand-in's Host.TweenUpdate,
// the generic value tweener, the tween states, and the value interpolations.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core.Enums;

namespace DG.Tweening.Core.Enums
{
    internal enum TweenState { Waiting, Playing, Dead }
}

namespace DG.Tweening.Core
{
    // Tweens a value of type T read by getter and written by setter, from its value when the tween starts to end.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter; readonly Action<T> setter; readonly Func<T, T, float, T> lerp;
        readonly T end; T start;

        public TweenerCore(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end;
            this.duration = duration; this.lerp = lerp;
        }

        internal override void Begin() => start = getter();
        internal override void Apply(float eased) => setter(lerp(start, end, eased));
        internal override void SetEnd() => setter(end);
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void EnsureHooked()
        {
            if (hooked) return;
            hooked = true;
            Host.TweenUpdate += Update;
            Host.Resetting += () =>
            {
                foreach (var t in tweens) t.state = TweenState.Dead;
                tweens.Clear();
                DOTween.defaultTimeScaleIndependent = false;
            };
        }

        internal static T Add<T>(T t) where T : Tween { EnsureHooked(); tweens.Add(t); return t; }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.state != TweenState.Dead && Equals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        // One frame: advance every live tween by its delta time; tweens added meanwhile start next frame.
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.state == TweenState.Dead) continue;
                if (t.TargetGone) { t.state = TweenState.Dead; continue; }
                t.elapsed += t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
                try
                {
                    if (t.state == TweenState.Waiting) { t.state = TweenState.Playing; t.Begin(); }
                    // a small tolerance so that n frames of 1/n s each end a 1 s tween despite float rounding
                    if (t.elapsed >= t.duration - 1e-4f) t.Finish();
                    else t.Apply(t.Evaluate(t.elapsed / t.duration));
                }
                catch (Exception e) { t.state = TweenState.Dead; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.state == TweenState.Dead);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // How each tweened value type moves between its start and end for an eased progress p (p may overshoot 0..1).
    internal static class ValuePlugins
    {
        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;
        internal static int Lerp(int a, int b, float p) => (int)Math.Round(a + (b - a) * (double)p);
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float p) => new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        internal static Color Lerp(Color a, Color b, float p)
            => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));

        // Euler angles the short way round (RotateMode.Fast): each axis turns by at most 180 degrees.
        internal static Vector3 LerpAngles(Vector3 a, Vector3 b, float p)
            => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * p, a.y + Mathf.DeltaAngle(a.y, b.y) * p, a.z + Mathf.DeltaAngle(a.z, b.z) * p);
    }
}
