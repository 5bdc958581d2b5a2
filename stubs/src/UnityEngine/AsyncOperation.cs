// Stand-in for UnityEngine.AsyncOperation: work done off the main thread; a coroutine yielding it
// resumes once isDone is true.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool m_isDone;

        public bool isDone
        {
            get { return m_isDone; }
        }

        internal void SetDone()
        {
            m_isDone = true;
        }
    }
}
