// Stand-in for Xamarin.Forms.Platform.Android.WebViewRenderer and ElementChangedEventArgs<T>: the
// renderer the screen makes for each Forms WebView it shows (the type [ExportRenderer] registered).
// Its Control is the phone's web view, loaded from the element's Source; a tapped link raises the
// element's Navigating as a touch would and is followed unless cancelled.
using System;
using System.ComponentModel;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class WebViewRenderer : IWebViewDelegate
    {
        readonly Context context;

        public WebViewRenderer(Context context)
        {
            this.context = context;
        }

        public WebView Element { get; private set; }

        public global::Android.Webkit.WebView Control { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (e.OldElement != null)
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            if (e.NewElement != null)
            {
                if (Control == null)
                    Control = new global::Android.Webkit.WebView(context);
                e.NewElement.PropertyChanged += OnElementPropertyChanged;
                Load();
            }
        }

        internal void SetElement(WebView element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(old, element));
        }

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        void Load()
        {
            Element.Source?.Load(this);
        }

        public void LoadHtml(string html, string baseUrl)
        {
            Control.LoadDataWithBaseURL(baseUrl ?? "file:///android_asset/", html, "text/html", "UTF-8", null);
        }

        public void LoadUrl(string url)
        {
            Control.LoadUrl(url);
        }

        /// <summary>Stand-in only: a touch on a link of the shown document.</summary>
        internal void Navigate(string url)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            ((IWebViewController)Element).SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            Control.LoadUrl(url);
            ((IWebViewController)Element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }
    }
}
