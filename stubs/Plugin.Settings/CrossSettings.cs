// Stand-in for Xam.Plugins.Settings (Plugin.Settings): the app's typed key-value settings, kept as JSON in a file
// in the app's data folder so they outlive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Settings.json")));

        public static ISettings Current => _current.Value;
    }

    class FileSettings : ISettings
    {
        readonly string _path;
        readonly Dictionary<string, string> _values;

        public FileSettings(string path)
        {
            _path = path;
            _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            lock (_values)
            {
                return _values.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            var json = JsonSerializer.Serialize(value);
            lock (_values)
            {
                if (_values.TryGetValue(key, out var old) && old == json)
                {
                    return false;
                }
                _values[key] = json;
                // Each change rewrites the whole file, and a failed write throws out of this call,
                // where the plugin keeps each key in the platform's own preferences store.
                File.WriteAllText(_path, JsonSerializer.Serialize(_values));
                return true;
            }
        }
    }
}
