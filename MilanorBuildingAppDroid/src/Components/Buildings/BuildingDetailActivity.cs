/*
 * Shows the detail screen of one structure, either a building or a site. It has a toolbar with
 * edit and delete actions and a tile view whose taps come back through the IBuildingTileHandler
 * methods. Data is reloaded from the view model on every resume. Opening or creating an inspection
 * first stores the chosen type and id in fields, then checks fine location permission. If the
 * permission is missing, it is requested, and the permission callback uses those fields to resume
 * the action: it opens when an id is stored and creates otherwise. Creating runs prerequisite
 * checks (meters, checklists, floors or buildings) before the view model creates the inspection,
 * which is then opened.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Meters;
using Milanor.Building.App.Droid.Components.Inspections;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Enums;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Model;
using Milanor.Building.App.Droid.Components.Logbook;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    /// <summary>
    /// The activity is its own toolbar menu listener, tile handler and checklist picker handler.
    /// Pan mode moves the window for the soft keyboard instead of resizing it.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class BuildingDetailActivity : AppCompatActivity, Toolbar.IOnMenuItemClickListener, IBuildingTileHandler, IListItemHandler<ChecklistNode>
    {
        private BackBar _toolbar;
        /// <summary>
        /// Read from the launching intent. It is -1 when the extra is absent and is passed
        /// unchanged to the view model and the child screens.
        /// </summary>
        private int _buildingStructureId;
        private BuildingTileView _rv;
        private SpinningProgressDialog _progressDialog;
        /// <summary>
        /// The type and id form the pending action across a permission request. A null id means a
        /// new inspection of _selectedInspectionType should be created, and a non-null id means
        /// that inspection should be opened.
        /// </summary>
        private InspectionType _selectedInspectionType;
        private int? _selectedInspectionId;

        /// <summary>
        /// Menu item ids for the toolbar. LoadView and OnMenuItemClick look items up by these
        /// values.
        /// </summary>
        public const int ToolBarMenuEditId = 0;
        public const int ToolBarMenuDeleteId = 1;
        public const string BuildingStructureIdParam = "BuildingStructureIdParam";

        public BuildingDetailViewModel ViewModel { get; private set; }

        /// <summary>
        /// Builds the launch intent carrying the structure id under BuildingStructureIdParam.
        /// </summary>
        public static Intent New(Context context, int buildingStructureId)
        {
            Intent intent = new Intent(context, typeof(BuildingDetailActivity));
            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _buildingStructureId = Intent.GetIntExtra(BuildingStructureIdParam, -1);

            LinearLayout layout = new LinearLayout(this)
            {
                Orientation = Orientation.Vertical
            };

            _toolbar = new BackBar(this);
            _toolbar.AddMenuItem(ToolBarMenuEditId, string.Format(Localization.EditItem, Localization.Building), Resource.Drawable.Edit);
            _toolbar.AddMenuItem(ToolBarMenuDeleteId, string.Format(Localization.DeleteItem, Localization.Building), Resource.Drawable.Delete);
            _toolbar.SetOnMenuItemClickListener(this);
            layout.AddView(_toolbar);

            _rv = new BuildingTileView(this);
            // Held through a weak reference, so the tile view does not keep the activity alive.
            _rv.TileHandler = new WeakReference<IBuildingTileHandler>(this);
            _rv.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            layout.AddView(_rv);

            SetContentView(layout);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume makes edits, deletions and new inspections made in child
            // activities appear when the user returns.
            LoadData();
        }

        private void LoadData()
        {
            try
            {
                // The view model is resolved once and then reused. Later calls only reload it for
                // the same structure id.
                ViewModel = ViewModel ?? IocConfig.Resolve<BuildingDetailViewModel>();
                ViewModel.Load(_buildingStructureId);
                LoadView();
            }
            catch (Exception e)
            {
                // Any failure from resolving, loading or rendering goes to the shared exception
                // handler.
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        private void LoadView()
        {
            if (_toolbar != null)
            {
                // Edit and delete are shown only with edit rights. OnMenuItemClick checks
                // CanEditBuilding again before acting.
                _toolbar.Menu.FindItem(ToolBarMenuEditId)?.SetVisible(ViewModel.CanEditBuilding);
                _toolbar.Menu.FindItem(ToolBarMenuDeleteId)?.SetVisible(ViewModel.CanEditBuilding);
                _toolbar.Title = ViewModel.Title;
            }
            if(_rv != null)
            {
                _rv.Tiles = ViewModel.BuildingTiles;
            }
        }

        private void RequestLocationPermission()
        {
            // Request code 0 is the only code OnRequestPermissionsResult acts on.
            if (!HasLocationPermission())
                AndroidX.Core.App.ActivityCompat.RequestPermissions(this,
            new string[] { Android.Manifest.Permission.AccessFineLocation },
                        0);
        }


        /// <summary>
        /// Records the pending open with a non-null id, so a later permission callback routes to
        /// OpenInspection instead of creation.
        /// </summary>
        private void TryToOpenInspection(InspectionType type, int inspectionId)
        {
            _selectedInspectionType = type;
            _selectedInspectionId = inspectionId;
            if (HasLocationPermission())
                OpenInspection();
            else
                RequestLocationPermission();
        }

        private bool HasLocationPermission()
        {
                return 
                    ContextCompat.CheckSelfPermission(this,
                Android.Manifest.Permission.AccessFineLocation) == (int)Android.Content.PM.Permission.Granted;
        }

        /// <summary>
        /// Needs _selectedInspectionId to be set, because .Value is read. The inspection opens only
        /// if the view model says the current device token matches it. Checklist types are routed
        /// first, then meter reading and intake get their own screens, and every other type uses
        /// the split view.
        /// </summary>
        private void OpenInspection()
        {
            if (ViewModel.IsCurrentDeviceTokenMatchInspectionDeviceToken(_selectedInspectionId.Value))
            {
                Intent intent;
                if (ChecklistBusinessRules.IsChecklistInspection(_selectedInspectionType))
                {
                    intent = ChecklistInspectionActivity.New(this, _selectedInspectionId.Value);
                }
                else
                {
                    switch(_selectedInspectionType)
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
            // Cleared whether the inspection opened or the mismatch dialog appeared, so the id
            // never carries over to the next action.
            _selectedInspectionId = null;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Resumes the action stored before the request. A stored id opens that inspection, and
            // a null id creates one of the stored type.
            if (requestCode == 0)
            {
               if(_selectedInspectionId != null)
                    OpenInspection();
                else
                    CreateNewInspection();
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Returns true for the two toolbar ids even when edit rights are missing, and false for
        /// anything else.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ToolBarMenuEditId:
                    // Buildings open the building editor, and any other structure type opens the
                    // site editor.
                    if (ViewModel.CanEditBuilding)
                        StartActivity(ViewModel.Building.Type == StructureType.Building ? BuildingEditActivity.New(this, _buildingStructureId) : SiteEditActivity.New(this, _buildingStructureId));
                    return true;
                case ToolBarMenuDeleteId:
                    if (ViewModel.CanEditBuilding)
                        DeleteBuilding();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fetches a delete summary first so the confirmation dialog can describe what will be
        /// removed. It is async void, so failures are caught here.
        /// </summary>
        private async void DeleteBuilding()
        {
            try
            {
                DeleteStructureSummary deleteSummary = await ViewModel.GetDeleteBuildingSummary();
                // The dialog title uses the structure's residence or address. Only the Delete
                // button continues, to ConfirmDeleteBuilding.
                new AlertDialog.Builder(this).SetTitle(string.Format(Localization.DeleteItem, ViewModel.Building.Address.ResidenceOrAddress())).SetMessage(deleteSummary.GetDeleteMessage()).SetPositiveButton(Localization.Delete, (sender, args) => ConfirmDeleteBuilding(sender, args)).SetNegativeButton(Localization.Cancel, (sender, args) => { }).Show();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        private async void ConfirmDeleteBuilding(object sender, DialogClickEventArgs dialogClickEventArgs)
        { 
            try
            {
                await ViewModel.DeleteBuilding();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
            // Runs after the try/catch, so the screen closes even when deletion threw and the
            // handler was called.
            Finish();
        }

        /// <summary>
        /// Tile entry point for a new inspection. Clearing the id makes the permission callback
        /// route to creation.
        /// </summary>
        public void CreateNewInspection(InspectionType inspectionType)
        {
            _selectedInspectionType = inspectionType;
            _selectedInspectionId = null;
            if (HasLocationPermission())
                CreateNewInspection();
            else
            {
                RequestLocationPermission();
            }
        }

        /// <summary>
        /// Checks the type's prerequisites before anything is created. Any failure is reported and
        /// then closes this screen.
        /// </summary>
        private async void CreateNewInspection()
        {
            try
            {
                if (_selectedInspectionType == InspectionType.MeterReading)
                {
                    // With zero meters, a dialog explains this. Users with edit rights also get a
                    // button to the meters screen.
                    if (await ViewModel.GetMetersCount() <= 0)
                    {
                        var dialog = new AlertDialog.Builder(this)
                            .SetTitle(Localization.MeterReading)
                            .SetMessage(Localization.NoMeters);
                        if (ViewModel.CanEditBuilding)
                            dialog.SetPositiveButton(string.Format(Localization.AddItem, Localization.Meters), (sender, args) => StartActivity(BuildingMetersActivity.New(this, ViewModel.Building.StructureId)));
                        dialog.SetNegativeButton(Localization.Cancel, delegate { });
                        dialog.Show();
                    }
                    else
                    {
                        StartInspection(_selectedInspectionType);
                    }
                }
                else if (ChecklistBusinessRules.IsChecklistInspection(_selectedInspectionType))
                {
                    List<ChecklistNode> checklists = await ViewModel.GetAvailableChecklists(_selectedInspectionType);
                    // Zero checklists shows a toast, one checklist starts right away with its id,
                    // and two or more open a picker that calls back into OnItemSelect.
                    if (checklists.Count == 0)
                    {
                        Toast.MakeText(this, "Please sync first", ToastLength.Short).Show();
                    }
                    else if (checklists.Count == 1)
                    {
                        StartInspection(_selectedInspectionType, checklists.First().Id);
                    }
                    else
                    {
                        new ListViewPopupDialog<ChecklistNode>(checklists.Select(c => new ListItem<ChecklistNode>() { Label = c.Label, Value = c }).ToList(), new WeakReference<IListItemHandler<ChecklistNode>>(this)).SetTitle(Localization.SelectAChecklist).SetDismissOnSelect(true).Show(SupportFragmentManager, "dialog");
                    }
                }
                else if (_selectedInspectionType == InspectionType.Inspect || _selectedInspectionType == InspectionType.CheckUp)
                {
                    // Floors are checked only for buildings and buildings only for sites. For
                    // example, a site with 0 buildings skips the floor check and reaches the
                    // no-buildings dialog.
                    bool showNoFloorsDialog = ViewModel.Building.Type == StructureType.Building;
                    if (showNoFloorsDialog)
                        showNoFloorsDialog = await ViewModel.GetFloorCount() <= 0;
                    if (showNoFloorsDialog)
                    {
                        var dialog = new AlertDialog.Builder(this)
                            .SetTitle(EnumTranslations.GetTranslation(_selectedInspectionType))
                            .SetMessage(Localization.NoBuildingLayersPopupTitle);
                        if (ViewModel.CanEditBuilding)
                        {
                            dialog.SetPositiveButton(Localization.AddBuildingLayer, (sender, args) => StartActivity(BuildingEditActivity.New(this, ViewModel.Building.StructureId)));
                        }
                        dialog.SetNegativeButton(Localization.Cancel, delegate { });
                        dialog.Show();
                    }
                    else
                    {
                        bool showNoBuildingsDialog = ViewModel.Building.Type == StructureType.Site;
                        if (showNoBuildingsDialog)
                            showNoBuildingsDialog = await ViewModel.GetBuildingCount() <= 0;
                        if (showNoBuildingsDialog)
                        {
                            var dialog = new AlertDialog.Builder(this)
                            .SetTitle(EnumTranslations.GetTranslation(_selectedInspectionType))
                            .SetMessage(Localization.NoBuildingsPopupTitle);
                            if (ViewModel.CanEditBuilding)
                            {
                                dialog.SetPositiveButton(Localization.AddBuilding, (sender, args) => StartActivity(SiteEditActivity.New(this, ViewModel.Building.StructureId)));
                            }
                            dialog.SetNegativeButton(Localization.Cancel, delegate { });
                            dialog.Show();
                        }
                        else
                        {
                            StartInspection(_selectedInspectionType);
                        }
                    }
                }
                else if (_selectedInspectionType == InspectionType.Intake)
                {
                    StartInspection(_selectedInspectionType);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
                // Any failure in the prerequisite checks or dialogs closes this detail screen
                // after the error is handled.
                Finish();
            }
        }

        /// <summary>
        /// Shows a spinner while the view model creates the inspection. It then stores the new id
        /// and hands off to OpenInspection, which still applies the device token check. The spinner
        /// is dismissed on success and on failure.
        /// </summary>
        private async void StartInspection(InspectionType type, int? templateChecklistId = null)
        {
            _progressDialog = new SpinningProgressDialog(this);
            _progressDialog.Show();
            try
            {
                Inspection inspection = await ViewModel.CreateNewInspection(type, templateChecklistId);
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
        /// Continuing and starting a planned inspection both follow the same permission-then-open
        /// path.
        /// </summary>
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
            StartActivity(LogbookActivity.New(this, ViewModel.Building.StructureId));
        }

        public void OpenIssueList()
        {
            StartActivity(BuildingIssueListActivity.New(this, _buildingStructureId, null, null, false));
        }

        /// <summary>
        /// Creates an issue through the view model, then opens its edit fragment over the
        /// activity's root view using the new issue's id.
        /// </summary>
        public async void AddDirectIssue()
        {
            try
            {
                Issue issue = await ViewModel.AddIssue();
                IssueEditFragment.DisplayAt(SupportFragmentManager, FindViewById(Android.Resource.Id.Content).RootView, issue.Id.Value, true, null, null, true, true, true);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
        }

        public void OpenContactsList()
        {
            StartActivity(BuildingContactListActivity.New(this, _buildingStructureId));
        }

        public void OpenDocumentsList()
        {
            StartActivity(BuildingDocumentListActivity.New(this, _buildingStructureId));
        }

        public void OpenBuildingList()
        {
            StartActivity(BuildingsActivity.New(this, _buildingStructureId));
        }

        public void OpenUnitList()
        {
            StartActivity(UnitListActivity.New(this, _buildingStructureId));
        }

        public void ShowDisabledTiles()
        {
            // The flag only takes effect through the full reload that follows, which rebuilds the
            // tiles.
            ViewModel.ShowDisabledTiles = true;
            LoadData();
        }

        public void HideDisabledTiles()
        {
            ViewModel.ShowDisabledTiles = false;
            LoadData();
        }

        /// <summary>
        /// Only informs the user. The single Back button does nothing beyond closing the dialog.
        /// </summary>
        public void Upgrade(string title, string description)
        {
            new AlertDialog.Builder(this).SetTitle(title).SetMessage(description).SetPositiveButton(Localization.Back, (sender, args) => { }).Show();
        }

        public void OnItemSelect(ChecklistNode checklist)
        {
            // Uses the type stored by CreateNewInspection, since the picker returns only the
            // chosen checklist.
            StartInspection(_selectedInspectionType, checklist.Id);
        }
    }   
}
