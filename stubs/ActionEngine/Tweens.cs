// A small replacement of the tween library ActionEngine, written from the game's calls.
using System;
using UnityEngine;

namespace ActionEngine
{
    public sealed class Tween : ActionBase
    {
        // Null for delays and shakes, which have no object.
        private readonly UnityEngine.Object target;
        private readonly float duration;
        // Reads the start value and returns what applies progress 0..1.
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private Func<float, float> easing;
        private float elapsed;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        public Tween SetEasing(Func<float, float> easing)
        {
            this.easing = easing;
            return this;
        }

        private bool TargetDestroyed => target is not null && target == null;

        internal override void Begin()
        {
            elapsed = 0;
            if (!TargetDestroyed)
                apply = begin();
        }

        internal override bool Advance(ref float dt)
        {
            if (TargetDestroyed)
                return true;
            elapsed += dt;
            dt = elapsed - duration;
            float t = dt >= 0 ? 1 : elapsed / duration;
            apply(easing == null ? t : easing(t));
            return dt >= 0;
        }
    }

    public static class TweenExtensions
    {
        public static Tween AEScale(this Transform tr, float scale, float duration) => tr.AEScale(Vector3.one * scale, duration);

        public static Tween AEScale(this Transform tr, Vector3 scale, float duration) => new Tween(tr, duration, () =>
        {
            var from = tr.localScale;
            return t => tr.localScale = from * (1 - t) + scale * t;
        });

        public static Tween AEAnchorPos(this RectTransform tr, Vector2 position, float duration) => new Tween(tr, duration, () =>
        {
            var from = tr.anchoredPosition;
            return t => tr.anchoredPosition = from * (1 - t) + position * t;
        });

        public static Tween AELocalMoveY(this Transform tr, float y, float duration) => new Tween(tr, duration, () =>
        {
            float from = tr.localPosition.y;
            return t =>
            {
                var pos = tr.localPosition;
                pos.y = from * (1 - t) + y * t;
                tr.localPosition = pos;
            };
        });

        public static Tween AEFade(this CanvasGroup group, float alpha, float duration) => new Tween(group, duration, () =>
        {
            float from = group.alpha;
            return t => group.alpha = from * (1 - t) + alpha * t;
        });
    }

    // Each maps progress 0..1 to eased progress, from 0 to 1.
    public static class Easings
    {
        public static float QuadOut(float t) => 1 - (1 - t) * (1 - t);

        public static float QuartIn(float t) => t * t * t * t;

        public static float BackOut(float t)
        {
            const float s = 1.70158f;
            float u = t - 1;
            return 1 + (s + 1) * u * u * u + s * u * u;
        }

        public static float ElasticOut(float t) =>
            t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - 0.75f) * 2 * MathF.PI / 3) + 1;
    }
}
