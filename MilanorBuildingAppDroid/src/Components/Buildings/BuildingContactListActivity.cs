/*
 * Hosts the contact list for one building structure inside a dark scroll layout with a back bar.
 * Callers build the launch intent with New, which stores the structure id as an extra. OnCreate
 * reads the id back, sets the toolbar title and a grey background, and places a
 * BuildingContactListFragment for that id in the container.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class BuildingContactListActivity : AppCompatActivity
    {
        private int _buildingStructureId;
        private BackBar _toolbar;

        /// <summary>
        /// Extra key; nameof gives the constant's own name as its string value.
        /// </summary>
        private const string BuildingStructureIdParam = nameof(BuildingStructureIdParam);

        public static Android.Content.Intent New(Android.Content.Context context, int buildingStructureId)
        {
            var intent = new Android.Content.Intent(context, typeof(BuildingContactListActivity));

            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_base_scroll_dark);

            // Falls back to -1 when the intent carries no id, for example when the activity is
            // started without New.
            _buildingStructureId = Intent.GetIntExtra(BuildingStructureIdParam, -1);

            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            _toolbar.Title = Localization.Contacts;

            FindViewById(Resource.Id.base_fragment_container).SetBackgroundResource(Resource.Color.backgroundGrey);

            // Only on first creation; after recreation the fragment manager restores the existing
            // fragment, so it is not replaced again here.
            if (savedInstanceState == null)
                SupportFragmentManager
                    .BeginTransaction()
                    .Replace(Resource.Id.base_fragment_container, BuildingContactListFragment.New(_buildingStructureId), nameof(BuildingContactListFragment))
                    .Commit();
        }
    }    
}
