/*
 * Adds an end-of-document event to the web view, raised by calling OnEndOfDocument.
 */
using System;

namespace MyDoseCoach.CustomRenderers.UI
{
    public class WebView : Xamarin.Forms.WebView
    {
        public event EventHandler EndOfDocument;

        public void OnEndOfDocument()
        {
            // Does nothing when no handler is subscribed.
            EndOfDocument?.Invoke(this, EventArgs.Empty);
        }
    }
}
