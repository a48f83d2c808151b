// Stand-in for DOTween: a tween reaches its end value at once and runs its OnComplete.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        public Tweener OnComplete(Action action)
        {
            action();
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A shake ends where it started, so the scale is left as it is.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut) => new Tweener();

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            target.anchoredPosition = new Vector2(target.anchoredPosition.x, endValue);
            return new Tweener();
        }
    }
}
