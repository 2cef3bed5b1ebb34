/*
 * Shows a list of labelled values in a DialogFragment that is configured with chained setters
 * before it is shown. OnCreateDialog builds the content: an optional search field, an optional
 * multi-select switch for SingleAndMulti mode, and a RecyclerView whose adapter calls back into
 * this dialog through a weak reference. OnItemSelect handles every pick. In multi-select it
 * toggles the value in CheckedItems; otherwise it passes the value to the external handler and may
 * dismiss. CheckedItems is the list shared with the adapter.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Translations;
using Orientation = Android.Widget.Orientation;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace Milanor.Building.App.Droid.Views
{
    public class ListViewPopupDialog<T> : DialogFragment, SearchView.IOnQueryTextListener, IListItemHandler<T>, CompoundButton.IOnCheckedChangeListener
    {
        private bool _isSearchable;
        private string _title;
        private string _positiveBtnText;
        private string _negativeBtnText;
        private EventHandler<DialogClickEventArgs> _positiveBtnHandler;
        private EventHandler<DialogClickEventArgs> _negativeBtnHandler;
        private ListViewPopupAdapter<T> _adapter;

        private readonly List<ListItem<T>> _items;
        private IList<T> _checkedItems;
        /// <summary>
        /// Held weakly so the dialog does not keep the receiver of single selections alive.
        /// </summary>
        private readonly WeakReference<IListItemHandler<T>> _handler;
        private bool _showIcons;

        /// <summary>
        /// Before OnCreateDialog there is no adapter, so setting only stores the list. Afterwards
        /// the adapter gets the same list and rebinds.
        /// </summary>
        public IList<T> CheckedItems
        {
            get => _checkedItems;
            set
            {
                _checkedItems = value;
                if (_adapter == null) return;
                _adapter.CheckedItems = value;
                _adapter.NotifyDataSetChanged();
            }
        }
        private bool _dismissOnSelect = false;
        private bool _isMultiSelect = false;
        private SelectionMode _selectionMode = SelectionMode.Single;

        public ListViewPopupDialog(List<ListItem<T>> items, WeakReference<IListItemHandler<T>> handler = null)
        {
            _items = items;
            _handler = handler;
        }

        public ListViewPopupDialog<T> SetDismissOnSelect(bool dismissOnSelect)
        {
            _dismissOnSelect = dismissOnSelect;
            return this;
        }

        public ListViewPopupDialog<T> SetIsSearchable(bool isSearchable)
        {
            _isSearchable = isSearchable;
            return this;
        }

        public ListViewPopupDialog<T> SetShowIcons(bool showIcons)
        {
            _showIcons = showIcons;
            return this;
        }

        public ListViewPopupDialog<T> SetSelectionMode(SelectionMode selectionMode, IList<T> checkedItems = null)
        {
            _selectionMode = selectionMode;
            // && binds tighter than ||, so Multi always enables multi-select while SingleAndMulti
            // does so only when a checked list is given. OnCreateDialog later resets this to false
            // for SingleAndMulti.
            _isMultiSelect = _selectionMode == SelectionMode.Multi || selectionMode == SelectionMode.SingleAndMulti && checkedItems != null;
            // A null list becomes an empty one so OnItemSelect can add and remove. A non-null list
            // is stored rather than copied, so toggles change the caller's own list.
            CheckedItems = checkedItems ?? new List<T>();
            return this;
        }

        public ListViewPopupDialog<T> SetTitle(string text)
        {
            _title = text;
            return this;
        }

        public ListViewPopupDialog<T> SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            _positiveBtnText = text;
            _positiveBtnHandler = handler;
            return this;
        }

        public ListViewPopupDialog<T> SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            _negativeBtnText = text;
            _negativeBtnHandler = handler;
            return this;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Being focusable with BeforeDescendants, together with the RequestFocus below, lets
            // the layout take focus itself, which keeps focus off the search field when the dialog
            // opens.
            var layout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                Focusable = true,
                FocusableInTouchMode = true,
                DescendantFocusability = DescendantFocusability.BeforeDescendants
            };

            if (_isSearchable)
            {
                var searchView = new SearchView(Context) { QueryHint = Localization.Search };
                searchView.SetOnQueryTextListener(this);
                searchView.SetIconifiedByDefault(false);
                layout.AddView(searchView);
            }

            if (_selectionMode == SelectionMode.SingleAndMulti)
            {
                // In SingleAndMulti mode the dialog always opens in single-select, with the switch
                // off.
                _isMultiSelect = false;

                // Both switch texts are empty, so the hint is what shows as the switch's label.
                var switchBtn = new Android.Widget.Switch(Context)
                {
                    TextOn = "",
                    TextOff = "",
                    Hint = Localization.Multiselect + " ",
                    ShowText = true,
                    Checked = _isMultiSelect
                };

                switchBtn.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
                {
                    Gravity = GravityFlags.Right
                };

                switchBtn.SetTextColor(Context.GetColorCompat(Resource.Color.colorBlue));
                switchBtn.SetOnCheckedChangeListener(this);
                var padding = Resources.PaddingMedium();
                var paddingTb = Resources.GetDimensionPixelSize(Resource.Dimension.spacingHuge);
                switchBtn.SetPadding(paddingTb, paddingTb, padding, paddingTb);
                layout.AddView(switchBtn);
                layout.AddView(new Divider(Context));
            }


            var recycler = new AndroidX.RecyclerView.Widget.RecyclerView(Context);
            // The adapter shares the CheckedItems list reference, so toggles made in OnItemSelect
            // are also the adapter's checked state.
            _adapter = new ListViewPopupAdapter<T>()
            {
                Items = _items,
                CheckedItems = CheckedItems,
                ShowIcons = _showIcons,
                IsMultiSelect = _isMultiSelect,
                Handler = new WeakReference<IListItemHandler<T>>(this)
            };

            recycler.SetAdapter(_adapter);
            recycler.SetLayoutManager(new LinearLayoutManager(Context));
            recycler.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            layout.AddView(recycler);

            var builder = new AlertDialog.Builder(Context);
            builder.SetTitle(_title);
            // A button whose text was never set is left out of the dialog.
            builder.SetPositiveButton(_positiveBtnText, _positiveBtnHandler);
            builder.SetNegativeButton(_negativeBtnText, _negativeBtnHandler);
            builder.SetView(layout);
            layout.RequestFocus();

            return builder.Create();
        }

        public bool OnQueryTextChange(string text)
        {
            // Filtering always starts from the full item list, so deleting characters widens the
            // results again.
            _adapter.Filter(text, _items);
            return true;
        }

        public bool OnQueryTextSubmit(string text)
        {
            _adapter.Filter(text, _items);
            return true;
        }

        public void OnItemSelect(T value)
        {
            if (_isMultiSelect)
            {
                if (CheckedItems.Contains(value)) CheckedItems.Remove(value);
                else CheckedItems.Add(value);
            }
            else
            {
                // If the handler target has been collected, TryGetTarget returns null and the
                // choice is not reported.
                _handler?.TryGetTarget()?.OnItemSelect(value);
                // Dismissing on select happens only in single-select mode; in multi-select the
                // dialog stays open for more toggles.
                if (_dismissOnSelect) Dismiss();
            }
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // Switching mode clears every check so no selection carries over from one mode to the
            // other.
            CheckedItems?.Clear();
            _isMultiSelect = isChecked;
            _adapter.IsMultiSelect = isChecked;
            _adapter.NotifyDataSetChanged();
        }
    }
}
