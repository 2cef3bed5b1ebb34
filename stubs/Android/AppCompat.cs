// Stand-in for AndroidX.AppCompat.Widget and AndroidX.AppCompat.View.Menu: toolbar with its menu, popup menus kept for the host, search view.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) => Menu = new Menu(context);
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) => Menu = new Menu(context);
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        private IOnMenuItemClickListener _menuListener;
        private Android.Views.View.IOnClickListener _navigationListener;
        public IMenu Menu { get; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public int PopupTheme { get; set; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => _menuListener = listener;
        public void SetNavigationOnClickListener(Android.Views.View.IOnClickListener listener) => _navigationListener = listener;
        /// <summary>
        /// Setting the navigation icon does nothing in this stub, while AndroidX Toolbar shows the
        /// given icon as its navigation button.
        /// </summary>
        public void SetNavigationIcon(int resId) { }
        /// <summary>
        /// The title colour is ignored in this stub, while AndroidX Toolbar applies it to the title
        /// text.
        /// </summary>
        public void SetTitleTextColor(Android.Graphics.Color color) { }
        public void SetSubtitleTextColor(Android.Graphics.Color color) { }

        /// <summary>What tapping an item of the toolbar's menu does.</summary>
        public bool SelectMenuItem(IMenuItem item)
        {
            if (((MenuItem)item).Invoke()) return true;
            if (_menuListener != null) return _menuListener.OnMenuItemClick(item);
            if (MenuItemClick == null) return false;
            var args = new MenuItemClickEventArgs(true, item);
            MenuItemClick(this, args);
            return args.Handled;
        }

        /// <summary>What tapping the toolbar's navigation (back arrow) does.</summary>
        public void PerformNavigationClick()
        {
            _navigationListener?.OnClick(this);
            NavigationClick?.Invoke(this, new NavigationClickEventArgs());
        }

        public interface IOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class NavigationClickEventArgs : EventArgs { }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) => Gravity = (int)gravity;
            public int Gravity { get; set; }
        }
    }

    public class PopupMenu : Android.Widget.PopupMenu
    {
        public PopupMenu(Context context, Android.Views.View anchor) : base(context, anchor) { }
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => Listener = listener == null ? null : listener.OnMenuItemClick;
        public new interface IOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
    }

    /// <summary>
    /// Holds, as the library does, a search button, the query field and a close button under the library's ids
    /// (search_button, search_src_text, search_close_btn of the app's Resource.Id); typing in the field changes the query.
    /// </summary>
    public class SearchView : LinearLayoutCompat
    {
        public SearchView(Context context) : base(context) => Build(context);
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) => Build(context);

        private IOnQueryTextListener _listener;
        private Android.Widget.EditText _text;
        public string QueryHint { get => _text.Hint; set => _text.Hint = value; }
        public bool Iconified { get; set; } = true;
        public string Query => _text.Text;

        private static int LibraryId(string name) => Host.ResourceId("Id", name) is var id && id != 0 ? id : NoId;

        private void Build(Context context)
        {
            var search = new AppCompatImageView(context) { Id = LibraryId("search_button") };
            _text = new Android.Widget.EditText(context) { Id = LibraryId("search_src_text") };
            var close = new AppCompatImageView(context) { Id = LibraryId("search_close_btn") };
            AddView(search);
            AddView(_text);
            AddView(close);
            search.Click += (s, e) => Iconified = false;
            close.Click += (s, e) => _text.Text = "";
            _text.TextChanged += (s, e) => _listener?.OnQueryTextChange(_text.Text);
        }

        public void SetOnQueryTextListener(IOnQueryTextListener listener) => _listener = listener;
        public void SetIconifiedByDefault(bool iconified) => Iconified = iconified;

        public void SetQuery(string query, bool submit)
        {
            _text.Text = query;
            // This stub submits even an empty query, while AndroidX SearchView calls the submit
            // listener only when the query is not empty.
            if (submit) _listener?.OnQueryTextSubmit(_text.Text);
        }

        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }
    }

    public class LinearLayoutCompat : Android.Widget.LinearLayout
    {
        public LinearLayoutCompat(Context context) : base(context) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatImageView : Android.Widget.ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }
}

namespace AndroidX.AppCompat.View.Menu
{
    public class MenuBuilder : Android.Views.Menu
    {
        public MenuBuilder(Context context) : base(context) { }
        internal Android.Widget.PopupMenu Popup;
    }

    public class MenuPopupHelper : Java.Lang.Object
    {
        private readonly MenuBuilder _menu;
        /// <summary>
        /// The context and anchor view are ignored in this stub, so Show opens only whatever popup
        /// the menu already holds, while AndroidX MenuPopupHelper builds its popup from the menu
        /// and anchors it to anchorView.
        /// </summary>
        public MenuPopupHelper(Context context, MenuBuilder menu, Android.Views.View anchorView) => _menu = menu;
        public bool ForceShowIcon { get; private set; }
        public void SetForceShowIcon(bool forceShowIcon) => ForceShowIcon = forceShowIcon;
        public void Show() => _menu.Popup?.Show();
    }
}
