/*
 * Forces a PopupMenu to draw item icons by reaching its private mPopup helper through Java
 * reflection and calling setForceShowIcon(true) on it.
 */
using AndroidX.AppCompat.Widget;
using Java.Lang;
using Java.Lang.Reflect;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class PopupMenuExtensions
    {
        public static void EnableIcons(this PopupMenu popupMenu)
        {
            // This depends on private AppCompat member names. If the field or the method is
            // absent, Java reflection throws NoSuchFieldException or NoSuchMethodException.
            Field field = popupMenu.Class.GetDeclaredField("mPopup");
            field.Accessible = true;
            var popup = field.Get(popupMenu);
            Java.Lang.Reflect.Method? setForceIcons = popup.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type);
            setForceIcons.Invoke(popup, true);
        }
    }
}
