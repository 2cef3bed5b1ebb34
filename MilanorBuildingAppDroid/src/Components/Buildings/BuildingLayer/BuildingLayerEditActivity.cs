/*
 * An Android screen for editing one building layer: its label, its common-area and private-unit
 * child lists, a stepper that duplicates the layer, and delete actions. A caller gets the Intent
 * from New, which puts the ids and name in extras and keeps the callback handler in a static
 * field. OnCreate builds every view in code, then LoadDataAsync sets up the view model for either
 * an existing layer or a new one under a building, and LoadView fills each section. Dialogs and
 * child screens report back through the handler interfaces, and each callback reloads the affected
 * sections. OnDestroy saves the label unless the layer was deleted, then notifies the handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Android.Runtime;
using AndroidX.AppCompat.App;
using View = Android.Views.View;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Buildings.BuildingLayer
{
    /// <summary>
    /// AdjustResize shrinks the window when the soft keyboard opens. Because the activity handles
    /// orientation and screen-size changes itself, rotating does not recreate it, so its fields and
    /// _viewModel stay in place.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BuildingLayerEditActivity : AppCompatActivity, View.IOnClickListener, IStructureHandler, IListItemHandler<int>,
        Toolbar.IOnMenuItemClickListener, IStepperButtonHandler, IStructureLabelHandler
    {
        /// <summary>
        /// Extra keys written by New and read back in OnCreate; both sides must use the same
        /// strings.
        /// </summary>
        const string BuildingLayerStructureIdParam = "BuildingLayerStructureIdParam";
        const string BuildingStructureIdParam = "BuildingStructureIdParam";
        const string BuildingLayerNameParam = "BuildingLayerNameParam";

        /// <summary>
        /// This id is used in three places: the toolbar item is added in OnCreate, shown or hidden
        /// in LoadView, and matched in OnMenuItemClick.
        /// </summary>
        const int ToolBarMenuDeleteId = 1;

        BackBar _toolbar;
        EditText _labelView;
        PanelView _privateUnitsPanel;
        TitleView _commonAreasTitle;
        TitleView _privateUnitsTitle;
        StructureListView<Model.Table.Structure> _commonAreasView;
        StructureListView<Model.Table.Structure> _privateUnitsView;
        ButtonRowView _addCommonAreasButton;
        ButtonRowView _addPrivateUnitsButton;
        StepperButton _duplicateButton;
        Button _deleteButton;

        /// <summary>
        /// When this has a value LoadDataAsync edits that layer; otherwise it creates a new layer
        /// under _buildingStructureId. OnStructureUpdated overwrites it so later reloads take the
        /// edit path.
        /// </summary>
        int? _buildingLayerStructureId;
        int? _buildingStructureId;
        string _buildingLayerName;

        ListViewPopupDialog<int> _dialog;
        /// <summary>
        /// New sets this instead of putting the handler in the Intent. Because it is static, every
        /// instance shares it, a later New call replaces it, and any instance's OnDestroy clears
        /// it.
        /// </summary>
        static WeakReference<IBuildingLayerHandler> _buildingLayerHandler;
        EditBuildingLayerViewModel _viewModel;

        /// <summary>
        /// Every argument is optional, but if both ids are null, LoadDataAsync throws and the
        /// screen finishes right after it opens.
        /// </summary>
        public static Intent New(Context context, WeakReference<IBuildingLayerHandler> handler = null,
            int? buildingLayerStructureId = null, int? buildingStructureId = null, string buildingLayerName = null)
        {
            _buildingLayerHandler = handler;
            var intent = new Intent(context, typeof(BuildingLayerEditActivity));
            intent.PutExtra(BuildingLayerStructureIdParam, buildingLayerStructureId);
            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);
            intent.PutExtra(BuildingLayerNameParam, buildingLayerName);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _buildingLayerStructureId = this.Intent.GetNullableIntExtra(BuildingLayerStructureIdParam);
            _buildingStructureId = this.Intent.GetNullableIntExtra(BuildingStructureIdParam);
            _buildingLayerName = this.Intent.GetStringExtra(BuildingLayerNameParam);

            SetContentView(Resource.Layout.activity_entity_base_list_view);
            var baseView = FindViewById<LinearLayout>(Resource.Id.panel_container);
            //Allow to lose focus on editable text views
            baseView.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            // Paired with BeforeDescendants, this lets the container itself take focus, so a tap
            // outside the label field can move focus off it.
            baseView.FocusableInTouchMode = true;

            _toolbar = base.FindViewById<BackBar>(Resource.Id.toolbar_top);
            // The delete item is always added, but LoadView shows it only when the view model's
            // CanDelete allows it.
            _toolbar.AddMenuItem(ToolBarMenuDeleteId, 
                string.Format(Localization.DeleteItem, Localization.BuildingLayer), Resource.Drawable.ic_delete_24dp);
            _toolbar.SetOnMenuItemClickListener(this);

            //Add Panel
            var panel = new PanelView(this)
            {
                Title = Localization.Label,
            };

            _labelView = new EditText(this)
            {
                Hint = Localization.Label,
                InputType = Android.Text.InputTypes.TextFlagCapSentences
            };
            panel.AddView(_labelView);
            baseView.AddView(panel);

            //Add Common Areas
            panel = new PanelView(this)
            {
                Title = Localization.CommonAreas
            };

            // The list holds this activity only through a weak reference, so it can call the
            // IStructureHandler methods without keeping the activity alive.
            _commonAreasView = new StructureListView<Model.Table.Structure>(this)
            {
                StructureHandler = new WeakReference<IStructureHandler>(this)
            };
            panel.AddView(_commonAreasView);
            _addCommonAreasButton = new ButtonRowView(this)
            {
                Text = string.Format(Localization.AddItem, Localization.CommonArea), 
                IconResource = Resource.Drawable.ic_add_24dp
            };
            panel.AddView(_addCommonAreasButton);

            _commonAreasTitle = panel.TitleView;
            _commonAreasTitle.SetOnClickListener(this);
            // The title stays unclickable until LoadCommonAreasView finds at least one common area
            // and adds the "edit labels" action.
            _commonAreasTitle.Clickable = false;
            _commonAreasTitle.SetActionTextColorResource(Resource.Color.colorSuccess);
            _addCommonAreasButton.SetOnClickListener(this);

            baseView.AddView(panel);

            //Add Private Units
            _privateUnitsPanel = new PanelView(this)
            {
                Title = Localization.PrivateUnits,
                Visibility = ViewStates.Gone
            };

            _privateUnitsView = new StructureListView<Model.Table.Structure>(this)
            {
                StructureHandler = new WeakReference<IStructureHandler>(this)
            };
            _privateUnitsPanel.AddView(_privateUnitsView);
            _addPrivateUnitsButton = new ButtonRowView(this)
            {
                Text = string.Format(Localization.AddItem, Localization.PrivateUnit),
                IconResource = Resource.Drawable.ic_add_24dp
            };
            _privateUnitsPanel.AddView(_addPrivateUnitsButton);

            _privateUnitsTitle = _privateUnitsPanel.TitleView;
            _privateUnitsTitle.SetOnClickListener(this);
            _privateUnitsTitle.Clickable = false;
            _privateUnitsTitle.SetActionTextColorResource(Resource.Color.colorSuccess);
            _addPrivateUnitsButton.SetOnClickListener(this);

            baseView.AddView(_privateUnitsPanel);

            //Add Buttons
            _duplicateButton = new StepperButton(this)
            {
                Visibility = ViewStates.Gone,
                MinValue = 1,
                StepperButtonHandler = new WeakReference<IStepperButtonHandler>(this)
            };
            baseView.AddView(_duplicateButton);

            _deleteButton = new Button(this)
            {
                Visibility = ViewStates.Gone
            };
            baseView.AddView(_deleteButton);
            _deleteButton.SetTextColor(this.GetColorCompat(Resource.Color.colorDanger));
            // Clicks go through OnClick to DeleteBuildingLayer, the same path as the toolbar
            // delete item.
            _deleteButton.SetOnClickListener(this);

            // This is async void, so OnCreate returns before the data arrives; the views stay
            // empty or hidden until LoadView runs after the awaits finish.
            LoadDataAsync();
        }

        /// <summary>
        /// Runs only when the view model has loaded a layer. A deleted layer is not saved, but the
        /// handler is still told its Id so the caller can refresh.
        /// </summary>
        protected override void OnDestroy()
        {
            //Update Building Layer on destroy
            if (_viewModel?.BuildingLayerStructure != null)
            {
                if (_viewModel.BuildingLayerStructure.IsDeleted == false)
                {
                    MapView();
                    _viewModel.Save();
                }

                _buildingLayerHandler?.TryGetTarget()?.OnBuildingLayerUpdated(_viewModel.BuildingLayerStructure.Id.Value);
            }

            _buildingLayerHandler = null;
            base.OnDestroy();
        }

        /// <summary>
        /// The ??= resolves the view model only once, so reloads from OnStructureUpdated reuse the
        /// same instance. Any failure, including the missing-id case, is passed to ExceptionHelper
        /// and then closes the screen.
        /// </summary>
        async void LoadDataAsync()
        {
            try {
                _viewModel ??= IocConfig.Resolve<EditBuildingLayerViewModel>();

                if (_buildingLayerStructureId.HasValue)
                {
                    await _viewModel.InitModifiyBuildingLayer(_buildingLayerStructureId.Value);
                }
                else if (_buildingStructureId.HasValue)
                {
                    await _viewModel.InitCreateNewBuildingLayer(_buildingStructureId.Value, StructureType.BuildingLayer, _buildingLayerName);
                }
                else
                {
                    throw new MilanorBuildingException("A structure Id or building Id is required to show BuildingLayerEditActivity");
                }

                // Load fields
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
                Finish();
            }
        }

        /// <summary>
        /// The title is set first, then the four sections are filled, then the delete menu item is
        /// shown or hidden.
        /// </summary>
        void LoadView()
        {
            _toolbar.Title = _viewModel.Title;
            LoadLabelView();
            LoadPrivateUnitsView();
            LoadCommonAreasView();
            LoadButtonsView();

            _toolbar?.Menu.FindItem(ToolBarMenuDeleteId)?.SetVisible(_viewModel.CanDelete());
        }

        void LoadLabelView()
        {
            if (_labelView != null)
                _labelView.Text = _viewModel.BuildingLayerStructure.Label;
        }

        /// <summary>
        /// Returns early while private units are not shown, leaving the panel hidden. Otherwise the
        /// title becomes clickable only when the list has items, and a null action removes the
        /// "edit labels" text.
        /// </summary>
        void LoadPrivateUnitsView()
        {
            if (_viewModel.ShowPrivateUnitList() == false || _privateUnitsPanel == null)
                return;

            _privateUnitsPanel.Visibility = ViewStates.Visible;
            _privateUnitsView.Structures = _viewModel.PrivateUnits;
            _privateUnitsTitle.Clickable = _viewModel.PrivateUnits.Any();
            _privateUnitsTitle.SetAction(_privateUnitsTitle.Clickable ? Localization.EditLabels : null);
        }

        /// <summary>
        /// For the plain BuildingLayer type the default "Common areas" titles stay. For any other
        /// type, the translated type name replaces them: for example, type name T gives the section
        /// title T and the button text AddItem formatted with T.
        /// </summary>
        void LoadCommonAreasView()
        {
            if (_commonAreasView == null)
                return;

            _commonAreasView.Structures = _viewModel.CommonAreas;
            _commonAreasTitle.Clickable = _viewModel.CommonAreas.Any();
            _commonAreasTitle.SetAction(_commonAreasTitle.Clickable ? Localization.EditLabels : null);

            if (_viewModel.BuildingLayerStructure.Type == StructureType.BuildingLayer)
                return;

            //Set Titles
            var sectionTitle = EnumTranslations.GetTranslation(_viewModel.BuildingLayerStructure.Type);
            _commonAreasTitle.Text = sectionTitle;
            _addCommonAreasButton.Text = string.Format(Localization.AddItem, sectionTitle);
        }

        /// <summary>
        /// Only ever shows the stepper, never hides it. The text is rebuilt from the stepper's
        /// current Count, so each OnValueChanged call keeps the label in step with the count.
        /// </summary>
        void LoadButtonsView()
        {
            if (_duplicateButton != null && _viewModel.CanDuplicate())
            {
                _duplicateButton.Visibility = ViewStates.Visible;
                _duplicateButton.Text = GetDuplicateMessage(_duplicateButton.Count);
            }
        }

        /// <summary>
        /// Only the label is copied to the model. It must run before Save or DuplicateStructure, or
        /// text typed into the field would be lost.
        /// </summary>
        void MapView()
        {
            _viewModel.BuildingLayerStructure.Label = _labelView?.Text;
        }

        public void OnClick(View v)
        {
            // Both add buttons share _dialog and open a new picker only when none is showing, so
            // quick double taps do not stack popups. Ticked items go to OnSelectMultiple through
            // the Done button; a single pick goes to OnItemSelect through IListItemHandler.
            if (v == _addCommonAreasButton && ((bool?)_dialog?.Dialog?.IsShowing ?? false) == false)
            {
                //Common area popup
                _dialog = new ListViewPopupDialog<int>(_viewModel.CommonAreaTemplates, 
                    new WeakReference<IListItemHandler<int>>(this))
                    .SetDismissOnSelect(true)
                    .SetSelectionMode(SelectionMode.SingleAndMulti)
                    .SetPositiveButton(Localization.Done, (sender, args) =>
                    {
                        OnSelectMultiple(_dialog.CheckedItems);
                    });
                _dialog.Show(SupportFragmentManager, "dialog");
            }
            else if (v == _addPrivateUnitsButton && ((bool?)_dialog?.Dialog?.IsShowing ?? false) == false)
            {
                //Private unit popup
                _dialog = new ListViewPopupDialog<int>(_viewModel.PrivateUnitTemplates,
                    new WeakReference<IListItemHandler<int>>(this))
                    .SetDismissOnSelect(true)
                    .SetSelectionMode(SelectionMode.SingleAndMulti)
                    .SetPositiveButton(Localization.Done, (sender, args) =>
                    {
                        OnSelectMultiple(_dialog.CheckedItems);
                    });
                _dialog.Show(SupportFragmentManager, "dialog");
            }
            else if (v == _privateUnitsTitle)
            {
                //Edit private unit labels
                StructureLabelsEditDialogFragment
                    .New(_viewModel.PrivateUnitsStructure.Id.Value, new WeakReference<IStructureLabelHandler>(this))
                    .SetTitle(_privateUnitsTitle.Text)
                    .Show(SupportFragmentManager, null);
            }
            else if (v == _commonAreasTitle)
            {
                //Edit common area labels
                StructureLabelsEditDialogFragment
                    .New(_viewModel.BuildingLayerStructure.Id.Value, new WeakReference<IStructureLabelHandler>(this))
                    .SetTitle(_commonAreasTitle.Text)
                    .Show(SupportFragmentManager, null);
            }
            else if (v == _deleteButton)
            {
                DeleteBuildingLayer();
            }
        }

        /// <summary>
        /// After the child is added, only one list is refreshed: common areas if the picked id is
        /// one of the common-area templates, private units otherwise. Dismiss sits outside the try,
        /// so the spinner closes after a failure too.
        /// </summary>
        public async void OnItemSelect(int templateStructureId)
        {
            var dialog = (Dialog)new SpinningProgressDialog(this);
            try
            {
                dialog.Show();
                await _viewModel.AddChildStructureAsync(templateStructureId);
                // Refresh lists
                if (_viewModel.CommonAreaTemplates.Any(t => t.Value == templateStructureId))
                {
                    LoadCommonAreasView();
                }
                else
                {
                    LoadPrivateUnitsView();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
            }
            dialog.Dismiss();
        }

        /// <summary>
        /// Which list to refresh is decided from the first id in the selection alone, using the
        /// same template test as OnItemSelect.
        /// </summary>
        async void OnSelectMultiple(IEnumerable<int> templateStructureIds)
        {
            var dialog = new SpinningProgressDialog(this);
            try
            {
                dialog.Show();
                await _viewModel.AddMultipleChildStructuresAsync(templateStructureIds.ToArray());
                // Refresh lists
                if (_viewModel.CommonAreaTemplates.Any(t => t.Value == templateStructureIds.First()))
                {
                    LoadCommonAreasView();
                }
                else
                {
                    LoadPrivateUnitsView();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
            }
            dialog.Dismiss();
        }

        /// <summary>
        /// All four texts switch on whether the layer has any children. A layer with children gets
        /// a confirmation with the copy-count message and OK/Cancel. An empty layer gets the
        /// empty-layer warning with Proceed/Back. Either positive button goes to
        /// ConfirmDuplicateBuildingLayer; the negative button does nothing.
        /// </summary>
        void DuplicateBuildingLayer(int count)
        {
            var title = _viewModel.CommonAreas.Any() || _viewModel.PrivateUnits.Any() ?
                                Localization.AreYouSure : Localization.No_Units_Areas;
            var message = _viewModel.CommonAreas.Any() || _viewModel.PrivateUnits.Any() ?
                GetDuplicateMessage(count) : Localization.EmptyLayerMessage;
            var positiveButtonText = _viewModel.CommonAreas.Any() || _viewModel.PrivateUnits.Any() ?
                Localization.OK : Localization.Proceed;
            var negativeButtonText = _viewModel.CommonAreas.Any() || _viewModel.PrivateUnits.Any() ?
                Localization.Cancel : Localization.Back;

            new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                    .SetTitle(title)
                    .SetMessage(message)
                    .SetPositiveButton(positiveButtonText, (sender, args) => ConfirmDuplicateBuildingLayer(count))
                    .SetNegativeButton(negativeButtonText, (sender, args) =>
                    {

                    })
                    .Show();
        }

        /// <summary>
        /// A count of 1 uses the single-copy text. Any other count uses the N-copies text, so a
        /// count of 3 formats CreateNCopiesOfStructure with 3 and the current label. Returns null
        /// if the stepper was never created.
        /// </summary>
        string GetDuplicateMessage(int count)
        {
            if (_duplicateButton == null)
                return null;

            return count == 1 ?
                string.Format(Localization.CreateCopyOfStructure,
                    _viewModel.BuildingLayerStructure?.Label) :
                string.Format(Localization.CreateNCopiesOfStructure, count,
                    _viewModel.BuildingLayerStructure?.Label
                    );
        }

        /// <summary>
        /// MapView runs first so the copies carry the label currently typed. Finish runs whether
        /// the duplicate worked or not, and OnDestroy then saves the layer again.
        /// </summary>
        async void ConfirmDuplicateBuildingLayer(int count)
        {
            var progressDialog = new SpinningProgressDialog(this);
            try
            {
                MapView();
                progressDialog.Show();
                await _viewModel.DuplicateStructure(count);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
            }
            progressDialog?.Dismiss();
            Finish();
        }

        /// <summary>
        /// The delete summary is fetched before the dialog is built because it supplies the
        /// message; nothing is deleted until the user confirms.
        /// </summary>
        async void DeleteBuildingLayer()
        {
            try
            {
                var deleteSummary = await _viewModel.GetDeleteStructureSummary(_viewModel.BuildingLayerStructure.Id.Value);

                new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                    .SetTitle(string.Format(Localization.DeleteItem, _viewModel.Title))
                    .SetMessage(deleteSummary.GetDeleteMessage())
                    .SetPositiveButton(Localization.Delete, ConfirmDeleteBuildingLayer)
                    .SetNegativeButton(Localization.Cancel, (sender, args) => { })
                    .Show();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
            }
        }

        /// <summary>
        /// IsDeleted is set only after DeleteStructure succeeds, which makes OnDestroy skip its
        /// save. The screen closes even when the delete fails.
        /// </summary>
        async void ConfirmDeleteBuildingLayer(object sender, DialogClickEventArgs dialogClickEventArgs)
        {
            try
            {
                await _viewModel.DeleteStructure();
                _viewModel.BuildingLayerStructure.IsDeleted = true;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
            }
            Finish();
        }

        /// <summary>
        /// Opens the child editor with this activity as its handler; when the child changes, it
        /// calls back into OnStructureUpdated. Nothing is awaited here.
        /// </summary>
        public async Task OnStructureSelected(int structureId)
        {
            StartActivity(StructureEditActivity.New(this, structureId, new
                WeakReference<IStructureHandler>(this)));
        }

        /// <summary>
        /// Saves the typed label first so the reload does not overwrite it. The layer's Id is then
        /// copied, so a screen opened in create mode reloads through InitModifiyBuildingLayer
        /// whenever that Id has a value.
        /// </summary>
        public void OnStructureUpdated(int structureId)
        {
            MapView();
            _viewModel.Save();
            _buildingLayerStructureId = _viewModel.BuildingLayerStructure.Id;
            LoadDataAsync();
        }

        /// <summary>
        /// Only the delete item is handled and reported as consumed; any other item returns false.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ToolBarMenuDeleteId:
                    DeleteBuildingLayer();
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// The count argument is not used; LoadButtonsView reads the stepper's own Count instead.
        /// </summary>
        public void OnValueChanged(int count)
        {
            LoadButtonsView();
        }

        /// <summary>
        /// Submitting only opens the confirmation dialog; nothing is copied until the user accepts
        /// it.
        /// </summary>
        public void OnValueSubmitted(int count)
        {
            DuplicateBuildingLayer(count);
        }

        /// <summary>
        /// Reloads the layer and refreshes only the two child lists. The label field and the
        /// buttons are left alone, so any unsaved label text stays in the field.
        /// </summary>
        public async void OnStructureLabelsUpdated()
        {
            try
            {
                await _viewModel.InitModifiyBuildingLayer(
                    _viewModel.BuildingLayerStructure.Id.Value);
                LoadPrivateUnitsView();
                LoadCommonAreasView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
            }
        }
    }
}
