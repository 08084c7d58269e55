// Stand-in for Android.Net.Uri (Mono.Android): a parsed URI reference, scheme:[//authority]path[?query]
// [#fragment], with Android's decoded getters.
namespace Android.Net
{
    /// <summary>
    /// Splits the string once, when it is parsed, keeping only the scheme, scheme-specific part,
    /// query, authority and host, each decoded with System.Uri.UnescapeDataString. Unlike Android's
    /// Uri, it has no path, fragment or port getters.
    /// </summary>
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            int firstDelimiter = text.IndexOfAny(new[] { '/', '?', '#' });
            if (colon > 0 && (firstDelimiter < 0 || colon < firstDelimiter))
                Scheme = text.Substring(0, colon);
            string rest = Scheme == null ? text : text.Substring(colon + 1);
            int hash = rest.IndexOf('#');
            if (hash >= 0)
                rest = rest.Substring(0, hash);
            SchemeSpecificPart = Decode(rest);
            int question = rest.IndexOf('?');
            if (question >= 0)
            {
                Query = Decode(rest.Substring(question + 1));
                rest = rest.Substring(0, question);
            }
            if (rest.StartsWith("//"))
            {
                string authority = rest.Substring(2);
                int slash = authority.IndexOf('/');
                if (slash >= 0)
                    authority = authority.Substring(0, slash);
                Authority = authority.Length == 0 ? null : Decode(authority);
                int at = authority.LastIndexOf('@');
                string host = at >= 0 ? authority.Substring(at + 1) : authority;
                int port = host.LastIndexOf(':');
                if (port >= 0 && !host.EndsWith("]"))
                    host = host.Substring(0, port);
                Host = host.Length == 0 ? null : Decode(host);
            }
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public string Scheme { get; }

        public string Host { get; }

        public string Authority { get; }

        public string Query { get; }

        public string SchemeSpecificPart { get; }

        public override string ToString() => text;

        static string Decode(string part) => System.Uri.UnescapeDataString(part);
    }
}
