using System;
using System.Collections.Generic;
using System.Text;
using MyDoseCoach.Resources;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public class WebView : CustomRenderers.UI.WebView
    {
        const string header = @"
<meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1' />
<style>
    body {
        margin: 5px;
        padding: 0px;
        font-family: sans-serif;
        font-size: 16px;
        color: #forecolor#;
    }
    ol {
        padding: 0px;
        margin-left: 30px;
    }
    li {
        margin-top: 10px;
        margin-bottom: 10px;
    }
</style>
<body>
#body#
</body>
";

        /// <summary>
        /// A button is added only when its text, its link and the template name are all non-blank;
        /// the default tuple has null members, so omitting a button skips it. The right button is
        /// appended before the left one.
        /// </summary>
        public WebView LoadResourceHtml(string resourceName, (string link, string text) buttonRight = default, (string link, string text) buttonLeft = default, Color foreColor = default, string bottomButtonResourceName = "link_wrapper.html",List<string> args=default)
        {
            // ToHex gives "#AARRGGBB", so Substring(3) keeps only RRGGBB, and the hash that the
            // placeholder's own marks took away is put back for the CSS color.
            var foreColorString = "#" + foreColor.ToHex().Substring(3);

            //read body of html from resources
            var body = ResourceLoader.GetEmbeddedResourceString(resourceName);
            //read button of html from resources
            if (!string.IsNullOrWhiteSpace(buttonRight.text) && !string.IsNullOrWhiteSpace(buttonRight.link) && !string.IsNullOrWhiteSpace(bottomButtonResourceName))
            {
                var buttonBody = ResourceLoader.GetEmbeddedResourceString(bottomButtonResourceName);
                body += buttonBody.Replace("#TEXT#", buttonRight.text).Replace("#LINK#", "command://"+buttonRight.link);
            }
            if (!string.IsNullOrWhiteSpace(buttonLeft.text) && !string.IsNullOrWhiteSpace(buttonLeft.link) && !string.IsNullOrWhiteSpace(bottomButtonResourceName))
            {
                var buttonBody = ResourceLoader.GetEmbeddedResourceString(bottomButtonResourceName);
                body += buttonBody.Replace("#TEXT#", buttonLeft.text).Replace("#LINK#", "command://"+buttonLeft.link);
            }
            // #body# is replaced before #path#, so #path# markers inside the resource body and
            // buttons are reached; the header itself has none. On iOS they become empty, elsewhere
            // the Android asset image folder.
            var sb = new StringBuilder(header).Replace("#forecolor#", foreColorString).Replace("#body#", body).Replace("#path#", Device.RuntimePlatform == Device.iOS ? "" : "file:///android_asset/html_images/");
            var htmlString = ReplaceParameters(sb.ToString(), args);
            Source = new HtmlWebViewSource
            {
                Html = htmlString
            };

            return this;
        }

        public WebView LoadHTMLBody(string body, (string link, string text) buttonRight = default, (string link, string text) buttonLeft = default, Color foreColor = default, string bottomButtonResourceName = "link_wrapper.html", List<string> args = default)
        {
            var foreColorString = "#" + foreColor.ToHex().Substring(3);
                        
            //read button of html from resources
            if (!string.IsNullOrWhiteSpace(buttonRight.text) && !string.IsNullOrWhiteSpace(buttonRight.link) && !string.IsNullOrWhiteSpace(bottomButtonResourceName))
            {
                var buttonBody = ResourceLoader.GetEmbeddedResourceString(bottomButtonResourceName);
                // Unlike LoadResourceHtml, the template's #float# marker is set, right for this
                // button and left for the other.
                body += buttonBody.Replace("#TEXT#", buttonRight.text).Replace("#LINK#", "command://" + buttonRight.link).Replace("#float#", "right");
            }
            if (!string.IsNullOrWhiteSpace(buttonLeft.text) && !string.IsNullOrWhiteSpace(buttonLeft.link) && !string.IsNullOrWhiteSpace(bottomButtonResourceName))
            {
                // Five spaces separate the buttons, added only when the left button is present.
                body += "     ";
                var buttonBody = ResourceLoader.GetEmbeddedResourceString(bottomButtonResourceName);
                body += buttonBody.Replace("#TEXT#", buttonLeft.text).Replace("#LINK#", "command://" + buttonLeft.link).Replace("#float#", "left");
            }
            var sb = new StringBuilder(header).Replace("#forecolor#", foreColorString).Replace("#body#", body).Replace("#path#", Device.RuntimePlatform == Device.iOS ? "" : "file:///android_asset/html_images/");
            var htmlString = ReplaceParameters(sb.ToString(), args);
            Source = new HtmlWebViewSource
            {                
                Html = htmlString,
            };

            return this;
        }

        /// <summary>
        /// Replaces each {i} with args[i] in list order across the whole page, header and buttons
        /// included; a null list returns the text unchanged. Only exact tokens like {0} match, so
        /// CSS blocks such as "body {" are untouched. Example: args ["5 mg"] turns "Take {0}" into
        /// "Take 5 mg".
        /// </summary>
        string ReplaceParameters(string htmlString, List<string> args)
        {
            if (args == null)
                return htmlString;
            for(int i=0;i<args.Count;i++)
            {
                htmlString = htmlString.Replace("{" + i +"}", args[i]);
            }
            return htmlString;
        }

        /// <summary>
        /// Skips buttons, #path# and argument substitution, so any such markers in message stay as
        /// written.
        /// </summary>
        public WebView LoadHtmlString(string message,Color foreColor=default)
        {
            var foreColorString = "#" + foreColor.ToHex().Substring(3);

            var sb = new StringBuilder(header).Replace("#forecolor#", foreColorString).Replace("#body#", message);
            var htmlString = sb.ToString();
            Source = new HtmlWebViewSource
            {
                Html = htmlString
            };
            return this;
        }
    }

    /// <summary>
    /// Adds nothing to WebView and behaves exactly like it.
    /// </summary>
    public class WebViewEx : WebView
    {
        
    }

}
