// Phone stand-in host: the phone's preferences and secure storage, each kept in a JSON file in the app's data folder.
using System.Globalization;
using System.Text.Json;

namespace PowerSnap.Host
{
    public class PhoneStorage : IPreferences, ISecureStorage
    {
        private readonly string _file;
        private readonly Dictionary<string, string> _values;

        public PhoneStorage(string file)
        {
            _file = file;
            _values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (_values)
                return _values.ContainsKey(Key(key, sharedName));
        }

        public void Remove(string key, string sharedName = null)
        {
            Change(() => _values.Remove(Key(key, sharedName)));
        }

        public void Clear(string sharedName = null)
        {
            Change(() =>
            {
                foreach (var key in _values.Keys.Where(k => k.StartsWith(Key("", sharedName))).ToList())
                    _values.Remove(key);
            });
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            if (value == null)
            {
                Remove(key, sharedName);
                return;
            }
            var text = value switch
            {
                DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
                DateTimeOffset d => d.ToString("o", CultureInfo.InvariantCulture),
                _ => Convert.ToString(value, CultureInfo.InvariantCulture)
            };
            Change(() => _values[Key(key, sharedName)] = text);
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            string text;
            lock (_values)
            {
                if (!_values.TryGetValue(Key(key, sharedName), out text))
                    return defaultValue;
            }
            object value = typeof(T) == typeof(DateTime) ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : typeof(T) == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture)
                : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            return (T)value;
        }

        public Task<string> GetAsync(string key)
        {
            return Task.FromResult(Get<string>(key, null));
        }

        public Task SetAsync(string key, string value)
        {
            Set(key, value);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var found = ContainsKey(key);
            Remove(key, null);
            return found;
        }

        public void RemoveAll()
        {
            Clear(null);
        }

        private static string Key(string key, string sharedName)
        {
            return string.IsNullOrEmpty(sharedName) ? key : sharedName + "/" + key;
        }

        private void Change(Action change)
        {
            lock (_values)
            {
                change();
                File.WriteAllText(_file, JsonSerializer.Serialize(_values));
            }
        }
    }
}
