// Stand-in for DOTween (DG.Tweening): the shortcut extensions the scripts call. Each tween moves its
// value from where it is when it starts to the end value over its duration, frame by frame (linearly),
// then calls its OnComplete callback. A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Action start;
        internal Action<float, float> apply; // (progress before, progress now)
        internal TweenCallback complete;
        bool started;

        public Tween OnComplete(TweenCallback action)
        {
            complete = action;
            return this;
        }

        // False once the tween is over.
        internal bool Advance(float dt)
        {
            if (target == null) return false;
            if (!started) { started = true; start?.Invoke(); }
            float before = duration <= 0 ? 0 : Math.Min(1f, elapsed / duration);
            elapsed += dt;
            float now = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
            apply(before, now);
            if (now < 1f) return true;
            complete?.Invoke();
            return false;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal static Tween To<T>(Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            var t = new Tween { target = target, duration = duration };
            t.start = () => from = get();
            // Progress is passed on unchanged, so every tween here runs linearly, unlike DOTween,
            // whose default ease is OutQuad.
            t.apply = (_, p) => set(lerp(from, end, p));
            running.Add(t);
            return t;
        }

        internal static Tween By(Object target, float duration, Action<float> add)
        {
            var t = new Tween { target = target, duration = duration, apply = (before, now) => add(now - before) };
            running.Add(t);
            return t;
        }

        internal static void Update()
        {
            foreach (var t in running.ToArray())
            {
                bool alive = true;
                StandIn.Engine.Guard(() => alive = t.Advance(Time.deltaTime));
                if (!alive) running.Remove(t);
            }
        }

        internal static void Reset() => running.Clear();
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) => a + (b - a) * t;
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static Tween DOFieldOfView(this Camera target, float endValue, float duration) =>
            DOTween.To(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, Lerp);

        public static Tween DOOrthoSize(this Camera target, float endValue, float duration) =>
            DOTween.To(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration, Lerp);

        /// <summary>
        /// The snapping argument is ignored here and in DOLocalMoveY, DOLocalMoveZ and DOAnchorPos,
        /// unlike DOTween, which rounds the values to whole numbers when it is true.
        /// </summary>
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition.y,
                v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration, Lerp);

        public static Tween DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition.z,
                v => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, v), endValue, duration, Lerp);

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.localRotation, v => target.localRotation = v, Quaternion.Euler(endValue), duration, Quaternion.Slerp);

        // Blendable tweens add their change step by step, so several can move one transform at once.
        public static Tween DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) =>
            DOTween.By(target, duration, step => target.localPosition += byValue * step);

        public static Tween DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration) =>
            DOTween.By(target, duration, step => target.Rotate(byValue * step));

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To<Vector3>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp);

        public static Tween DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(target, () => target.color, v => target.color = v, endValue, duration, Color.Lerp);

        public static Tween DOFade(this Text target, float endValue, float duration) =>
            DOTween.To(target, () => target.color.a,
                v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration, Lerp);
    }
}
