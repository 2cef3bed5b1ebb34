/*
 * Runs an Android screen for editing one building structure. New stores the caller's handler and
 * puts the building id in the intent. OnCreate builds the panels empty behind a progress bar, and
 * LoadData fills the view model before LoadView fills each panel. Edits are saved on pause, and
 * back navigation stays on screen while validation fails. Child editors for layers and meters
 * report back through the handler interfaces, which reload structures and refresh the panels.
 * _allowSave and the structure's IsDeleted flag decide whether Save writes anything.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Components.Buildings.BuildingLayer;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Components.StructureContact;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using JetBrains.Annotations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    /// <summary>
    /// Orientation and screen size changes are handled in place, so the activity is not recreated
    /// on rotation and the loaded view model and views are kept.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BuildingEditActivity : AppCompatActivity, IBuildingLayerHandler, IMultimediumHandler, IStructureHandler, Toolbar.IOnMenuItemClickListener, View.IOnClickListener, Views.IDropDownHandler<string>
    {
        private BackBar _toolbar;
        private LinearLayout _layout;
        private ProgressBar _progress;
        private PanelView _identificationPanel;
        private FrameLayout _multimediaLayout;
        private MultimediaFragment _multimediaFragment;
        private PanelView _contactPanel;
        private PanelView _layerPanel;
        private PanelView _otherPanel;
        private BuildingIdentificationView _identificationLayout;
        private StructureContactListView _contactLayout;
        private BuildingLayerListView _layerLayout;
        private ItemSpinner<string> _layerSpinner;
        private ButtonRowView _addLayerButton;
        private StructureListView<StructureTreeNode> _otherLayout;

        /// <summary>
        /// Read from the intent in OnCreate and replaced by the view model's id in Save, so OnPause
        /// reports the id the building actually has after saving.
        /// </summary>
        private int _buildingStructureId;

        public EditBuildingViewModel ViewModel { get; private set; }

        /// <summary>
        /// Static, because a handler object cannot travel inside an Intent. The weak reference
        /// means this activity does not keep the caller alive.
        /// </summary>
        public static System.WeakReference<IBuildingEditHandler> Handler { get; set; }

        private const int ToolBarMenuDeleteId = 1;
        /// <summary>
        /// False while LoadData runs, so a pause during loading saves nothing and a back press
        /// skips validation of a model that is not yet initialised.
        /// </summary>
        private bool _allowSave = true;

        private const string BuildingStructureIdParam = "BuildingStructureIdParam";

        [NotNull]
        public static Intent New(Context context, int? buildingStructureId, System.WeakReference<IBuildingEditHandler> handler = null)
        {
            // Overwrites any handler from an earlier call; the activity created from the returned
            // intent notifies whichever handler is stored last.
            Handler = handler;

            var intent = new Intent(context, typeof(BuildingEditActivity));
            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityBuildingEdit);

            // Gives -1 when the extra is missing.
            _buildingStructureId = Intent.GetIntExtra(BuildingStructureIdParam, -1);
            
            _layout = FindViewById<LinearLayout>(Resource.Id.LinearLayout);
            // Stays hidden until LoadView swaps it with the progress bar. BeforeDescendants plus
            // FocusableInTouchMode let the container take focus ahead of its first input field.
            _layout.Visibility = ViewStates.Invisible;
            _layout.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            _layout.FocusableInTouchMode = true;
            
            _progress = FindViewById<ProgressBar>(Resource.Id.ProgressBar);
            _progress.Visibility = ViewStates.Visible;

            _toolbar = FindViewById<BackBar>(Resource.Id.Toolbar);
            _toolbar.Title = Localization.BuildingSetup;
            _toolbar.AddMenuItem(ToolBarMenuDeleteId, string.Format(Localization.DeleteItem, Localization.Building), Resource.Drawable.Delete);
            _toolbar.SetOnMenuItemClickListener(this);

            _layout.AddView(_identificationPanel = new PanelView(this) { Title = Localization.Identification });
            {
                _identificationPanel.AddView(_identificationLayout = new BuildingIdentificationView(this) { ImageHandler = new System.WeakReference<IMultimediumHandler>(this) });
            }

            _layout.AddView(_multimediaLayout = new FrameLayout(this) { Id = View.GenerateViewId() });
            {
                // The fragment gets the building id directly, so it loads independently of
                // LoadView.
                SupportFragmentManager.BeginTransaction().Replace(_multimediaLayout.Id, _multimediaFragment = MultimediaFragment.New(_buildingStructureId, enabled: true)).Commit();
            }

            _layout.AddView(_contactPanel = new PanelView(this) { Title = Localization.ContactInfo });
            {
                _contactPanel.AddView(_contactLayout = new StructureContactListView(this));
            }

            _layout.AddView(_layerPanel = new PanelView(this) { Title = Localization.BuildingLayers });
            {
                _layerPanel.AddView(_layerLayout = new BuildingLayerListView(this) { StructureHandler = new System.WeakReference<IStructureHandler>(this) });
                _layerPanel.AddView(_addLayerButton = new ButtonRowView(this) { Text = string.Format(Localization.AddItem, Localization.BuildingLayer), IconResource = Resource.Drawable.Add_dark1 });
                // The spinner lives inside the add button. OnClick opens it, and a selection
                // reaches OnValueSelected, which starts the layer editor with the chosen name.
                _addLayerButton.AddView(_layerSpinner = new ItemSpinner<string>(this) { DropDownHandler = new System.WeakReference<Views.IDropDownHandler<string>>(this) });
                _addLayerButton.SetOnClickListener(this);
            }

            _layout.AddView(_otherPanel = new PanelView(this) { Title = Localization.Other });
            {
                _otherPanel.AddView(_otherLayout = new StructureListView<StructureTreeNode>(this) { StructureHandler = new System.WeakReference<IStructureHandler>(this), IsSortable = false, DisplayFinalDivider = false });
            }

            // LoadData is async void, so OnCreate returns while the data is still loading.
            LoadData();
        }

        public override void OnBackPressed()
        {
            // During loading, or after a load failure, the screen closes without validation.
            if (!_allowSave)
            {
                base.OnBackPressed();
            }
            else
            {
                // Maps the input views into the model first, so validation checks what the user
                // typed rather than the values loaded earlier.
                _identificationLayout?.MapView();
                ViewModel.BuildingStructure.Reference = _identificationLayout?.BuildingReference;

                if (!ViewModel.Validate().IsValid)
                {
                    // The dialog only informs the user; nothing calls base.OnBackPressed, so the
                    // user stays on the screen to fill in the field.
                    new AlertDialog.Builder(this)
                        .SetTitle(Localization.RequiredFieldsAreMissing)
                        .SetMessage(Localization.ResidenceOrStreetFieldIsRequired)
                        .SetPositiveButton(Localization.OK, (IDialogInterfaceOnClickListener) null)
                        .Show();
                }
                else
                {
                    base.OnBackPressed();
                }
            }
        }

        protected override void OnPause()
        {
            // Save is async void and not awaited, so the handler is notified as soon as the save
            // has been started.
            Save();

            Handler?.TryGetTarget()?.OnBuildingUpdated(_buildingStructureId);

            base.OnPause();
        }
        protected override void OnDestroy()
        {
            // Clears the shared static handler so it is not used after this screen ends.
            Handler = null;

            base.OnDestroy();
        }

        private async void Save()
        {
            try
            {
                // Returns early when the structure is missing, marked deleted, or still loading. A
                // null structure counts as deleted through the ?? true.
                if ((ViewModel.BuildingStructure?.IsDeleted ?? true) || !_allowSave) { return; }

                _buildingStructureId = ViewModel.BuildingStructure.Id.Value;

                _identificationLayout?.MapView();
                ViewModel.BuildingStructure.Reference = _identificationLayout?.BuildingReference;

                if (_toolbar != null)
                {
                    _toolbar.Subtitle = ViewModel.Title;
                }

                // The view model save runs on a worker thread. Its exceptions surface after the
                // await and go to HandleException.
                await Task.Run(() => ViewModel.Save());
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, this);
            }
        }

        private async void LoadData()
        {
            try
            {
                // Set false before the await and true only after the panels are filled. A failure
                // therefore leaves it false, and the OnPause caused by Finish saves nothing.
                _allowSave = false;

                if (ViewModel == null)
                {
                    // Resolved only when absent, so a repeated load keeps the same view model
                    // instance.
                    ViewModel = ViewModel = IocConfig.Resolve<EditBuildingViewModel>();
                }

                // Receives the id read in OnCreate, which is -1 when the caller passed none.
                await ViewModel.InitModifiyBuilding(_buildingStructureId);

                LoadView();

                _allowSave = true;
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, this);

                Finish();
            }
        }

        private void LoadView()
        {
            // Guards against the layout or the view model not existing when the load finishes.
            if (_layout == null || ViewModel == null) return;

            _progress.Visibility = ViewStates.Invisible;
            _layout.Visibility = ViewStates.Visible;

            _toolbar.Subtitle = ViewModel.Title;

            LoadIdentificationView();
            LoadMultimediaView();
            LoadContactView();
            LoadLayerView();
            LoadOtherView();
        }

        private void LoadIdentificationView()
        {
            if (_identificationLayout == null) return;

            _identificationLayout.StructureType = ViewModel.BuildingStructure.Type;
            _identificationLayout.BuildingAddress = ViewModel.Address;
            _identificationLayout.MultiMedium = ViewModel.Multimedium;
            _identificationLayout.BuildingReference = ViewModel.BuildingStructure.Reference;

            // Ties the address validation rule to the residence input, the same field named in the
            // back-press dialog.
            ViewModel.ValidationRules.Get(ValidationRuleType.Address.ToString()).BindToView(_identificationLayout.ResidenceInput);
        }

        private void LoadMultimediaView()
        {
        }

        private void LoadContactView()
        {
            if (_contactPanel == null) return;
            
            // A null view model is treated as having no permission to view contacts, and the panel
            // is hidden.
            if (ViewModel?.CanViewContacts ?? false)
            {
                _contactPanel.Visibility = ViewStates.Visible;

                // Not awaited, so the contact list fills in after this method returns.
                _contactLayout.LoadDataAsync(ViewModel.BuildingStructure.Id.Value);
                _contactLayout.IsEditable = ViewModel.CanEditContacts;
            }
            else
            {
                _contactPanel.Visibility = ViewStates.Gone;
            }
        }

        private void LoadLayerView()
        {
            if (_layerLayout == null) return;

            _layerLayout.BuildingLayers = ViewModel.BuildingLayers;

            // The name proposals are recomputed on every refresh, including after a layer editor
            // reports back.
            _layerSpinner.Items = ViewModel.GetBuildingLayerNameProposals();
        }

        private void LoadOtherView()
        {
            if (_otherLayout == null) return;

            _otherLayout.Structures = ViewModel.OtherStructures;
        }

        public void OnValueSelected(string layerName, View view)
        {
            CreateBuildingLayer(layerName);
        }

        /// <summary>
        /// A layer edit triggers the same full refresh as any other structure change.
        /// </summary>
        public void OnBuildingLayerUpdated(int structureId)
        {
            OnStructureUpdated(structureId);
        }

        public void CreateBuildingLayer(string layerName)
        {
            // A null layer id tells the layer editor to create a new layer under this building,
            // prefilled with the chosen name.
            StartActivity(BuildingLayerEditActivity.New(this, new System.WeakReference<IBuildingLayerHandler>(this), buildingLayerStructureId: null, buildingStructureId: ViewModel.BuildingStructure.Id, buildingLayerName: layerName));
        }

        public void OnBuildingLayerSelected(int structureId)
        {
            StartActivity(BuildingLayerEditActivity.New(this, new System.WeakReference<IBuildingLayerHandler>(this), buildingLayerStructureId: structureId, buildingStructureId: ViewModel.BuildingStructure.Id));
        }

        public async Task OnStructureSelected(int structureId)
        {
            try
            {
                // Looks the id up among the other structures only. An id from the layer list gives
                // null, so the else branch opens the layer editor. If the id matched more than one
                // structure, SingleOrDefault would throw and the catch would handle it.
                var structure = ViewModel.OtherStructures?.SingleOrDefault(s => s.Id == structureId);

                if (structure?.Type == StructureType.Meter)
                {
                    // A meter opens the meters screen for the whole building, not the selected
                    // structure.
                    StartActivity(BuildingMetersActivity.New(this, ViewModel.BuildingStructure.Id.Value));
                }
                else
                {
                    OnBuildingLayerSelected(structureId);
                }
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, this);
            }
        }

        public async void OnStructureUpdated(int structureId)
        {
            try
            {
                // Contacts are reloaded before the await, and the two structure panels only after
                // LoadStructures completes, so they show the reloaded lists.
                LoadContactView();

                await ViewModel.LoadStructures();

                LoadOtherView();

                LoadLayerView();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, this);
            }
        }

        public async Task OnUpdateMultimedium(PictureData pictureData)
        {
            // There is no try/catch here, so a failure surfaces to whoever awaits this task.
            await ViewModel.UpdateImage(pictureData);

            if (_identificationLayout != null) _identificationLayout.MultiMedium = ViewModel.Multimedium;
        }

        public async void OnMultimediumUpdated()
        {
            try
            {
                await ViewModel.LoadMultimedium();

                LoadIdentificationView();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, this);
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Only the delete item is handled. Any other id returns false so the item falls
                // through to default handling.
                case ToolBarMenuDeleteId:
                    DeleteBuilding();
                    return true;
            }

            return false;
        }

        private async void DeleteBuilding()
        {
            try
            {
                // Fetches the summary before showing the dialog, because its message is built from
                // that summary.
                var deleteSummary = await ViewModel.GetDeleteBuildingSummary();

                new AlertDialog.Builder(this)
                    .SetTitle(String.Format(Localization.DeleteItem, ViewModel.BuildingStructure.Label))
                    .SetMessage(deleteSummary.GetDeleteMessage())
                    .SetPositiveButton(Localization.Delete,(sender, args) => ConfirmDeleteBuilding())
                    .SetNegativeButton(Localization.Cancel, (sender, args) => { })
                    .Show();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, this);
            }
        }

        private async void ConfirmDeleteBuilding()
        {
            try
            {
                // Marked deleted before the delete call. When Finish or the new activity triggers
                // OnPause, Save then returns without writing.
                ViewModel.BuildingStructure.IsDeleted = true;

                await ViewModel.DeleteBuilding();

                // A building without a site goes back to the main buildings tab; otherwise the
                // list of that site's buildings is shown. ClearTop removes the activities stacked
                // above the target.
                if (ViewModel.BuildingStructure.SiteStructureId == null)
                {
                    var intent = MainTabActivity.New(this, MainTabActivity.MainTabTypes.Buildings, MainTabActivity.SyncType.StartIfNecessary);
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                }
                else
                {
                    var intent = BuildingsActivity.New(this, ViewModel.BuildingStructure.SiteStructureId.Value);
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                }

                Finish();
            }
            catch (Exception e)
            {
                // Undoes the deleted mark on failure, so later pauses save edits again.
                if (ViewModel?.BuildingStructure != null) ViewModel.BuildingStructure.IsDeleted = false;

                e.HandleException(ViewModel, this);
            }
        }

        public void OnClick(View v)
        {
            // Only the add-layer button has this activity as its click listener.
            if (v == _addLayerButton)
            {
                _layerSpinner.PerformClick();
            }
        }
    }
}
