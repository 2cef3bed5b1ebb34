/*
 * Drop-down for an enum type that starts out listing every value of T with translated labels. It
 * keeps the raw values in _items and the last requested selection in _selectedValue, so a value
 * set before it is listed can still be bound when Items changes later. A tap opens an
 * EnumPopupDialog when ShowAsPopup is set, and otherwise opens the inherited Spinner's own
 * dropdown.
 */
using Android.Content;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Views
{
    public class DropDownEnumView<T> : DropDownView<T> where T : struct
    {
        private FragmentManager _fragmentManager;

        private ListViewPopupDialog<T> _popup;

        private T? _selectedValue;

        private List<T> _items;

        public List<T> Items
        {
            get => _items;
            set
            {
                _items = value;
                base.Items = GetList(value);
                // rebind because items may have changed
                if (!SelectedValue.HasValue) 
                    SelectedValue = _selectedValue;
            }
        }

        public T? SelectedValue
        {
            get => base.SelectedValue?.Value;
            set
            {
                // Remembered even when no matching item exists yet, so the Items setter can rebind
                // it. Example: setting X while Items lacks X leaves the base selection null, and a
                // later Items list that includes X selects X.
                _selectedValue = value;
                base.SelectedValue = value == null ? null : base.Items?.FirstOrDefault(li => li.Value.Equals(value.Value));
            }
        }

        /// <summary>
        /// The fragment manager is kept here instead of being passed to the base, and may stay null
        /// until the first popup click resolves it.
        /// </summary>
        public DropDownEnumView(Context context, bool showIcons = false, FragmentManager fragmentManager = null) : base(context, showIcons, null)
        {
            _fragmentManager = fragmentManager;
            Initialize();
        }

        void Initialize()
        {
            Items = Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        #region Event Handlers

        public override void OnClick(View v)
        {
            if (ShowAsPopup)
            {
                if (_fragmentManager == null && Context is FragmentActivity activity)
                    _fragmentManager = activity.SupportFragmentManager;

                _popup = Items != null
                    ? new EnumPopupDialog<T>(Items, new System.WeakReference<IListItemHandler<T>>(this))
                    : new EnumPopupDialog<T>(new System.WeakReference<IListItemHandler<T>>(this));
                _popup.Show(_fragmentManager, "dialog");
            }
            else
            {
                Spinner.PerformClick();
            }
        }

        #endregion
        static List<ListItem<T>> GetList(List<T> values)
        {
            List<ListItem<T>> items = values.Select(value => new ListItem<T>
            {
                Label = EnumTranslations.GetTranslation(value),
                Value = value
            }).ToList();
            return items;
        }
    }
}
