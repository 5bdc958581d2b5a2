/*
 * Checks two listener rules of Signal. Dispatch walks a snapshot of its listeners, so a listener
 * added while it runs waits for a later dispatch, yet a removed one is skipped at once. A weak
 * listener must not keep its target alive. The weak case builds its target in a separate
 * non-inlined method, so no local of the test still refers to it when the collector runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NortaTec.Core.Signals;
using Xunit;

namespace NortaTecAdventures.Tests.Core
{
    public class SignalTests
    {
        [Fact]
        public void Dispatch_RunsOverSnapshot_OneTimeAddedDuringDispatchRunsNextTime_RemovedIsSkipped()
        {
            Signal<int> signal = new Signal<int>();
            List<string> calls = new List<string>();
            Action<int> later = v => calls.Add("later" + v);
            Action<int> inner = v => calls.Add("inner" + v);
            // Dispatch(1) runs outer, which adds inner for next time and removes later. Later is
            // skipped anyway, and inner first runs on Dispatch(2).
            signal.AddOneTimeListener(v =>
            {
                calls.Add("outer" + v);
                signal.AddOneTimeListener(inner);
                signal.RemoveListener(later);
            });
            signal.AddListener(later);

            signal.Dispatch(1);
            signal.Dispatch(2);
            signal.Dispatch(3);

            // Dispatch(3) adds nothing: both one-time listeners are gone and later was removed.
            Assert.Equal(new[] { "outer1", "inner2" }, calls);
        }

        [Fact]
        public void AddWeakListener_LetsTargetBeCollected()
        {
            Signal<string> signal = new Signal<string>();
            WeakReference target = AddWeakListenerOnNewTarget(signal);

            // Collect, wait for finalizers, then collect again so the target is reclaimed before
            // IsAlive is read.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            Assert.False(target.IsAlive);
            signal.Dispatch("after");
            Assert.Equal(0, Listener.Calls);
        }

        /// <summary>
        /// NoInlining keeps listener a local of this frame only; after it returns, only the
        /// signal's weak link refers to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference AddWeakListenerOnNewTarget(Signal<string> signal)
        {
            Listener listener = new Listener();
            signal.AddWeakListener(listener.Handle);
            signal.Dispatch("before");
            Assert.Equal(1, Listener.Calls);
            Listener.Calls = 0;
            return new WeakReference(listener);
        }

        private class Listener
        {
            /// <summary>
            /// ThreadStatic keeps the count per thread, so calls made on other threads do not
            /// change it.
            /// </summary>
            [ThreadStatic]
            public static int Calls;

            public void Handle(string value)
            {
                Calls++;
            }
        }
    }
}
