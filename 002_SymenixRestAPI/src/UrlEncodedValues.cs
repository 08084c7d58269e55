using System;
using System.Collections.Generic;
using System.Linq;

namespace Symenix.RestAPI
{
    /// <summary>
    /// Name/value pairs sent as the query string of a request.
    /// </summary>
    public class UrlEncodedValues
    {
        readonly List<(string, string)> values = new List<(string, string)>();

        public void Add(params (string, string)[] pairs)
        {
            values.AddRange(pairs);
        }

        public override string ToString()
        {
            return String.Join("&", values.Select(v => Uri.EscapeDataString(v.Item1) + "=" + Uri.EscapeDataString(v.Item2 ?? "")));
        }
    }
}
