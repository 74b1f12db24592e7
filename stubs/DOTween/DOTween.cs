// Stands in for DOTween (DG.Tweening). Nothing is animated: DOLocalMove places the transform at its target at once,
// and sequences, eases and loops are ignored.
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InOutQuad,
    }

    public abstract class Tween { }

    public class Tweener : Tween { }

    public sealed class Sequence : Tween { }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) => s;

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetLoops<T>(this T t, int loops) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        /// <summary>すぐに目的の位置へ置く</summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            if (target != null) target.localPosition = endValue;
            return new Tweener();
        }
    }
}
