/*
 * A label row whose right-hand text shows the current choice, with an ItemSpinner child and an
 * optional popup list as two ways to pick a value. A tap opens the popup when ShowAsPopup is set,
 * otherwise the spinner. Both paths end in OnItemSelect, which stores the chosen ListItem
 * (updating RightText) and notifies the weakly held DropDownHandler. The _skipSelection flag is
 * shared between Items, Initialize and OnItemSelected, so that spinner callbacks caused by the
 * code's own SetSelection(0) calls are not reported as user choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using AndroidView = Android.Views.View;

namespace Milanor.Building.App.Droid.Views
{
    public class DropDownView<T> : SelectableSplitLabelView, AndroidView.IOnClickListener, IListItemHandler<T>, AdapterView.IOnItemSelectedListener
    {
        internal ItemSpinner<T> Spinner { get; set; }

        public string Label
        {
            set => LeftText = value;
        }

        /// <summary>
        /// Setter for the <see cref="Items"/>
        /// </summary>
        public List<ListItem<T>> Items
        {
            get => _items;
            set
            {
                _items = value;
                if ((Spinner != null) && (value != null))
                {
                    Spinner.Items = value;
                    // The flag must be set before SetSelection so the spinner callback that
                    // follows is swallowed; without it, every list replacement would report the
                    // first item to the handler.
                    _skipSelection = true;
                    Spinner.SetSelection(0, false);
                }
            }
        }

        private List<ListItem<T>> _items;

        /// <summary>
        /// Getter/Setter for the <see cref="SelectedValue"/> as a <see cref="ListItem{T}"/>
        /// </summary>
        public ListItem<T> SelectedValue
        {
            get => _selectedValue;
            set
            {
                _selectedValue = value;
                RightText = value?.Label;
            }
        }

        private ListItem<T> _selectedValue;
        private FragmentManager _fragmentManager;

        /// <summary>
        /// Setter for the <see cref="SelectedValue"/>
        /// </summary>
        public void SetSelectedValue(T value)
        {
            // FirstOrDefault leaves SelectedValue null, and so clears RightText, when no item has
            // an equal value.
            SelectedValue = Items.FirstOrDefault(li => li.Value.Equals(value));
        }

        /// <summary>
        /// A handler to send the selected value to
        /// </summary>
        public WeakReference<IDropDownHandler<T>> DropDownHandler { get; set; }

        /// <summary>
        /// Whether to dislpay the dropdown as popup using the <see cref="ListViewPopupDialog{T}"/> or not
        /// </summary>
        public bool ShowAsPopup { get; set; } = false;

        public DropDownView(Context context, bool showIcons = false, FragmentManager fragmentManager = null) : base(context)
        {
            _fragmentManager = fragmentManager;
            _showIcons = showIcons;
            Initialize();
        }

        private void Initialize()
        {
            // The spinner is inserted at child index 2 of this view, then set to position 0 with
            // the first callback skipped in the same way as in the Items setter.
            AddView(Spinner = new ItemSpinner<T>(Context), 2);
            _skipSelection = true;
            Spinner.SetSelection(0, false);
            Spinner.OnItemSelectedListener = this;
            SetOnClickListener(this);
        }

        private readonly bool _showIcons;

        public virtual void OnClick(AndroidView v)
        {
            if (ShowAsPopup)
            {                
                // Without a manager from the constructor, the activity's support manager is used,
                // and it is kept for later taps.
                if (_fragmentManager == null && Context is FragmentActivity activity)
                {
                    _fragmentManager = activity.SupportFragmentManager;
                }
                // The dialog gets this view only as a weak reference to an IListItemHandler, so an
                // open dialog does not keep the view alive.
                new ListViewPopupDialog<T>(Items, new WeakReference<IListItemHandler<T>>(this))
                    .SetShowIcons(_showIcons)
                    .SetDismissOnSelect(true)
                    .Show(_fragmentManager, "dialog");
            }
            else
            {
                Spinner.PerformClick();
            }
        }

        public void OnItemSelect(T value)
        {
            // A null value clears the selection; otherwise the item whose Value equals the value
            // is looked up in Items.
            SelectedValue = value == null ? null : Items?.First(i => i.Value.Equals(value));
            // The handler is held weakly; once its target is collected, TryGetTarget yields null
            // and nobody is notified.
            DropDownHandler?.TryGetTarget()?.OnValueSelected(value, this);
        }

        public override bool Enabled
        {
            set
            {
                base.Enabled = value;
                Spinner.Enabled = value;                
            }
        }

        bool _skipSelection = false;

        public void OnItemSelected(AdapterView parent, AndroidView view, int position, long id)
        {
            // The flag is reset after every callback, so only the one callback following a
            // programmatic SetSelection is ignored.
            if (!_skipSelection) OnItemSelect(Spinner.Items[position].Value);
            _skipSelection = false;
        }

        public void OnNothingSelected(AdapterView parent)
        {
            // Clearing the selection here does not notify the DropDownHandler.
            SelectedValue = null;
        }
    }
}
