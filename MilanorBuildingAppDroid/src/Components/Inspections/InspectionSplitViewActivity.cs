/*
 * Hosts one inspection as a master/detail split view, with a tree of structures as the master and
 * a detail fragment chosen by structure type. OnCreate adds a Finish toolbar item and shows a
 * progress dialog. LoadData then awaits the view model's Init before InitFragments builds the
 * panes, since fragments are not made in base OnCreate. Back on the master with an empty back
 * stack asks to finish, continue or cancel. Finishing opens a summary activity whose result can
 * select a structure in the tree. Edits open dialogs on tablets and activities on phones, and
 * their results refresh the details.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class InspectionSplitViewActivity : SplitViewActivity, IInspectionActivity, Toolbar.IOnMenuItemClickListener,
        IOptionHandler<InspectionOptionType>, ISummaryHandler
    {
        InspectionViewModel _viewModel;

        /// <summary>
        /// These codes let OnActivityResult tell a summary result from an edit result.
        /// </summary>
        const int InspectionSummaryRequestCode = 1;
        const int StructureDetailEditRequestCode = 2;

        public override int SplitViewRequestCode => InspectionSummaryRequestCode;
        /// <summary>
        /// False goes with LoadView calling InitFragments itself, once the view model has loaded.
        /// </summary>
        protected override bool InitFragmentsOnCreate => false;

        int _inspectionId;

        const string InspectionIdParam = "InspectionIdParam";

        /// <summary>
        /// Id of the Finish toolbar item, matched in OnMenuItemClick and shown or hidden by
        /// ReloadToolbar.
        /// </summary>
        const int ToolBarMenuFinishId = 0;

        InspectionTreeFragment _masterFragment;
        DetailFragment _detailFragment;
        AlertDialog _closeInspectionAlertDialog;

        Dialog _progressDialog;

        public override string BackBarTitle
        {
            get => base.BackBarTitle;
            // Puts the inspection title in front of each title; a title "A" and value "Floor 1"
            // give "A - Floor 1". It needs _viewModel to be loaded already.
            set => base.BackBarTitle = _viewModel.Title + " - " + value;
        }

        // Instances
        public static Intent New(Context context, int inspectionId)
        {
            var intent = new Intent(context, typeof(InspectionSplitViewActivity));
            intent.PutExtra(InspectionIdParam, inspectionId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Defaults to -1 when the extra is missing. It is set before base.OnCreate, so any
            // fragment factory called from there already has the id.
            _inspectionId = Intent.GetIntExtra(InspectionIdParam, -1);
            base.OnCreate(savedInstanceState);

            BackBar.AddMenuItem(ToolBarMenuFinishId, Localization.Finish, showAsAction: ShowAsAction.IfRoom);
            BackBar.SetOnMenuItemClickListener(this);

            _progressDialog = new SpinningProgressDialog(this);
            // Stays up until LoadData ends, whether it succeeds or fails.
            _progressDialog.Show();

            LoadData();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // On phones only, the tree is reloaded when the activity comes back, for example after
            // an edit activity. Before LoadData builds it, _masterFragment is null and nothing
            // happens.
            if (!IsTabletMode)
                _masterFragment?.Reload();
        }

        async void LoadData()
        {
            try
            {
                if (_viewModel is null) _viewModel = IocConfig.Resolve<InspectionViewModel>();
                await _viewModel.Init(_inspectionId);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, _viewModel, this);
                // A failed Init closes the activity after the error is shown; the progress dialog
                // below is still dismissed.
                Finish();
            }

            //Close progress Dialog
            _progressDialog?.Dismiss();
        }

        void LoadView()
        {
            if (_viewModel is null) return;

            InitFragments();

            Layout?.SetBackgroundResource(Resource.Color.grey_4);
            DetailLayout?.SetBackgroundResource(Resource.Color.extra_light);

            // On tablets the detail pane is filled at once from the tree's current selection.
            if (IsTabletMode)
                DisplayDetails();
        }

        /// <summary>
        /// Does nothing without a selected node that has an id. Only StructureTreeNode selections
        /// can be shown; any other node type throws.
        /// </summary>
        void DisplayDetails()
        {
            if (_masterFragment?.SelectedTreeNode?.Id is not null)
            {
                if (_masterFragment.SelectedTreeNode is StructureTreeNode structureTreeNode)
                {
                    var structureId = structureTreeNode.Id.Value;
                    // The enum name is passed as a string and parsed back in GetDetailFragment.
                    ShowDetail(structureId, structureTreeNode.Type.ToString());
                    BackBar.Subtitle = null;
                }
                else
                {
                    throw new MilanorBuildingException($"Cannot create a detail fragment for selectedTreeNode of type:'{_masterFragment.SelectedTreeNode.GetType()}' and id:'{_masterFragment?.SelectedTreeNode?.Id}'");
                }
            }
        }

        public override async void OnBackPressed()
        {
            // Close Inspection on tablets when on master page and the stack is empty
            if (_masterFragment?.IsVisible == true && SupportFragmentManager.BackStackEntryCount <= 0)
            {
                // The choice comes back through the weak handler into OnOptionSelected, which also
                // dismisses this dialog.
                _closeInspectionAlertDialog = new MultiOptionDialog<InspectionOptionType>(this)
                {
                    Handler = new WeakReference<IOptionHandler<InspectionOptionType>>(this),
                    Options = new System.Collections.Generic.List<Option<InspectionOptionType>>()
                    {
                        new Option<InspectionOptionType>()
                        {
                            Value = InspectionOptionType.FinishInspection,
                            Title = Localization.FinishInspectionOption,
                            Description = Localization.FinishInspectionActionDescription,
                            IconId = Resource.Drawable.ic_close
                        },
                        new Option<InspectionOptionType>()
                        {
                            Value = InspectionOptionType.ContinueInspection,
                            Title = Localization.ContinueInspectionOption,
                            Description = Localization.ContinueInspectionDescription,
                            IconId = Resource.Drawable.ic_done
                        },
                        new Option<InspectionOptionType>()
                        {
                            Value = InspectionOptionType.CancelInspection,
                            Title = Localization.CancelInspectionOption,
                            Description = Localization.CancelInspectionActionDescription,
                            IconId = Resource.Drawable.ic_delete
                        }
                    }
                }
                .SetTitle(Localization.CloseInspectionAlert)
                .SetQuestion(Localization.GenericPopoverQuestion)
                .Show();
            }
            //Close Fragment on Phone and tablets when on the detail page
            else
            {
                // Pops only if the fragments agree to close. The toolbar is refreshed in both
                // cases because the top of the stack may have changed.
                var shouldBeClosed = await this.ValidateFragments();
                if (shouldBeClosed)
                {
                    base.OnBackPressed();
                }

                ReloadToolbar();
            }
        }

        public void ReloadToolbar()
        {
            // An empty back stack counts as the root, so Finish is shown.
            bool isOnRootFragment = true;
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                // The top entry's name is used as a fragment tag. If no fragment has that tag, the
                // result is null and Finish stays visible.
                var rootFragment = SupportFragmentManager.
                    FindFragmentByTag(SupportFragmentManager.GetBackStackEntryAt(SupportFragmentManager.BackStackEntryCount - 1).Name);

                // Finish is hidden only while an AEvaluationFragment is on top.
                isOnRootFragment = !(rootFragment is Evaluation.AEvaluationFragment);
            }
            BackBar.Menu.FindItem(ToolBarMenuFinishId).SetVisible(isOnRootFragment);
        }

        public void OnOptionSelected(InspectionOptionType value)
        {
            _closeInspectionAlertDialog?.Dismiss();
            switch (value)
            {
                case InspectionOptionType.CancelInspection:
                    // Cancelling needs a second confirmation. Yes awaits the cancel and then
                    // leaves through base.OnBackPressed, which skips this class's override and so
                    // does not reopen the options dialog.
                    new AlertDialog.Builder(this).SetTitle(Localization.CancelInspectionOption).
                        SetMessage(Localization.CancelInspectionActionDescription + "\n" + Localization.AreYouSure).
                        SetPositiveButton(Localization.Yes, async (sender, args) =>
                        {
                            await _viewModel.CancelInspection();
                            base.OnBackPressed();
                        }).SetNegativeButton(Localization.No, (IDialogInterfaceOnClickListener)null).Show();
                    break;
                case InspectionOptionType.ContinueInspection:
                    // Continue leaves the activity without changing the inspection.
                    base.OnBackPressed();
                    break;
                case InspectionOptionType.FinishInspection:
                    StartActivityForResult(InspectionSummaryActivity.New(this, _inspectionId, new WeakReference<ISummaryHandler>(this)), InspectionSummaryRequestCode);
                    break;
            }
        }
        public void OnSummaryUpdated()
        {
            RefreshDetails();
        }

        /// <summary>
        /// Tablets redraw the detail pane. Phones recreate the whole activity, but only when a
        /// detail fragment has been opened.
        /// </summary>
        void RefreshDetails()
        {
            if (IsTabletMode)
                DisplayDetails();
            else if (_detailFragment != null) // On phones, refresh only if detail fragment is already opened
                Recreate();
        }

        public override MasterFragment GetMasterFragment()
        {
            // A new tree fragment is made on every call. An existing detail fragment is pointed at
            // it so its updates reach the tree.
            _masterFragment = InspectionTreeFragment.New(_inspectionId);

            // Sets the InspectionDetailFragment handler with masterFragment
            if (_detailFragment is IInspectionDetailFragment iInspectionDetailFragment)
            {
                iInspectionDetailFragment.Handler = new WeakReference<InspectionDetailHandler>(_masterFragment);
            }

            return _masterFragment;
        }

        /// <summary>
        /// Clears the previous fragment, then needs an id and a type name that parses as
        /// StructureType. For example, "Floor" gives InspectionFloorDetailFragment, an unparsable
        /// name throws ArgumentException, and any parsed type not listed falls back to the building
        /// fragment.
        /// </summary>
        public override DetailFragment GetDetailFragment(int? id, string type)
        {
            _detailFragment = null;

            if (!id.HasValue)
                throw new MilanorBuildingException(
                    $"InspectionSplitViewActivity GetDetailFragment requires a valid id with type:'{type}'");

            if (!Enum.TryParse(type, out StructureType structureType))
                throw new ArgumentException($"Can't create a DetailFragment with id:'{id}' and type:'{type}'");

            switch (structureType)
            {
                case StructureType.Building:
                case StructureType.Terrain:
                    _detailFragment = InspectionBuildingDetailFragment.New(_inspectionId, id.Value);
                    break;
                case StructureType.Floor:
                case StructureType.Utilities:
                case StructureType.BuildingEnvelope:
                case StructureType.SubStructure:
                case StructureType.AerialPart:
                case StructureType.RoofPart:
                    _detailFragment = InspectionFloorDetailFragment.New(_inspectionId, id.Value);
                    break;
                case StructureType.Space:
                case StructureType.SubLivingUnit:
                case StructureType.TechRoom:
                case StructureType.SubStructureCover:
                case StructureType.RoofCover:
                case StructureType.ChimneyPart:
                    _detailFragment = InspectionCheckPointListFragment.New(_inspectionId, id.Value);
                    break;
                case StructureType.PrivateUnits:
                case StructureType.Apartment:
                    _detailFragment = InspectionPrivateUnitsDetailFragment.New(_inspectionId, id.Value);
                    break;
                case StructureType.LivingUnit:
                case StructureType.CommercialUnit:
                case StructureType.Apartment_Kitchen:
                case StructureType.Apartment_Room:
                case StructureType.Apartment_Bathroom:
                    _detailFragment = InspectionPrivateUnitDetailFragment.New(_inspectionId, id.Value);
                    break;
                case StructureType.Meter:
                    // The meters fragment works on the whole inspection, so the structure id is
                    // not passed.
                    _detailFragment = InspectionMetersDetailFragment.New(_inspectionId);
                    break;
                default:
                    _detailFragment = InspectionBuildingDetailFragment.New(_inspectionId, id.Value);
                    break;
            }

            // Sets the InspectionDetailFragment handler with masterFragment
            if (_masterFragment != null && _detailFragment is IInspectionDetailFragment inspectionDetailFragment)
            {
                inspectionDetailFragment.Handler = new WeakReference<InspectionDetailHandler>(_masterFragment);
            }

            return _detailFragment;
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ToolBarMenuFinishId:
                    // Removes all fragments from back stack
                    SupportFragmentManager.PopBackStack(null, (int)PopBackStackFlags.Inclusive);
                    StartActivityForResult(InspectionSummaryActivity.New(this, _inspectionId, new WeakReference<ISummaryHandler>(this)), InspectionSummaryRequestCode);
                    return true;
                default:
                    return false;
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A summary Ok result with a structure id selects that structure. An edit result
            // refreshes the details whatever its result code.
            if (requestCode == InspectionSummaryRequestCode)
            {
                // On Phone Summary Back action
                if (resultCode == Result.Ok)
                {
                    var structureId = data.GetNullableIntExtra("SummaryStructureIdParam");
                    if (structureId.HasValue)
                    {
                        await SelectStructureAsync(structureId.Value);
                    }
                }
            }
            else if (requestCode == StructureDetailEditRequestCode)
            {
                RefreshDetails();
            }
        }

        public async Task SelectStructureAsync(int structureId)
        {
            // With no tree here, the structure id is returned to the calling activity and this one
            // closes. Otherwise the tree selects the structure directly.
            if (_masterFragment == null)
            {
                // We Send the SelectedParcelStructure id back to the InspectionTreeFragment
                Intent returnIntent = new Intent();
                returnIntent.PutExtra("SummaryStructureIdParam", structureId);
                SetResult(Result.Ok, returnIntent);
                Finish();
            }
            else
            {
                await _masterFragment.OnStructureSelected(structureId);
            }
        }

        public void EditElements(int parentStructureId, int? elementGroupStructureId, IStructureHandler handler)
        {
            // Tablets edit in a dialog that reports to handler. Phones start an activity, and its
            // result reaches OnActivityResult as StructureDetailEditRequestCode, which refreshes
            // the details.
            if (Resources.IsTabletMode())
            {
                StructureElementGroupEditDialogFragment.New(parentStructureId: parentStructureId,
                        elementGroupStructureId: elementGroupStructureId,
                        handler: new WeakReference<IStructureHandler>(handler))
                                .Show(SupportFragmentManager, "dialog");
            }
            else
            {
                StartActivityForResult(StructureElementsEditActivity.New(this, 
                        parentStructureId: parentStructureId,
                        elementGroupStructureId: elementGroupStructureId), StructureDetailEditRequestCode);
            }
        }

        public void EditCheckpoints(int structureId, IStructureHandler handler)
        {
            // Same split as EditElements, with the inspection id also passed on both paths.
            if (Resources.IsTabletMode())
            {
                StructureCheckPointsEditDialogFragment.New(structureId: structureId, inspectionId: _inspectionId,
                        handler: new WeakReference<IStructureHandler>(handler))
                    .Show(SupportFragmentManager, "dialog");
            }
            else
            {
                StartActivityForResult(StructureCheckPointsEditActivity
                    .New(this, structureId: structureId, inspectionId: _inspectionId), StructureDetailEditRequestCode);
            }
        }
    }
}
