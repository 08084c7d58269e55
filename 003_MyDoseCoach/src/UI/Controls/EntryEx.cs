using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// Entry that masks its input with RegexPattern and reports edits once typing pauses.
    /// </summary>
    public class EntryEx : Entry
    {
        /// <summary>
        /// Quiet time after the last edit before TextChangedDelayed is raised.
        /// </summary>
        const int TextChangedDelayMilliseconds = 500;

        /// <summary>
        /// The whole text must match: the pattern is anchored at both ends, so "^\d{0,3}" refuses
        /// a fourth digit. Null lets anything through.
        /// </summary>
        public static readonly BindableProperty RegexPatternProperty = BindableProperty.Create(
            propertyName: nameof(RegexPattern),
            returnType: typeof(string),
            declaringType: typeof(EntryEx),
            defaultValue: null);

        public string RegexPattern
        {
            get => (string)GetValue(RegexPatternProperty);
            set => SetValue(RegexPatternProperty, value);
        }

        /// <summary>
        /// Raised once per burst of edits, with the text before the burst and the text after it;
        /// a burst that ends where it began raises nothing.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChangedDelayed;

        private int changeCount;
        private string reportedText;

        public EntryEx()
        {
            TextChanged += EntryEx_TextChanged;
        }

        private void EntryEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty entry is always allowed so the field can be cleared. A refused edit puts
            // the previous text back, which raises TextChanged again with that text.
            if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(RegexPattern)
                && !Regex.IsMatch(e.NewTextValue, "^(?:" + RegexPattern + ")$"))
            {
                Text = e.OldTextValue;
                return;
            }

            if (reportedText == null)
                reportedText = e.OldTextValue ?? string.Empty;
            int change = ++changeCount;
            Device.StartTimer(TimeSpan.FromMilliseconds(TextChangedDelayMilliseconds), () =>
            {
                // Only the timer of the latest edit reports.
                if (change == changeCount)
                {
                    string oldText = reportedText;
                    string newText = Text ?? string.Empty;
                    reportedText = newText;
                    if (oldText != newText)
                        TextChangedDelayed?.Invoke(this, new TextChangedEventArgs(oldText, newText));
                }
                return false;
            });
        }
    }
}
