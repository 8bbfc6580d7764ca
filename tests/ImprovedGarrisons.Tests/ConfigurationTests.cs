/*
 * Checks ConfigManager's handling of the settings file in a fresh temporary folder per test:
 * defaults written when missing and read back equal, an edited value reaching Settings, and a file
 * that fails to parse giving the defaults, one log line and no change. It also checks what the
 * mod's one SaveableTypeDefiner registers.
 */
using ImprovedGarrisons.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.SaveSystem;
using Xunit;

namespace ImprovedGarrisons.Tests
{
    public class ConfigurationTests : IDisposable
    {
        public ConfigurationTests()
        {
            // Settings keeps what it read first, so the files loaded here leave the other tests alone.
            _ = Settings.Instance;
            // xUnit makes a new instance per test and calls Dispose after it, so each test gets
            // its own folder, removed with everything in it.
            this.folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            this.path = Path.Combine(this.folder, "ImprovedGarrisonsConfig.xml");
            this.errorLog = Path.Combine(this.folder, "ImprovedGarrisonsErrors.log");
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void MissingFileIsWrittenWithTheDefaultsAndReadsBackTheSame()
        {
            ConfigManager.Instance.LoadConfig(this.path);
            Assert.Contains("<!-- >> DailyPrisonerConformityAmount:", File.ReadAllText(this.path));

            // The second load reads the file the first one wrote; equal values and no error log
            // show the defaults survive the round trip.
            ConfigManager.Instance.LoadConfig(this.path);
            Assert.Equal(Values(new Config()), Values(ConfigManager.Instance.Config));
            Assert.False(File.Exists(this.errorLog));
        }

        [Fact]
        public void EditedValueReachesSettings()
        {
            ConfigManager.Instance.LoadConfig(this.path);
            // Replace leaves the text unchanged if the written element differs, and the test would
            // then see 2 instead of 7.
            File.WriteAllText(this.path, File.ReadAllText(this.path).Replace("<RecruitmentAmount>2<", "<RecruitmentAmount>7<"));
            ConfigManager.Instance.LoadConfig(this.path);

            // Built anew through its non-public constructor rather than taken from
            // Settings.Instance, so it is made after the edited file is loaded.
            Assert.Equal(7, ((Settings)Activator.CreateInstance(typeof(Settings), true)).GetSpawnAmount());
        }

        [Fact]
        public void UnreadableFileGivesTheDefaultsAndOneLogEntryAndStaysUnchanged()
        {
            // "two" is no int, so the XmlSerializer throws InvalidOperationException, which
            // LoadConfig logs; it writes the file only when it is missing.
            const string unreadable = "<Config><RecruitmentAmount>two</RecruitmentAmount></Config>";
            File.WriteAllText(this.path, unreadable);
            ConfigManager.Instance.LoadConfig(this.path);

            Assert.Equal(Values(new Config()), Values(ConfigManager.Instance.Config));
            Assert.Single(File.ReadAllLines(this.errorLog));
            Assert.Equal(unreadable, File.ReadAllText(this.path));
        }

        [Fact]
        public void DefinerRegistersTheSavedTypes()
        {
            // Single fails the test unless exactly one such subclass exists; CreateInstance needs
            // a public parameterless constructor.
            SaveableTypeDefiner definer = typeof(Settings).Assembly.GetTypes()
                .Where(type => type.IsSubclassOf(typeof(SaveableTypeDefiner)))
                .Select(type => (SaveableTypeDefiner)Activator.CreateInstance(type)).Single();
            definer.Define();

            Assert.Equal(62589785, definer.SaveBaseId);
            Assert.Equal(new Dictionary<Type, int> { { typeof(GarrisonSettings), 1 } }, definer.ClassIds);
            Assert.Equal(new[] { typeof(List<Upgrade.TroopTypes.Type>), typeof(Dictionary<Town, GarrisonSettings>) }, definer.ContainerTypes);
        }

        /// <summary>
        /// Reads every public field of Config, so an added option is compared without changing the
        /// tests.
        /// </summary>
        private static IEnumerable<object> Values(Config config)
        {
            return typeof(Config).GetFields().Select(field => field.GetValue(config));
        }

        private readonly string folder;
        private readonly string path;
        private readonly string errorLog;
    }
}
