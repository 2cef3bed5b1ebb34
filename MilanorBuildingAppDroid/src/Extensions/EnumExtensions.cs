/*
 * Finds a drawable resource id for an enum value. It builds a field name from the enum's type and
 * value, then reads that static field of Resource.Drawable by reflection; the thick variant adds a
 * suffix to the same name.
 */
using System;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class EnumExtensions
    {
        public static int GetIconResource<T>(this T enumValue) where T : Enum
        {
            return GetIconResource(GetIconResourceName(enumValue));
        }

        public static int GetThickIconResource<T>(this T enumValue) where T : Enum
        {
            return GetIconResource(GetIconResourceName(enumValue) + "_Thick");
        }

        #region Private functions
        private static string GetIconResourceName<T>(T enumValue) where T : Enum
        {
            // For DrawingMode.Pencil this gives "Enum_DrawingMode_Pencil", and the thick variant
            // gives "Enum_DrawingMode_Pencil_Thick". A combined flags value or an undefined number
            // produces text that matches no field.
            return "Enum_" + enumValue.GetType().Name + "_" + enumValue.ToString();
        }

        private static int GetIconResource(string iconResourceName)
        {
            var field = typeof(Resource.Drawable).GetField(iconResourceName);

            object? value = field?.GetValue(null);
            // A missing field yields 0 rather than an exception, so callers must treat 0 as
            // meaning no icon.
            if (value == null)
            {
                value = 0;
            }

            return (int)value;
        }
        #endregion
    }
}
