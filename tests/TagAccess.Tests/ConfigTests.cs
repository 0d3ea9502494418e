using System;
using System.IO;
using System.Runtime.CompilerServices;
using evroBex;
using TagAccess.Models.Config;
using TagAccess.Utilities;
using Xunit;

namespace TagAccess.Tests
{
    /// <summary>
    /// ConfigUtil as MainViewModel uses it: InitConfig and LoadLastConnectConfig at start, SaveConfig
    /// after each change, Export (SaveConfig to a path) and Import (AssertConfig, LoadConfig, then
    /// SaveConfig as the default).
    /// </summary>
    public class ConfigTests
    {
        /// <summary>
        /// The app folder lies under the user's local application data. Before any test runs it is
        /// moved to an empty home beside the tests, so the user's own config and log are never touched.
        /// </summary>
        private static readonly string Home = Path.Combine(AppContext.BaseDirectory, "home");

        [ModuleInitializer]
        internal static void UseTestHome()
        {
            if (Directory.Exists(Home))
            {
                Directory.Delete(Home, true);
            }
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
        }

        private static string AppFile(string name)
        {
            // Where the platform ignores these variables (Windows), fail rather than write the real files.
            Assert.StartsWith(Home, ConfigUtil.AppFolder);
            string path = Path.Combine(ConfigUtil.AppFolder, name);
            File.Delete(path);
            return path;
        }

        private static string Text(TagAccessConfig config)
        {
            string path = Path.Combine(Home, Guid.NewGuid().ToString("N") + ".conf");
            ConfigUtil.SaveConfig(config, path);
            return File.ReadAllText(path);
        }

        [Fact]
        public void InitConfigCreatesKeepsAndRenewsTheDefaultFile()
        {
            string path = AppFile(IConstValue.DefaultConfigFile);

            TagAccessConfig config = ConfigUtil.InitConfig();
            Assert.Equal(Text(new TagAccessConfig()), File.ReadAllText(path));

            config.AppSettingsConfig.BaudRate = "460800";
            ConfigUtil.SaveConfig(config);
            Assert.Equal("460800", ConfigUtil.InitConfig().AppSettingsConfig.BaudRate);

            File.WriteAllText(path, "{ \"Version\": ");
            Assert.Equal("115200", ConfigUtil.InitConfig().AppSettingsConfig.BaudRate);
            Assert.True(ConfigUtil.AssertConfig(path));
        }

        [Fact]
        public void ExportedFileImportsWhole()
        {
            string path = AppFile(IConstValue.DefaultConfigFile);
            var config = new TagAccessConfig();
            config.CustomDefaultSettingsConfig.ChangeSetting(DeviceType.RM300P, ConfigID.Antenna, "[{\"Id\":3,\"State\":\"On\",\"DwellTime\":500,\"PowerLevel\":2500}]");
            config.ProfileConfig.AddProfile(DeviceType.RP902, "Dock");
            config.ProfileConfig.UpdateProfileSetting(DeviceType.RP902, "Dock", ConfigID.Session, "S2");
            config.GeDataEditingOptionsConfig(DeviceType.RM300P).AddAction(DataEditingType.Advanced, "R", DataEditingActionType.Suffix, "<CR>");
            string exported = Path.Combine(Home, "export.conf");

            ConfigUtil.SaveConfig(config, exported);
            Assert.True(ConfigUtil.AssertConfig(exported));
            TagAccessConfig imported = ConfigUtil.LoadConfig(exported);
            ConfigUtil.SaveConfig(imported);

            Assert.Equal(File.ReadAllText(exported), File.ReadAllText(path));
            TagAccessConfig next = ConfigUtil.InitConfig();
            Assert.Equal(File.ReadAllText(exported), Text(next));
            Assert.Equal(Session.S2, next.ProfileConfig.GetRFIDConfig(DeviceType.RP902, "Dock").Session);
        }

        /// <summary>
        /// A file that is no config is refused, so Import keeps the current config.
        /// </summary>
        [Theory]
        [InlineData("{ \"AppSettingsConfig\": [")]
        [InlineData("null")]
        public void MalformedFileIsRefused(string text)
        {
            string path = Path.Combine(Home, Guid.NewGuid().ToString("N") + ".conf");
            File.WriteAllText(path, text);
            Assert.False(ConfigUtil.AssertConfig(path));
        }

        [Fact]
        public void LastConnectIsKeptAcrossStarts()
        {
            AppFile(IConstValue.LastConnectConfigFile);
            LastConnect lastConnect = ConfigUtil.LoadLastConnectConfig();
            Assert.Empty(lastConnect.LastConnectTimes);

            lastConnect.Add("sn-1", "aa:bb:cc:dd:ee:ff");
            LastConnect next = ConfigUtil.LoadLastConnectConfig();

            string time = Assert.Single(next.LastConnectTimes).Time;
            Assert.Equal(time, next.GetTimeViaBTMACAddress("AA:BB:CC:DD:EE:FF"));
            Assert.Equal(time, next.GetTimeViaSerialNumber("SN-1"));
            Assert.Equal("Unknown", next.GetTimeViaSerialNumber("sn-2"));
        }
    }
}
