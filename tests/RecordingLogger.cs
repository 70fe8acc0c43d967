/*
 * Records what the code under test logs, and whether it was disposed, in concurrent queues so that
 * entries can arrive from other threads while a test reads them. WaitFor polls a condition every
 * 10 ms for up to five seconds and then asserts it, so a condition that is never met fails the
 * test.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace Helpers.Tests
{
    public class RecordingLogger : ILogger
    {
        public readonly ConcurrentQueue<string> Infos = new ConcurrentQueue<string>();
        public readonly ConcurrentQueue<Exception> Errors = new ConcurrentQueue<Exception>();
        public bool Disposed;

        public void Info(string message) => Infos.Enqueue(message);
        public void Error(Exception ex, string message) => Errors.Enqueue(ex);
        public void Dispose() => Disposed = true;

        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(5))
            {
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }
    }
}
