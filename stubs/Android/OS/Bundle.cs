// Stand-in for the Android platform: Bundle and the parcel types, written from the app's calls.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    /// <summary>
    /// Keyed values; a missing key or a value of another type gives the default, as Android does.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value) { values[key] = value; }

        internal T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out var value) && value is T t ? t : defaultValue;
        }

        public void PutInt(string key, int value) { values[key] = value; }
        public int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public void PutLong(string key, long value) { values[key] = value; }
        public long GetLong(string key, long defaultValue = 0) { return Get(key, defaultValue); }
        public void PutBoolean(string key, bool value) { values[key] = value; }
        public bool GetBoolean(string key, bool defaultValue = false) { return Get(key, defaultValue); }
        public void PutString(string key, string value) { values[key] = value; }
        public string GetString(string key) { return Get<string>(key, null); }
        public void PutStringArray(string key, string[] value) { values[key] = value; }
        public string[] GetStringArray(string key) { return Get<string[]>(key, null); }
        public void PutBundle(string key, Bundle value) { values[key] = value; }
        public Bundle GetBundle(string key) { return Get<Bundle>(key, null); }
        public void PutParcelable(string key, IParcelable value) { values[key] = value; }
        public IParcelable GetParcelable(string key) { return Get<IParcelable>(key, null); }

        /// <summary>
        /// The bytes the values take in a parcel: a bitmap's pixels, two a character, eight for the rest.
        /// </summary>
        internal int ParcelSize
        {
            get
            {
                return values.Values.Sum(v => v is Bundle b ? b.ParcelSize : v is Android.Graphics.Bitmap bitmap ? bitmap.Width * bitmap.Height * 4
                    : v is string s ? 2 * s.Length : v is string[] a ? a.Sum(x => 2 * (x?.Length ?? 0)) : 8);
            }
        }
    }
}
