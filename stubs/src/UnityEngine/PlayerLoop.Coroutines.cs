// Stand-in for the engine's coroutine scheduler (part of PlayerLoop). A coroutine waits on what it
// yields: null (next frame), WaitForSeconds (game time), AsyncOperation or WWW (until done),
// another Coroutine (until it ends) or a nested IEnumerator (run in place).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        private static readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        private static readonly List<Coroutine> m_queuedCoroutines = new List<Coroutine>();

        internal static void StartCoroutine(Coroutine coroutine)
        {
            if (IsMainThread)
            {
                BeginCoroutine(coroutine);
            }
            else
            {
                // Unity throws when StartCoroutine is called off the main thread; this stub
                // instead queues the coroutine for StartQueuedCoroutines to begin later.
                lock (m_lock)
                {
                    m_queuedCoroutines.Add(coroutine);
                }
            }
        }

        private static void StartQueuedCoroutines()
        {
            Coroutine[] queued;
            lock (m_lock)
            {
                queued = m_queuedCoroutines.ToArray();
                m_queuedCoroutines.Clear();
            }
            foreach (Coroutine coroutine in queued)
            {
                BeginCoroutine(coroutine);
            }
        }

        private static void BeginCoroutine(Coroutine coroutine)
        {
            MonoBehaviour owner = coroutine.m_owner;
            if (Object.IsNull(owner) || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (Object.IsNull(owner) ? "null" : owner.name) + "' is inactive!");
                // Unity's StartCoroutine returns null in this case; here the caller still gets a
                // handle, marked done, so a coroutine that yields it resumes without waiting.
                coroutine.m_done = true;
                return;
            }
            lock (m_lock)
            {
                m_coroutines.Add(coroutine);
            }
            Step(coroutine);
        }

        private static void StepCoroutines()
        {
            Coroutine[] running;
            lock (m_lock)
            {
                running = m_coroutines.ToArray();
            }
            foreach (Coroutine coroutine in running)
            {
                if (coroutine.m_done)
                {
                    continue;
                }
                if (Object.IsNull(coroutine.m_owner))
                {
                    Finish(coroutine);
                }
                else if (coroutine.m_lastStepFrame != Time.frameCount && IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            object waitingOn = coroutine.m_waitingOn;
            if (waitingOn is WaitForSeconds)
            {
                return Time.time >= coroutine.m_resumeAt;
            }
            AsyncOperation operation = waitingOn as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            WWW www = waitingOn as WWW;
            if (www != null)
            {
                return www.isDone;
            }
            Coroutine other = waitingOn as Coroutine;
            if (other != null)
            {
                return other.m_done;
            }
            // Any other yielded value, null included, resumes at the next step one frame on,
            // unlike Unity, where WaitForEndOfFrame resumes at the end of the same frame and
            // WaitForFixedUpdate after the next fixed update.
            return true;
        }

        /// <summary>Runs the coroutine up to its next yield; an exception ends it and is logged.</summary>
        private static void Step(Coroutine coroutine)
        {
            coroutine.m_lastStepFrame = Time.frameCount;
            while (true)
            {
                IEnumerator routine = coroutine.m_routines.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(coroutine);
                    return;
                }
                if (!more)
                {
                    coroutine.m_routines.Pop();
                    if (coroutine.m_routines.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                object yielded = routine.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.m_routines.Push(nested);
                    continue;
                }
                coroutine.m_waitingOn = yielded;
                WaitForSeconds wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    coroutine.m_resumeAt = Time.time + wait.m_seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.m_done = true;
            lock (m_lock)
            {
                m_coroutines.Remove(coroutine);
            }
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            lock (m_lock)
            {
                foreach (Coroutine coroutine in m_coroutines)
                {
                    if (ReferenceEquals(coroutine.m_owner, owner))
                    {
                        coroutine.m_done = true;
                    }
                }
                m_coroutines.RemoveAll(c => ReferenceEquals(c.m_owner, owner));
            }
        }
    }
}
