// Stand-in for Android.Content.ISharedPreferences (Mono.Android): a preferences file as Android
// keeps it, DataFolder/shared_prefs/NAME.xml (<map> of <string name="k">v</string>, <boolean|int|
// long|float name="k" value="v"/>), read when the preferences are got.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool Contains(string key);

        string GetString(string key, string defValue);
    }

    class SharedPreferences : ISharedPreferences
    {
        readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>();

        public SharedPreferences(string name)
        {
            string path = Path.Combine(Phone.DataFolder, "shared_prefs", name + ".xml");
            if (!File.Exists(path))
                return;
            foreach (var element in XDocument.Load(path).Root.Elements())
                values[(string)element.Attribute("name")] = element;
        }

        public bool Contains(string key) => key != null && values.ContainsKey(key);

        /// <summary>Android throws a ClassCastException for a value that is not a string.</summary>
        public string GetString(string key, string defValue)
        {
            if (key == null || !values.TryGetValue(key, out var element))
                return defValue;
            if (element.Name.LocalName != "string")
                throw new System.InvalidCastException(key + " is not a string preference");
            return element.Value;
        }
    }
}
