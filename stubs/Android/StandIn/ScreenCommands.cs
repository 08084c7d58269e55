// Stand-in only (no such class in Mono.Android or Xamarin.Forms.Platform.Android): the stand-in
// screen's typed commands, run on the main thread, and its reading of HTML as text with numbered
// links (what the phone's web view shows).
//   tap #n | type #n TEXT | pick #n ITEM | date #n yyyy-MM-dd | time #n HH:mm | toggle #n
//   back | open LINK | sleep | resume | draw #n FILE.png | show | quit
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Android.StandIn
{
    internal sealed partial class Screen
    {
        internal void Run(string command)
        {
            if (stopped)
                return;
            string verb = command.Split(' ')[0];
            string rest = command.Substring(verb.Length).Trim();
            try
            {
                switch (verb)
                {
                    case "show":
                        UpdateAttachedPages();
                        Print(Render());
                        return;
                    case "back":
                        Back();
                        break;
                    case "open":
                        if (rest.Length == 0)
                            throw new ArgumentException("open needs a link");
                        Phone.OpenLink(rest);
                        break;
                    case "sleep":
                        Phone.SendToBackground();
                        break;
                    case "resume":
                        Phone.BringToFront();
                        break;
                    case "tap":
                        Target(rest, out _, i => i.Tap, "tapped").Tap();
                        break;
                    case "toggle":
                        Target(rest, out _, i => i.Toggle, "toggled").Toggle();
                        break;
                    case "type":
                        {
                            var item = Target(rest, out string text, i => i.Type, "typed into");
                            item.Type(text);
                            break;
                        }
                    case "pick":
                        {
                            var item = Target(rest, out string choice, i => i.Pick, "picked from");
                            item.Pick(choice);
                            break;
                        }
                    case "date":
                        {
                            var item = Target(rest, out string text, i => i.Date, "given a date");
                            item.Date(DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                            break;
                        }
                    case "time":
                        {
                            var item = Target(rest, out string text, i => i.Time, "given a time");
                            item.Time(DateTime.ParseExact(text, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay);
                            break;
                        }
                    case "draw":
                        {
                            var item = Target(rest, out string path, i => i.Draw, "drawn");
                            if (path.Length == 0)
                                throw new ArgumentException("draw needs a file name");
                            item.Draw(path);
                            break;
                        }
                    default:
                        Phone.Report("unknown command: " + command + " (tap, type, pick, date, time, toggle, back, open, sleep, resume, draw, show, quit)");
                        return;
                }
            }
            catch (Exception e)
            {
                Phone.Report(command + ": " + (e is FormatException || e is ArgumentException ? e.Message : e.ToString()));
            }
            Refresh();
        }

        // "#n rest" (or "n rest"): the item numbered n on the screen last printed, which must take
        // the action.
        Item Target(string arguments, out string rest, Func<Item, Delegate> action, string what)
        {
            var match = Regex.Match(arguments, @"^#?(\d+)\s*(.*)$", RegexOptions.Singleline);
            if (!match.Success)
                throw new ArgumentException("an item number #n is needed");
            int number = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            rest = match.Groups[2].Value;
            if (number < 1 || number > items.Count)
                throw new ArgumentException("no item #" + number + " on the screen");
            var item = items[number - 1];
            if (action(item) == null)
                throw new ArgumentException("#" + number + " cannot be " + what);
            if (!item.Enabled)
                throw new ArgumentException("#" + number + " is disabled");
            return item;
        }

        // The back key: a dialog (or picker dialog) takes it first, then the activity.
        void Back()
        {
            if (dialogs.Count > 0)
            {
                var dialog = dialogs[dialogs.Count - 1];
                Close(dialog, dialog.Back);
                return;
            }
            if (openPickers.Count > 0)
            {
                var picker = openPickers[openPickers.Count - 1];
                openPickers.Remove(picker);
                SetFocused(picker, false);
                return;
            }
            if (!Phone.InBackground)
                Phone.RunningActivity?.OnBackPressed();
        }

        /// <summary>
        /// Comments, the doctype and whole head, style, script and title elements are removed
        /// before reading, so a page's CSS and scripts never take effect, whereas a WebView applies
        /// a page's styles and can run its scripts.
        /// </summary>
        static readonly Regex Hidden = new Regex(@"<!--.*?-->|<!DOCTYPE[^>]*>|<(head|style|script|title)\b[^>]*>.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>", RegexOptions.Singleline);
        static readonly Regex Href = new Regex(@"href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        static readonly Regex Space = new Regex(@"\s+");

        /// <summary>
        /// HTML as text lines: blocks and breaks start lines, list items get "• ", and each link
        /// with an href becomes "(#n) its text", n from <paramref name="link"/>'s new item (which
        /// is given the href). Without <paramref name="link"/> links are plain text.
        /// </summary>
        string HtmlToText(string html, Action<string> link)
        {
            if (string.IsNullOrEmpty(html))
                return "";
            html = Hidden.Replace(html, "");
            var text = new StringBuilder();
            int position = 0;
            foreach (Match tag in Tag.Matches(html))
            {
                // Every run of whitespace, including line breaks inside pre elements, becomes one
                // space, whereas a WebView keeps the spacing and line breaks of preformatted text.
                text.Append(Space.Replace(WebUtility.HtmlDecode(html.Substring(position, tag.Index - position)), " "));
                position = tag.Index + tag.Length;
                string name = tag.Groups[2].Value.ToLowerInvariant();
                bool closing = tag.Groups[1].Value == "/";
                // Only block and break tags, list items and links affect the output; every other
                // tag, such as img, input, td, b or font, is dropped with no trace, so images and
                // form fields vanish and table cells run together on one line, unlike a WebView,
                // which draws them all.
                switch (name)
                {
                    case "br":
                    case "p":
                    case "div":
                    case "tr":
                    case "ul":
                    case "ol":
                    case "table":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        text.Append('\n');
                        break;
                    case "li":
                        text.Append(closing ? "\n" : "\n• ");
                        break;
                    case "a":
                        var href = Href.Match(tag.Groups[3].Value);
                        if (!closing && href.Success && link != null)
                        {
                            string url = WebUtility.HtmlDecode(href.Groups[1].Success ? href.Groups[1].Value : href.Groups[2].Success ? href.Groups[2].Value : href.Groups[3].Value);
                            link(url);
                            text.Append(" (#" + items.Count + ") ");
                        }
                        break;
                }
            }
            text.Append(Space.Replace(WebUtility.HtmlDecode(html.Substring(position)), " "));
            var lines = text.ToString().Split('\n');
            var result = new StringBuilder();
            foreach (string line in lines)
            {
                string trimmed = Regex.Replace(line, " {2,}", " ").Trim();
                if (trimmed.Length > 0)
                    result.Append(trimmed).Append('\n');
            }
            return result.ToString();
        }
    }
}
