/*
 * Fixed app-wide settings for image width, compression, thumbnail size, two-way sync timeout and
 * iOS registration.
 */
namespace Milanor.Building.App.Model.Config
{
    public static class App
    {
        public const int MaxImageWidthLength = 1024;

        public const float ImageCompression = 0.75f;

        public const int ImageThumbSize = 200;

        public const int TwoWaySyncTimeout = 10;

        public const bool AllowRegistrationOnIos = false;
    }
}
