/*
 * Runs the library end to end from the console: it loads the service config, copies those settings
 * to the plugin config, and exits with 1 if either step throws. It then starts a worker whose
 * action counts ticks and sets an event on the third, which lets Main dispose the worker and
 * return 0.
 */
using System;
using System.Threading;
using Helpers;
using Helpers.Workers;
using SetUp.Helpers;

namespace Example
{
    public class ConsoleLogger : ILogger
    {
        public void Info(string message) => Console.WriteLine(message);
        public void Error(Exception ex, string message) => Console.WriteLine($"{message} {ex.Message}");
        public void Dispose()
        {
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            var logger = new ConsoleLogger();
            try
            {
                // The load comes first because the save writes the settings that the load put into
                // ConfigManager.Current.
                ConfigManager.LoadServiceConfig(logger);
                ConfigManager.SavePluginConfig(logger);
            }
            catch (Exception)
            {
                // The library has logged it already.
                return 1;
            }
            Console.WriteLine($"Copied {ConfigManager.Current.Count} settings to {PathHelper.PluginConfigFilePath}");

            var ticks = 0;
            using (var done = new ManualResetEventSlim())
            {
                // The first argument, if there is one, is parsed as a double and replaces the
                // default of 1000; it is parsed outside the try.
                var worker = new Worker("example", args.Length > 0 ? double.Parse(args[0]) : 1000, logger);
                worker.Action = log =>
                {
                    log.Info($"tick {++ticks}");
                    if (ticks == 3)
                    {
                        done.Set();
                    }
                };
                worker.Start();
                // This blocks until the action's third run sets the event, and the worker is
                // disposed while the event still exists.
                done.Wait();
                worker.Dispose();
            }
            return 0;
        }
    }
}
