/*
 * Draws a filled chevron arrow whose orientation and offset follow the device's layout direction.
 * The constructor rotates the control 90 degrees and pulls it left with a negative margin in
 * left-to-right layouts, or pulls it right without rotation otherwise. Each paint scales the
 * canvas to a 100-unit width and draws one of two paths.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls {
    public class ArrowFlowDirection : Arrow {
        public ArrowFlowDirection() : base() {
            Rotation = Device.FlowDirection == FlowDirection.LeftToRight ? 90 : 0;
            Margin = Device.FlowDirection == FlowDirection.LeftToRight ? new Thickness(-15, 0, 0, 0) : new Thickness(0, 0, -15, 0);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e) {
            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            Canvas = surface.Canvas;
            Canvas.Clear();

            var width = info.Width;
            // A 300-pixel-wide surface gives a scale of 3, so path coordinates 0–100 span the full
            // width.
            CanvasScale = width / 100f;

            Canvas.Scale(CanvasScale);


            SKPath overLinePath = new SKPath();
            // The left-to-right path has its tip at (50,100), and the control's 90-degree rotation
            // turns it; the other path has its tip at (100,50).
            if (Device.FlowDirection == FlowDirection.LeftToRight) {

                overLinePath.MoveTo(80, 50);
                overLinePath.LineTo(50, 100);
                overLinePath.LineTo(20, 50);
            }
            else {
                overLinePath.MoveTo(50, 80);
                overLinePath.LineTo(100, 50);
                overLinePath.LineTo(50, 20);
            }

            SKPaint overLinePaint = new SKPaint {
                Style = SKPaintStyle.Fill,
                Color = FillColor.ToSKColor(),
            };

            // The fill comes first so the second draw, with the inherited Paint, lies on top of
            // it.
            Canvas.DrawPath(overLinePath, overLinePaint);
            Canvas.DrawPath(overLinePath, Paint);
        }

    }
}
