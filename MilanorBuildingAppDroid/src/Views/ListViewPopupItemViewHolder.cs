/*
 * Holds one popup-list row showing a label, an optional icon and a checkbox. In single-select mode
 * a row tap reports the row's value to the weakly held handler. In multi-select mode the tap
 * toggles the checkbox instead, and its change callback reports the value. SetChecked updates the
 * box without triggering that callback.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using System;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class ListViewPopupItemViewHolder<T> : RecyclerView.ViewHolder, View.IOnClickListener,
        CompoundButton.IOnCheckedChangeListener
    {
        private readonly TextView _label;
        private readonly ImageView _icon;
        private bool _isMultiSelect;
        private bool _showIcon;
        private ListItem<T> _listItem;

        protected CheckBox CheckBox { get; }

        public bool IsMultiSelect
        {
            get => _isMultiSelect;
            set
            {
                _isMultiSelect = value;
                CheckBox.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public bool ShowIcon
        {
            get => _showIcon;
            set
            {
                _showIcon = value;
                _icon.Visibility = !value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public WeakReference<IListItemHandler<T>> Handler { get; set; }

        public ListItem<T> ListItem
        {
            get => _listItem;
            set
            {
                _listItem = value;
                // A null item is stored but leaves the label and icon as they were.
                if (value == null) return;
                _label.Text = value.Label;
                UpdateIcon();
            }
        }

        private void UpdateIcon()
        {
            _icon.Visibility = ShowIcon ? ViewStates.Visible : ViewStates.Invisible;
            // The icon is looked up only when icons are on and the item and its value are not null.
            if (!ShowIcon || ListItem == null || ListItem.Value == null) return;
            var iconResource = ListItem.GetIconResource();
            // With no icon resource, the image view keeps whatever image it already had.
            if (!iconResource.HasValue) return;
            _icon.SetImageResource((int)iconResource);
        }

        private void SetIcon(int iconResource)
        {
            _icon.Visibility = ShowIcon ? ViewStates.Visible : ViewStates.Invisible;
            _icon.SetImageResource(iconResource);
        }

        public ListViewPopupItemViewHolder(View view) : base(view)
        {
            view.SetOnClickListener(this);
            _label = view.FindViewById<TextView>(Resource.Id.label);
            _icon = view.FindViewById<ImageView>(Resource.Id.icon);
            CheckBox = view.FindViewById<CheckBox>(Resource.Id.checkBox);
        }

        public void SetChecked(bool isChecked)
        {
            // Detaching the listener while setting the state keeps binding from calling
            // OnItemSelect; it is reattached so later user toggles still report.
            CheckBox.SetOnCheckedChangeListener(null);
            CheckBox.Checked = isChecked;
            CheckBox.SetOnCheckedChangeListener(this);
        }

        public virtual void OnClick(View v)
        {
            if (IsMultiSelect)
            {
                // PerformClick toggles the box, which fires OnCheckedChanged and from there the
                // handler, so the value is reported once.
                CheckBox.PerformClick();
            }
            else
            {
                Handler?.TryGetTarget()?.OnItemSelect(ListItem.Value);
            }
        }

        /// <summary>
        /// Reports the same value whether the box became checked or unchecked; the handler decides
        /// what a toggle means.
        /// </summary>
        public virtual void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            Handler?.TryGetTarget()?.OnItemSelect(ListItem.Value);
        }
    }
}
