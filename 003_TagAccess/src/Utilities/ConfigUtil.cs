using System;
using System.IO;
using System.Text.Json;
using TagAccess.Models.Config;

namespace TagAccess.Utilities
{
    /// <summary>
    /// Reads and writes the configuration files as plain JSON. The default config and the last
    /// connect times live in the app folder, under the user's local application data.
    /// </summary>
    public static class ConfigUtil
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            WriteIndented = true
        };

        /// <summary>
        /// The app folder, created when missing.
        /// </summary>
        public static string AppFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), IConstValue.AppFolder);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        private static string DefaultConfigPath => Path.Combine(AppFolder, IConstValue.DefaultConfigFile);

        private static string LastConnectConfigPath => Path.Combine(AppFolder, IConstValue.LastConnectConfigFile);

        /// <summary>
        /// Loads the default config. When it is missing or not a valid config, a new one with
        /// default values is saved in its place and returned.
        /// </summary>
        public static TagAccessConfig InitConfig()
        {
            if (AssertConfig(DefaultConfigPath))
            {
                return LoadConfig(DefaultConfigPath);
            }

            TagAccessConfig config = new TagAccessConfig();
            SaveConfig(config);
            return config;
        }

        /// <summary>
        /// Throws when the file cannot be read or is not valid JSON for the config; callers check
        /// it with AssertConfig first.
        /// </summary>
        public static TagAccessConfig LoadConfig(string path)
        {
            return JsonSerializer.Deserialize<TagAccessConfig>(File.ReadAllText(path), options);
        }

        /// <summary>
        /// True when the file can be read as a config.
        /// </summary>
        public static bool AssertConfig(string path)
        {
            try
            {
                return LoadConfig(path) != null;
            }
            catch (Exception e)
            {
                Logger.Warn(string.Format("Not a valid config [{0}]: {1}", path, e.Message));
                return false;
            }
        }

        public static void SaveConfig(TagAccessConfig config)
        {
            SaveConfig(config, DefaultConfigPath);
        }

        public static void SaveConfig(TagAccessConfig config, string path)
        {
            WriteFile(path, JsonSerializer.Serialize(config, options), false);
        }

        /// <summary>
        /// A missing or unreadable file gives an empty list.
        /// </summary>
        public static LastConnect LoadLastConnectConfig()
        {
            try
            {
                return JsonSerializer.Deserialize<LastConnect>(File.ReadAllText(LastConnectConfigPath), options) ?? new LastConnect();
            }
            catch (Exception e)
            {
                Logger.Warn(string.Format("Last connect config not loaded: {0}", e.Message));
                return new LastConnect();
            }
        }

        public static void SaveLastConnectConfig(LastConnect lastConnect)
        {
            WriteFile(LastConnectConfigPath, JsonSerializer.Serialize(lastConnect, options), false);
        }

        /// <summary>
        /// Writes the text as UTF-8, appending to the file or replacing it.
        /// </summary>
        public static void WriteFile(string path, string text, bool append)
        {
            using (StreamWriter writer = new StreamWriter(path, append))
            {
                writer.Write(text);
            }
        }
    }
}
