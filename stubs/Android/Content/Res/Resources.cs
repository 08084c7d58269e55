// Stand-in for Android.Content.Res.Resources and Android.Util.DisplayMetrics (Mono.Android): the
// stand-in phone's display.
using Android.StandIn;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics
        {
            WidthPixels = Phone.ScreenWidthPixels,
            HeightPixels = Phone.ScreenHeightPixels,
            Density = Phone.ScreenDensity
        };
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }
    }
}
