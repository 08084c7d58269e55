/*
 * Draws lines with SkiaSharp on a canvas view whose pixel width is mapped to 100 drawing units.
 * The abstract base clears and scales the canvas on each paint, and subclasses draw after calling
 * it, since Canvas and CanvasScale are set only there.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public abstract class Line : SKCanvasView
    {
        public Line()
        {
            WidthRequest = 100;
        }
        public Color StrokeColor { get; set; } = Color.Black;
        public float StrokeWidth { get; set; } = 1;
        internal float CanvasScale { get; set; }
        internal SKCanvas Canvas { get; set; }
        internal SKPaint Paint
        {
            // Builds a new SKPaint on each read; dividing by CanvasScale cancels the canvas
            // scaling, e.g. width 2 at scale 3 gives 0.667 units, drawn as 2 pixels.
            get => new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                IsAntialias = true,
                Color = StrokeColor.ToSKColor(),
                StrokeWidth = StrokeWidth / CanvasScale,
                IsLinearText = true
            };
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            Canvas = surface.Canvas;
            Canvas.Clear();
            var width = info.Width;
            // A surface 300 pixels wide gives scale 3, so x = 100 lands on the right edge.
            CanvasScale = width / 100f;
            Canvas.Scale(CanvasScale);

        }
    }
    public class HorizontalLine : Line
    {
        public HorizontalLine()
        {
            
        }
        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            // Sizes the view to the stroke width before painting, and the line is drawn at half
            // that value.
            HeightRequest = StrokeWidth;
            base.OnPaintSurface(e);
            Canvas.DrawLine(0, (float)(HeightRequest / 2), 100, (float)(HeightRequest / 2), Paint);
        }
    }
}
