using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    /// <summary>
    /// Dropdown over every value of enum T without an empty entry. It shares
    /// DropDownLabelView&lt;T?&gt; with the default-value variant.
    /// </summary>
    public class DropDownEnumLabelView<T> : DropDownLabelView<T?> where T : struct
    {
        private List<T> _items;

        /// <summary>
        /// The shown items in the dropdown
        /// </summary>
        public List<T> Items
        {
            get => _items;
            set
            {
                _items = value;
                // Must be base.ListItems: ListItems on this class is a hiding, write-only property
                // of a different item type.
                base.ListItems = GetList(value);
            }
        }

        /// <summary>
        /// Setter for the <see cref="ListItems"/>
        /// </summary>
        public new List<ListItem<T>> ListItems
        {
            // Converts each ListItem<T> into a ListItem<T?> with the same label and value. A null
            // list is passed on as null.
            set => base.ListItems = value?.Select(li => new ListItem<T?>
            {
                Label = li.Label,
                Value = li.Value
            }).ToList();
        }

        /// <summary>
        /// A handler to send the selected value to
        /// </summary>
        public new WeakReference<IDropDownHandler<T>> DropDownHandler { get; set; }

        /// <summary>
        /// EnumDropDown supporting (integer) enum values
        /// </summary>
        /// <param name="context">The android context</param>
        public DropDownEnumLabelView(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// EnumDropDown supporting (integer) enum values
        /// </summary>
        /// <param name="context">The android context</param>
        /// <param name="attrs">The XML attributes</param>
        public DropDownEnumLabelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// EnumDropDown supporting (integer) enum values
        /// </summary>
        /// <param name="context">The android context</param>
        /// <param name="attrs">The XML attributes</param>
        /// <param name="defStyleAttr">The base style for the inflater</param>
        public DropDownEnumLabelView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            Items = Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        private static List<ListItem<T?>> GetList(IEnumerable<T> values)
        {
            var returnList = values?.Select(value => new ListItem<T?>
            {
                Label = EnumTranslations.GetTranslation(value),
                Value = value
            }).ToList();

            return returnList;
        }

        public void Reload()
        {
            Initialize();
        }

        public override void OnItemSelect(T? value)
        {
            // The selection is stored before any handler is notified, so handlers read the new
            // value.
            SelectedValue = value;
            if (DropDownHandler != null)
            {
                // value.Value throws InvalidOperationException on null, so only non-null values
                // may reach this branch.
                DropDownHandler.TryGetTarget()?.OnValueSelected(value.Value, this);
            }
            else
            {
                // Fallback used only when no typed handler is set. It receives the nullable value
                // unchanged.
                WeakReference<IDropDownHandler<T?>> handler = base.DropDownHandler;
                handler?.TryGetTarget()?.OnValueSelected(value, this);
            }
        }
    }
}
