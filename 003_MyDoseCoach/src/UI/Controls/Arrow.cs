/*
 * Draws a downward-pointing triangular arrow head with SkiaSharp, filled with FillColor and
 * outlined with StrokeColor. OnPaintSurface maps a space 100 units wide onto the canvas pixel
 * width and keeps that factor in CanvasScale, which Paint uses so the outline keeps StrokeWidth in
 * pixels.
 */
using Xamarin.Forms;
using SkiaSharp.Views.Forms;

namespace MyDoseCoach.UI.Controls
{
    public class Arrow : SKCanvasView
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(
            propertyName: "StrokeColor",
            returnType: typeof(Color),
            declaringType: typeof(Color),
            defaultValue: Color.Black,
            defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(
            propertyName: "FillColor",
            returnType: typeof(Color),
            declaringType: typeof(Color),
            defaultValue: Color.White,
            defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
            propertyName: "StrokeWidth",
            returnType: typeof(float),
            declaringType: typeof(float),
            defaultValue: 1.0f,
            defaultBindingMode: BindingMode.OneWay);

        public Color StrokeColor
        {
            get { return (Color)GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }
        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }
        public float StrokeWidth
        {
            get { return (float)GetValue(StrokeWidthProperty); }
            set { SetValue(StrokeWidthProperty, value); }
        }

        /// <summary>
        /// Pixels per drawing unit, set on each paint; Paint reads it, so it only holds a real
        /// value after OnPaintSurface has run.
        /// </summary>
        internal float CanvasScale { get; set; }

        internal SkiaSharp.SKCanvas Canvas { get; set; }

        /// <summary>
        /// Each access builds a new paint; OnPaintSurface disposes the one it takes. Example: a 300
        /// pixel wide canvas gives CanvasScale 3, so StrokeWidth 1.5 becomes 0.5 units, drawn as
        /// 1.5 pixels.
        /// </summary>
        internal SkiaSharp.SKPaint Paint => new SkiaSharp.SKPaint
        {
            Style = SkiaSharp.SKPaintStyle.Stroke,
            IsAntialias = true,
            Color = StrokeColor.ToSKColor(),
            StrokeWidth = StrokeWidth / CanvasScale,
            IsLinearText = true
        };

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            SkiaSharp.SKImageInfo info = e.Info;
            SkiaSharp.SKSurface surface = e.Surface;

            Canvas = surface.Canvas;
            Canvas.Clear();

            int width = info.Width;
            // The scale is uniform, so one unit is the same number of pixels on both axes.
            CanvasScale = width / 100f;
            Canvas.Scale(CanvasScale);

            using SkiaSharp.SKPath path = new SkiaSharp.SKPath();
            // Corners (80,50), (50,100), (20,50) form a triangle pointing down across x 20 to 80.
            path.MoveTo(80, 50);
            path.LineTo(50, 100);
            path.LineTo(20, 50);

            using SkiaSharp.SKPaint fillPaint = new SkiaSharp.SKPaint()
            {
                Style = SkiaSharp.SKPaintStyle.Fill,
                Color = this.FillColor.ToSKColor()
            };
            // The fill goes first so the outline drawn next sits on top and is not half covered.
            Canvas.DrawPath(path, fillPaint);
            using SkiaSharp.SKPaint strokePaint = Paint;
            Canvas.DrawPath(path, strokePaint);
        }
    }
}
