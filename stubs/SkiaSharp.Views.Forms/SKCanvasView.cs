// Stands in for SkiaSharp.Views.Forms SKCanvasView: a Xamarin.Forms View painted on a real SkiaSharp
// raster surface in device pixels, as on Android: the view's size (WidthRequest/HeightRequest, else
// the laid-out Width/Height) times the screen's scaling factor (Device.Info.ScalingFactor).
// SavePng is stand-in only: the stand-in screen's `draw` command uses it.
using System;
using System.IO;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        readonly object gate = new object();
        bool painting;
        SKImage lastImage;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        /// <summary>Repaints now. A call made while the view is painting is left out.</summary>
        public void InvalidateSurface()
        {
            lock (gate)
            {
                Paint();
            }
        }

        /// <summary>
        /// Stand-in only: saves the last painted surface as a PNG file, painting first if the view
        /// was never painted or its size changed since.
        /// </summary>
        public void SavePng(string path)
        {
            lock (gate)
            {
                // A paint may change the view's size requests (as a line sets its height): paint
                // again once so the saved image has the size the view ends with.
                for (int paints = 0; paints < 2 && !PaintedAtSize(); paints++)
                    Paint();
                if (lastImage == null)
                    throw new InvalidOperationException("The drawing has no size to paint.");
                using (SKData data = lastImage.Encode(SKEncodedImageFormat.Png, 100))
                using (FileStream file = File.Create(path))
                {
                    data.SaveTo(file);
                }
            }
        }

        bool PaintedAtSize()
        {
            SKSizeI size = PaintSize();
            return lastImage != null && lastImage.Width == size.Width && lastImage.Height == size.Height;
        }

        // In device pixels. A side with neither a request nor a laid-out size takes the other side
        // (a square); with neither side known there is nothing to paint.
        SKSizeI PaintSize()
        {
            double width = WidthRequest > 0 ? WidthRequest : Width;
            double height = HeightRequest > 0 ? HeightRequest : Height;
            if (width <= 0)
                width = height;
            if (height <= 0)
                height = width;
            double density = Device.Info.ScalingFactor;
            return new SKSizeI((int)Math.Ceiling(Math.Max(0, width * density)), (int)Math.Ceiling(Math.Max(0, height * density)));
        }

        void Paint()
        {
            if (painting)
                return;
            SKSizeI size = PaintSize();
            if (size.Width <= 0 || size.Height <= 0)
                return;
            var info = new SKImageInfo(size.Width, size.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            painting = true;
            try
            {
                using (SKSurface surface = SKSurface.Create(info))
                {
                    OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                    surface.Canvas.Flush();
                    lastImage?.Dispose();
                    lastImage = surface.Snapshot();
                }
            }
            finally
            {
                painting = false;
            }
        }
    }
}
