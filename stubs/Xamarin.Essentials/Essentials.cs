// Stand-in for Xamarin.Essentials (its served build throws NotImplementedInReferenceAssemblyException
// off the phone): only the members the app calls. Preferences are kept in a file beside the program,
// so a login stands across starts; SecureStorage, the phone's key store, in another file there; the
// network is Internet until the device is switched offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "preferences.json");

        internal static Dictionary<string, string> Load(string file) =>
            File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        public static bool ContainsKey(string key) => Load(file).ContainsKey(key);

        public static string Get(string key, string defaultValue) => Load(file).TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Save(file, key, value);

        internal static void Save(string file, string key, string value)
        {
            var all = Load(file);
            all[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(all));
        }
    }

    public static class SecureStorage
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "securestorage.json");

        /// <summary>The value, or null when none is stored.</summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(Preferences.Load(file).GetValueOrDefault(key));

        public static Task SetAsync(string key, string value)
        {
            Preferences.Save(file, key, value);
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>The device's network; the host switches it offline and back.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>The share sheet: prints what it was handed.</summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[share sheet] {request.Title}: {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public static class Permissions
    {
    }
}
