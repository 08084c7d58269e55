// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB colour.
namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Transparent => new Color(0);
    }
}
