// Stands in for Xamarin.Essentials' Preferences: the app's shared preferences, kept in a JSON file in the app's data
// folder (shared_prefs/<package>.xamarinessentials.json), as Android keeps them in an XML file there.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Sync = new object();
        private static JsonObject _values;
        private static string _file;

        public static string Get(string key, string defaultValue) =>
            Read(key) is JsonValue v && v.TryGetValue<string>(out var s) ? s : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Read(key) is JsonValue v && v.TryGetValue<bool>(out var b) ? b : defaultValue;

        /// <summary>A null value removes the key, as Essentials does.</summary>
        public static void Set(string key, string value) => Write(key, value == null ? null : JsonValue.Create(value));

        public static void Set(string key, bool value) => Write(key, JsonValue.Create(value));

        private static JsonNode Read(string key)
        {
            lock (Sync)
                return Load().TryGetPropertyValue(key, out var node) ? node : null;
        }

        private static void Write(string key, JsonNode value)
        {
            lock (Sync)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                File.WriteAllText(_file, values.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        /// <summary>Reads the file again when the app's data folder has changed (a new host run).</summary>
        private static JsonObject Load()
        {
            var file = Path.Combine(Android.App.Application.DataDirectory, "shared_prefs",
                Android.App.Application.Context.PackageName + ".xamarinessentials.json");
            if (_values == null || file != _file)
            {
                _file = file;
                _values = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new JsonObject() : new JsonObject();
            }
            return _values;
        }
    }
}
