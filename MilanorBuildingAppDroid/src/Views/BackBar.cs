/*
 * Builds an app bar holding one Toolbar, created in Initialize by both constructors. The Toolbar
 * gets the theme's up arrow as navigation icon and the app's primary and white colours. The bar
 * registers itself as the navigation listener, so tapping the arrow calls OnBackPressed on the
 * host activity and then hides the keyboard. Title, subtitle, menu, icon and listener members all
 * forward to that Toolbar, and AddMenuItem builds entries in its menu.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Google.Android.Material.AppBar;
using AndroidX.AppCompat.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class BackBar : AppBarLayout, View.IOnClickListener
    {
        public Toolbar Toolbar { get; set; }

        public IMenu Menu => Toolbar?.Menu;

        public string Title
        {
            get => Toolbar?.Title;
            set => Toolbar.Title = value;
        }

        public string Subtitle
        {
            get => Toolbar.Subtitle;
            set => Toolbar.Subtitle = value;
        }

        public BackBar(Context context) : base(context)
        {
            Initialize();
        }

        public BackBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The Toolbar is themed through a fixed theme resource id wrapped around the view's
            // context; the popup theme below is set the same way.
            Toolbar = new Toolbar(new ContextThemeWrapper(Context, 16974412));
            var outValue = new TypedValue();
            // Resolving with resolveRefs true yields the drawable resource id of the current
            // theme's up indicator, which becomes the navigation icon.
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.HomeAsUpIndicator, outValue, true);
            Toolbar.SetNavigationIcon(outValue.ResourceId);
            Toolbar.SetBackgroundResource(Resource.Color.colorPrimary);
            Toolbar.SetTitleTextColor(Context.GetColorCompat(Resource.Color.white));
            Toolbar.SetSubtitleTextColor(Context.GetColorCompat(Resource.Color.whiteAlpha70));
            Toolbar.PopupTheme = 16974410;
            // The bar is its own default navigation handler; a later public
            // SetNavigationOnClickListener call replaces it, and back handling stops.
            SetNavigationOnClickListener(this);
            AddView(Toolbar);
        }
        
        public void SetNavigationOnClickListener(View.IOnClickListener listener)
        {
            Toolbar?.SetNavigationOnClickListener(listener);
        }

        public void SetNavigationIcon(int resId)
        {
            Toolbar.SetNavigationIcon(resId);
        }
        
        public IMenuItem AddMenuItem(int id, string text, int? iconRes = null, ShowAsAction? showAsAction = null, bool enabled = true, bool visible = true)
        {
            // Items go in group 0 with order 0. Entries with an icon default to IfRoom and get a
            // white tint; entries without one default to Never, so they land in the overflow
            // unless showAsAction says otherwise.
            var item = Menu.Add(0, id, 0, text);
            item.SetEnabled(enabled);
            item.SetVisible(visible);
            if (iconRes != null)
            {
                item.SetShowAsAction(showAsAction ?? ShowAsAction.IfRoom);
                item.SetIcon(iconRes.Value);
                item.Icon?.SetTint(Context.GetColorCompat(Resource.Color.white));
            }
            else
            {
                item.SetShowAsAction(showAsAction ?? ShowAsAction.Never);
            }
            // A child view with the item's id only exists once the item is shown as an action
            // view. When one is found, it is dimmed to half alpha if the item is disabled.
            var textView = FindViewById(id) as TextView;
            if (textView != null)
            {
                textView.Alpha = enabled ? 1.0f : 0.5f;
            }
            return item;
        }

        public void SetOnMenuItemClickListener(Toolbar.IOnMenuItemClickListener listener)
        {
            Toolbar.SetOnMenuItemClickListener(listener);
        }

        public void OnClick(View v)
        {
            // If no hosting activity is resolved, both the back press and the keyboard hide are
            // skipped.
            var activity = this.Activity();
            activity?.OnBackPressed();

            activity?.HideKeyboard();
        }
    }
}
