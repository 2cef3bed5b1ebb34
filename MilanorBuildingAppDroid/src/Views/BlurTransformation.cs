/*
 * A Glide bitmap transformation that shrinks the source by the sampling factor and then blurs the
 * smaller copy in place with RenderScript's intrinsic blur. Transform draws the source into a
 * pooled bitmap scaled by 1/sampling. Blur then runs the blur script over that bitmap and copies
 * the result back into it, and Transform returns it. If the first RenderScript attempt throws
 * RSRuntimeException, BlurNative repeats the same steps once without a catch, so a second failure
 * reaches the caller.
 */
using System;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Renderscripts;
using Java.Security;
using BumpTech.GlideLib.Load.Engines.BitmapRecycle;
using BumpTech.GlideLib.Load.Resources.Bitmap;

namespace Milanor.Building.App.Droid.Views
{
    public class BlurTransformation : BitmapTransformation
    {
        private readonly Context _context;
        private readonly int _radius;
        private readonly int _sampling;

        /// <summary>
        /// sampling divides the bitmap size, so it must be at least 1; radius goes to
        /// ScriptIntrinsicBlur, which accepts values above 0 up to 25, making the default that
        /// maximum.
        /// </summary>
        public BlurTransformation(Context context, int radius = 25, int sampling = 1)
        {
            _context = context;
            _radius = radius;
            _sampling = sampling;
        }

        public override void UpdateDiskCacheKey(MessageDigest messageDigest)
        {
            // The cache key includes radius and sampling, so cached results can tell those
            // settings apart.
            messageDigest.Update(ASCIIEncoding.ASCII.GetBytes("BlurTransformation(radius=" + _radius + ", sampling=" + _sampling + ")"));
        }

        protected override Bitmap Transform(IBitmapPool pool, Bitmap toTransform, int outwidth, int outheight)
        {
            int width = toTransform.Width;
            int height = toTransform.Height;
            // Integer division truncates: a 401x300 source with sampling 4 gives a 100x75 bitmap,
            // and the returned bitmap keeps this reduced size.
            int scaledWidth = width / _sampling;
            int scaledHeight = height / _sampling;
            // ARGB_8888 stores four 8-bit channels per pixel, matching the U8_4 element the blur
            // script is created with.
            Bitmap bitmap = pool.Get(scaledWidth, scaledHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            // Scaling the canvas by 1/sampling lets the full-size source be drawn at the origin
            // and fill exactly the smaller bitmap; FilterBitmap smooths the shrink.
            canvas.Scale(1 / (float)_sampling, 1 / (float)_sampling);
            Paint paint = new Paint
            {
                Flags = Android.Graphics.PaintFlags.FilterBitmap
            };
            canvas.DrawBitmap(toTransform, 0, 0, paint);
            Blur(_context, bitmap, _radius);
            return bitmap;
        }

        private static void Blur(Context context, Bitmap bitmap, int radius)
        {
            RenderScript rs = null;
            Allocation input = null;
            Allocation output = null;
            ScriptIntrinsicBlur script = null;

            try
            {
                rs = RenderScript.Create(context);
                rs.MessageHandler = new RenderScript.RSMessageHandler();
                input = Allocation.CreateFromBitmap(rs, bitmap, Allocation.MipmapControl.MipmapNone, AllocationUsage.Script);
                output = Allocation.CreateTyped(rs, input.Type);
                script = ScriptIntrinsicBlur.Create(rs, Element.U8_4(rs));
                script.SetInput(input);
                script.SetRadius(radius);
                script.ForEach(output);
                // The blurred pixels are copied back into the input bitmap, so the blur happens in
                // place.
                output.CopyTo(bitmap);
            }
            catch (RSRuntimeException)
            {
                // The fallback runs before this attempt's finally block releases its contexts and
                // allocations.
                BlurNative(context, bitmap, radius);
            }
            finally
            {
                // Contexts are released only if one was created; each allocation and the script
                // are destroyed only if creation got that far.
                if (rs != null)
                {
                    RenderScript.ReleaseAllContexts();
                }
                input?.Destroy();
                output?.Destroy();
                script?.Destroy();
            }
        }

        private static void BlurNative(Context context, Bitmap bitmap, int radius)
        {
            RenderScript rs = null;
            Allocation input = null;
            Allocation output = null;
            ScriptIntrinsicBlur script = null;

            try
            {
                rs = RenderScript.Create(context);
                rs.MessageHandler = new RenderScript.RSMessageHandler();
                input = Allocation.CreateFromBitmap(rs, bitmap, Allocation.MipmapControl.MipmapNone, AllocationUsage.Script);
                output = Allocation.CreateTyped(rs, input.Type);
                script = ScriptIntrinsicBlur.Create(rs, Element.U8_4(rs));
                script.SetInput(input);
                script.SetRadius(radius);
                script.ForEach(output);
                output.CopyTo(bitmap);
            }
            finally
            {
                if (rs != null)
                {
                    RenderScript.ReleaseAllContexts();
                }
                input?.Destroy();
                output?.Destroy();
                script?.Destroy();
            }
        }
    }
}
