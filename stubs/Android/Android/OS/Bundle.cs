// Stand-in for Mono.Android's Android.OS.Bundle: a key/value map of saved state and extras.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/Bundle", DoNotGenerateAcw = true)]
    public sealed partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle b)
        {
            PutAll(b);
        }

        public ICollection<string> KeySet() => values.Keys;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public bool IsEmpty => values.Count == 0;
        public int Size() => values.Count;
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();

        public void PutAll(Bundle bundle)
        {
            if (bundle == null)
            {
                return;
            }
            foreach (var pair in bundle.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public void PutString(string key, string value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public void PutBundle(string key, Bundle value) => values[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => values[key] = value;
        public void PutParcelable(string key, IParcelable value) => values[key] = value;
        public IParcelable GetParcelable(string key) => Get<IParcelable>(key, null);

        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key) => Get(key, 0d);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);

        public Java.Lang.Object Get(string key)
        {
            object value;
            if (!values.TryGetValue(key, out value) || value == null)
            {
                return null;
            }
            if (value is Java.Lang.Object javaObject)
            {
                return javaObject;
            }
            if (value is string text)
            {
                return text;
            }
            if (value is int number)
            {
                return number;
            }
            if (value is bool flag)
            {
                return flag;
            }
            // Other values, such as longs, doubles and lists, come back as their text here, unlike
            // Android, which returns the stored object.
            return value.ToString();
        }

        T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T typed ? typed : defaultValue;
        }
    }
}
