// Stand-in for the DG.Tweening plug-in (not served by NuGet): a tween moves its target's value
// linearly over scaled time on the frame runner, from the value it has on the tween's first frame,
// then runs its OnComplete callback. A destroyed target ends the tween without the callback.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private TweenCallback onComplete;
        private float elapsed;
        private bool started;

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            EngineLoop.AddTicker(Tick);
        }

        /// <summary>
        /// Returns the base Tween, whereas DOTween's generic OnComplete gives back the caller's own
        /// tween type.
        /// </summary>
        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        private bool Tick()
        {
            if (target == null)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            elapsed += Time.deltaTime;
            // Progress here is linear, whereas DOTween eases with OutQuad unless another ease is
            // set.
            float t = duration > 0 ? Mathf.Min(elapsed / duration, 1) : 1;
            apply(t);
            if (t < 1)
            {
                return true;
            }
            onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
            : base(target, duration, begin, apply)
        {
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = Vector2.zero;
            return new Tweener(target, duration,
                () => start = target.anchoredPosition,
                t => target.anchoredPosition = start * (1 - t) + endValue * t);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration,
                () => start = target.localScale,
                t => target.localScale = start * (1 - t) + endValue * t);
        }
    }
}
