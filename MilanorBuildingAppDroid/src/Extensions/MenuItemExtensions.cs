/*
 * Replaces a menu item's title with the text stored in the Localization resources under a key
 * equal to the current title. Menu titles must therefore hold resource key names; an empty or
 * missing title is left as it is.
 */
using Android.Views;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class MenuItemExtensions
    {
        public static void SetLocalizedTitle(this IMenuItem menuItem)
        {
            var title = menuItem.TitleFormatted?.ToString();
            if (string.IsNullOrEmpty(title))
                return;

            menuItem.SetTitle(Localization.ResourceManager.GetString(title));
        }
    }
}
