// Stand-in for DOTween (DG.Tweening), which cannot be had here: the tweens the game's scripts call,
// advanced by the engine's frames, in scaled time or, after SetUpdate(true), unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        private static readonly List<Tweener> running = new List<Tweener>();

        internal Object target;
        private readonly float duration;
        private readonly Action<float> apply;
        private float elapsed;
        private bool unscaled;
        private TweenCallback onComplete;

        static Tweener()
        {
            Engine.frameEnd += Advance;
        }

        internal Tweener(Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        internal static void Kill(Object target) => running.RemoveAll(t => ReferenceEquals(t.target, target));

        /// <summary>Each tween moves on by the frame's time, ends exactly on its target, then calls back.</summary>
        private static void Advance()
        {
            foreach (Tweener t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (t.target == null)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float progress = t.duration <= 0f ? 1f : Math.Min(1f, t.elapsed / t.duration);
                // Progress is applied linearly here, whereas DOTween's default ease is OutQuad, so
                // the in-between values differ, though each tween still ends on its target value.
                t.apply(progress);
                if (progress < 1f) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return new Tweener(target, duration, p => target.anchoredPosition = Vector2.Lerp(start, endValue, p));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return new Tweener(target, duration, p => target.position = Vector3.Lerp(start, endValue, p));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float start = target.position.x;
            return new Tweener(target, duration, p => target.position = new Vector3(start + (endValue - start) * p, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.position.y;
            return new Tweener(target, duration, p => target.position = new Vector3(target.position.x, start + (endValue - start) * p, target.position.z));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return new Tweener(target, duration, p =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }

        public static void DOKill(this Component target) => Tweener.Kill(target);
    }
}
