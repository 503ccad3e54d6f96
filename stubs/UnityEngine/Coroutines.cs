// Stand-in for Unity's coroutine scheduler and yield instructions (engine not available here): YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, Coroutine,
// AsyncOperation; PlayerLoop resumes the coroutines at their points of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone { get { return m_IsDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_YieldFrame, m_YieldStep;
        static int s_FixedSteps;
        internal bool m_Done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_All.Add(co);
            co.Advance();
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in s_All.Where(c => ReferenceEquals(c.m_Owner, owner) && match(c)).ToArray()) { co.m_Done = true; s_All.Remove(co); }
        }
        internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        void Finish()
        {
            m_Done = true;
            s_All.Remove(this);
            foreach (var waiter in s_All.Where(c => c.m_Wait == this).ToArray()) waiter.Advance();
        }

        internal void Advance()
        {
            if (m_Done) return;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (m_Done) return;
            if (!more) { Finish(); return; }
            m_Wait = m_Routine.Current;
            m_YieldFrame = Time.frameCount;
            m_YieldStep = s_FixedSteps;
            if (m_Wait is WaitForSeconds) m_ResumeTime = Time.time + ((WaitForSeconds)m_Wait).m_Seconds;
            else if (m_Wait is IEnumerator) m_Wait = Start(m_Owner, (IEnumerator)m_Wait, null);
        }

        bool Ready(int phase)
        {
            if (m_Wait is WaitForEndOfFrame) return phase == 2;
            if (m_Wait is WaitForFixedUpdate) return phase == 0 && m_YieldStep < s_FixedSteps;
            if (phase != 1 || m_YieldFrame >= Time.frameCount) return false;
            if (m_Wait is WaitForSeconds) return Time.time >= m_ResumeTime;
            if (m_Wait is CustomYieldInstruction) return !((CustomYieldInstruction)m_Wait).keepWaiting;
            if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
            if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
            return true;
        }

        // phase 0: after each FixedUpdate, 1: after Update, 2: end of frame
        internal static void Resume(int phase)
        {
            if (phase == 0) s_FixedSteps++;
            foreach (var co in s_All.ToArray())
                if (!co.m_Done && co.Ready(phase)) co.Advance();
        }
    }
}
