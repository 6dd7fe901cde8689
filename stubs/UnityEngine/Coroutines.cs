// Stand-in for UnityEngine: yield instructions, Coroutine and the coroutine runner.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        private object m_wait;
        private int m_waitFrame;
        private bool m_waitInEof;
        private double m_resumeAt;

        internal void Stop()
        {
            m_done = true;
        }

        internal bool CanResume(bool eof)
        {
            if (m_wait is WaitForEndOfFrame)
            {
                return eof && (Time.frameCount > m_waitFrame || !m_waitInEof);
            }
            if (eof || Time.frameCount <= m_waitFrame)
            {
                return false;
            }
            if (m_wait is WaitForSeconds)
            {
                return Time.s_time >= m_resumeAt - 1e-5;
            }
            if (m_wait is Coroutine c)
            {
                return c.m_done;
            }
            if (m_wait is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        internal void Advance(bool eof)
        {
            while (m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = y;
                m_waitFrame = Time.frameCount;
                m_waitInEof = eof;
                if (y is WaitForSeconds w)
                {
                    m_resumeAt = Time.s_time + w.m_Seconds;
                }
                return;
            }
            m_done = true;
        }
    }

    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> s_all = new List<Coroutine>();
        internal static bool s_inEof;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner, m_routine = routine };
            c.m_stack.Push(routine);
            s_all.Add(c);
            c.Advance(s_inEof);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_all)
            {
                if (c.m_owner == (object)owner && (routine == null || c.m_routine == routine))
                {
                    c.m_done = true;
                }
            }
        }

        internal static void Resume(bool eof)
        {
            s_inEof = eof;
            bool advanced = true;
            while (advanced)
            {
                // Repeats so that a coroutine waiting for one that ended in this pass resumes in the same frame.
                advanced = false;
                foreach (Coroutine c in s_all.ToArray())
                {
                    if (c.m_done)
                    {
                        continue;
                    }
                    if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy)
                    {
                        c.m_done = true;
                        continue;
                    }
                    if (c.CanResume(eof))
                    {
                        c.Advance(eof);
                        advanced = true;
                    }
                }
            }
            s_all.RemoveAll(c => c.m_done);
            s_inEof = false;
        }
    }
}
