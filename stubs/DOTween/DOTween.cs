// A small working replacement for DOTween (DG.Tweening), which no registry serves: tweens that move, turn and
// scale a Transform over time, stepped by the stand-in engine loop's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only two eases, and a tween that is given none stays Linear, while DOTween's
    /// default ease is OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutCubic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// This stub lacks DOTween's WorldAxisAdd and LocalAxisAdd modes.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static void KillAll()
        {
            Kill(null);
        }

        internal static Tweener To(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> endFrom)
        {
            Tweener tween = new Tweener(target, duration, getter, setter, endFrom);
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Kills the tweens of one target, or all of them when the target is null; a killed tween never completes.
        /// </summary>
        internal static void Kill(Transform target)
        {
            foreach (Tween tween in tweens)
            {
                if (target == null || tween.target == target)
                {
                    tween.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>
        /// Steps the tweens there were when the frame began; a callback may start or kill tweens meanwhile.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed)
                {
                    tween.Step(deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public abstract class Tween
    {
        internal Transform target;
        internal float duration;
        internal float delay;
        internal Ease ease;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool killed;

        internal abstract void Step(float deltaTime);
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Func<Vector3, Vector3> endFrom;
        private bool started;
        private float elapsed;
        private Vector3 from;
        private Vector3 to;

        internal Tweener(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> endFrom)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endFrom = endFrom;
        }

        internal override void Step(float deltaTime)
        {
            // A tween whose target is destroyed is dropped here without calling onComplete.
            if (target.gameObject.destroyed)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                delay -= deltaTime;
                if (delay > 0f)
                {
                    return;
                }
                // The tween runs from the value its target has once the delay is over.
                started = true;
                deltaTime = -delay;
                from = getter();
                to = endFrom(from);
            }
            elapsed += deltaTime;
            bool done = loops >= 0 && elapsed >= duration * loops;
            int loop = done ? loops - 1 : (duration > 0f ? (int)(elapsed / duration) : 0);
            float f = done || duration <= 0f ? 1f : elapsed / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                f = 1f - f;
            }
            if (ease == Ease.InOutCubic)
            {
                f = f < 0.5f ? 4f * f * f * f : 1f - (float)Math.Pow(-2f * f + 2f, 3) / 2f;
            }
            setter(from + (to - from) * f);
            if (done)
            {
                killed = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.position, v => target.position = v, v => endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.position,
                v => target.position = new Vector3(v.x, target.position.y, target.position.z),
                v => new Vector3(endValue, v.y, v.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.position,
                v => target.position = new Vector3(target.position.x, v.y, target.position.z),
                v => new Vector3(v.x, endValue, v.z));
        }

        /// <summary>
        /// Fast turns each angle the short way to its end value; FastBeyond360 turns the whole angle given.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(target, duration, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                v => mode == RotateMode.FastBeyond360 ? endValue
                    : v + new Vector3(ShortWay(v.x, endValue.x), ShortWay(v.y, endValue.y), ShortWay(v.z, endValue.z)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, () => target.localScale, v => target.localScale = v, v => endValue);
        }

        public static void DOKill(this Transform target)
        {
            DOTween.Kill(target);
        }

        private static float ShortWay(float from, float to)
        {
            return ((to - from) % 360f + 540f) % 360f - 180f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        /// <summary>
        /// Plays the tween that many times, -1 for ever.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }
    }
}
