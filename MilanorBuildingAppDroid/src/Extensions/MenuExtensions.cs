/*
 * Adds ListItem entries to an Android menu, with an optional icon and a tinted selected state, and
 * lets a menu's items be walked with foreach. Both Add overloads use the menu's current item count
 * as the new item's id. A caller can therefore turn a clicked item's id back into the position of
 * the list item it added.
 */
using Android.Views;
using Milanor.Building.Common;
using System.Collections;
using System.Collections.Generic;
using Android.Content;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class MenuExtensions
    {
        public static void Add<T>(this IMenu menu, Context context, ListItem<T> listItem, bool showIcon = false, bool isSelected = false)
        {
            // With two items already in the menu, the next one gets id 2. The id matches the
            // position only if the menu held nothing else when filling began.
            int id = menu.Size();
            var item = menu.Add(0, id, 0, listItem.Label);
            if (!showIcon)
                return;

            // Only enum-valued items have an icon lookup; a non-enum value leaves the item without
            // an icon.
            int? iconResource = listItem.GetIconResource();
            if (iconResource == null)
                return;

            item.SetIcon(iconResource.Value);

            if (isSelected)
            {
                // The lighting filter multiplies the icon's colours by highlightColorSelected and
                // then adds highlightColor, which tints the selected entry's icon.
                item.Icon.SetColorFilter(new Android.Graphics.LightingColorFilter(
                    context.GetColorCompat(Resource.Color.highlightColorSelected),
                    context.GetColorCompat(Resource.Color.highlightColor)));
            }
        }
        /// <summary>
        /// Works like the overload above, but the caller supplies the drawable id, so the icon is
        /// set whatever the item's value is.
        /// </summary>
        public static void Add<T>(this IMenu menu, Context context, ListItem<T> listItem, int iconResource, bool isSelected = false)
        {
            int id = menu.Size();
            var item = menu.Add(0, id, 0, listItem.Label);

            item.SetIcon(iconResource);

            if (isSelected)
            {
                item.Icon.SetColorFilter(new Android.Graphics.LightingColorFilter(
                    context.GetColorCompat(Resource.Color.highlightColorSelected),
                    context.GetColorCompat(Resource.Color.highlightColor)));
            }
        }

        public static IEnumerable<IMenuItem> AsEnumerable(this IMenu menu)
        {
            return new MenuIterator(menu);
        }

        /// <summary>
        /// One object is both the sequence and its enumerator, so each AsEnumerable result can be
        /// walked only once; call AsEnumerable again for a fresh pass.
        /// </summary>
        private class MenuIterator : IEnumerator<IMenuItem>, IEnumerable<IMenuItem>
        {
            private readonly IMenu _menu;
            IMenuItem IEnumerator<IMenuItem>.Current => _menu.GetItem(_position);
            public object Current => _menu.GetItem(_position);

            public MenuIterator(IMenu menu) { _menu = menu; }

            /// <summary>
            /// Starts before the first item, so the first MoveNext lands on index 0.
            /// </summary>
            private int _position = -1;

            public bool MoveNext()
            {
                _position++;
                // Size is read on every step, so the bound follows the menu as it is at that
                // moment.
                return (_position < _menu.Size());
            }

            public void Reset() { _position = 0; }

            public void Dispose() { }

            public IEnumerator<IMenuItem> GetEnumerator() => this;
            IEnumerator IEnumerable.GetEnumerator() => this;
        }
    }
}
