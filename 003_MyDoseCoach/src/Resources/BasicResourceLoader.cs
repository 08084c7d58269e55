/*
 * Finds and reads manifest resources embedded in one assembly by matching a caller-supplied name
 * against the end of each resource's full name. The name list is read once, in the constructor.
 * Every read goes through the virtual GetEmbeddedResourceFullPath, so a subclass that overrides it
 * changes what Exists and the stream, string and byte readers resolve.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MyDoseCoach.Resources
{
    public class BasicResourceLoader
    {
        private readonly Assembly assembly;
        private readonly string[] resourceNames;

        public BasicResourceLoader(Assembly assembly)
        {
            this.assembly = assembly;

            resourceNames = assembly.GetManifestResourceNames();
        }

        public bool Exists(string resourceName)
        {
            return GetEmbeddedResourceFullPath(resourceName) != null;
        }

        public virtual string GetEmbeddedResourceFullPath(string resourceName)
        {
            // Matching is a case-insensitive suffix test under the current culture, so "Bar.txt"
            // matches "App.Data.Foo.Bar.txt" and also "App.FooBar.txt". Zero matches and two or
            // more matches both return null.
            string[] matches = resourceNames.Where(x => x.EndsWith(resourceName, StringComparison.CurrentCultureIgnoreCase)).ToArray();
            if (matches.Count() != 1)
                return null; // no match

            return matches.Single();
        }

        public Stream GetEmbeddedResourceStream(string resourceName)
        {
            string resourceFullName = GetEmbeddedResourceFullPath(resourceName);
            // An unresolved or ambiguous name surfaces here as an ArgumentException rather than a
            // null stream.
            if (resourceFullName == null)
                throw new ArgumentException($"Resource '{resourceName}' not found");

            return assembly.GetManifestResourceStream(resourceFullName);
        }

        public string GetEmbeddedResourceString(string resourceFileName)
        {
            using (StreamReader reader = new StreamReader(GetEmbeddedResourceStream(resourceFileName)))
            {
                return reader.ReadToEnd();
            }
        }

        public byte[] GetEmbeddedResourceBytes(string resourceFileName)
        {
            using (Stream stream = GetEmbeddedResourceStream(resourceFileName))
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
