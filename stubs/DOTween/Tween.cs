// Stand-in for DOTween: the tween classes (Tween, Tweener, Sequence), delegates and enums.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InBack,
        OutBack,
        InOutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear
    }

    public enum PathMode
    {
        Full3D
    }

    // Time runs as "elapsed" (0 .. duration * loops, after the delay); Goto moves a tween to an
    // elapsed time, firing OnStart / OnStepComplete / OnComplete when going forward.
    public abstract class Tween
    {
        internal object m_target;
        internal float m_duration;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal float m_delay;
        internal float m_elapsedDelay;
        internal float m_elapsed;
        internal Ease m_ease;
        internal TweenCallback m_onStart;
        internal TweenCallback m_onComplete;
        internal TweenCallback m_onStepComplete;
        internal bool m_active = true;
        internal bool m_started;
        internal bool m_complete;
        internal Sequence m_parent;

        internal Tween()
        {
            TweenEngine.Add(this);
        }

        internal float FullDuration => m_loops < 0 ? float.MaxValue : m_duration * m_loops;

        internal abstract void Startup();
        internal abstract void Render(float from, float to);

        internal virtual bool TargetGone()
        {
            return m_target is UnityEngine.Object o && o == null;
        }

        internal virtual void DoKill()
        {
            m_active = false;
        }

        // Position inside the current loop (mirrored on Yoyo's backward loops).
        internal float LoopPos(float elapsed, out int loop)
        {
            if (m_duration <= 0)
            {
                loop = 0;
                return 0;
            }
            loop = (int)(elapsed / m_duration);
            float pos = elapsed - loop * m_duration;
            if (elapsed >= FullDuration || (m_loops >= 0 && loop >= m_loops))
            {
                loop = m_loops - 1;
                pos = m_duration;
            }
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                pos = m_duration - pos;
            }
            return pos;
        }

        int LoopsDone(float elapsed)
        {
            if (elapsed >= FullDuration)
            {
                return Math.Max(m_loops, 1);
            }
            if (m_duration <= 0)
            {
                return 0;
            }
            int n = (int)(elapsed / m_duration);
            return m_loops >= 0 ? Math.Min(n, m_loops) : n;
        }

        internal void Update(float dt)
        {
            if (m_elapsedDelay < m_delay)
            {
                m_elapsedDelay += dt;
                if (m_elapsedDelay < m_delay)
                {
                    return;
                }
                dt = m_elapsedDelay - m_delay;
            }
            Goto(m_elapsed + dt);
        }

        internal void Goto(float to)
        {
            if (!m_started)
            {
                m_started = true;
                Startup();
                m_onStart?.Invoke();
                if (!m_active)
                {
                    return;
                }
            }
            float full = FullDuration;
            to = Math.Max(0f, Math.Min(to, full));
            float from = m_elapsed;
            m_elapsed = to;
            Render(from, to);
            if (!m_active)
            {
                return;
            }
            for (int i = LoopsDone(from); i < LoopsDone(to) && m_onStepComplete != null; i++)
            {
                m_onStepComplete();
                if (!m_active)
                {
                    return;
                }
            }
            bool wasComplete = m_complete;
            m_complete = to >= full;
            if (m_complete && !wasComplete)
            {
                m_onComplete?.Invoke();
                if (m_parent == null)
                {
                    DoKill();
                }
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    const float s2 = s * 1.525f;
                    t *= 2;
                    if (t < 1)
                    {
                        return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    }
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                default:
                    return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_startup;
        Action<float> m_apply;

        // startup reads the start value when the tween first runs and returns the setter of the
        // eased progress (0 = start value, 1 = end value).
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            m_target = target;
            m_duration = duration;
            m_startup = startup;
            m_ease = Ease.OutQuad;
        }

        internal override void Startup()
        {
            m_apply = m_startup();
        }

        internal override void Render(float from, float to)
        {
            float pos = LoopPos(to, out _);
            m_apply(m_duration > 0 ? Evaluate(m_ease, pos / m_duration) : 1f);
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> m_nested = new List<Tween>();
        readonly List<float> m_starts = new List<float>();

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        internal void Add(Tween t)
        {
            t.m_parent = this;
            if (t.m_loops < 0)
            {
                t.m_loops = 1;
            }
            float start = m_duration + t.m_delay;
            t.m_delay = t.m_elapsedDelay = 0;
            m_nested.Add(t);
            m_starts.Add(start);
            m_duration = Math.Max(m_duration, start + t.FullDuration);
        }

        internal override void Startup()
        {
        }

        internal override bool TargetGone()
        {
            return m_nested.Exists(t => t.TargetGone());
        }

        internal override void DoKill()
        {
            m_active = false;
            foreach (var t in m_nested)
            {
                t.DoKill();
            }
        }

        /// <summary>
        /// The sequence's own ease is never used here, so SetEase on a Sequence has no effect in
        /// this stub. DOTween, by contrast, applies a Sequence's ease to its whole timeline.
        /// </summary>
        internal override void Render(float from, float to)
        {
            float cur = LoopPos(from, out int fromLoop);
            float end = LoopPos(to, out int toLoop);
            for (int k = fromLoop; k < toLoop && m_active; k++)
            {
                float loopEnd = m_loopType == LoopType.Yoyo && k % 2 == 1 ? 0 : m_duration;
                Walk(cur, loopEnd);
                cur = loopEnd;
                if (m_loopType == LoopType.Restart)
                {
                    Walk(cur, 0);
                    cur = 0;
                }
            }
            Walk(cur, end);
        }

        // Moves the nested tweens from timeline position a to b (forward in order, backward in
        // reverse order without callbacks).
        void Walk(float a, float b)
        {
            if (b >= a)
            {
                for (int i = 0; i < m_nested.Count && m_active; i++)
                {
                    var t = m_nested[i];
                    if (t.m_active && b >= m_starts[i] && !t.m_complete)
                    {
                        float end = m_starts[i] + t.FullDuration;
                        t.Goto(b >= end ? t.FullDuration : b - m_starts[i]);
                    }
                }
            }
            else
            {
                for (int i = m_nested.Count - 1; i >= 0; i--)
                {
                    var t = m_nested[i];
                    if (t.m_active && t.m_started && b - m_starts[i] < t.m_elapsed)
                    {
                        t.Goto(b - m_starts[i]);
                    }
                }
            }
        }
    }
}
