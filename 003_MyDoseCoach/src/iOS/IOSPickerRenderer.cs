/*
 * iOS renderer for CustomPicker. After the base renderer builds the native text field, it removes
 * the field's border and makes the field white. It also makes the input wheel white when that
 * wheel is a UIPickerView, and resizes the frame to the requested height.
 */
using System.Drawing;
using Foundation;
using MyDoseCoach;
using MyDoseCoach.iOS;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;
using PointF = CoreGraphics.CGPoint;
using RectangleF = CoreGraphics.CGRect;
using SizeF = CoreGraphics.CGSize;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(IOSPickerRenderer))]
namespace MyDoseCoach.iOS
{
    public class IOSPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // The cast runs before the null check, but the result is only used inside the guarded
            // block.
            CustomPicker element = (CustomPicker)e.NewElement;
            // Control exists only after the base call creates it, and NewElement is null when the
            // renderer is being detached.
            if (Control != null && e.NewElement != null)
            {
                Control.BorderStyle = UITextBorderStyle.None;
                Control.Layer.BorderWidth = 0;
                Control.BackgroundColor = UIColor.White;

                var picker = Control.InputView as UIPickerView;
                if (picker != null)
                {
                    picker.BackgroundColor = UIColor.White;
                    // Stores a string value under a custom key on the wheel's layer through
                    // key-value coding.
                    picker.Layer.SetValueForKey(new NSString("th3rd_uipicker_layer"), new NSString("th3rd_uipicker_key"));
                }

                var frame = Control.Frame;
                // HeightRequest defaults to -1, which falls back to 45, and fractional values
                // truncate, so 60.7 becomes 60.
                int height = element.HeightRequest > 0 ? (int)element.HeightRequest : 45;
                // Keeps the current position and width and replaces only the height.
                Control.Frame = new System.Drawing.RectangleF(
                    (float)frame.X,
                    (float)frame.Y,
                    (float)frame.Width,
                    height);
            }
        }
    }
}
