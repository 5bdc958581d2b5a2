// Stand-in for the Unity player's frame loop. Not a Unity API: the host (Player) and the tests call
// RunFrame() to run one frame. The thread that calls it is the main thread.
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        private static readonly object m_lock = new object();
        private static readonly List<GameObject> m_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> m_behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> m_pendingDestroys = new List<Object>();
        private static Thread m_mainThread;

        /// <summary>Seconds of game time one frame advances (Time.deltaTime); 1/60 unless set.</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>
        /// One frame: advances Time, then runs pending Starts, FixedUpdate and Update, the
        /// coroutines that are due, the iTween tweens, and last the destroys asked for.
        /// </summary>
        public static void RunFrame()
        {
            m_mainThread = Thread.CurrentThread;
            Time.Advance(FrameTime);

            StartQueuedCoroutines();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.m_started && behaviour.m_onEnableCalled && !behaviour.m_destroyed)
                {
                    behaviour.m_started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            RunUpdates("FixedUpdate");
            RunUpdates("Update");
            StepCoroutines();
            global::iTween.Step(Time.deltaTime);
            ProcessDestroys();
        }

        internal static bool IsMainThread
        {
            get { return m_mainThread == Thread.CurrentThread; }
        }

        internal static void Register(GameObject gameObject)
        {
            lock (m_lock)
            {
                if (m_mainThread == null)
                {
                    m_mainThread = Thread.CurrentThread;
                }
                m_gameObjects.Add(gameObject);
            }
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            lock (m_lock)
            {
                m_behaviours.Add(behaviour);
            }
        }

        internal static GameObject[] AllGameObjects()
        {
            lock (m_lock)
            {
                return m_gameObjects.ToArray();
            }
        }

        private static MonoBehaviour[] Behaviours()
        {
            lock (m_lock)
            {
                return m_behaviours.ToArray();
            }
        }

        private static void RunUpdates(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.m_started && behaviour.m_onEnableCalled && !behaviour.m_destroyed)
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            lock (m_lock)
            {
                m_pendingDestroys.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            Object[] pending;
            lock (m_lock)
            {
                pending = m_pendingDestroys.ToArray();
                m_pendingDestroys.Clear();
            }
            foreach (Object obj in pending)
            {
                DestroyNow(obj);
            }
        }
    }
}
