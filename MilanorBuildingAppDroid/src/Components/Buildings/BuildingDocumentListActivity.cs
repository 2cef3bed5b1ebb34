/*
 * Hosts the document list for one building structure. New packs the structure id into an intent,
 * and OnCreate reads it back, titles the toolbar and places a BuildingDocumentListFragment for
 * that id in the form container.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Translations;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
                  WindowSoftInputMode = SoftInput.AdjustPan)]
    public class BuildingDocumentListActivity : AppCompatActivity
    {
        int _buildingStructureId;

        private BackBar _toolbar;

        private const string BuildingStructureId = "BuildingStructureId";

        public static Intent New(Context context, int buildingStructureId)
        {
            var intent = new Intent(context, typeof(BuildingDocumentListActivity));
            intent.PutExtra(BuildingStructureId, buildingStructureId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.generic_formActivity);

            // Falls back to -1 when the intent was not built through New; that value is passed on
            // to the fragment unchanged.
            _buildingStructureId = Intent.GetIntExtra(BuildingStructureId, -1);

            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            _toolbar.Title = Localization.Documents;

            // Replace leaves a single list fragment in the container, even if one was already
            // restored there.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.formContainer, BuildingDocumentListFragment.New(_buildingStructureId))
                .Commit();
        }
    }
}
