// Stand-in for UnityEngine.MonoBehaviour: a script component. Its messages (Awake, OnEnable, Start,
// FixedUpdate, Update, OnDisable, OnDestroy) are found by name and called by PlayerLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_onEnableCalled;
        [NonSerialized] internal bool m_started;

        /// <summary>
        /// Starts a coroutine. On the main thread it runs at once up to its first yield; from any
        /// other thread it is queued and first runs in the next frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            var coroutine = new Coroutine(this, routine);
            PlayerLoop.StartCoroutine(coroutine);
            return coroutine;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
