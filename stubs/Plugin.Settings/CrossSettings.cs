// Stand-in for Xam.Plugins.Settings: the app's settings kept as text in a JSON file of the folder
// the platform sets (Folder), so they last between runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelbeLor");

        public static ISettings Current { get; } = new FileSettings();

        /// <summary>
        /// Unlike the plugin, which uses each platform's own preferences store, this stub keeps
        /// every value as an invariant-culture string in one JSON file under Folder. The whole file
        /// is read on each get and rewritten on each set.
        /// </summary>
        class FileSettings : ISettings
        {
            readonly object _gate = new object();

            string FilePath => Path.Combine(Folder, "settings.json");

            public T GetValueOrDefault<T>(string key, T defaultValue)
            {
                if (!Read().TryGetValue(key, out var text))
                    return defaultValue;
                if (typeof(T) == typeof(DateTime))
                    return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                var values = Read();
                values[key] = value is DateTime date ? date.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                Write(values);
                return true;
            }

            Dictionary<string, string> Read()
            {
                lock (_gate)
                    return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
            }

            void Write(Dictionary<string, string> values)
            {
                lock (_gate)
                {
                    Directory.CreateDirectory(Folder);
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                }
            }
        }
    }
}
