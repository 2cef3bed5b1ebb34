using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Meters
{
    /// <summary>
    /// Lists the meters of a building, grouped into communal and private meters, or those of one
    /// private unit; a tap opens the meter's edit dialog, and new meters are added by type.
    /// </summary>
    public class MetersFragment : Fragment, IMeterHandler, IDropDownHandler<MeterType>, View.IOnClickListener
    {
        const string BuildingStructureIdParam = "BuildingStructureIdParam";
        const string ApartmentStructureIdParam = "ApartmentStructureIdParam";

        int _buildingStructureId;
        int? _apartmentStructureId;

        MetersAdapter _adapter;
        Button _addMeterButton;
        AddMeterFragmentHelper _addMeterFragmentHelper;

        EditBuildingMetersViewModel ViewModel { get; set; }

        /// <summary>
        /// Shows the fragment's own add button; a host with its own add button leaves it off.
        /// </summary>
        public bool CanAddMeters { get; set; }

        /// <summary>
        /// Without an apartment id all meters of the building are listed.
        /// </summary>
        public static MetersFragment New(int buildingStructureId, int? apartmentStructureId = null)
        {
            var args = new Bundle();
            args.PutInt(BuildingStructureIdParam, buildingStructureId);
            args.PutNullableInt(ApartmentStructureIdParam, apartmentStructureId);
            return new MetersFragment { Arguments = args };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _buildingStructureId = Arguments.GetInt(BuildingStructureIdParam);
            _apartmentStructureId = Arguments.GetNullableInt(ApartmentStructureIdParam);

            ViewModel ??= IocConfig.Resolve<EditBuildingMetersViewModel>();
            _addMeterFragmentHelper = new AddMeterFragmentHelper(this, this, ViewModel);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_meters, container, false);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.metersList);
            recyclerView.NestedScrollingEnabled = false;
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            recyclerView.SetAdapter(_adapter = new MetersAdapter { Handler = new WeakReference<IMeterHandler>(this) });

            _addMeterButton = view.FindViewById<Button>(Resource.Id.addMeterButton);
            _addMeterButton.Text = string.Format(Localization.AddItem, Localization.Meter);
            _addMeterButton.Visibility = CanAddMeters ? ViewStates.Visible : ViewStates.Gone;
            _addMeterButton.SetOnClickListener(this);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Meters edited or added in the dialogs show up when the page comes back.
            LoadData();
        }

        /// <summary>
        /// async void: errors are reported here.
        /// </summary>
        async void LoadData()
        {
            try
            {
                await ViewModel.Load(_buildingStructureId, _apartmentStructureId);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        void LoadView()
        {
            if (_adapter == null || Context == null)
                return;

            if (ViewModel.ShowGrouping())
                _adapter.MeterGroups = ViewModel.MeterGroups;
            else
                _adapter.Meters = ViewModel.Meters;
            _adapter.NotifyDataSetChanged();

            (Activity as BuildingMetersActivity)?.UpdateEmptyState(ViewModel.Meters.Count > 0);
        }

        /// <summary>
        /// Offers the meter types in a popup at the view; the chosen type is added.
        /// </summary>
        public void AddMeter(View view)
        {
            _addMeterFragmentHelper.AddMeter(view);
        }

        /// <summary>
        /// A type picked in a meter type spinner is added at once.
        /// </summary>
        public async void OnValueSelected(MeterType value, View view)
        {
            try
            {
                var meter = await ViewModel.AddMeterAsync(value);
                _addMeterFragmentHelper.DisplayEditDialog(meter.Id.Value);
                LoadData();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        public void OnClick(View v)
        {
            AddMeter(v);
        }

        public void OnMeterSelected(int? meterId)
        {
            if (meterId.HasValue)
                _addMeterFragmentHelper.DisplayEditDialog(meterId.Value);
        }

        public void OnMeterUpdated(int? id)
        {
            LoadData();
        }
    }
}
