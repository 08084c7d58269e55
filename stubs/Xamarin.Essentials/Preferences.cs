// Stands in for Xamarin.Essentials Preferences (the default preferences): kept as an Android-style
// preference file, DIR/shared_prefs/xamarin.essentials.xml, where DIR is the device's data folder
// (the parent of the app's personal folder, DIR/files). Read once, written whole on every Set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        const string FileName = "xamarin.essentials.xml";

        static readonly object gate = new object();

        // key -> (Android element name: string, boolean, int, long; invariant text)
        static Dictionary<string, KeyValuePair<string, string>> values;

        public static string Get(string key, string defaultValue)
        {
            return Read(key, "string", defaultValue, text => text);
        }

        public static bool Get(string key, bool defaultValue)
        {
            return Read(key, "boolean", defaultValue, text => bool.Parse(text));
        }

        public static int Get(string key, int defaultValue)
        {
            return Read(key, "int", defaultValue, text => int.Parse(text, CultureInfo.InvariantCulture));
        }

        public static long Get(string key, long defaultValue)
        {
            return Read(key, "long", defaultValue, text => long.Parse(text, CultureInfo.InvariantCulture));
        }

        // Android preference files hold no double: it is kept as its round-trip string.
        public static double Get(string key, double defaultValue)
        {
            return Read(key, "string", defaultValue, text => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        // Kept as a long, DateTime.ToBinary.
        public static DateTime Get(string key, DateTime defaultValue)
        {
            return Read(key, "long", defaultValue, text => DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture)));
        }

        /// <summary>A null value removes the key.</summary>
        public static void Set(string key, string value)
        {
            Write(key, "string", value);
        }

        public static void Set(string key, bool value)
        {
            Write(key, "boolean", value ? "true" : "false");
        }

        public static void Set(string key, int value)
        {
            Write(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, long value)
        {
            Write(key, "long", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, double value)
        {
            Write(key, "string", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Set(string key, DateTime value)
        {
            Write(key, "long", value.ToBinary().ToString(CultureInfo.InvariantCulture));
        }

        static T Read<T>(string key, string kind, T defaultValue, Func<string, T> parse)
        {
            lock (gate)
            {
                Load();
                if (values.TryGetValue(key, out var entry) && entry.Key == kind)
                    return parse(entry.Value);
                return defaultValue;
            }
        }

        static void Write(string key, string kind, string text)
        {
            lock (gate)
            {
                Load();
                if (text == null)
                    values.Remove(key);
                else
                    values[key] = new KeyValuePair<string, string>(kind, text);
                Save();
            }
        }

        /// <summary>Removes the key, as Set with a null value does.</summary>
        public static void Remove(string key)
        {
            Write(key, null, null);
        }

        static string FilePath()
        {
            return Path.Combine(DataFolder(), "shared_prefs", FileName);
        }

        /// <summary>The device's data folder for the app, DIR.</summary>
        internal static string DataFolder()
        {
            // Since .NET 8 Personal on Linux is $XDG_DOCUMENTS_DIR (else $HOME/Documents, or "" when
            // that is missing); with none, the personal folder is $HOME, as the launcher sets it.
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (personal.Length == 0)
                personal = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return Path.GetDirectoryName(Path.GetFullPath(personal).TrimEnd(Path.DirectorySeparatorChar));
        }

        static void Load()
        {
            if (values != null)
                return;
            values = new Dictionary<string, KeyValuePair<string, string>>();
            string path = FilePath();
            if (!File.Exists(path))
                return;
            foreach (XElement element in XDocument.Load(path).Root.Elements())
            {
                string name = (string)element.Attribute("name");
                string text = element.Name.LocalName == "string" ? element.Value : (string)element.Attribute("value");
                values[name] = new KeyValuePair<string, string>(element.Name.LocalName, text);
            }
        }

        static void Save()
        {
            var map = new XElement("map", values.Select(pair => pair.Value.Key == "string"
                ? new XElement("string", new XAttribute("name", pair.Key), pair.Value.Value)
                : new XElement(pair.Value.Key, new XAttribute("name", pair.Key), new XAttribute("value", pair.Value.Value))));
            ReplaceFile(FilePath(), map);
        }

        /// <summary>Writes the map as the file at path, replacing it whole.</summary>
        internal static void ReplaceFile(string path, XElement map)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Written beside and moved in, as Android replaces a preference file whole, so a reader
            // never sees it half written.
            using (XmlWriter writer = XmlWriter.Create(path + ".new", new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(writer);
            }
            if (File.Exists(path))
                File.Replace(path + ".new", path, null);
            else
                File.Move(path + ".new", path);
        }
    }
}
