/*
 * Loads, downsamples, rotates, crops and JPEG-encodes Android bitmaps for the app's pictures.
 * Loads from a file first read the image size, either from EXIF or by a bounds-only decode. They
 * then pick a power-of-two InSampleSize so the decoded bitmap stays near the requested size. Byte
 * arrays are turned upright using the EXIF orientation found by ExifHelper. BitmapToByteArray is
 * the shared encoding step and recycles the bitmap it is given, so callers must not use that
 * bitmap afterwards.
 */
using System;
using Android.Graphics;
using Android.Media;
using System.IO;
using System.Threading.Tasks;
using Android.Views;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// JPEG quality, from 0 to 100, used by BitmapToByteArray.
        /// </summary>
        private const int ImageCompression = 75;

        public static Bitmap GetBitmapFromFile(string file)
        {
            ExifInterface exif = new ExifInterface(file);
            // Size and orientation come from EXIF tags, so no bounds-only decode is needed.
            // Missing tags read as 0.
            int width = exif.GetAttributeInt(ExifInterface.TagImageWidth, 0);
            int height = exif.GetAttributeInt(ExifInterface.TagImageLength, 0);
            int rotationInDegrees = ExifOrientationToDegrees(exif.GetAttributeInt(ExifInterface.TagOrientation, 0));
            // Targets 1024 px on the longer side. A 4000x3000 photo gives 1024x768, which
            // GetInSampleSize turns into a factor of 2 and a 2000x1500 decode.
            var scaledSize = GetScaledSize(width, height, 1024);

            int inSampleSize = GetInSampleSize(height, width, scaledSize.Width, scaledSize.Height);
            // Rgb565 uses two bytes per pixel and drops alpha, half the memory of Argb8888. The
            // sample size skips pixels while decoding instead of scaling afterwards.
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                InTempStorage = new byte[1024 * 16],
                InPreferredConfig = Bitmap.Config.Rgb565,
                InSampleSize = inSampleSize
            };

            Bitmap bitmap = BitmapFactory.DecodeFile(file, options);
            // Rotation is applied after decoding because BitmapFactory does not apply the EXIF
            // orientation tag itself.
            if (rotationInDegrees != 0)
                bitmap = RotateImage(bitmap, rotationInDegrees);

            return bitmap;
        }

        public static Bitmap GetRotatedBitmap(byte[] bytes)
        {
            // Decodes the bytes at full size and turns the image upright according to its EXIF
            // orientation.
            return RemoveOrientation(bytes);
        }

        public static byte[] BitmapToByteArray(Bitmap bitmap)
        {
            using var stream = new System.IO.MemoryStream();
            // Compress writes into the memory stream before Recycle frees the bitmap's pixels, so
            // the order of these two calls matters.
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, ImageCompression, stream);
            bitmap.Recycle();
            var arr = stream.ToArray();
            stream.Flush();

            return arr;
        }

        public static Bitmap SquareBitmap(Bitmap bm)
        {
            int width;
            int x = 0;
            int y = 0;

            if (bm.Height < bm.Width)
            {
                width = bm.Height;
                // Crops a centred square from the shorter side. A 400x300 bitmap keeps 300x300
                // starting at x = 50; a taller bitmap is cut along y instead.
                x = (bm.Width - width) / 2;
            }
            else
            {
                width = bm.Width;
                y = (bm.Height - width) / 2;
            }

            var result = Bitmap.CreateBitmap(bm, x, y, width, width); // x, y, width, width

            return result;
        }

        public static byte[] GetScaledBytesFromBitmap(Bitmap bitmap)
        {
            // Fits the longer side to 200 px before encoding.
            var scaledSize = GetScaledSize(bitmap.Width, bitmap.Height, 200);
            var scaledBitmap = Bitmap.CreateScaledBitmap(bitmap, scaledSize.Width, scaledSize.Height, true);

            byte[] bytes = BitmapToByteArray(scaledBitmap);

            return bytes;
        }

        #region Options
        public static async Task<Bitmap> GetOptimizedBitmapAsync(string filePath, int width, int height)
        {
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            // With InJustDecodeBounds set, this decode fills only OutWidth and OutHeight and
            // allocates no pixels. The second decode below uses the computed sample size.
            await BitmapFactory.DecodeFileAsync(filePath, options);

            // Calculate inSampleSize
            options.InSampleSize = GetInSampleSize(options.OutHeight, options.OutWidth, width, height);
            options.InJustDecodeBounds = false;

            Bitmap bitmap = await BitmapFactory.DecodeFileAsync(filePath, options);
            options.Dispose();

            return bitmap;
        }

        public static BitmapFactory.Options GetBitmapOptions(string filePath)
        {
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            // The returned options hold the image size in their Out fields. InJustDecodeBounds is
            // still true, so callers must clear it before a real decode.
            BitmapFactory.DecodeFile(filePath, options);

            return options;
        }

        public static Bitmap GetOptimizedBitmap(string filePath, int width, int height)
        {
            BitmapFactory.Options options = GetBitmapOptions(filePath);

            // Calculate inSampleSize
            options.InSampleSize = GetInSampleSize(options.OutHeight, options.OutWidth, width, height);
            options.InJustDecodeBounds = false;

            // Forces a managed garbage collection just before the large pixel allocation.
            GC.Collect();
            Bitmap bitmap = BitmapFactory.DecodeFile(filePath, options);
            options.Dispose();
            options = null!;

            return bitmap;
        }

        public static async Task<Bitmap> GetThumbnailBitmap(string filePath, int width, int height)
        {
            Bitmap bitmap = await GetOptimizedBitmapAsync(filePath, width, height);

            return bitmap;
        }

        public static Bitmap GetFullSizeBitmap(string filePath)
        {
            BitmapFactory.Options options = GetBitmapOptions(filePath);
            // InSampleSize stays at its default, so the image decodes at full resolution.
            options.InJustDecodeBounds = false;

            GC.Collect();
            Bitmap bitmap = BitmapFactory.DecodeFile(filePath, options);
            options.Dispose();
            options = null!;

            return bitmap;
        }
        #endregion

        public static Bitmap GetBitmapFromView(View view)
        {
            // Uses the measured size, so the view must already have been measured; a zero width or
            // height makes CreateBitmap throw.
            Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            view.Draw(canvas);

            return bitmap;
        }

        #region Private Functions
        private static System.Drawing.Size GetScaledSize(int width, int height, int maxSize)
        {
            // Ratio is height over width. A 4000x3000 landscape gives 0.75, so the result is
            // maxSize by 0.75·maxSize. A 3000x4000 portrait gives 1.33, so width is maxSize/1.33
            // and height is maxSize. Fractions are truncated.
            var ratio = (float)height / (float)width;
            return new System.Drawing.Size(
                (int)(ratio > 1 ? maxSize / ratio : maxSize),
                (int)(ratio > 1 ? maxSize : maxSize * ratio));
        }

        private static int GetInSampleSize(int height, int width, int reqWidth, int reqHeight)
        {
            // Doubles the factor while both halved dimensions, divided by it, still reach the
            // request. The result is the largest power of two that keeps the decoded image at
            // least the requested size. Example: 4000x3000 against 1024x768 halves to 2000x1500.
            // Factor 2 passes; the next check, 750 < 768, stops the loop, giving 2. An image
            // already within the request gives 1.
            double inSampleSize = 1;
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                while ((halfHeight / inSampleSize) >= reqHeight && (halfWidth / inSampleSize) >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }
            return (int)inSampleSize;
        }

        private static int ExifOrientationToDegrees(int exifOrientation)
        {
            // Handles only the EXIF tag values for 90, 180 and 270 degree rotation; normal,
            // mirrored and 0 (no tag) give 0.
            if (exifOrientation == (int)Orientation.Rotate90)
                return 90;
            else if (exifOrientation == (int)Orientation.Rotate180)
                return 180;
            else if (exifOrientation == (int)Orientation.Rotate270)
                return 270;

            return 0;
        }

        private static Bitmap RemoveOrientation(byte[] bytes)
        {
            // ExifHelper returns 0, 90, 180 or 270 degrees, read from the JPEG's EXIF block; data
            // that is not JPEG, or has no orientation tag, gives 0.
            int orientation = ExifHelper.GetOrientation(bytes);

            Bitmap rotatedBitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            switch (orientation)
            {
                case 90:
                    return RotateImage(rotatedBitmap, 90);
                case 180:
                    return RotateImage(rotatedBitmap, 180);
                case 270:
                    return RotateImage(rotatedBitmap, 270);
                default:
                    return rotatedBitmap;
            }
        }

        public static Bitmap RotateImage(Bitmap source, float angle)
        {
            Matrix matrix = new Matrix();
            matrix.PostRotate(angle);
            // A 90 or 270 degree rotation swaps the width and height of the result, and filtering
            // smooths the resampled pixels.
            return Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
        }

        public static PictureData ConvertBitmapToPictureData(Bitmap bitmap)
        {
            int size;
            byte[] bytes;
            // The side of the square becomes both the width and the height of the PictureData.
            using (var squareBitmap = SquareBitmap(bitmap))
            {
                size = squareBitmap.Width;
                bytes = BitmapToByteArray(squareBitmap);
            }

            var pictureData = new PictureData(bytes, size, size);

            return pictureData;
        }
        #endregion
    }
}
