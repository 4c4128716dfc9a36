// Stand-in for Xamarin.Essentials: Launcher and Browser hand the uri to the platform (the phone
// stand-in listens to Platform.UriOpened); SecureStorage keeps its values in a file of the
// platform's data folder. The calls finish at once, so callers that block on them do not wait.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>Where the platform keeps the app's data; set by the phone at start.</summary>
        public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelbeLor");

        /// <summary>Raised with each uri that the app hands to the platform to open.</summary>
        public static event Action<Uri> UriOpened;

        internal static Task Open(Uri uri)
        {
            UriOpened?.Invoke(uri);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(new Uri(uri));

        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri.IsAbsoluteUri);

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri) => Platform.Open(uri);
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Platform.Open(new Uri(uri));
    }

    public static class SecureStorage
    {
        static readonly object Gate = new object();

        static string FilePath => Path.Combine(Platform.DataFolder, "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            Read().TryGetValue(key, out var value);
            return Task.FromResult(value);
        }

        public static Task SetAsync(string key, string value)
        {
            var values = Read();
            values[key] = value;
            Write(values);
            return Task.CompletedTask;
        }

        public static void RemoveAll() => Write(new Dictionary<string, string>());

        static Dictionary<string, string> Read()
        {
            lock (Gate)
                return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> values)
        {
            lock (Gate)
            {
                Directory.CreateDirectory(Platform.DataFolder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }
}
