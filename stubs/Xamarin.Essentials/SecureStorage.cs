// Stands in for Xamarin.Essentials SecureStorage. On Android its values are sealed with a key that
// the Android Keystore holds, outside the app's data and preferences. The stand-in device has no
// keystore: the values are kept in DIR/keystore/secure_storage.xml, a folder of the device's own
// beside the app's files and shared_prefs (DIR as for Preferences), read once, replaced whole as
// Preferences replaces its file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static Dictionary<string, string> values;

        /// <summary>The stored value, or null when the key has none.</summary>
        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                Load();
                return Task.FromResult(values.TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                Load();
                values[key] = value;
                Preferences.ReplaceFile(FilePath(), new XElement("map", values.Select(pair => new XElement("string", new XAttribute("name", pair.Key), pair.Value))));
            }
            return Task.CompletedTask;
        }

        static string FilePath()
        {
            return Path.Combine(Preferences.DataFolder(), "keystore", "secure_storage.xml");
        }

        static void Load()
        {
            if (values != null)
                return;
            string path = FilePath();
            values = File.Exists(path)
                ? XElement.Load(path).Elements().ToDictionary(element => (string)element.Attribute("name"), element => element.Value)
                : new Dictionary<string, string>();
        }
    }
}
