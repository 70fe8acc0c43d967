/*
 * Runs a settable Action on each timer tick and passes it the worker's logger. A null Action makes
 * ticks do nothing. Exceptions from the Action are logged here, so the base class's catch never
 * sees them.
 */
using System;

namespace Helpers.Workers
{
    public class Worker : BaseWorker
    {
        public Action<ILogger> Action { get; set; }
        public Worker(string name, double interval, ILogger logger) : base(name, interval, logger)
        {

        }
        public Worker(string name, TimeSpan interval, ILogger logger) : base(name, interval, logger)
        {

        }

        public override void Elapsed()
        {
            try
            {
                Action?.Invoke(Logger);
            }
            catch (Exception ex)
            {
                Logger?.Error(ex, ex.Message);
            }
        }
    }
}
