/*
 * Spinner for an optional value whose list starts with a blank row holding a null value, meaning
 * no selection. ListItems, both SetListItems overloads and the write-only enum Items setter all
 * end in the ListItems setter. That setter rebuilds the placeholder row, adds the given items and
 * installs a HintSpinnerAdapter, so the hint shows on the blank row. SelectedValue converts
 * between values and positions that are offset by that one row.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    public class DefaultValueSpinner<T> : ValueSpinner<T>
        where T : struct
    {
        private List<ListItem<T?>> _listItems;

        public override List<ListItem<T?>> ListItems
        {
            get => _listItems;
            set
            {
                SelectedValue = null;
                _listItems = new List<ListItem<T?>> { new ListItem<T?> { Label = "", Value = null} };
                // A null list still gets the placeholder row, but the spinner is disabled.
                if (value == null)
                {
                    Enabled = false;
                }
                else
                {
                    Enabled = true;
                    _listItems.AddRange(value);
                }

                Adapter = new HintSpinnerAdapter<T?>(Context, _listItems)
                {
                    Hint = Hint,
                };
            }
        }

        public void SetListItems(List<ListItem<T?>> items)
        {
            ListItems = items;
        }

        public void SetListItems(List<ListItem<T>> items)
        {
            ListItems = items.Select(li => new ListItem<T?>() { Label = li.Label, Value = li.Value }).ToList();
        }

        public List<T> Items
        {
            set => ListItems = value.Select(v => new ListItem<T?>() { Label = EnumTranslations.GetTranslation(v), Value = v }).ToList();
        }

        public DefaultValueSpinner(Context context) : base(context)
        {
        }

        public DefaultValueSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DefaultValueSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public override T? SelectedValue
        {
            // Both position 0 (the blank row) and no selection (-1) read as null.
            get => 
                SelectedItemPosition < 1 
                ? default 
                : ListItems[SelectedItemPosition].Value;
            set
            {
                if (!value.HasValue)
                {
                    SetSelection(0);
                }
                else
                {
                    // Example: items [A, B] are stored as [blank, A, B], so setting B searches [A,
                    // B], finds index 1 and selects position 2. A value not in the list gives -1 +
                    // 1 = 0, the blank row, and a null ListItems also falls back to 0.
                    SetSelection((ListItems?.Skip(1).ToList().FindIndex(i => i.Value.Equals(value)) + 1) ?? 0);
                }
            }
        }
    }
}
