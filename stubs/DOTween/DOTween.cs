// Stand-in for DOTween (DG.Tweening), the tween library: linear tweens ticked once a frame by the
// engine stand-in's Engine.AfterUpdate, with loops, time scale, OnComplete and the shortcuts the game uses.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// This stub lacks Incremental, the third LoopType that DOTween offers.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public class Tweener
    {
        public float timeScale = 1f;
        internal readonly float duration;
        internal readonly Action<float> apply; // sets the value at a fraction 0..1 of one loop
        internal readonly UnityEngine.Object target;
        internal bool killed;
        private TweenCallback onComplete;
        private int loops = 1, loopsDone;
        private LoopType loopType;
        private float elapsed;

        internal Tweener(float duration, Action<float> apply, UnityEngine.Object target)
        {
            this.duration = duration;
            this.apply = apply;
            this.target = target;
        }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        private float Position(float t) { return loopType == LoopType.Yoyo && loopsDone % 2 == 1 ? 1f - t : t; }

        // Advances by dt; returns true when the tween is finished or its target is gone.
        internal bool Tick(float dt)
        {
            if (killed) return true;
            if (!ReferenceEquals(target, null) && target == null) return true;
            elapsed += dt * timeScale;
            while (duration <= 0f || elapsed >= duration)
            {
                if (loops >= 0 && loopsDone + 1 >= loops)
                {
                    Complete();
                    return true;
                }
                elapsed = duration <= 0f ? 0f : elapsed - duration;
                loopsDone++;
                if (duration <= 0f) break;
            }
            // Values move linearly with elapsed time in this stub, which has no SetEase. DOTween
            // eases tweens with OutQuad unless told otherwise.
            apply(Position(duration <= 0f ? 1f : elapsed / duration));
            return false;
        }

        internal void Complete()
        {
            killed = true;
            apply(Position(1f));
            if (onComplete != null) onComplete();
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(new Tweener(duration, t => setter(start + (endValue - start) * t), setter.Target as UnityEngine.Object));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = getter();
            return Add(new Tweener(duration, t => setter(start + (endValue - start) * t), setter.Target as UnityEngine.Object));
        }

        internal static Tweener To(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(new Tweener(duration, t => setter(start + (endValue - start) * t), target));
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            tweens.Clear();
            foreach (var tween in all)
            {
                if (tween.killed) continue;
                if (complete) tween.Complete();
                tween.killed = true;
            }
            return all.Length;
        }

        private static Tweener Add(Tweener tween)
        {
            // Engine.Reset drops every AfterUpdate listener; removing then adding keeps exactly one.
            Engine.AfterUpdate -= Tick;
            Engine.AfterUpdate += Tick;
            tweens.Add(tween);
            return tween;
        }

        private static void Tick()
        {
            foreach (var tween in tweens.ToArray())
                if (tween.Tick(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.anchoredPosition.y,
                y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.x,
                x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }
    }
}
