/*
 * Checks which thread TaskManager work runs on. StartOnMain runs at once on the test's own thread,
 * which counts as main, but queues work coming from another thread until Pump. QueueDelay runs
 * delayed work off the main thread, and a later call with the same id replaces the pending one.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using NortaTec.Core.Threading;
using Xunit;

namespace NortaTecAdventures.Tests.Core
{
    public class TaskManagerTests
    {
        [Fact]
        public void StartOnMain_InlineOnMainThread_QueuedFromWorkerUntilPump()
        {
            TaskManager taskManager = new TaskManager();
            int mainThread = Environment.CurrentManagedThreadId;
            bool inline = false;
            taskManager.StartOnMain(() => inline = true);
            Assert.True(inline);

            int ranOn = -1;
            Thread worker = new Thread(() => taskManager.StartOnMain(() => ranOn = Environment.CurrentManagedThreadId));
            worker.Start();
            worker.Join();
            // The worker has been joined, so a -1 here shows the action was queued, not run on the
            // worker.
            Assert.Equal(-1, ranOn);

            taskManager.Pump();
            Assert.Equal(mainThread, ranOn);
        }

        [Fact]
        public void QueueDelay_ReplacesPendingTaskWithSameId_OffMainThread()
        {
            TaskManager taskManager = new TaskManager();
            ConcurrentQueue<string> ran = new ConcurrentQueue<string>();
            ManualResetEventSlim done = new ManualResetEventSlim();
            int mainThread = Environment.CurrentManagedThreadId;
            int ranOn = mainThread;

            taskManager.QueueDelay(() => ran.Enqueue("first"), 7, 50);
            // Same id 7 and delay 50, so this call replaces the first and "first" must never run.
            taskManager.QueueDelay(() => { ran.Enqueue("second"); ranOn = Environment.CurrentManagedThreadId; done.Set(); }, 7, 50);
            // A main-thread task keyed with the same number must not replace the save.
            taskManager.QueueDelayOnMain(() => ran.Enqueue("main"), 7, 0);

            Assert.True(done.Wait(5000));
            // The extra wait gives a wrongly kept first task time to run before the queue is
            // checked.
            Thread.Sleep(100);
            Assert.Equal(new[] { "second" }, ran);
            // ranOn starts as the main thread id, so this passes only if the second task set it
            // from another thread.
            Assert.NotEqual(mainThread, ranOn);
        }
    }
}
