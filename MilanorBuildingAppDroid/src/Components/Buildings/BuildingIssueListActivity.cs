/*
 * Hosts the issue list for a building structure. New packs four values into the intent: the
 * structure id, an optional pre-selected structure id and label, and a return-when-adding flag.
 * OnCreate unpacks them with defaults, forwards all four to BuildingIssueListFragment.New inside
 * the form container, and titles the toolbar. Back navigation waits on a check of the hosted
 * fragments before leaving.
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
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
                  WindowSoftInputMode = SoftInput.AdjustPan)]
    public class BuildingIssueListActivity : AppCompatActivity
    {
        int _buildingStructureId;
        int? _selectedStructureId;
        string _selectedStructureLabel;

        /// <summary>
        /// Exposed publicly with a private setter; it is assigned in OnCreate after the fragment
        /// transaction is committed.
        /// </summary>
        public BackBar Toolbar { get; private set; }

        private const string BuildingStructureIdParam = "BuildingStructureIdParam";
        private const string SelectedStructureIdParam = "SelectedStructureIdParam";
        private const string SelectedStructureLabelParam = "SelectedStructureLabelParam";
        private const string ReturnWhenAddingBuildingParam = "ReturnWhenAddingBuildingParam";

        public static Intent New(Context context, int buildingStructureId, int? selectedStructureId = null, string selectedStructureLabel = null, bool returnWhenAddingBuilding = false)
        {
            var intent = new Intent(context, typeof(BuildingIssueListActivity));
            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);
            // Read back in OnCreate with GetNullableIntExtra and a null default, so an omitted
            // selection stays null.
            intent.PutExtra(SelectedStructureIdParam, selectedStructureId);
            intent.PutExtra(SelectedStructureLabelParam, selectedStructureLabel);
            intent.PutExtra(ReturnWhenAddingBuildingParam, returnWhenAddingBuilding);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Defaults are -1 for a missing structure id, null for the selection, a null label and
            // false for the flag.
            _buildingStructureId = Intent.GetIntExtra(BuildingStructureIdParam, -1);
            _selectedStructureId = Intent.GetNullableIntExtra(SelectedStructureIdParam, null);
            _selectedStructureLabel = Intent.GetStringExtra(SelectedStructureLabelParam);
            _returnWhenAddingBuilding = Intent.GetBooleanExtra(ReturnWhenAddingBuildingParam, false);

            SetContentView(Resource.Layout.generic_formActivity);

            SupportFragmentManager.BeginTransaction()
               .Replace(Resource.Id.formContainer, BuildingIssueListFragment.New(_buildingStructureId, _selectedStructureId, _selectedStructureLabel, _returnWhenAddingBuilding))
               .Commit();

            Toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            Toolbar.Title = Localization.IssueList;
        }

        /// <summary>
        /// In this async void override, leaving is held until ValidateFragments finishes.
        /// base.OnBackPressed runs only when the check returns true; otherwise the screen stays.
        /// </summary>
        public async override void OnBackPressed()
        {
            if (await this.ValidateFragments())
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Filled in OnCreate before the fragment is created, so the fragment receives the flag
        /// from the intent.
        /// </summary>
        bool _returnWhenAddingBuilding = false;
    }
}
