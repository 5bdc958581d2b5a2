/*
 * Queues work for one main thread, which drains it by calling Pump, and runs keyed debounce work
 * on thread-pool timers. StartOnMain off the main thread and both QueueDelayOnMain forms add to
 * shared lists under one lock. Pump swaps out the immediate queue, pulls the due delayed tasks,
 * and runs both outside the lock, immediate work first. QueueDelay instead keeps one Timer per id,
 * and the timer callback checks that it is still the current timer before running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NortaTec.Core.Threading.Interfaces;

namespace NortaTec.Core.Threading
{
    /// <summary>
    /// Engine-free task manager. The main thread is the thread that built it and, from then on,
    /// the thread that calls Pump; main-thread work waits for the next Pump. QueueDelay work runs
    /// on a timer thread. The keys of QueueDelay and QueueDelayOnMain are kept apart.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        /// <summary>
        /// Found by reference: the keyed replace and Pump locate a task by identity, so each call
        /// makes a new instance.
        /// </summary>
        private sealed class DelayedTask
        {
            public Action Action;
            /// <summary>
            /// Absolute due time on the Environment.TickCount64 clock: queued at tick 5000 with
            /// delayMs 250 gives 5250.
            /// </summary>
            public long DueMs;
        }

        private readonly object m_lock = new object();
        /// <summary>
        /// Not readonly because Pump swaps in a fresh list and walks the old one outside the lock.
        /// </summary>
        private List<Action> m_mainQueue = new List<Action>();
        private readonly List<DelayedTask> m_delayedOnMain = new List<DelayedTask>();
        /// <summary>
        /// Maps an id to its entry in m_delayedOnMain; the entry leaves both when replaced or when
        /// Pump takes it.
        /// </summary>
        private readonly Dictionary<int, DelayedTask> m_keyedOnMain = new Dictionary<int, DelayedTask>();
        /// <summary>
        /// One live timer per QueueDelay id, removed when it fires or disposed when a new call
        /// replaces it.
        /// </summary>
        private readonly Dictionary<int, Timer> m_keyedDelays = new Dictionary<int, Timer>();
        /// <summary>
        /// Interlocked.Increment returns the new value, so the first NextTaskId read is 1000001.
        /// </summary>
        private int m_nextTaskId = 1000000;
        /// <summary>
        /// Volatile because Pump can change it while other threads read it through IsMainThread.
        /// </summary>
        private volatile int m_mainThreadId;

        public TaskManager()
        {
            // Until the first Pump, the constructing thread counts as main, so StartOnMain called
            // on it runs inline.
            m_mainThreadId = Environment.CurrentManagedThreadId;
        }

        public int NextTaskId
        {
            get { return Interlocked.Increment(ref m_nextTaskId); }
        }

        private bool IsMainThread
        {
            get { return Environment.CurrentManagedThreadId == m_mainThreadId; }
        }

        public void StartOnMain(Action action)
        {
            if (action == null)
            {
                return;
            }
            if (IsMainThread)
            {
                // Runs ahead of any work already queued, and an exception here reaches the caller
                // instead of going through Run.
                action();
                return;
            }
            lock (m_lock)
            {
                m_mainQueue.Add(action);
            }
        }

        public void QueueDelayOnMain(Action action, int delayMs)
        {
            if (action == null)
            {
                return;
            }
            lock (m_lock)
            {
                // A negative delay gives a due time already past, so the task runs on the next
                // Pump.
                m_delayedOnMain.Add(new DelayedTask { Action = action, DueMs = Environment.TickCount64 + delayMs });
            }
        }

        public void QueueDelayOnMain(Action action, int taskId, int delayMs)
        {
            if (action == null)
            {
                return;
            }
            // The due time counts from the call, before any wait for the lock.
            DelayedTask task = new DelayedTask { Action = action, DueMs = Environment.TickCount64 + delayMs };
            lock (m_lock)
            {
                DelayedTask pending;
                if (m_keyedOnMain.TryGetValue(taskId, out pending))
                {
                    // The replaced task is dropped unrun and the new one gets the full delay
                    // again.
                    m_delayedOnMain.Remove(pending);
                }
                m_keyedOnMain[taskId] = task;
                m_delayedOnMain.Add(task);
            }
        }

        public void QueueDelay(Action action, int taskId, int delayMs)
        {
            if (action == null)
            {
                return;
            }
            lock (m_lock)
            {
                Timer pending;
                if (m_keyedDelays.TryGetValue(taskId, out pending))
                {
                    // If this timer's callback has already started, RunKeyedDelay finds it is no
                    // longer current and returns without running.
                    pending.Dispose();
                }
                Timer timer = null;
                // The closure captures timer; the constructor leaves it stopped, so the variable
                // is assigned before the callback can fire.
                timer = new Timer(_ => RunKeyedDelay(taskId, timer, action));
                m_keyedDelays[taskId] = timer;
                // Negative delays are clamped to 0, and an infinite period makes the timer fire
                // once.
                timer.Change(Math.Max(0, delayMs), Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs, on the calling thread (which becomes the main thread), the main-thread actions
        /// queued before this call and the delayed main-thread tasks that are due. Work queued
        /// while it runs waits for the next Pump. An action's exception is written out and does
        /// not stop the others.
        /// </summary>
        public void Pump()
        {
            // Whichever thread pumps becomes main from here on, so StartOnMain calls from it run
            // inline.
            m_mainThreadId = Environment.CurrentManagedThreadId;
            List<Action> actions;
            List<DelayedTask> due = new List<DelayedTask>();
            lock (m_lock)
            {
                // Swapping the list rather than copying it sends actions queued during this Pump
                // to the next one.
                actions = m_mainQueue;
                m_mainQueue = new List<Action>();
                long now = Environment.TickCount64;
                foreach (DelayedTask task in m_delayedOnMain)
                {
                    if (task.DueMs <= now)
                    {
                        due.Add(task);
                    }
                }
                foreach (DelayedTask task in due)
                {
                    m_delayedOnMain.Remove(task);
                }
                // Walks a copy because keys are removed from the dictionary inside the loop.
                foreach (KeyValuePair<int, DelayedTask> entry in new List<KeyValuePair<int, DelayedTask>>(m_keyedOnMain))
                {
                    if (due.Contains(entry.Value))
                    {
                        m_keyedOnMain.Remove(entry.Key);
                    }
                }
            }
            foreach (Action action in actions)
            {
                Run(action);
            }
            // Due tasks run in the order they were queued, not by due time.
            foreach (DelayedTask task in due)
            {
                Run(task.Action);
            }
        }

        private void RunKeyedDelay(int taskId, Timer timer, Action action)
        {
            lock (m_lock)
            {
                Timer current;
                if (!m_keyedDelays.TryGetValue(taskId, out current) || !ReferenceEquals(current, timer))
                {
                    // Replaced by a later call with the same id.
                    return;
                }
                // Removed before running, so a QueueDelay with the same id made during the action
                // starts a new timer instead of disposing this one.
                m_keyedDelays.Remove(taskId);
                timer.Dispose();
            }
            // Outside the lock, so other threads can queue work while the action runs.
            Run(action);
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // The exception is printed and swallowed; the caller that queued the task gets no
                // report of it.
                Console.WriteLine("TaskManager: a queued task failed: " + ex);
            }
        }
    }
}
