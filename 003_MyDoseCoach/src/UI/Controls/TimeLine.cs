/*
 * Draws a fixed timeline with round end caps, two ticks, optional time labels and optional upper
 * markers, laid out in a 120-unit-wide space that OnPaintSurface scales to the real pixel width.
 * Start and Stop hold the label text and request a repaint when set; the other properties are read
 * only while painting. Under right-to-left flow the labels swap places and the default marker
 * positions mirror between x 30 and x 90.
 */
using MyDoseCoach.Resources.Localization;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Controls
{

    public class TimeLine : SKCanvasView
    {
        /// <summary>
        /// None is 0, so the greater-than-zero checks skip a marker only for None; Center keeps the
        /// default x, Left moves it 10 units lower and Right 10 units higher.
        /// </summary>
        public enum LinePosition
        {
            None,
            Left,
            Center,
            Right
        }
        private string _start = "00:00 PM";
        private string _stop = "00:00 AM";
        public LinePosition TopLeftLinePosition { get; set; }
        public LinePosition TopRightLinePosition { get; set; }
        public bool ShowBottomHours { get; set; }
        public string Start {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
                InvalidateSurface();
            }
        }
        public string Stop
        {
            get
            {
                return _stop;
            }
            set
            {
                _stop = value;
                InvalidateSurface();
            }
        }
        public TimeLine()
        {
            WidthRequest = 120;
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            SKImageInfo info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;
            canvas.Clear();

            // Example: a 240-pixel-wide surface gives scale 2; text size 30/scale = 15 units and
            // stroke width 2/scale = 1 unit come back to 30 and 2 pixels after scaling, so they
            // stay constant on screen at any width.
            float scale = info.Width / 120f;

            canvas.Scale(scale);

            using (var strokePaint = new SKPaint())
            using (SKPaint textPaint = new SKPaint
            {
                TextSize = 30f / scale,
                IsAntialias = true,
                Color = SKColors.Black,
                Typeface = CultureRegionHelper.GetSKTypefaceNumeric(),
                IsStroke = false
            })
            {
                strokePaint.Style = SKPaintStyle.StrokeAndFill;
                strokePaint.IsAntialias = true;
                strokePaint.Color = SKColors.Black;
                strokePaint.StrokeWidth = 2 / scale;
                strokePaint.TextSize = 30 / scale;
                strokePaint.IsLinearText = true;

                //Bottom Left Endpoint
                canvas.DrawCircle(6, 6, 5, strokePaint);
                //Lower main timeline
                canvas.DrawLine(11, 6, 109, 6, strokePaint);
                //Bottom Right Endpoint
                canvas.DrawCircle(114, 6, 5, strokePaint);
                //Bottom start separator
                canvas.DrawLine(30, 6, 30, 12, strokePaint);
                //Bottom start text
                if (ShowBottomHours)
                    canvas.DrawText(Device.FlowDirection == FlowDirection.LeftToRight?Start:Stop, 15, 20, textPaint);
                //Bottom end separator
                canvas.DrawLine(90, 6, 90, 12, strokePaint);
                //Bottom end text
                if (ShowBottomHours)
                    canvas.DrawText(Device.FlowDirection == FlowDirection.LeftToRight ? Stop : Start, 75, 20, textPaint);

                // The default is the start tick, x 30 left-to-right or x 90 right-to-left; Left
                // and Right add a fixed -10 or +10 that flow direction does not mirror, e.g.
                // right-to-left with Right gives 100.
                if (TopLeftLinePosition > 0)
                {
                    var pos = (Device.FlowDirection == FlowDirection.LeftToRight ? 30 : 90);
                    if (TopLeftLinePosition == LinePosition.Left)
                        pos = Device.FlowDirection == FlowDirection.LeftToRight ? 20 : 80;
                    if (TopLeftLinePosition == LinePosition.Right)
                        pos = Device.FlowDirection == FlowDirection.LeftToRight ? 40 : 100;
                    canvas.DrawLine(pos, 6, pos, -12, strokePaint);
                }

                // Same scheme as the top-left marker with the base tick swapped, x 90
                // left-to-right and x 30 right-to-left, so right-to-left with Left gives 20.
                if (TopRightLinePosition > 0)
                {
                    var pos = (Device.FlowDirection == FlowDirection.LeftToRight ? 90 : 30);
                    if (TopRightLinePosition == LinePosition.Left)
                        pos = Device.FlowDirection == FlowDirection.LeftToRight ? 80 : 20;
                    if (TopRightLinePosition == LinePosition.Right)
                        pos = Device.FlowDirection == FlowDirection.LeftToRight ? 100 : 40;
                    canvas.DrawLine(pos, 6, pos, -12, strokePaint);
                }

            }
        }
    }

}
