/*
 * Builds the popup's list from enum values and labels each value with its translation. The first
 * constructor uses every value of T, and the second uses only the given values in the order given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    public class EnumPopupDialog<T> : ListViewPopupDialog<T> where T : struct
    {
        /// <summary>
        /// T must be an enum type, or Enum.GetValues throws an ArgumentException.
        /// </summary>
        public EnumPopupDialog(WeakReference<IListItemHandler<T>> handler = null) : base(GetList(Enum.GetValues(typeof(T)).Cast<T>()), handler) { }

        public EnumPopupDialog(IEnumerable<T> items, WeakReference<IListItemHandler<T>> handler = null) : base(GetList(items), handler) { }

        private static List<ListItem<T>> GetList(IEnumerable<T> items)
        {
            return items.Select(item => new ListItem<T> { Label = item.GetTranslation(), Value = item }).ToList();
        }
    }
}
