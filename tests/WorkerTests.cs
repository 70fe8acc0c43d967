/*
 * Tests Worker with short intervals, using WaitFor to poll for results. A started worker must run
 * its action repeatedly and pass in its own logger, until it is stopped or disposed. An exception
 * from the action must be logged while later ticks still run. Runs may overlap only when
 * IsParallel is set.
 */
using System;
using System.Linq;
using System.Threading;
using Helpers.Workers;
using Xunit;
using static Helpers.Tests.RecordingLogger;

namespace Helpers.Tests
{
    public class WorkerTests
    {
        [Fact]
        public void WorkerRunsItsActionUntilStoppedAndLogsStartStopAndDispose()
        {
            var logger = new RecordingLogger();
            var runs = 0;
            ILogger handed = null;
            var worker = new Worker("job", TimeSpan.FromMilliseconds(10), logger);
            worker.Action = log => { handed = log; Interlocked.Increment(ref runs); };
            worker.Start();
            // A second Start must not log started again, which the Single check below enforces.
            worker.Start();
            WaitFor(() => runs >= 3);
            Assert.Same(logger, handed);
            Assert.Single(logger.Infos, m => m.Contains("started") && m.Contains("10 ms"));

            worker.Stop();
            var stopped = runs;
            Thread.Sleep(100);
            // After Stop, at most one more run is allowed, covering a tick already under way when
            // Stop was called.
            Assert.InRange(runs, stopped, stopped + 1);

            worker.Start();
            // Restarting and then disposing must stop the worker again, so two stop messages are
            // expected: one from Stop and one from Dispose.
            worker.Dispose();
            Assert.False(worker.Enabled);
            Assert.Equal(2, logger.Infos.Count(m => m.Contains("stoped")));
            Assert.True(logger.Disposed);
        }

        [Fact]
        public void ActionExceptionIsLoggedAndLaterTicksRun()
        {
            var logger = new RecordingLogger();
            var runs = 0;
            using (var worker = new Worker("failing", 10, logger))
            {
                worker.Action = log =>
                {
                    // Only the first run throws, so reaching three runs shows that ticks continue
                    // after the failure.
                    if (Interlocked.Increment(ref runs) == 1)
                    {
                        throw new InvalidOperationException("boom");
                    }
                };
                worker.Start();
                WaitFor(() => runs >= 3);
            }
            Assert.Equal("boom", Assert.Single(logger.Errors).Message);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RunsOverlapOnlyWhenParallel(bool parallel)
        {
            // The test host blocks pool threads of its own; leave room for ticks to run side by side.
            ThreadPool.SetMinThreads(8, 8);
            int running = 0, runs = 0;
            var overlapped = false;
            using (var worker = new Worker("slow", 10, new RecordingLogger()) { IsParallel = parallel })
            {
                worker.Action = log =>
                {
                    if (Interlocked.Increment(ref running) > 1)
                    {
                        overlapped = true;
                    }
                    // Each run takes 100 ms against a 10 ms interval, so new ticks fall due while
                    // one is still running, and only a parallel worker lets them start.
                    Thread.Sleep(100);
                    Interlocked.Decrement(ref running);
                    Interlocked.Increment(ref runs);
                };
                worker.Start();
                // A parallel worker must also show an overlap; for a serial one, three runs are
                // enough, and overlapped must stay false.
                WaitFor(() => runs >= 3 && (!parallel || overlapped));
            }
            Assert.Equal(parallel, overlapped);
        }
    }
}
