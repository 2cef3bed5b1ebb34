/*
 * Holds static picture bytes and a rotation flag shared across code; Clear resets both.
 */
namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public static class MultimediaData
    {
        public static byte[] BitmapBytes;

        public static bool IsPhotoRotated { get; set; }

        public static void Clear()
        {
            BitmapBytes = null;
            IsPhotoRotated = false;
        }
    }
}
