using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace MyDoseCoach.Resources
{
    /// <summary>
    /// Provides a way to locate the full resource-path for a embedded resource
    /// based on the name of the fiel to be imported as a resource.  For example
    /// if one embedded a resource stored in the path :
    /// {project root}/Data/Foo/Bar.txt
    /// The user could then look up the full path of the resource by runing :
    /// var path = ResourceLoader.GetEmbeddedResourceFullPath("Bar.txt");
    /// This string can then be used to open the resource
    /// </summary>
    public class ResourceLoader
    {
        /// <summary>
        /// Searches variants in order: platform plus language, platform, language, plain name,
        /// "-en", then a dotted language suffix. The first unique match wins.
        /// </summary>
        private class ResLoader : BasicResourceLoader
        {
            public ResLoader() : base(typeof(ResLoader).GetTypeInfo().Assembly) { }
            public override string GetEmbeddedResourceFullPath(string resourceName)
            {
                var language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                // RuntimePlatform is lower-cased, so resource names must use the lower-case
                // platform, e.g. "-ios".
                var platform = Device.RuntimePlatform.ToLower(); // android, iOS
                var fileExt = Path.GetExtension(resourceName);
                // Path separators become dots to match manifest names. Example: "Data/Foo/Bar.txt"
                // with Android and German becomes "Data.Foo.Bar-android-de.txt" first and
                // "Data.Foo.Bar.txt" fourth.
                var fileNameWithoutExt = resourceName.Substring(0, resourceName.Length - fileExt.Length).Replace("/", ".").Replace("\\", ".");
                resourceName = fileNameWithoutExt + fileExt;
                if (TryGetFullPath(fileNameWithoutExt + "-" + platform + "-" + language + fileExt, out string path))
                    return path;
                if (TryGetFullPath(fileNameWithoutExt + "-" + platform + fileExt, out path))
                    return path;
                if (TryGetFullPath(fileNameWithoutExt + "-" + language + fileExt, out path))
                    return path;
                if (TryGetFullPath(resourceName, out path))
                    return path;

                // not localized (fallback to en)
                if (TryGetFullPath(fileNameWithoutExt + "-en" + fileExt, out path))
                    return path;
                // not localized and not english (does not exist)
                if (TryGetFullPath(fileNameWithoutExt + "." + language + fileExt, out path))
                    return path;
                return null;
            }
            /// <summary>
            /// Wraps the base suffix lookup; an empty or whitespace result counts as not found.
            /// </summary>
            private bool TryGetFullPath(string resName, out string fullPath)
            {
                string thisPath = base.GetEmbeddedResourceFullPath(resName);
                if (!string.IsNullOrWhiteSpace(thisPath)) { fullPath = thisPath; return true; }
                else { fullPath = null; return false; }
            }
        }

        /// <summary>
        /// One shared loader for the app assembly; culture and platform are read on every lookup,
        /// so a culture change takes effect at once.
        /// </summary>
        private static ResLoader resLoader = new ResLoader();

        public static bool Exists(string resourceName)
        {
            return resLoader.Exists(resourceName);
        }

        public static string GetEmbeddedResourceFullPath(string resourceName)
        {
            return resLoader.GetEmbeddedResourceFullPath(resourceName);
        }

        public static Stream GetEmbeddedResourceStream(string resourceName)
        {
            return resLoader.GetEmbeddedResourceStream(resourceName);
        }
        public static string GetEmbeddedResourceString(string resourceFileName)
        {
            return resLoader.GetEmbeddedResourceString(resourceFileName);
        }
        public static byte[] GetEmbeddedResourceBytes(string resourceFileName)
        {
            return resLoader.GetEmbeddedResourceBytes(resourceFileName);
        }
    }
}
