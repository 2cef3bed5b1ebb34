/*
 * Shows a read-only text field that opens a list of values when tapped, either as a popup dialog
 * or as a popup menu anchored to the view, and displays the selected item's label. A selection
 * from either route ends in OnItemSelect, which stores the value and then notifies the weakly held
 * DropDownHandler. SelectedValue looks the value up in ListItems, so setting ListItems afterwards
 * repeats the lookup and refreshes the label. When SelectedActionItems is set or IsExecutor is on,
 * menu entries are checked and given icons differently.
 */
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Common.Enums;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Util;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace Milanor.Building.App.Droid.Views
{
    public class DropDownLabelView<T> : CenteredTextInputLayout, View.IOnClickListener,
        PopupMenu.IOnMenuItemClickListener, IListItemHandler<T>
    {
        /// <summary>
        /// Looked up from the hosting activity on the first popup-dialog tap and reused after that.
        /// </summary>
        private FragmentManager _fragmentManager;

        public CenteredTextInputEditText InputView { get; private set; }

        public virtual WeakReference<IDropDownHandler<T>> DropDownHandler { get; set; }

        public bool ShowAsPopup { get; set; } = false;

        public bool IsSearchable { get; set; } = false;

        public bool IsSelectable { get; set; } = true;

        public bool IsExecutor { get; set; } = false;

        public DropDownLabelView(Context context) : base(context)
        {
            this.Initialize();
        }

        public DropDownLabelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize();
        }

        public DropDownLabelView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            this.Initialize();
        }

        void Initialize()
        {
            // The inner field cannot take focus, long clicks or show a cursor, so a tap opens the
            // list instead of editing text.
            this.AddView(InputView = new CenteredTextInputEditText(new ContextThemeWrapper(this.Context, Resource.Style.InputView)));
            InputView.Focusable = false;
            InputView.SetOnClickListener(this);
            InputView.LongClickable = false;
            InputView.SetCursorVisible(false);
            InputView.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.ic_arrow_down_bar, 0);

            this.Focusable = false;
            // Both the layout and the inner field handle clicks, so a tap anywhere on the view
            // opens the list.
            this.SetOnClickListener(this);
        }

        public bool ShowBackground
        {
            // A value of zero removes the background.
            set => InputView.SetBackgroundResource(value ? Resource.Drawable.edit_text_state : 0);
        }

        public bool ShowIcons { get; set; }

        public List<ListItem<T>> ListItems
        {
            get => _items;
            set
            {
                // Re-applying the stored value matches it against the new list, so the shown label
                // follows the new items.
                _items = value;
                if (_selectedItem != null)
                {
                    SelectedValue = _selectedItem.Value;
                }
            }
        }

        private ListItem<T> _selectedItem;
        private List<ListItem<T>> _items;
        private List<ActionType> _selectedActionItems;
        public List<ActionType> SelectedActionItems
        {
            get => _selectedActionItems;
            set => _selectedActionItems = value;
        }

        public virtual T SelectedValue
        {
            // Reads as the default (null for the nullable and reference types used here) before
            // any value was set, since _selectedItem starts as null.
            get => _selectedItem != null ? _selectedItem.Value : default;
            set
            {
                // Takes the first item whose value equals the given one. When the list is null or
                // has no match, it stores a bare item holding only the value.
                _selectedItem = ListItems?.FirstOrDefault(i => i.Value.Equals(value)) ??
                                new ListItem<T> {Value = value};
                // With IsSelectable off, the value is still stored but the text is left unchanged.
                if (IsSelectable)
                {
                    InputView.Text = _selectedItem?.Label;
                }
            }
        }

        public void OnClick(View v)
        {
            if (ShowAsPopup)
            {
                if (_fragmentManager == null) _fragmentManager = this.Activity()?.SupportFragmentManager;
                new ListViewPopupDialog<T>(ListItems, new WeakReference<IListItemHandler<T>>(this))
                    .SetShowIcons(ShowIcons)
                    .SetDismissOnSelect(true)
                    .SetIsSearchable(IsSearchable)
                    .Show(_fragmentManager, "dialog");
            }
            else
            {
                this.Context.HideKeyboard(this);
                this.RequestFocus();

                var popup = new PopupMenu(Context, v);
                popup.EnableIcons();
                if (!IsExecutor)
                {
                    foreach (var item in ListItems)
                    {
                        // When SelectedActionItems is set, an entry is checked if its value,
                        // parsed as an ActionType from its string form, is in that list; otherwise
                        // it is checked only when it equals SelectedValue.
                        var isChecked = _selectedActionItems != null || _selectedActionItems?.Count > 0
                            ? _selectedActionItems.Contains((ActionType) Enum.Parse(typeof(ActionType), item.Value.ToString()))
                            : item.Value.Equals(SelectedValue);
                        popup.Menu.Add(Context, item, ShowIcons, isChecked);
                    }
                }
                else
                {
                    foreach (var item in ListItems)
                    {
                        var isChecked = _selectedActionItems != null || _selectedActionItems?.Count > 0
                            ? _selectedActionItems.Contains((ActionType) Enum.Parse(typeof(ActionType),
                                item.Value.ToString()))
                            : item.Value.Equals(SelectedValue);
                        // In executor mode every value must parse as a Guid. The empty-Guid entry
                        // gets a close icon and is never checked, and every other entry gets a
                        // bolt icon.
                        if (Guid.Parse(item.Value.ToString()) == Guid.Empty)
                        {
                            popup.Menu.Add(Context, item, Resource.Drawable.ic_close_28, false);
                        }
                        else
                        {
                            popup.Menu.Add(Context, item, Resource.Drawable.ic_bolt, isChecked);
                        }
                    }
                }


                popup.SetOnMenuItemClickListener(this);
                popup.Show();
            }
        }

        /// <summary>
        /// The value is stored before the handler runs, so the handler already sees the new
        /// SelectedValue and label.
        /// </summary>
        public virtual void OnItemSelect(T value)
        {
            SelectedValue = value;
            DropDownHandler?.TryGetTarget()?.OnValueSelected(value, this);
        }

        public bool OnMenuItemClick(IMenuItem menuItem)
        {
            // The menu item id is used as the index into ListItems, so ids must equal list
            // positions.
            var item = ListItems[menuItem.ItemId];
            OnItemSelect(item.Value);
            return true;
        }
    }
}
