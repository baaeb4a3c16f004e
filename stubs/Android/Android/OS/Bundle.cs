// Stand-in for the phone: a bundle of string values.
namespace Android.OS
{
    public class Bundle
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }

        public string GetString(string key)
        {
            return _values.TryGetValue(key, out var value) ? value : null;
        }

        public ICollection<string> KeySet()
        {
            return _values.Keys;
        }

        public override string ToString()
        {
            return "Bundle[{" + string.Join(", ", _values.Select(pair => pair.Key + "=" + pair.Value)) + "}]";
        }
    }
}
