/*
 * Replaces the Android renderer for every Xamarin.Forms WebView, giving the native view a
 * transparent background and hiding its vertical scrollbar.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using MyDoseCoach.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WebView), typeof(WebViewExRenderer))]
namespace MyDoseCoach.Droid.CustomRenderers
{
    public class WebViewExRenderer : WebViewRenderer
    {
        public WebViewExRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // Control can be null during this call, so the native view is only styled when it
            // exists.
            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Control.VerticalScrollBarEnabled = false;
            }

        }
    }
}
