/*
 * Turns a read-only text field into a drop-down for check point values. A tap hides the keyboard,
 * requests focus and opens a popup menu with one translated entry per element of Items. Picking an
 * entry finds the value again by its index, shows its translation and passes it to the handler in
 * DropDownHandler if that handler is still alive. Items must be set before the first tap.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using AView = Android.Views.View;
using IMenuItem = Android.Views.IMenuItem;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    public class CheckPointValueSpinner : EditText, AView.IOnClickListener, PopupMenu.IOnMenuItemClickListener
    {
        
        public List<CheckPointValue> Items { get; set; }
        /// <summary>
        /// Write-only: null clears the text, otherwise the text becomes the value's translation.
        /// </summary>
        public CheckPointValue? SelectedValue
        {
            set
            {
                Text = value.HasValue ? EnumTranslations.GetTranslation(value.Value) : null;
            }
        }

        public WeakReference<IDropDownHandler<CheckPointValue?>> DropDownHandler { get; set; }
        
        public CheckPointValueSpinner(Context context) :
            base(context)
        {
            Initialize();
        }
        public CheckPointValueSpinner(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }
        public CheckPointValueSpinner(Context context, IAttributeSet attrs, int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            Background = null;
            // With focus turned off the field takes no typed input, and a tap is handled as a
            // click by OnClick.
            Focusable = false;
            SetOnClickListener(this);
        }

        public void OnClick(AView v)
        {
            Context.HideKeyboard(this);
            RequestFocus();
            
            var popupMenu = new PopupMenu(Context, v);
            var count = Items.Count;
            for (var i = 0; i < count; i += 1)
            {
                // The menu item id is the index i, which OnMenuItemClick uses to read the value
                // back from Items; for example, the third entry gets id 2.
                popupMenu.Menu.Add(0, i, 0, EnumTranslations.GetTranslation(Items[i]));
            }
            
            popupMenu.SetOnMenuItemClickListener(this);
            popupMenu.Show();
        }

        public bool OnMenuItemClick(IMenuItem menuItem)
        {
            var checkPointValue = Items[menuItem.ItemId];
                
            SelectedValue = checkPointValue;

            // The handler is held only weakly, so if it is unset or has been collected the text
            // still updates but no one is notified; returning true marks the click as handled.
            DropDownHandler
                ?.TryGetTarget()
                ?.OnValueSelected(checkPointValue, this);
            return true;
        }
    }
}
