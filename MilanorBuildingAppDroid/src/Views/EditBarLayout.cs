/*
 * App bar whose toolbar holds a cancel icon on the left, an action menu in the center and a save
 * button on the right. This view is the click listener for both buttons and for the menu. It turns
 * each click into an event raised through a weak event manager, so subscribers add handlers to
 * CancelClickedWeak, SaveClickedWeak or MenuItemClickedWeak. Callers fill the menu through Menu.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.Common.Translations;
using Google.Android.Material.AppBar;
using GravityFlags = Android.Views.GravityFlags;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

//Dependencies: Custom/IconView

namespace Milanor.Building.App.Droid.Views
{
    public class EditBarLayout : AppBarLayout, View.IOnClickListener, ActionMenuView.IOnMenuItemClickListener
    {
        private IconView _cancelButton;
        private ActionMenuView _actionMenuView;
        private Button _saveButton;
        public Toolbar Toolbar { get; private set; }
        /// <summary>
        /// Null only until Initialize has created the menu view.
        /// </summary>
        public IMenu Menu => _actionMenuView?.Menu;

        /// <summary>
        /// One manager per event; the add and remove accessors below hand handlers straight to
        /// them.
        /// </summary>
        private readonly DelegateWeakEventManager _cancelClickedWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _saveClickedWeakEventManager = new DelegateWeakEventManager();
        private readonly WeakEventManager<IMenuItem> _menuItemClickedEventManager = new WeakEventManager<IMenuItem>();

        public event EventHandler CancelClickedWeak
        {
            add => _cancelClickedWeakEventManager.AddEventHandler(value);
            remove => _cancelClickedWeakEventManager.RemoveEventHandler(value);
        }

        public event EventHandler SaveClickedWeak
        {
            add => _saveClickedWeakEventManager.AddEventHandler(value);
            remove => _saveClickedWeakEventManager.RemoveEventHandler(value);
        }

        public event EventHandler<IMenuItem> MenuItemClickedWeak
        {
            add => _menuItemClickedEventManager.AddEventHandler(value);
            remove => _menuItemClickedEventManager.RemoveEventHandler(value);
        }

        public EditBarLayout(Context context) : base(context)
        {
            Initialize();
        }

        public EditBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The toolbar uses a theme-wrapped context; its three children are added at the end of
            // Initialize, after each one is set up.
            Toolbar = new Toolbar(new ContextThemeWrapper(Context, 16974412));
            Toolbar.SetBackgroundResource(Resource.Color.barBackground);
            AddView(Toolbar);

            _cancelButton = new IconView(Context)
            {
                LayoutParameters = CreateToolbarItemLayoutParams(GravityFlags.Left),
                IconResource = Resource.Drawable.icon_clear,
            };
            _cancelButton.SetColorResource(Resource.Color.icon);
            _cancelButton.SetOnClickListener(this);

            _actionMenuView = new ActionMenuView(Context)
            {
                LayoutParameters = CreateToolbarItemLayoutParams(GravityFlags.Center)
            };
            _actionMenuView.SetOnMenuItemClickListener(this);

            // A plain button with a transparent background, so only the localized Save text shows
            // on the bar.
            _saveButton = new Button(Context)
            {
                LayoutParameters = CreateToolbarItemLayoutParams(GravityFlags.Right),
                Text = Localization.Save
            };
            _saveButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _saveButton.SetOnClickListener(this);

            Toolbar.AddView(_cancelButton);
            Toolbar.AddView(_actionMenuView);
            Toolbar.AddView(_saveButton);
        }

        private static Toolbar.LayoutParams CreateToolbarItemLayoutParams(GravityFlags gravityFlags)
        {
            // Wrap-content size with the given gravity, which the toolbar uses to place each
            // custom child at the left, center or right.
            return new Toolbar.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = (int)gravityFlags,
            };
        }

        public void OnClick(View view)
        {
            // Views are matched by reference; clicks from any other view raise nothing.
            if (view == _cancelButton)
            {
                // The event name is passed along with the sender and empty arguments.
                _cancelClickedWeakEventManager.RaiseEvent(this, EventArgs.Empty, nameof(CancelClickedWeak));
            }
            else if (view == _saveButton)
            {
                _saveClickedWeakEventManager.RaiseEvent(this, EventArgs.Empty, nameof(SaveClickedWeak));
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            _menuItemClickedEventManager.RaiseEvent(this, item, nameof(MenuItemClickedWeak));
            // Returning true marks the click as handled once the event has been raised.
            return true;
        }
    }
}
