using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    /// <summary>
    /// Dropdown over every value of enum T plus an empty first entry whose value is null. That is
    /// why the base type is T?, so "no value" can be picked.
    /// </summary>
    public class DropDownDefaultValueEnumLabelView<T> : DropDownLabelView<T?> where T : struct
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
                // Assigning Items rebuilds the list entries. Changing the returned list in place
                // does not.
                ListItems = GetList(value);
            }
        }

        /// <summary>
        /// The selected item value
        /// </summary>
        public override T? SelectedValue { get; set; }

        /// <summary>
        /// EnumDropDown supporting (integer) enum values
        /// </summary>
        /// <param name="context">The android context</param>
        public DropDownDefaultValueEnumLabelView(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// EnumDropDown supporting (integer) enum values
        /// </summary>
        /// <param name="context">The android context</param>
        /// <param name="attrs">The XML attributes</param>
        public DropDownDefaultValueEnumLabelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// EnumDropDown supporting (integer) enum values
        /// </summary>
        /// <param name="context">The android context</param>
        /// <param name="attrs">The XML attributes</param>
        /// <param name="defStyleAttr">The base style for the inflater</param>
        public DropDownDefaultValueEnumLabelView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Enum.GetValues throws ArgumentException if T is a struct but not an enum. This runs
            // from every constructor, so the list is filled before any caller code.
            Items = Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        private static List<ListItem<T?>> GetList(IEnumerable<T> values)
        {
            var returnList = values?.Select(value => new ListItem<T?>
            {
                Label = EnumTranslations.GetTranslation(value),
                Value = value
            }).ToList();

            // The null entry sits at index 0, so list positions are Items indexes plus one. With
            // null values the list stays null and nothing is inserted.
            returnList?.Insert(0, new ListItem<T?>
            {
                Label = null,
                Value = null
            });

            return returnList;
        }

        /// <summary>
        /// Replaces any custom Items with all enum values and fetches the translations again.
        /// </summary>
        public void Reload()
        {
            Initialize();
        }
    }
}
