using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// Plays the Unity player's part: runs frames on the test's thread until a condition holds.
    /// </summary>
    public static class Frames
    {
        public static void RunUntil(Func<bool> done, int timeoutSeconds = 30)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!done())
            {
                if (stopwatch.Elapsed > TimeSpan.FromSeconds(timeoutSeconds))
                {
                    throw new TimeoutException("The frames did not reach the expected state in time.");
                }
                PlayerLoop.RunFrame();
                Thread.Sleep(5);
            }
        }
    }
}
