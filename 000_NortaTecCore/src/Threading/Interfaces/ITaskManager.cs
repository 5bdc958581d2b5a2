using System;

namespace NortaTec.Core.Threading.Interfaces
{
    public interface ITaskManager
    {
        /// <summary>
        /// A fresh id for QueueDelayOnMain on each read.
        /// </summary>
        int NextTaskId { get; }

        /// <summary>
        /// Runs the action on the main thread: at once when called there, else on the next pump.
        /// </summary>
        void StartOnMain(Action action);

        /// <summary>
        /// Runs the action on the main thread once the delay has passed; never inline.
        /// </summary>
        void QueueDelayOnMain(Action action, int delayMs);

        /// <summary>
        /// As QueueDelayOnMain; a pending task with the same id is replaced.
        /// </summary>
        void QueueDelayOnMain(Action action, int taskId, int delayMs);

        /// <summary>
        /// Keyed debounce off the main thread: a pending task with the same id is dropped and
        /// the delay starts again with the new action.
        /// </summary>
        void QueueDelay(Action action, int taskId, int delayMs);
    }
}
