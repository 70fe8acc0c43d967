/*
 * Builds the config paths from the application's base directory: the service's config.json sits
 * there, and the plugin's copy sits in its Plugin subfolder.
 */
using System;
using System.IO;

namespace SetUp.Helpers
{
    public static class PathHelper
    {
        public static string ServiceConfigFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
        public static string PluginFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin");
        public static string PluginConfigFilePath => Path.Combine(PluginFolder, "config.json");
    }
}
