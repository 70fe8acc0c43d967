/*
 * Keeps one process-wide Config in a settable static property. LoadServiceConfig fills it from the
 * service's JSON file, and SavePluginConfig writes it as JSON to the plugin config file. If
 * Current was never loaded or set, SavePluginConfig writes the JSON literal null. Both methods log
 * failures through the optional logger and then rethrow.
 */
using Newtonsoft.Json;
using SetUp.Helpers; using System;
using System.IO;

namespace Helpers
{
    public static class ConfigManager
    {
        public static Config Current { get; set; }

        public static void LoadServiceConfig(ILogger logger = null)
        {
            try
            {
                if (File.Exists(PathHelper.ServiceConfigFilePath))
                {
                    Current = JsonConvert.DeserializeObject<Config>(File.ReadAllText(PathHelper.ServiceConfigFilePath));
                }
                else
                {
                    // A missing file is raised as an exception so that it goes through the same
                    // log-and-rethrow path as read or parse errors.
                    throw new FileNotFoundException($"Service's config file is not exist {PathHelper.ServiceConfigFilePath}");
                }
            }
            catch (Exception ex)
            {
                logger?.Error(ex, ex.Message);
                throw;
            }
        }

        public static void SavePluginConfig(ILogger logger = null)
        {
            try
            {
                // Only the folder is checked; WriteAllText creates the file or overwrites an
                // existing one.
                if (Directory.Exists(PathHelper.PluginFolder))
                {
                    File.WriteAllText(PathHelper.PluginConfigFilePath, JsonConvert.SerializeObject(Current));
                }
                else
                {
                    throw new FileNotFoundException($"Plugin's folder is not exist {PathHelper.PluginFolder}");
                }
            }
            catch (Exception ex)
            {
                logger?.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
