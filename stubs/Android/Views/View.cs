// Stand-in for Android.Views.View (Mono.Android): the native view properties renderers set. The
// text screen draws no pixels, so they are only kept.
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
        }

        internal Color BackgroundColor { get; private set; }

        public bool VerticalScrollBarEnabled { get; set; } = true;

        public void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }
    }
}
