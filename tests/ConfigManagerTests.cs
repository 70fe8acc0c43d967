/*
 * Tests ConfigManager against real files beside the test binary. Loading must read every setting
 * into Current, and saving must write the same settings into the plugin folder. Each failure must
 * be logged once and rethrown, and must leave the state unchanged. xUnit builds a new instance for
 * each test, so the constructor deletes both files before every test.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SetUp.Helpers;
using Xunit;

namespace Helpers.Tests
{
    // One class: the tests share ConfigManager.Current and the files beside the test binary.
    public class ConfigManagerTests
    {
        /// <summary>
        /// The setting values are a string, a number and a nested object, so each kind is checked
        /// on the way back: the number as a long and the object as a JObject.
        /// </summary>
        private const string Settings = "{\"name\":\"svc\",\"port\":8080,\"db\":{\"host\":\"localhost\"}}";

        public ConfigManagerTests()
        {
            // File.Delete does not throw when the file is absent, so only the folder needs an
            // existence check.
            File.Delete(PathHelper.ServiceConfigFilePath);
            if (Directory.Exists(PathHelper.PluginFolder))
            {
                Directory.Delete(PathHelper.PluginFolder, true);
            }
        }

        private static void Load()
        {
            File.WriteAllText(PathHelper.ServiceConfigFilePath, Settings);
            ConfigManager.LoadServiceConfig();
        }

        [Fact]
        public void LoadReadsEverySetting()
        {
            Load();
            Assert.Equal("svc", ConfigManager.Current["name"]);
            Assert.Equal(8080L, ConfigManager.Current["port"]);
            Assert.Equal("localhost", ((JObject)ConfigManager.Current["db"])["host"]);
        }

        [Fact]
        public void SaveWritesTheLoadedSettingsToThePlugin()
        {
            Load();
            // The folder must exist before saving, because the last test shows that saving without
            // it throws.
            Directory.CreateDirectory(PathHelper.PluginFolder);
            ConfigManager.SavePluginConfig();
            Assert.True(JToken.DeepEquals(JObject.Parse(Settings), JObject.Parse(File.ReadAllText(PathHelper.PluginConfigFilePath))));
        }

        [Theory]
        [InlineData(null, typeof(FileNotFoundException))]
        [InlineData("{\"name\":", typeof(JsonSerializationException))]
        public void LoadErrorIsLoggedRethrownAndKeepsCurrent(string content, Type expected)
        {
            var kept = new Config();
            ConfigManager.Current = kept;
            // With null content, the file stays deleted by the constructor, which gives the
            // FileNotFoundException case; the truncated JSON gives the parse error.
            if (content != null)
            {
                File.WriteAllText(PathHelper.ServiceConfigFilePath, content);
            }
            var logger = new RecordingLogger();
            var ex = Assert.Throws(expected, () => ConfigManager.LoadServiceConfig(logger));
            // The thrown exception must be the same object that was logged, and it must be logged
            // exactly once.
            Assert.Same(ex, Assert.Single(logger.Errors));
            Assert.Same(kept, ConfigManager.Current);
        }

        [Fact]
        public void SaveWithoutPluginFolderIsLoggedAndCreatesNothing()
        {
            var logger = new RecordingLogger();
            var ex = Assert.Throws<FileNotFoundException>(() => ConfigManager.SavePluginConfig(logger));
            Assert.Same(ex, Assert.Single(logger.Errors));
            // A failed save must not create the plugin folder as a side effect.
            Assert.False(Directory.Exists(PathHelper.PluginFolder));
        }
    }
}
