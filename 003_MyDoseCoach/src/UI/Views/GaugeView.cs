/*
 * Draws a circular gauge on a SkiaSharp canvas and animates it toward each new Value. A Value
 * change starts an animation that steps the private AnimationValue from the previous target to the
 * new one, and each step repaints the view. OnPaintSurface scales the canvas to a fixed 310-unit
 * square and moves the origin to its centre. It then draws a faint full track, a value arc
 * clockwise from the top coloured by where AnimationValue sits against the range, and an outer
 * range arc. DrawLabel prints a number and a unit outside each end of the range arc.
 */
using System;
using MyDoseCoach.Extensions;
using MyDoseCoach.Resources.Localization;
using SkiaSharp;
using SkiaSharp.HarfBuzz;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Math = System.Math;

namespace MyDoseCoach.UI.Views
{
    /// <summary>
    /// All geometry is laid out in a drawSize by drawSize logical square, and OnPaintSurface scales
    /// it to the pixel width of the surface; the height is not used for the scale, so a non-square
    /// view is drawn from its width.
    /// </summary>
    public class GaugeView : SKCanvasView
    {
        /// <summary>
        /// Start point of the next animation; it begins at 0 and is set to Value only in the
        /// finished callback of StartAnimation.
        /// </summary>
        double _oldValue;
        /// <summary>
        /// Pixels per logical unit from the last paint; DrawLabel divides text sizes by it, so it
        /// must be set by OnPaintSurface before labels are drawn.
        /// </summary>
        float scale { get; set; }

        #region BindableProperties
        /// <summary>
        /// Thickness of both the faint track and the value arc; it also sets their radius, circleR
        /// minus half this width, so the ring's outer edge stays at circleR.
        /// </summary>
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
            nameof(GaugeView.StrokeWidth),
            typeof(float),
            typeof(GaugeView),
            22f,
            BindingMode.TwoWay);
        public float StrokeWidth
        {
            get { return (float)GetValue(StrokeWidthProperty); }
            set
            {
                SetValue(StrokeWidthProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Thickness of the outer range arc; DrawLabel also adds it to the label radius, so thicker
        /// range arcs push the labels outward.
        /// </summary>
        public static readonly BindableProperty RangeStrokeWidthProperty = BindableProperty.Create(
            nameof(GaugeView.RangeStrokeWidth),
            typeof(float),
            typeof(GaugeView),
            7f,
            BindingMode.TwoWay);
        public float RangeStrokeWidth
        {
            get { return (float)GetValue(RangeStrokeWidthProperty); }
            set
            {
                SetValue(RangeStrokeWidthProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Only two strings change the output: "mmol/L" gives one decimal in the labels and "mg/dL"
        /// selects the mg/dL unit text; any other string shows the mmol/L unit text with general
        /// number formatting.
        /// </summary>
        public static readonly BindableProperty UnitProperty = BindableProperty.Create(
            nameof(GaugeView.Unit),
            typeof(string),
            typeof(string),
            "mg/dL",
            BindingMode.TwoWay);
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set
            {
                SetValue(UnitProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Length in milliseconds of each Value animation, so larger numbers are slower; the setter
        /// does not repaint because it only affects the next animation.
        /// </summary>
        public static readonly BindableProperty AnimationSpeedProperty = BindableProperty.Create(
            nameof(GaugeView.AnimationSpeed),
            typeof(uint),
            typeof(uint),
            500u,
            defaultBindingMode: BindingMode.TwoWay);

        public uint AnimationSpeed
        {
            get { return (uint)GetValue(AnimationSpeedProperty); }
            set
            {
                SetValue(AnimationSpeedProperty, value);
            }
        }

        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(
            nameof(GaugeView.OutlineColor),
            typeof(Color),
            typeof(Color),
            Color.White,
            defaultBindingMode: BindingMode.TwoWay);
        public Color OutlineColor
        {
            get { return (Color)GetValue(OutlineColorProperty); }
            set
            {
                SetValue(OutlineColorProperty, value);
                this.InvalidateSurface();
            }
        }

        public static readonly BindableProperty HighValueColorProperty = BindableProperty.Create(
            nameof(GaugeView.HighValueColor),
            typeof(Color),
            typeof(Color), 
            Color.Red,
            defaultBindingMode: BindingMode.TwoWay);

        public Color HighValueColor
        {
            get { return (Color)GetValue(HighValueColorProperty); }
            set
            {
                SetValue(HighValueColorProperty, value);
                this.InvalidateSurface();
            }
        }

        public static readonly BindableProperty NormalValueColorProperty = BindableProperty.Create(
            nameof(GaugeView.NormalValueColor),
            typeof(Color),
            typeof(Color),
            Color.Gray,
            defaultBindingMode: BindingMode.TwoWay);

        public Color NormalValueColor
        {
            get { return (Color)GetValue(NormalValueColorProperty); }
            set
            {
                SetValue(NormalValueColorProperty, value);
                this.InvalidateSurface();
            }
        }

        public static readonly BindableProperty LowValueColorProperty = BindableProperty.Create(
            nameof(GaugeView.LowValueColor),
            typeof(Color),
            typeof(Color),
            Color.Red,
            defaultBindingMode: BindingMode.TwoWay);

        public Color LowValueColor
        {
            get { return (Color)GetValue(LowValueColorProperty); }
            set
            {
                SetValue(LowValueColorProperty, value);
                this.InvalidateSurface();
            }
        }
        public static readonly BindableProperty RangeColorProperty = BindableProperty.Create(
            nameof(GaugeView.RangeColor),
            typeof(Color),
            typeof(Color),
            Color.Green,
            defaultBindingMode: BindingMode.TwoWay);

        public Color RangeColor
        {
            get { return (Color)GetValue(RangeColorProperty); }
            set
            {
                SetValue(RangeColorProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// The callback fires when a set changes the stored value, so assigning the current value
        /// again starts no animation.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(GaugeView.Value),
            typeof(double),
            typeof(GaugeView),
            0.0,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((GaugeView)bindable).StartAnimation());

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            // Setting Value does not repaint directly. The change, through this setter or a
            // binding, starts the animation, which drives AnimationValue, whose setter invalidates
            // the surface on each frame.
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Value units that make one full turn, so each unit spans 360 / MaxValue degrees; with the
        /// default 360, one unit is one degree. A zero MaxValue makes every angle infinite or NaN.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            nameof(GaugeView.MaxValue),
            typeof(float),
            typeof(GaugeView),
            360f,
            defaultBindingMode: BindingMode.TwoWay);

        public float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set
            {
                SetValue(MaxValueProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Lower bound of the normal range in Value units; it places the start of the range arc and
        /// is the threshold below which the value arc takes LowValueColor.
        /// </summary>
        public static readonly BindableProperty RangeMinValueProperty = BindableProperty.Create(
            nameof(GaugeView.RangeMinValue),
            typeof(float),
            typeof(GaugeView),
            0f,
            defaultBindingMode: BindingMode.TwoWay);

        public float RangeMinValue
        {
            get { return (float)GetValue(RangeMinValueProperty); }
            set
            {
                SetValue(RangeMinValueProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Upper bound of the normal range; with the default 0, any positive value is drawn in
        /// HighValueColor until this is set.
        /// </summary>
        public static readonly BindableProperty RangeMaxValueProperty = BindableProperty.Create(
            nameof(GaugeView.RangeMaxValue),
            typeof(float),
            typeof(GaugeView),
            0f,
            defaultBindingMode: BindingMode.TwoWay);

        public float RangeMaxValue
        {
            get { return (float)GetValue(RangeMaxValueProperty); }
            set
            {
                SetValue(RangeMaxValueProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Text of the label at the start of the range arc; the label's position comes from
        /// RangeMinValue instead, so the two can differ.
        /// </summary>
        public static readonly BindableProperty RangeMinVisualizationValueProperty = BindableProperty.Create(
            nameof(GaugeView.RangeMinVisualizationValue),
            typeof(float),
            typeof(GaugeView),
            0f,
            defaultBindingMode: BindingMode.TwoWay);

        public float RangeMinVisualizationValue
        {
            get { return (float)GetValue(RangeMinVisualizationValueProperty); }
            set
            {
                SetValue(RangeMinVisualizationValueProperty, value);
                this.InvalidateSurface();
            }
        }

        public static readonly BindableProperty RangeMaxVisualizationValueProperty = BindableProperty.Create(
            nameof(GaugeView.RangeMaxVisualizationValue),
            typeof(float),
            typeof(GaugeView),
            0f,
            defaultBindingMode: BindingMode.TwoWay);

        public float RangeMaxVisualizationValue
        {
            get { return (float)GetValue(RangeMaxVisualizationValueProperty); }
            set
            {
                SetValue(RangeMaxVisualizationValueProperty, value);
                this.InvalidateSurface();
            }
        }

        /// <summary>
        /// Value currently drawn, stepped by the animation between the old and new Value; its
        /// setter invalidates the surface, so every animation tick repaints.
        /// </summary>
        static readonly BindableProperty AnimationValueProperty = BindableProperty.Create(
            nameof(GaugeView.AnimationValue),
            typeof(double),
            typeof(GaugeView),
            0.0,
            defaultBindingMode: BindingMode.TwoWay);

        double AnimationValue
        {
            get { return (double)GetValue(AnimationValueProperty); }
            set
            {
                SetValue(AnimationValueProperty, value);
                this.InvalidateSurface();
            }
        }

        #endregion BindableProperties


        /// <summary>
        /// Rounds the animated value and both range bounds to one decimal, away from zero, before
        /// comparing. Values equal to a bound count as normal. With a range of 70 to 180, 69.95
        /// rounds to 70.0 and is normal, while 69.94 is low. Because it reads AnimationValue, the
        /// arc can change colour mid-animation as it crosses a bound.
        /// </summary>
        SKColor GetColorValue()
        {
            var animationValue = Math.Round(AnimationValue, 1, MidpointRounding.AwayFromZero);
            var minValue =  Math.Round(RangeMinValue, 1, MidpointRounding.AwayFromZero);
            var maxValue = Math.Round(RangeMaxValue, 1, MidpointRounding.AwayFromZero);
            if (animationValue < minValue)
            {
                return LowValueColor.ToSKColor();
            }
            else if (animationValue > maxValue)
            {
                return HighValueColor.ToSKColor();
            }

            return NormalValueColor.ToSKColor();
        }
        
        /// <summary>
        /// Side of the logical drawing square and outer radius of the main ring, both in logical
        /// units before scaling.
        /// </summary>
        private float drawSize = 310f;
        private float circleR = 100f;

        /// <summary>
        /// Requests a size equal to the logical square, so a surface 310 pixels wide draws at a
        /// scale of 1.
        /// </summary>
        public GaugeView()
        {
            this.WidthRequest = drawSize;
            this.HeightRequest = drawSize;
            BackgroundColor = Color.DarkGray;
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            var canvas = e.Surface.Canvas;
            int width = e.Info.Width;

            canvas.Clear();

            // A surface 620 pixels wide gives a scale of 2, so the ring of logical radius 100
            // covers 200 pixels.
            scale = width / drawSize;

            canvas.Scale(scale);

            using (new SKAutoCanvasRestore(canvas))
            {
                // Moves the origin to the centre so every circle and arc below is drawn around (0,
                // 0); the SKAutoCanvasRestore undoes this translation when the block ends.
                canvas.Translate(drawSize / 2f, drawSize / 2f);

                using (var paint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = StrokeWidth,
                    IsAntialias = true,
                    Color = OutlineColor.ToSKColor().WithAlpha(80),
                    StrokeCap = SKStrokeCap.Round
                })
                {
                    // Full-circle track at the value arc's radius, drawn at alpha 80 of 255 so the
                    // value arc stands out over it.
                    canvas.DrawCircle(0f, 0f, circleR - this.StrokeWidth / 2, paint);
                }

                // Skia measures angles clockwise from the positive x axis with y pointing down, so
                // -90 is the top. With MaxValue 360 and AnimationValue 90, the sweep is 90 degrees
                // and the arc ends at the right side.
                var startAngle = -90f;
                var sweepAngle = AnimationValue * (360d / MaxValue);

                // With the default stroke of 22 the centreline radius is 89 and the stroke spans
                // 78 to 100.
                var r = circleR - StrokeWidth / 2;
                using (var path = new SKPath())
                {
                    path.AddArc(new SKRect(-r, -r, r, r), startAngle , (float) sweepAngle);

                    //inner circle
                    using (var paint = new SKPaint
                    {
                        Style = SKPaintStyle.Stroke,
                        StrokeWidth = StrokeWidth,
                        Color = GetColorValue(),
                        StrokeCap = SKStrokeCap.Round
                    })
                    {
                        canvas.DrawPath(path, paint);
                    }

                    //range path
                    var rangeStartAngle = -90f + RangeMinValue * (360f / MaxValue);
                    // The range arc uses the same degrees per unit as the value arc. With MaxValue
                    // 360, a range of 70 to 180 starts at -20 degrees and sweeps 110, ending at
                    // 90, the bottom.
                    var rangeValue = (RangeMaxValue - RangeMinValue) * (360 / MaxValue);

                    // The range arc's radius is the value arc's outer edge plus 3, which is 103
                    // with the default widths, so it runs just outside the main ring.
                    var rj = -r - (StrokeWidth / 2f + 3.0f);
                    var rm = r + (StrokeWidth / 2f + 3.0f);

                    using (var rangePaint = new SKPaint {
                        Style = SKPaintStyle.Stroke,
                        StrokeWidth = RangeStrokeWidth,
                        Color = RangeColor.ToSKColor(),
                        StrokeCap = SKStrokeCap.Round
                    })
                    {
                        // The same path is cleared and reused for the range arc, so the value arc
                        // must be drawn before this point.
                        path.Reset();
                        path.AddArc(new SKRect(rj, rj, rm, rm), rangeStartAngle, rangeValue);
                        canvas.DrawPath(path, rangePaint);

                        DrawLabel(canvas, rangeStartAngle, RangeMinVisualizationValue);

                        // This is computed the same way as the range arc's end, so the second
                        // label sits at the far end of the arc.
                        var rangeEndAngle = -90f + RangeMaxValue * (360f / MaxValue);
                        DrawLabel(canvas, rangeEndAngle, RangeMaxVisualizationValue);
                    }
                }

            }
            
        }

        /// <summary>
        /// Runs from _oldValue to the new Value with sine easing. Each tick assigns AnimationValue,
        /// which repaints.
        /// </summary>
        void StartAnimation()
        {
            Animation animation = new Animation(v => AnimationValue = v, _oldValue, Value, Easing.SinInOut);
            // Ticks every 16 ms for AnimationSpeed milliseconds under the name "AnimationValue" on
            // this view; the finished callback moves _oldValue to the target so the next animation
            // starts there.
            animation.Commit(this, "AnimationValue", 16, AnimationSpeed, finished: (l, c) =>
            {
                animation = null;
                _oldValue = Value;
            });
        }

        /// <summary>
        /// Draws a number centred at a point outside the range arc in the direction of the given
        /// arc angle, with the unit text one value text size below it.
        /// </summary>
        public void DrawLabel(SKCanvas canvas, float angle, float value)
        {
            // The canvas is already scaled, so dividing by scale keeps this text at 42 pixels on
            // screen whatever the gauge size.
            using var paint = new SKPaint
            {
                TextSize = 42f / scale,
                IsAntialias = true,
                Color = RangeColor.ToSKColor(),
                TextAlign = SKTextAlign.Center,
                IsStroke = false,
                Typeface = CultureRegionHelper.GetSKTypefaceNumeric(),
                TextEncoding = SKTextEncoding.Utf8
            };

            //char measurement
            var valueText = value.ToString(Unit == "mmol/L" ? "0.0" : "").ToStringCulture();
            // The formatted number is measured so the side labels can be pushed clear of the ring
            // by their width.
            var valueTextWidth = paint.MeasureText(valueText);

            //unit
            var unitValue = Unit == "mg/dL" ? Strings.MG_PER_DL : Strings.MMOL_PER_L;
            // Only "mg/dL" gives the mg/dL string; every other Unit value gives the mmol/L string.
            var unitWidth = paint.MeasureText(unitValue);
            // Half of the wider of the number and the unit text, in logical units; for centred
            // text this is how far it reaches to each side.
            var maxWidth = Math.Max(valueTextWidth, unitWidth) / 2;

            // Base radius just past the range arc: 100 + 7 + 11 = 118 with the defaults.
            var r = circleR + RangeStrokeWidth + StrokeWidth / 2;
            var valueTextSize = paint.TextSize;

            // The angle arrives in degrees as used by the arcs, so -90 is the top of the gauge, 90
            // the bottom, and values grow clockwise up to 270. Labels within 45 degrees of the top
            // or the bottom are pushed out by one text height; those at the sides by half of half
            // the widest text.
            if (angle <= -45 || angle >= 225 || (angle >= 45 && angle <= 135))
            {
                r += valueTextSize;
            }
            else
            {
                r += maxWidth / 2;
            }

            // Polar to Cartesian in the translated space; with centre alignment, x is the middle
            // of the text and y is its baseline.
            var x = (float)(r * Math.Cos(angle * Math.PI / 180));
            var y = (float)(r * Math.Sin(angle * Math.PI / 180));

            canvas.DrawText(valueText, x, y, paint);

            // Unit text is smaller, 32 pixels on screen, and uses the general typeface rather than
            // the numeric one.
            using var unitPaint = new SKPaint
            {
                TextSize = 32f / scale,
                IsAntialias = true,
                Color = RangeColor.ToSKColor(),
                TextAlign = SKTextAlign.Center,
                Typeface = CultureRegionHelper.GetSKTypeface(),
                TextEncoding = SKTextEncoding.Utf32,
                IsStroke = false
            };

            // When a typeface is available, the unit is laid out through a HarfBuzz shaper so
            // scripts that need shaping render correctly; a new shaper is made and disposed on
            // each call.
            if (unitPaint.Typeface != null)
            {
                using var shaper = new SKShaper(unitPaint.Typeface);
                canvas.DrawShapedText(shaper, unitValue, x, y + valueTextSize, unitPaint);
            }
            else
            {
                // Without a typeface, the unit is drawn plainly at the same position.
                canvas.DrawText(unitValue, x, y + valueTextSize, unitPaint);
            }
        }
    }
}
