// Stand-in for DOTween (DG.Tweening): tweens run on the engine's frame tick in game time, with linear easing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InCubic, InCirc, OutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum PathType { CatmullRom }

    public enum PathMode { TopDown2D }

    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal static readonly List<Tween> All = new List<Tween>();
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool active = true, nested, done;
        internal TweenCallback onComplete;

        protected Tween() => All.Add(this);

        internal float Full => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        // Sets the tween to time t of its own timeline (delay and loops included); false when its target is gone.
        internal bool Render(float t)
        {
            if (t < delay)
            {
                return true;
            }
            float d = t - delay, f = 1;
            int i = Math.Max(loops - 1, 0);
            if ((loops < 0 || d < duration * loops - Eps) && duration > 0)
            {
                i = (int)(d / duration);
                f = d / duration - i;
            }
            return Apply(f, i);
        }

        internal abstract bool Apply(float f, int loop);

        internal float Progress(float f, int loop) =>
            loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : loopType == LoopType.Incremental ? loop + f : f;

        static void Tick(float dt)
        {
            foreach (Tween t in All.ToArray())
            {
                if (!t.active || t.nested)
                {
                    continue;
                }
                t.elapsed = Math.Min(t.elapsed + dt, t.Full);
                bool end = t.elapsed >= t.Full - Eps;
                if (!t.Render(end ? t.Full : t.elapsed))
                {
                    t.active = false;
                }
                else if (end && t.active)
                {
                    t.active = false;
                    Engine.Call(() => t.onComplete?.Invoke());
                }
            }
            All.RemoveAll(t => !t.active || t.nested);
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Setup()
        {
            Engine.OnTick += Tick;
            Engine.OnReset += All.Clear;
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> set;
        bool started;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> set)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.set = set;
        }

        internal override bool Apply(float f, int loop)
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
            set(Progress(f, loop));
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        int lastLoop;

        internal Sequence Add(float at, Tween t)
        {
            t.nested = true;
            items.Add((at, t));
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        internal override bool Apply(float f, int loop)
        {
            if (loop != lastLoop)
            {
                if (!Play(duration))
                {
                    return false;
                }
                lastLoop = loop;
                items.ForEach(item => item.t.done = false);
            }
            return Play((loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f) * duration);
        }

        bool Play(float time)
        {
            foreach ((float at, Tween t) in items.ToArray())
            {
                if (time < at || !t.active)
                {
                    continue;
                }
                if (!t.Render(time - at))
                {
                    return false;
                }
                if (!t.done && time - at >= t.Full - Eps)
                {
                    t.done = true;
                    Engine.Call(() => t.onComplete?.Invoke());
                }
            }
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored and the tween stays linear; DOTween applies the chosen curve, so
        /// OutBack there overshoots the end value before settling.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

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

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// The complete flag is ignored: the tween only stops where it is and OnComplete is not
        /// called, whereas DOTween with complete true jumps to the end first and fires it.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.active = false;
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, Func<T, T> end, Func<T, T, float, T> lerp)
        {
            T a = default, b = default;
            return new Tweener(target, duration, () =>
            {
                a = get();
                b = end(a);
            }, p => set(lerp(a, b, p)));
        }

        static float F(float a, float b, float p) => a + (b - a) * p;

        static Vector3 V(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        static float Turn(float from, float to) => from + ((to - from) % 360 + 540) % 360 - 180;

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, _ => endValue, V);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// Elasticity is ignored and vibrato only sets the number of half sine swings; in DOTween
        /// elasticity controls how far the punch goes back past the start value.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            float turns = Math.Max(vibrato, 1);
            return To(t, duration, () => t.localScale, v => t.localScale = v, a => a,
                (a, _, p) => a + punch * (MathF.Sin(p * MathF.PI * turns) * (1 - p)));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.position, v => t.position = v, _ => endValue, V);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), _ => endValue, F);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), _ => endValue, F);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), _ => endValue, F);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(t, duration, () => t.eulerAngles, v => t.eulerAngles = v,
                a => mode == RotateMode.Fast ? new Vector3(Turn(a.x, endValue.x), Turn(a.y, endValue.y), Turn(a.z, endValue.z)) : endValue, V);

        /// <summary>
        /// The path runs along straight segments from the current position and pathType, pathMode,
        /// resolution and gizmoColor are ignored, where DOTween with CatmullRom follows a smooth
        /// curve through the points.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color gizmoColor)
        {
            var points = new List<Vector3>();
            return new Tweener(t, duration, () =>
            {
                points.Add(t.position);
                points.AddRange(path);
            }, p => t.position = Along(points, Mathf.Clamp01(p)));
        }

        static Vector3 Along(List<Vector3> points, float p)
        {
            float left = 0;
            for (int i = 1; i < points.Count; i++)
            {
                left += Vector3.Distance(points[i - 1], points[i]);
            }
            left *= p;
            for (int i = 1; i < points.Count; i++)
            {
                float length = Vector3.Distance(points[i - 1], points[i]);
                if (left <= length && length > 0)
                {
                    return V(points[i - 1], points[i], left / length);
                }
                left -= length;
            }
            return points[points.Count - 1];
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            To(g, duration, () => g.color.a, a => g.color = g.color.Alpha(a), _ => endValue, F);

        public static Tweener DOFade(this SpriteRenderer s, float endValue, float duration) =>
            To(s, duration, () => s.color.a, a => s.color = s.color.Alpha(a), _ => endValue, F);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            To(g, duration, () => g.color, c => g.color = c, _ => endValue,
                (a, b, p) => new Color(F(a.r, b.r, p), F(a.g, b.g, p), F(a.b, b.b, p), F(a.a, b.a, p)));

        public static Tweener DOValue(this Slider s, float endValue, float duration) =>
            To(s, duration, () => s.value, v => s.value = v, _ => endValue, F);

        public static void DOKill(this Component target)
        {
            foreach (Tween t in Tween.All)
            {
                if (!t.nested && ReferenceEquals(t.target, target))
                {
                    t.active = false;
                }
            }
        }
    }
}
