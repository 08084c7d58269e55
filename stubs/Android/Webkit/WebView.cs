// Stand-in for Android.Webkit.WebView (Mono.Android): the phone's web view. It holds the document
// it was given or fetched (over HTTP with the system's certificate checks); the text screen shows
// that document as text with its links.
using System;
using System.Net.Http;
using Android.Content;
using Android.Content.PM;
using Android.StandIn;

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        static readonly HttpClient http = new HttpClient();

        public WebView(Context context) : base(context)
        {
        }

        /// <summary>The system WebView package (null when a phone has none).</summary>
        public static PackageInfo CurrentWebViewPackage => new PackageManager().GetPackageInfo(Phone.SystemPackages[0], 0);

        public string Url { get; private set; }

        /// <summary>Stand-in only: the document shown, HTML.</summary>
        internal string Document { get; private set; }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Document = data;
        }

        public async void LoadUrl(string url)
        {
            Url = url;
            Document = "<p>Loading " + url + "</p>";
            string document;
            try
            {
                if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("not a web address");
                document = await http.GetStringAsync(url);
            }
            catch (Exception e)
            {
                document = "<p>Web page not available: " + url + " (" + e.Message + ")</p>";
            }
            if (Url == url)
                Document = document;
        }
    }
}
