// Stand-in for DOTween's shortcut extensions on engine types (Transform, Image, CanvasGroup, AudioSource, Material):
// each makes a tween targeting that object, so it stops when the object is destroyed and DOKill finds it.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
            => TweenManager.Add(new TweenerCore<T>(target, get, set, end, duration, lerp));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
            => Make(t, () => t.position, v => t.position = v, endValue, duration, ValuePlugins.Lerp);
        /// <summary>
        /// Unlike DOTween's DOLocalMove, this one has no optional snapping flag, which in DOTween
        /// rounds the values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
            => Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, ValuePlugins.Lerp);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
            => Make(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; },
                endValue, duration, ValuePlugins.Lerp);
        /// <summary>
        /// There is no RotateMode argument, so each axis always turns the short way; DOTween takes
        /// a mode, with Fast as the default.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => Make(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, ValuePlugins.LerpAngles);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
            => Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, ValuePlugins.LerpAngles);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => Make(t, () => t.localScale, v => t.localScale = v, Vector3.one * endValue, duration, ValuePlugins.Lerp);

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => Make(target, () => target.color, c => target.color = c, endValue, duration, ValuePlugins.Lerp);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, ValuePlugins.Lerp);
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => Make(target, () => target.volume, v => target.volume = v, endValue, duration, ValuePlugins.Lerp);
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
            => Make(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, ValuePlugins.Lerp);

        // Kills the tweens made on this component; returns how many.
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
