namespace Milanor.Building.App.Droid
{
    /// <summary>
    /// Colour resources named by their role in the app's palette.
    /// </summary>
    public static class AppColor
    {
        /// <summary>
        /// Dark tint for icons and placeholders on a light background.
        /// </summary>
        public const int IconDark_FontLight = Resource.Color.colorIconFilter;
    }
}
