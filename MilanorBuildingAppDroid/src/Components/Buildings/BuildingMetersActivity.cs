/*
 * Hosts a MetersFragment for one building under a back toolbar, with a floating add button and an
 * empty-state view that holds a meter type spinner. The building id comes from an Intent extra
 * that New sets. Button clicks, the empty state's primary action and spinner choices are all
 * forwarded to the fragment. UpdateEmptyState switches between showing the empty view and showing
 * the add button.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Google.Android.Material.FloatingActionButton;
using System;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    /// <summary>
    /// Because the activity handles orientation and screen-size changes itself, Android doesn't
    /// recreate it on rotation, so its fields and fragment reference survive.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class BuildingMetersActivity : AppCompatActivity, IEmptyStateHandler, IDropDownHandler<MeterType>, View.IOnClickListener
    {
        private const string BuildingStructureId = "BuildingStructureId";

        private int _buildingStructureId;
        private BackBar _toolbar;
        private MetersFragment _metersFragment;
        private EmptyListView _emptyView;
        private FloatingActionButton _fab;
        private ItemSpinner<MeterType> _meterTypeTypeSpinner;

        /// <summary>
        /// Builds the Intent that starts this activity with the building id as an extra.
        /// </summary>
        public static Android.Content.Intent New(Android.Content.Context context, int buildingStructureId)
        {
            var intent = new Android.Content.Intent(context, typeof(BuildingMetersActivity));
            intent.PutExtra(BuildingStructureId, buildingStructureId);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_base_layout_with_fab);

            // Falls back to -1 when the extra is missing.
            _buildingStructureId = Intent.GetIntExtra(BuildingStructureId, -1);

            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            _toolbar.Title = Localization.Meters;

            var content = FindViewById<FrameLayout>(Resource.Id.content);
            var coordinator = FindViewById<ViewGroup>(Resource.Id.coordinator);

            // The add button layout is inflated and attached to the coordinator, so the
            // FindViewById call below can find it.
            LayoutInflater.Inflate(Resource.Layout.view_add_fab, coordinator, true);

            _fab = FindViewById<FloatingActionButton>(Resource.Id.fab);
            _fab.SetOnClickListener(this);

            // The fragment reference is kept for forwarding calls to it; Replace swaps out
            // whatever the container held before.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragmentContainer, _metersFragment = MetersFragment.New(_buildingStructureId))
                .Commit();

            // The empty view is built in code and stays hidden until UpdateEmptyState shows it.
            _emptyView = new EmptyListView(this);
            _emptyView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent) { Gravity = GravityFlags.Center };
            _emptyView.SetImageResource(Resource.Drawable.ic_meter, Resource.Color.milanor_red);
            _emptyView.SetText(string.Format(Localization.MeterListEmptyText, "\n\n"), string.Format(Localization.AddItem, Localization.Meter));
            _emptyView.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);
            _emptyView.SetClickListener(this);
            _emptyView.Visibility = ViewStates.Gone;
            content.AddView(_emptyView);

            // The meter type spinner sits inside the empty view, and its choices reach
            // OnValueSelected through a weak reference.
            _emptyView.AddCustomView(_meterTypeTypeSpinner = new EnumSpinner<MeterType>(this));
            _meterTypeTypeSpinner.DropDownHandler = new WeakReference<IDropDownHandler<MeterType>>(this);
        }

        public void EmptyStateHandlerPrimaryAction()
        {
            // Passes the spinner to the fragment as the source view for the new meter.
            _metersFragment.AddMeter(_meterTypeTypeSpinner);
        }

        public void OnValueSelected(MeterType value, View view)
        {
            _metersFragment.OnValueSelected(value, view);
        }

        public void OnClick(View v)
        {
            // Passes the clicked add button to the fragment as the source view.
            _metersFragment.AddMeter(v);
        }

        /// <summary>
        /// Shows exactly one of the two: the empty view when there are no items, or the add button
        /// when there are.
        /// </summary>
        public void UpdateEmptyState(bool hasItems)
        {
            _emptyView.Visibility = hasItems ? ViewStates.Gone : ViewStates.Visible;
            _fab.Visibility = hasItems ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
