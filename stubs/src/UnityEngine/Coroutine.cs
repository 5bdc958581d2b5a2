// Stand-in for UnityEngine.Coroutine: the handle of a started coroutine; yielding it waits for its end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_routines = new Stack<IEnumerator>();
        internal object m_waitingOn;
        internal float m_resumeAt;
        internal int m_lastStepFrame = -1;
        internal volatile bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routines.Push(routine);
        }
    }
}
