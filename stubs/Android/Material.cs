// Stand-in for Google.Android.Material: tabs, text input layouts, floating buttons, bottom navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private readonly List<Tab> _tabs = new List<Tab>();
        private readonly List<IOnTabSelectedListener> _listeners = new List<IOnTabSelectedListener>();
        private Tab _selected;

        public int TabCount => _tabs.Count;
        public int SelectedTabPosition => _selected?.Position ?? -1;
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab) => AddTab(tab, _tabs.Count == 0);
        public void AddTab(Tab tab, bool setSelected)
        {
            _tabs.Add(tab);
            if (setSelected) Select(tab);
        }

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => _listeners.Add(listener);

        internal void Select(Tab tab)
        {
            if (_selected == tab) { foreach (var l in _listeners.ToList()) l.OnTabReselected(tab); return; }
            var old = _selected;
            _selected = tab;
            if (old != null) foreach (var l in _listeners.ToList()) l.OnTabUnselected(old);
            foreach (var l in _listeners.ToList()) l.OnTabSelected(tab);
        }

        /// <summary>The tabs as the host numbers them.</summary>
        public IReadOnlyList<Tab> Tabs => _tabs;

        public class Tab : Java.Lang.Object
        {
            private readonly TabLayout _parent;
            internal Tab(TabLayout parent) => _parent = parent;
            public string Text { get; private set; }
            public Java.Lang.Object Tag { get; private set; }
            public View CustomView { get; private set; }
            public int Position => _parent._tabs.IndexOf(this);
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetTag(Java.Lang.Object tag) { Tag = tag; return this; }
            /// <summary>
            /// The icon is ignored, and the tab keeps only its text, tag and custom view.
            /// </summary>
            public Tab SetIcon(int resId) => this;
            public Tab SetCustomView(View view) { CustomView = view; return this; }
            public void Select() => _parent.Select(this);
            public override string ToString() => Text;
        }

        public interface IOnTabSelectedListener
        {
            void OnTabReselected(Tab tab);
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public EditText EditText => Children.OfType<EditText>().FirstOrDefault();
        public string Hint { get; set; }
        public string Error { get; set; }
        public bool HintAnimationEnabled { get; set; }
        public global::Android.Content.Res.ColorStateList DefaultHintTextColor { get; set; }
        /// <summary>
        /// The appearance resource is ignored.
        /// </summary>
        public void SetHintTextAppearance(int resId) { }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            if (child is EditText edit && Hint == null) { Hint = edit.Hint; edit.Hint = null; }
        }
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// defStyleAttr is dropped and not passed to the base class.
        /// </summary>
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        public BottomNavigationView(Context context) : base(context) => Menu = new Menu(context);
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs) => Menu = new Menu(context);

        private IOnNavigationItemSelectedListener _listener;
        public IMenu Menu { get; }
        /// <summary>
        /// Setting this only stores the id. The device's setSelectedItemId selects the item and
        /// calls the listener, as Select does here.
        /// </summary>
        public int SelectedItemId { get; set; }
        public global::Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public global::Android.Content.Res.ColorStateList ItemTextColor { get; set; }
        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => _listener = listener;

        /// <summary>What tapping an item does.</summary>
        public bool Select(IMenuItem item)
        {
            if (_listener != null && !_listener.OnNavigationItemSelected(item)) return false;
            SelectedItemId = item.ItemId;
            return true;
        }

        public interface IOnNavigationItemSelectedListener { bool OnNavigationItemSelected(IMenuItem item); }
    }
}

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
