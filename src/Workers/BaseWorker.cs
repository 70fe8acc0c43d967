/*
 * Runs a subclass's Elapsed on each tick of a System.Timers.Timer, which stays stopped until Start
 * and may fire on thread-pool threads. When IsParallel is false, a flag checked and set under a
 * lock on the timer makes ticks that arrive during a run return without running. Exceptions from
 * Elapsed are logged, not rethrown. Start and Stop act only when Enabled shows a change is needed.
 */
using System;
using System.Timers;

namespace Helpers.Workers
{
    public abstract class BaseWorker : IDisposable
    {
        private readonly Timer timer = new Timer();
        public bool IsParallel { get; set; }
        public bool Enabled => timer?.Enabled ?? false;
        public double Interval => timer?.Interval ?? 0;
        public string Name { get; }
        public ILogger Logger { get; }
        /// <summary>
        /// Raised while a non-parallel run is in progress and cleared when that run finishes.
        /// </summary>
        private bool IsParallelLocked;

        public BaseWorker(string name, TimeSpan interval, ILogger logger)
        {
            Name = name;
            Logger = logger;
            // The interval is converted to milliseconds, so five seconds gives 5000.
            timer.Interval = interval.TotalMilliseconds;
            timer.Elapsed += Timer_Elapsed;
        }
        public BaseWorker(string name, double interval, ILogger logger)
        {
            Name = name;
            Logger = logger;
            timer.Interval = interval;
            timer.Elapsed += Timer_Elapsed;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                lock (timer)
                {
                    if (IsParallelLocked)
                    {
                        // A skipped tick returns before the reset below, so the flag stays set for
                        // the run still in progress.
                        return;
                    }

                    if (!IsParallel)
                    {
                        IsParallelLocked = true;
                    }
                }

                Elapsed();
            }
            catch (Exception ex)
            {
                Logger?.Error(ex, $"Worker '{Name}' return exception:");
            }
            // Reached after Elapsed returns or throws, so the next tick can run.
            IsParallelLocked = false;
        }

        public void Start()
        {
            if (timer != null && !Enabled)
            {
                timer.Start();
                Logger?.Info($"Worker started\n  Name: '{Name}'\n  Interval: {Interval} ms");
            }
        }

        public void Stop()
        {
            if (timer != null && Enabled)
            {
                timer.Stop();
                Logger?.Info($"Worker '{Name}' stoped");
            }
        }

        public void Dispose()
        {
            if (timer != null)
            {
                Stop();
                timer.Close();
                timer.Dispose();
            }
            // The logger given to the constructor is disposed along with the timer.
            Logger?.Dispose();
        }

        public abstract void Elapsed();
    }
}
