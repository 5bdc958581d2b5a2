/*
 * Polls a condition once a second until it holds or a time limit passes, letting blocking code
 * wait on callback results.
 */
using System;
using System.Threading;

namespace AzureStorageClient.VersionManagement
{
    public static class Utils
    {
        public static bool RetryUntilSuccessOrTimeout(Func<bool> task, int timeoutMs)
        {
            var success = false;
            // The first check comes only after a one-second sleep, and msWaited counts sleeps, not
            // time spent in task. With 1000 the loop sleeps once, checks once and stops; with 2500
            // it checks after 1, 2 and 3 seconds; with 0 or less task is never called and false is
            // returned.
            for (int msWaited = 0; !success && msWaited < timeoutMs; success = task())
            {
                Thread.Sleep(1000);
                msWaited += 1000;
            }

            return success;
        }
    }
}
