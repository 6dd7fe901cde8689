// Stand-in for DOTween: the DOTween entry points, the frame ticker and the tween settings/controls.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float s = getter();
                return p => setter(s + (endValue - s) * p);
            });
        }

        public static int KillAll()
        {
            return TweenEngine.KillWhere(t => true);
        }
    }

    // Ticked by EngineHost once per frame, after the coroutines.
    internal static class TweenEngine
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            s_tweens.Add(t);
        }

        /// <summary>
        /// The unscaled time is not read, so every tween in this stub runs on scaled time. That
        /// matches DOTween's default update type, but DOTween also lets a tween switch to unscaled
        /// time through SetUpdate.
        /// </summary>
        internal static void Tick(float dt, float unscaledDt)
        {
            foreach (var t in s_tweens.ToArray())
            {
                if (!t.m_active || t.m_parent != null)
                {
                    continue;
                }
                if (t.TargetGone())
                {
                    t.DoKill();
                    continue;
                }
                t.Update(dt);
            }
            s_tweens.RemoveAll(t => !t.m_active || t.m_parent != null);
        }

        internal static void Reset()
        {
            foreach (var t in s_tweens)
            {
                t.DoKill();
            }
            s_tweens.Clear();
        }

        internal static int KillWhere(System.Predicate<Tween> match)
        {
            int n = 0;
            foreach (var t in s_tweens.ToArray())
            {
                if (t.m_active && t.m_parent == null && match(t))
                {
                    t.DoKill();
                    n++;
                }
            }
            return n;
        }
    }

    // What WaitForCompletion returns: the coroutine runner runs it as a nested IEnumerator.
    internal sealed class TweenCompletion : YieldInstruction, IEnumerator
    {
        readonly Tween m_tween;

        internal TweenCompletion(Tween tween)
        {
            m_tween = tween;
        }

        public object Current => null;

        public bool MoveNext()
        {
            return m_tween.m_active && !m_tween.m_complete;
        }

        public void Reset()
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        /// <summary>
        /// This stub changes the loop count and type whenever SetLoops is called. DOTween ignores
        /// SetLoops on a tween that has already started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onStart = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens start on their own; Play only returns the tween for chaining.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static void Kill(this Tween t)
        {
            if (t != null && t.m_active)
            {
                t.DoKill();
            }
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletion(t);
        }
    }
}
