// Draws a Forms view, as laid out on screen, into a bitmap and returns it as PNG bytes.
using System;
using System.IO;
using Android.Graphics;
using NorriRo.Interfaces;
using Xamarin.Forms;
using FormsPlatform = Xamarin.Forms.Platform.Android.Platform;
using MeasureSpec = Android.Views.View.MeasureSpec;
using MeasureSpecMode = Android.Views.MeasureSpecMode;

namespace NorriRo.Droid.Services
{
    public class ContentViewService : IContentViewService
    {
        public byte[] ConvertContentView(ContentView view)
        {
            // A null view gives null rather than an empty image.
            if (view == null)
                return null;
            // The current activity is preferred as context; the application context is used only
            // when no activity is known.
            var context = Xamarin.Essentials.Platform.CurrentActivity ?? Android.App.Application.Context;
            // A view already on screen keeps its renderer; an off-screen view gets a new renderer,
            // which is attached so the next call finds and reuses it.
            var renderer = FormsPlatform.GetRenderer(view);
            if (renderer == null)
            {
                // Not on screen: give it a renderer and lay it out at its Forms size.
                renderer = FormsPlatform.CreateRendererWithContext(view, context);
                FormsPlatform.SetRenderer(view, renderer);
            }
            var native = renderer.View;
            // The native size is in pixels and is zero when the native view has never been laid
            // out.
            int width = native.Width, height = native.Height;
            if (width <= 0 || height <= 0)
            {
                var density = context.Resources.DisplayMetrics.Density;
                // Forms sizes are in device-independent units, so they are scaled by density and
                // rounded up: Width 200 at density 2.625 gives 525 pixels, and Width 100.5 at
                // density 2 gives 201.
                width = (int)Math.Ceiling(view.Width * density);
                height = (int)Math.Ceiling(view.Height * density);
                // A view that Forms has not sized either gives no image.
                if (width <= 0 || height <= 0)
                    return null;
                // Measuring and laying out at exactly that size gives the native view bounds to
                // draw into.
                native.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly),
                    MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
                native.Layout(0, 0, width, height);
            }
            // ARGB_8888 keeps transparency, and PNG is lossless, so the quality of 100 does not
            // change the output; the bitmap, canvas and stream are disposed once the bytes are
            // copied out.
            using (var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888))
            using (var canvas = new Canvas(bitmap))
            using (var stream = new MemoryStream())
            {
                native.Draw(canvas);
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }
    }
}
