/*
 * Gives the drawable for a list item whose Value is an enum, using the enum naming scheme in
 * EnumExtensions.
 */
using System;
using Milanor.Building.Common;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class ListItemExtensions
    {
        public static int? GetIconResource<T>(this ListItem<T> listItem)
        {
            // A null or non-enum Value gives null; an enum with no matching drawable gives 0, not
            // null.
            if (!(listItem.Value is Enum enumValue))
                return null;

            return enumValue.GetIconResource<Enum>();
        }
    }
}
