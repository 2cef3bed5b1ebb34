using Android.Content;
using Android.Graphics;
using Android.Provider;
using AndroidX.Fragment.App;
using Milanor.Common.Enums;
using System.IO;

namespace Milanor.Building.App.Droid.Helpers
{
    /// <summary>
    /// Request codes here must stay distinct from other request codes, including those in
    /// RequestCode.
    /// </summary>
    public static class MultimediaHelper
    {
        /// <summary>
        /// <para>Request code of picking the picture from gallery.</para>
        /// </summary>
        public const int PickImageRequestCode = 999;

        /// <summary>
        /// <para>Request code of granting required permissions (READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE).</para>
        /// <para><b>!!! This code is not used in MultimediaHelper, but here, if not conflicting with another request code. !!!</b></para>
        /// </summary>
        public const int RequestCameraPermissionCode = 500;

        /// <summary>
        /// Request code of showing the last <b>Multimedia</b> in full screen.
        /// </summary>
        public const int ShowFullScreenMultimediaCode = 499;

        public static Bitmap GetBitmapFromUri(Context context, Android.Net.Uri uri)
        {
            var bytes = GetBytesFromUri(context, uri);
            return ImageHelper.GetRotatedBitmap(bytes);
        }

        public static void TryToPickPhotoFromGallery(Fragment fragment)
        {
            Intent intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            intent.SetType("image/*");
            fragment.StartActivityForResult(Intent.CreateChooser(intent, "Add picture from gallery"), PickImageRequestCode);
        }

        private static byte[] GetBytesFromUri(Context context, Android.Net.Uri uri)
        {
            // The stream is not closed if CopyTo throws.
            var stream = context.ContentResolver.OpenInputStream(uri);
            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                bytes = ms.ToArray();
                ms.Flush();
            }
            stream.Close();

            return bytes;
        }

        #region Multimedium
        public static int GetIcon(MultimediumType multimediumType)
        {
            switch (multimediumType)
            {
                case MultimediumType.Image: return Resource.Drawable.Multimedium_Photo;
                case MultimediumType.Video: return Resource.Drawable.Multimedium_Video;
                default: return Resource.Drawable.Multimedium_Unknown;
            }
        }
        #endregion
    }

    internal class RequestCode
    {
        public static int AnnotateMultimediumCode => 498;
        public static int CreatePdfDocumentCode => 418;
    }
}
