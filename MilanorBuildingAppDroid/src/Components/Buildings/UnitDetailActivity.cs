using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Logbook;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Permission = Android.Content.PM.Permission;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    /// <summary>
    /// Dashboard of one unit: its tiles (inspections, issues, contacts, logbook) above the unit's
    /// meters.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class UnitDetailActivity : AppCompatActivity, IUnitTileHandler, IListItemHandler<ChecklistNode>, IMeterHandler
    {
        /// <summary>
        /// Extra key shared by New and OnCreate; both must use the same string.
        /// </summary>
        const string StructureIdParam = "StructureIdParam";

        /// <summary>
        /// Must match the check in OnRequestPermissionsResult.
        /// </summary>
        const int LocationPermissionRequestCode = 0;

        int _structureId;
        BackBar _toolbar;
        UnitTileView _tiles;
        MetersAdapter _metersAdapter;
        SpinningProgressDialog _progressDialog;
        /// <summary>
        /// These two fields keep the chosen inspection across the permission request. A null id
        /// means a new one is to be created, and a set id means an existing one is opened.
        /// </summary>
        InspectionType _selectedInspectionType;
        int? _selectedInspectionId;

        public UnitDetailViewModel ViewModel { get; private set; }

        /// <summary>
        /// Builds the only intent that carries the unit's structure id.
        /// </summary>
        public static Intent New(Context context, int structureId)
        {
            var intent = new Intent(context, typeof(UnitDetailActivity));
            intent.PutExtra(StructureIdParam, structureId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // -1 when the intent was not built through New.
            _structureId = Intent.GetIntExtra(StructureIdParam, -1);

            SetContentView(Resource.Layout.activity_unit_detail);

            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);

            _tiles = FindViewById<UnitTileView>(Resource.Id.unitTiles);
            _tiles.TileHandler = this;

            var meters = FindViewById<RecyclerView>(Resource.Id.unitMeters);
            meters.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter holds the activity weakly, like the tile handler.
            meters.SetAdapter(_metersAdapter = new MetersAdapter { Handler = new WeakReference<IMeterHandler>(this) });
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Loaded on every resume, so inspections started or finished elsewhere show on the
            // tiles.
            LoadData();
        }

        /// <summary>
        /// async void: errors are reported here.
        /// </summary>
        async void LoadData()
        {
            try
            {
                // Resolved once and reused on later loads, so ShowDisabledTiles survives a reload.
                ViewModel ??= IocConfig.Resolve<UnitDetailViewModel>();
                await ViewModel.Load(_structureId);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        void LoadView()
        {
            // The activity may be destroyed by the time the load returns. Without a unit the view
            // is left as it was.
            if (IsDestroyed || ViewModel.Unit == null)
                return;

            _toolbar.Title = ViewModel.Title;
            _tiles.Tiles = ViewModel.UnitTiles;
            // A null meter list is shown as an empty list.
            _metersAdapter.Meters = ViewModel.Meters ?? new List<MeterDetail>();
            _metersAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Logbook, contacts, issues, building detail and meters work on the parent building. Needs
        /// a loaded unit.
        /// </summary>
        int BuildingStructureId => ViewModel.Unit.ParentBuilding.StructureId;

        bool HasLocationPermission()
        {
            return ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == (int)Permission.Granted;
        }

        void RequestLocationPermission()
        {
            AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.AccessFineLocation }, LocationPermissionRequestCode);
        }

        /// <summary>
        /// The inspection location is recorded when it opens, so the location permission is
        /// asked first; the flow goes on whatever the answer.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            // Other request codes are left to the base class.
            if (requestCode == LocationPermissionRequestCode)
            {
                // The selected id tells which flow was waiting for the permission.
                if (_selectedInspectionId != null)
                    OpenInspection();
                else
                    CreateNewInspection();
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        void TryToOpenInspection(InspectionType type, int inspectionId)
        {
            _selectedInspectionType = type;
            _selectedInspectionId = inspectionId;
            if (HasLocationPermission())
                OpenInspection();
            else
                RequestLocationPermission();
        }

        void OpenInspection()
        {
            // An inspection started on another device cannot be continued here.
            if (ViewModel.IsCurrentDeviceTokenMatchInspectionDeviceToken(_selectedInspectionId.Value))
            {
                Intent intent;
                // Checklist types are matched before the switch, so they never reach its default.
                if (ChecklistBusinessRules.IsChecklistInspection(_selectedInspectionType))
                {
                    intent = ChecklistInspectionActivity.New(this, _selectedInspectionId.Value);
                }
                else
                {
                    switch (_selectedInspectionType)
                    {
                        case InspectionType.MeterReading:
                            intent = MetersDetailActivity.New(this, _selectedInspectionId.Value);
                            break;
                        case InspectionType.Intake:
                            intent = IntakeInspectionActivity.New(this, _selectedInspectionId.Value);
                            break;
                        default:
                            intent = InspectionSplitViewActivity.New(this, _selectedInspectionId.Value);
                            break;
                    }
                }
                StartActivity(intent);
            }
            else
            {
                new AlertDialog.Builder(this).SetTitle(Localization.DeviceTokensDontMatch).SetPositiveButton(Localization.OK, (sender, args) => { }).Show();
            }
            // Cleared whether or not the tokens matched, so a later permission result cannot
            // reopen this inspection.
            _selectedInspectionId = null;
        }

        public void CreateNewInspection(InspectionType inspectionType)
        {
            _selectedInspectionType = inspectionType;
            _selectedInspectionId = null;
            if (HasLocationPermission())
                CreateNewInspection();
            else
                RequestLocationPermission();
        }

        async void CreateNewInspection()
        {
            try
            {
                if (ChecklistBusinessRules.IsChecklistInspection(_selectedInspectionType))
                {
                    // Only checklists available for this unit's structure are offered.
                    var checklists = await ViewModel.GetAvailableChecklists(_selectedInspectionType, ViewModel.Unit.StructureId);
                    // None: the templates come with a sync; one: it is taken; more: the user picks.
                    if (checklists.Count == 0)
                    {
                        Toast.MakeText(this, Localization.PleaseSyncFirst, ToastLength.Short).Show();
                    }
                    else if (checklists.Count == 1)
                    {
                        StartInspection(_selectedInspectionType, checklists.First().Id);
                    }
                    else
                    {
                        // The popup closes on select and hands the chosen checklist to
                        // OnItemSelect.
                        new ListViewPopupDialog<ChecklistNode>(checklists.Select(c => new ListItem<ChecklistNode>() { Label = c.Label, Value = c }).ToList(), new WeakReference<IListItemHandler<ChecklistNode>>(this)).SetTitle(Localization.SelectAChecklist).SetDismissOnSelect(true).Show(SupportFragmentManager, "dialog");
                    }
                }
                else if (_selectedInspectionType == InspectionType.MeterReading && !(ViewModel.Meters?.Count > 0))
                {
                    // A meter reading needs meters; editors can add them from here.
                    var dialog = new AlertDialog.Builder(this)
                        .SetTitle(Localization.MeterReading)
                        .SetMessage(Localization.NoMeters);
                    // Without edit rights the dialog only offers Cancel.
                    if (ViewModel.CanEditBuilding)
                        dialog.SetPositiveButton(string.Format(Localization.AddItem, Localization.Meters), (sender, args) => StartActivity(BuildingMetersActivity.New(this, BuildingStructureId)));
                    dialog.SetNegativeButton(Localization.Cancel, delegate { });
                    dialog.Show();
                }
                else
                {
                    StartInspection(_selectedInspectionType);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        /// <summary>
        /// The progress dialog is dismissed after both success and failure.
        /// </summary>
        async void StartInspection(InspectionType type, int? templateChecklistId = null)
        {
            _progressDialog = new SpinningProgressDialog(this);
            _progressDialog.Show();
            try
            {
                Inspection inspection = await ViewModel.CreateNewInspection(ViewModel.Unit, type, templateChecklistId);
                // The location permission was already settled on the way here, so the new
                // inspection opens directly.
                _selectedInspectionId = inspection.Id.Value;
                OpenInspection();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
            _progressDialog?.Dismiss();
        }

        /// <summary>
        /// The checklist picked in the popup; the inspection type was chosen before.
        /// </summary>
        public void OnItemSelect(ChecklistNode checklist)
        {
            StartInspection(_selectedInspectionType, checklist.Id);
        }

        public void ContinueInspection(InspectionType inspectionType, int inspectionId)
        {
            TryToOpenInspection(inspectionType, inspectionId);
        }

        public void StartPlannedInspection(InspectionType inspectionType, int inspectionId)
        {
            TryToOpenInspection(inspectionType, inspectionId);
        }

        public void OpenLogbook()
        {
            StartActivity(LogbookActivity.New(this, BuildingStructureId));
        }

        public async void AddDirectIssue()
        {
            try
            {
                // The issue is created first, and the edit page opens with its id.
                Issue issue = await ViewModel.AddIssue();
                IssueEditFragment.DisplayAt(SupportFragmentManager, FindViewById(Android.Resource.Id.Content).RootView, issue.Id.Value, true, null, null, true, true, true);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        public void OpenIssueList()
        {
            // The list gets both the building and the unit ids, plus the unit name.
            StartActivity(BuildingIssueListActivity.New(this, BuildingStructureId, ViewModel.Unit.StructureId, ViewModel.Unit.Name));
        }

        public void OpenContactsList()
        {
            StartActivity(BuildingContactListActivity.New(this, BuildingStructureId));
        }

        public void OpenBuildingList()
        {
            StartActivity(BuildingDetailActivity.New(this, BuildingStructureId));
        }

        /// <summary>
        /// The tiles are made anew by Load, so toggling needs a reload.
        /// </summary>
        public void ShowDisabledTiles()
        {
            ViewModel.ShowDisabledTiles = true;
            LoadData();
        }

        public void HideDisabledTiles()
        {
            ViewModel.ShowDisabledTiles = false;
            LoadData();
        }

        public void Upgrade(string title, string description)
        {
            // Upgrade only shows the tile's texts; Back closes the dialog.
            new AlertDialog.Builder(this).SetTitle(title).SetMessage(description).SetPositiveButton(Localization.Back, (sender, args) => { }).Show();
        }

        public void OnMeterSelected(int? meterId)
        {
            // A null meter id is ignored.
            if (meterId.HasValue)
                MeterEditDialog.New(meterId.Value, null, new WeakReference<IMeterHandler>(this)).Show(SupportFragmentManager, "dialog");
        }

        public void OnMeterUpdated(int? id)
        {
            // Any meter change reloads the whole screen, tiles included.
            LoadData();
        }
    }
}
