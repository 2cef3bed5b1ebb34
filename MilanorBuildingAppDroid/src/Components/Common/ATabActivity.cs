/*
 * Base activity that builds a tabbed screen in code: a toolbar containing a TabLayout above a
 * full-size frame that holds the current tab's fragment. Subclasses supply the tab descriptions
 * and map each tab to a fragment. Disabled tabs are dropped when Tabs is assigned, and each
 * remaining tab gets a custom view with an optional icon and title, tagged with its Tag. Selecting
 * a tab finds its description by tag and swaps the frame's fragment with a fade. Tags should be
 * unique, because lookups by tag take the first match.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Milanor.Building.App.Droid.Extensions;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using Java.Lang;
using System.Linq;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Graphics.Drawables;
using Android.Text;

namespace Milanor.Building.App.Droid.Components.Common
{
    public abstract class ATabActivity : AppCompatActivity, TabLayout.IOnTabSelectedListener
    {
        /// <summary>
        /// Enabled tabs only, in display order; their indexes match the tab views in the TabLayout.
        /// </summary>
        private List<Tab> _tabs;
        private Tab _selectedTab;
        private TabLayout _tabLayout;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var tabLayoutInflater = LayoutInflater.Inflate(Resource.Layout.toolbar, null, false);

            // Builds and sets the whole content view, so GetTabs and GetFragmentForTab run inside
            // base.OnCreate, before the rest of a subclass's OnCreate.
            SetupTabs();
        }

        /// <summary>
        /// Container for tab fragments; it uses the platform Tabcontent id, which the fragment
        /// transactions target.
        /// </summary>
        public FrameLayout Layout { get; private set; }

        public List<Tab> Tabs
        {
            get => _tabs;
            set
            {
                // Disabled tabs are removed here and never get a tab view; the first remaining tab
                // becomes selected, or null if none remain.
                _tabs = value.Where(t => t.Enabled).ToList();
                _selectedTab = _tabs.FirstOrDefault();
            }
        }

        public Color? BackGroundColor { get; set; }

        protected abstract Fragment GetFragmentForTab(Tab tab);

        protected abstract List<Tab> GetTabs();

        private void SetupTabs()
        {
            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };

            var tv = new TypedValue();
            Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, tv, true);

            var toolbar = (AppBarLayout)LayoutInflater.Inflate(Resource.Layout.toolbar, null, false);

            _tabLayout = toolbar.FindViewById<TabLayout>(Resource.Id.tabs);

            Layout = new FrameLayout(this) { Id = Android.Resource.Id.Tabcontent, LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent) };


            Tabs = GetTabs();

            foreach (var tab in _tabs)
            {
                var tabLayout = _tabLayout.NewTab();
                var linearLayout = new LinearLayout(this) { Orientation = Orientation.Horizontal };

                linearLayout.SetGravity(GravityFlags.Center);

                // The icon is sized to the PaddingXLarge dimension on both sides and is tinted
                // only when a filter is given.
                if (tab.IconResourceId != null)
                {
                    var iv = new ImageView(this);
                    iv.SetImageResource(tab.IconResourceId.Value);
                    iv.LayoutParameters = new ViewGroup.LayoutParams(Resources.GetDimensionPixelSize(Resource.Dimension.PaddingXLarge), Resources.GetDimensionPixelSize(Resource.Dimension.PaddingXLarge));
                    if (tab.ColorFilter != null)
                        iv.SetColorFilter(tab.ColorFilter);
                    // The margin is set after AddView, once LinearLayout has converted the params
                    // to its own type, so the cast succeeds.
                    linearLayout.AddView(iv);
                    ((LinearLayout.LayoutParams)iv.LayoutParameters).MarginEnd = Resources.PaddingSmall();
                }

                if (!string.IsNullOrEmpty(tab.Title))
                {
                    var tabText = new TextView(this) { Text = tab.Title };
                    tabText.SetTextColor(tab.TextColor);
                    linearLayout.AddView(tabText);
                }

                tabLayout.SetCustomView(linearLayout);
                // The tag links the tab view back to its Tab in OnTabSelected.
                tabLayout.SetTag(tab.Tag);
                _tabLayout.AddTab(tabLayout);
            }

            layout.AddView(toolbar);
            layout.AddView(Layout);

            _tabLayout.AddOnTabSelectedListener(this);

            // The first tab was already selected when added, before the listener existed, so
            // Select alone would not load its fragment; OnTabSelected is called directly.
            if (_tabLayout.TabCount > 0)
            {
                _tabLayout.GetTabAt(0).Select();
                OnTabSelected(_tabLayout.GetTabAt(0));
            }

            SetContentView(layout);
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {

        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            // Matches by string equality on the tag; a tag that matches no entry makes First
            // throw.
            _selectedTab = _tabs.First(t => t.Tag == (string)tab.Tag);

            var fragment = GetFragmentForTab(_selectedTab);

            // A subclass may return null to leave the current fragment in place.
            if (fragment == null)
                return;

            var fragmentTransaction = SupportFragmentManager.BeginTransaction();

            fragmentTransaction.Replace(Layout.Id, fragment);
            fragmentTransaction.SetTransition(FragmentTransaction.TransitFragmentFade);
            fragmentTransaction.Commit();
        }

        /// <summary>
        /// Disabling only greys out and disables the existing tab view; the tab stays in _tabs.
        /// </summary>
        internal void DisableTab(string tag)
        {
            var tabView = GetTabViewByTagName(tag);

            if (tabView != null)
            {
                tabView.Enabled = false;

                tabView.Alpha = 0.7f;
            }
        }

        internal void EnableTab(string tag)
        {
            var tabView = GetTabViewByTagName(tag);

            if (tabView != null)
            {
                tabView.Enabled = true;

                tabView.Alpha = 1;
            }
        }

        private View GetTabViewByTagName(string tag)
        {
            // The index in the enabled list equals the child index in the tab strip, since tabs
            // were added in that order. An unknown tag gives -1, GetChildAt returns null, and
            // Enable and Disable do nothing.
            var tabIndex = _tabs.FindIndex(t => t.Tag == tag);

            return ((ViewGroup)_tabLayout?.GetChildAt(0))?.GetChildAt(tabIndex);
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {

        }

        /// <summary>
        /// Plain description of one tab: Tag identifies it in lookups, and Enabled = false removes
        /// it when the list is assigned to Tabs.
        /// </summary>
        public class Tab
        {
            public string Title;
            public string Tag;
            public int? IconResourceId;
            public ColorFilter ColorFilter;
            public Color TextColor;
            public bool Enabled = true;
        }
    }
}
