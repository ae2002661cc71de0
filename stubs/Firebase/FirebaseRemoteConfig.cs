// Stand-in for Firebase Remote Config (no server here): serves the defaults the game sets, as typed values; fetch and activate complete at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        // Values are kept as invariant-culture text and converted when read, as the real service does.
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (var pair in defaults)
                values[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            values.TryGetValue(key, out text);
            return new ConfigValue(text ?? string.Empty);
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            return true;
        }
    }

    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue { get { return text ?? string.Empty; } }

        public long LongValue { get { return string.IsNullOrEmpty(text) ? 0 : long.Parse(text, CultureInfo.InvariantCulture); } }

        public double DoubleValue { get { return string.IsNullOrEmpty(text) ? 0 : double.Parse(text, CultureInfo.InvariantCulture); } }
    }
}
