/*
 * Hosts the buildings list of one site: New packs the site structure id into an Intent, OnCreate
 * reads it back and hands it to a BuildingsFragment, and the toolbar's edit item opens
 * SiteEditActivity for that same id. SetTitle lets other code replace the toolbar title after
 * creation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges keeps Android from recreating the
    /// activity on rotation, so OnCreate and the fragment replacement do not run again.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class BuildingsActivity : AppCompatActivity, Toolbar.IOnMenuItemClickListener
    {
        private const string SiteStructureIdParam = "SiteStructureIdParam";
        private BackBar _toolBar;

        public static Intent New(Context context, int siteStructureId)
        {
            var intent = new Intent(context, typeof(BuildingsActivity));
            intent.PutExtra(SiteStructureIdParam, siteStructureId);
            return intent;
        }

        private int _siteStructureId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_container);
            // An Intent built without New has no extra, so -1 reaches the fragment and the edit
            // screen.
            _siteStructureId = Intent.GetIntExtra(SiteStructureIdParam, -1);
            _toolBar = FindViewById<BackBar>(Resource.Id.toolBar);
            _toolBar.Title = Localization.Buildings;
            _toolBar.AddMenuItem(0, string.Format(Localization.EditItem, Localization.Site), Resource.Drawable.ic_action_edit);
            _toolBar.SetOnMenuItemClickListener(this);
            var bg = FindViewById(Resource.Id.fragment_container);
            bg.SetBackgroundResource(Resource.Drawable.background_activity);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, BuildingsFragment.New(_siteStructureId)).Commit();
        }

        public void SetTitle(string title)
        {
            _toolBar.Title = title;
        }

        /// <summary>
        /// Only one menu item is added, so the item is not checked.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            StartActivity(SiteEditActivity.New(this, _siteStructureId));
            return true;
        }
    }
}
