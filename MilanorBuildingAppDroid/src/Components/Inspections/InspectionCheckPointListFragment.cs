/*
 * Shows one structure of an inspection as a scrolling column with four parts: a list of existing
 * direct issues, a checkpoint list, a button for editing checkpoints and a list of element groups.
 * New puts the inspection and structure ids in the arguments bundle, and OnCreate reads them back.
 * LoadData resolves the view model once and loads it, and LoadView then fills each part. Child
 * components and dialogs call back through the handler interfaces, and those callbacks reload the
 * data and the affected parts. For photos, ShowCameraView stores the current issue and element
 * structure ids, and OnPictureTaken and OnDialogDismissed later read them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Components.Inspections.Element;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using static Android.Resource;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Child components and dialogs receive this fragment through the handler interfaces it
    /// implements, always wrapped in a WeakReference, so holding a handler does not keep the
    /// fragment alive.
    /// </summary>
    internal class InspectionCheckPointListFragment : InspectionDetailFragment<InspectionCheckPointListViewModel>, IIssueHandler, IDirectIssueHandler, ICheckPointViewHolderEventHandler, IIssueEditHandler, IElementGroupHandler, IElementActionHandler, IActionEditHandler, IStructureHandler, View.IOnClickListener, IDialogFragmentHandler, IImageHandler
    {
        public override InspectionCheckPointListViewModel ViewModel { get; protected set; }

        /// <summary>
        /// Keys for the arguments bundle; New writes them and OnCreate reads them.
        /// </summary>
        const string InspectionIdParam = "InspectionIdParam";
        const string StructureIdParam = "StructureIdParam";
        private int _inspectionId;
        private int _structureId;

        private LinearLayout _layout;
        private ProgressBar _progress;
        private CheckPointListView _checkPointList;
        private DirectIssueListComponent _directIssueList;
        private ElementGroupListComponent _elementGroupListComponent;
        private Button _editCheckpointsButton;
        private CameraFragment _cameraFragment;
        /// <summary>
        /// Copied from the element group component when its add-multimedia event fires, and read in
        /// OnDialogDismissed to decide whether the issue editor opens after the camera closes.
        /// </summary>
        private bool _isNewIssue;
        /// <summary>
        /// Passed to the camera as MaxImageCount in SetupCameraFragment.
        /// </summary>
        private readonly int _maximumImageNumber = 6;
        /// <summary>
        /// Set by ShowCameraView so the later camera callbacks know which issue and element
        /// structure a picture belongs to.
        /// </summary>
        private int _currentIssueId;
        private int _currentElementStructureId;

        /// <summary>
        /// The ids travel in Arguments rather than fields, so Android restores them when it
        /// recreates the fragment.
        /// </summary>
        public static InspectionCheckPointListFragment New(int inspectionId, int structureId)
        {
            var bundle = new Bundle();
            bundle.PutInt(InspectionIdParam, inspectionId);
            bundle.PutInt(StructureIdParam, structureId);

            var fragment = new InspectionCheckPointListFragment
            {
                Arguments = bundle,
            };

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing key makes GetInt return 0.
            _inspectionId = Arguments.GetInt(InspectionIdParam);
            _structureId = Arguments.GetInt(StructureIdParam);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_nested_scroll, container, false);

            var containerLayout = view.FindViewById<FrameLayout>(Resource.Id.content);

            _layout = view.FindViewById<LinearLayout>(Resource.Id.layout);
            // Depends on the inflated layout already having a LayoutTransition, and makes siblings
            // animate when a child appears.
            _layout.LayoutTransition.EnableTransitionType(Android.Animation.LayoutTransitionType.ChangingAppearing);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progressView);
            // Stays visible until LoadView hides it after the first load.
            _progress.Visibility = ViewStates.Visible;

            _layout.AddView(_directIssueList = new DirectIssueListComponent(Context)
            {
                Title = Localization.ExistingIssues,
                IssueHandler = new WeakReference<IDirectIssueHandler>(this),
            });

            _layout.AddView(_checkPointList = new CheckPointListView(Context)
            {
                NestedScrollingEnabled = false,
                InspectionId = _inspectionId,
                IssueHandler = new WeakReference<IIssueHandler>(this),
                CheckPointHandler = new WeakReference<ICheckPointViewHolderEventHandler>(this),
            });
            _checkPointList.SetMargins(top: Resources.MarginMedium());

            // Hidden until LoadEditButtonView finds that the view model allows checkpoint editing.
            _layout.AddView(_editCheckpointsButton = new Button(Context)
            {
                Visibility = ViewStates.Gone,
            });
            _editCheckpointsButton.SetTextColor(Context.GetColorCompat(Resource.Color.wBlue400));
            _editCheckpointsButton.SetOnClickListener(this);

            _layout.AddView(_elementGroupListComponent = new ElementGroupListComponent(Context)
            {
                NestedScrollingEnabled = false,
                ElementGroupHandler = new WeakReference<IElementGroupHandler>(this),
            });

            _elementGroupListComponent.IssueHandler = new WeakReference<IDirectIssueHandler>(this);
            _elementGroupListComponent.SetMargins(top: Resources.MarginLarge());

            // This runs only when the host activity is an InspectionSplitViewActivity; with any
            // other host the click does nothing.
            _elementGroupListComponent.EditElementGroupClickedWeak += (s, elementGroupStructureId) =>
            {
                var activity = BaseActivity as InspectionSplitViewActivity;
                activity?.EditElements(_structureId, elementGroupStructureId ,this);
            };

            // Item1 is a nullable issue id that must hold a value here, and Item2 is the element
            // structure id. IsNewIssue is captured before the camera opens.
            _elementGroupListComponent.AddMultimediaClickedWeak += (s, tuple) =>
            {
                _isNewIssue = _elementGroupListComponent.IsNewIssue;
                ShowCameraView(tuple.Item1.Value, tuple.Item2);
            };

            _elementGroupListComponent.ActionsUpdatedWeak += (s, e) =>
            {
                LoadDirectIssueView();
            };

            _layout.SetPadding(null, null, null, Resources.FabVerticalPadding());

            return view;
        }

        public override void OnPause()
        {
            _checkPointList.ClearFocus();

            base.OnPause();
        }

        /// <summary>
        /// This is async void, so no caller can catch its errors; failures go to ExceptionHelper
        /// instead. LoadView runs only after LoadData finishes.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                await LoadData();
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// The resolved view model is kept and reused on later reloads. Errors propagate to the
        /// caller, and every caller in this class wraps the call in try/catch.
        /// </summary>
        protected async override Task LoadData()
        {
            if (ViewModel == null)
            {
                ViewModel = IocConfig.Resolve<InspectionCheckPointListViewModel>();
                
            }

            await ViewModel.Load(_inspectionId, _structureId);
        }

        protected override void LoadView()
        {
            // Returns when OnCreateView has not run yet, because the parts do not exist.
            if (_layout == null) return;

            Title = ViewModel.Title;

            _progress.Visibility = ViewStates.Gone;

            LoadDirectIssueView();
            LoadCheckPointsView();
            LoadElementsView();
            LoadEditButtonView();
        }

        private void LoadDirectIssueView()
        {
            // Skips loading while the fragment is not visible.
            if (!IsVisible || _directIssueList == null) return;

            _directIssueList.Load(_inspectionId, _structureId, false);
        }

        private void RefreshDirectIssueView()
        {
            if (!IsVisible || _directIssueList == null) return;

            _directIssueList.Refresh(_inspectionId, _structureId, false);
        }

        /// <summary>
        /// The progress bar stays visible while the adapter takes the new groups asynchronously,
        /// and NotifyDataSetChanged redraws the list afterwards. Nothing happens when the list has
        /// no adapter.
        /// </summary>
        private async void LoadCheckPointsView()
        {
            if (_checkPointList?.Adapter == null) return;

            _progress.Visibility = ViewStates.Visible;

            await _checkPointList.Adapter.SetInspectionCheckPointGroups(ViewModel.InspectionCheckPointGroups);
            _checkPointList.Adapter.NotifyDataSetChanged();

            _progress.Visibility = ViewStates.Gone;
        }

        private void LoadElementsView()
        {
            if (_elementGroupListComponent != null)
            {
                _elementGroupListComponent.Load(_inspectionId, _structureId);
            }
        }

        private void LoadEditButtonView()
        {
            if (_editCheckpointsButton == null) return;

            _editCheckpointsButton.Visibility = ViewModel.CanEditCheckPoints ? ViewStates.Visible : ViewStates.Gone;
            _editCheckpointsButton.Text = Localization.EditCheckpoints;
        }

        /// <summary>
        /// The checkpoint path and the direct-issue path both open the editor with category
        /// selection allowed.
        /// </summary>
        public void SelectIssue(int issueId, bool isNew)
        {
            SelectIssue(issueId, true, isNew);
        }

        public void SelectDirectIssue(int issueId, bool isNew)
        {
            SelectIssue(issueId, true, isNew);
        }

        private void SelectIssue(int issueId, bool allowSelectCategory, bool isNew)
        {
            // Focus is cleared before the editor opens.
            _checkPointList.ClearFocus();

            IssueEditFragment.DisplayAt(FragmentManager, View, issueId: issueId, isNew: isNew, _inspectionId, this, allowSelectCategory: allowSelectCategory);
        }

        /// <summary>
        /// Runs a full reload through Initialize; LoadView hides the progress bar again once the
        /// reload ends.
        /// </summary>
        public void OnIssueUpdated(int? id)
        {
            _checkPointList.ClearFocus();
            _progress.Visibility = ViewStates.Visible;

            Initialize();
        }

        /// <summary>
        /// A deletion gets the same full reload as an update.
        /// </summary>
        public void OnIssueDeleted(int? id)
        {
            OnIssueUpdated(id);
        }

        /// <summary>
        /// The value is stored against the checkpoint's InspectionCheckPointId.
        /// </summary>
        public void SelectCheckPointValue(InspectionCheckPointDetail checkPoint, CheckPointValue? value)
        {
            try
            {
                ViewModel.UpdateCheckPointValue(value, checkPoint.InspectionCheckPointId);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        public void SelectCheckPointDateTime(InspectionCheckPointDetail checkPoint, DateTime? dateTime)
        {
            try
            {
                ViewModel.UpdateCheckPointDateTimeValue(dateTime, checkPoint.InspectionCheckPointId);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// The view model creates the issue, and the editor opens on it as new with category
        /// selection allowed. The returned issue must carry an Id.
        /// </summary>
        public async void AddIssue(InspectionCheckPointDetail checkPoint)
        {
            {
                try
                {
                    var issue = await ViewModel.AddIssue(checkPoint);

                    SelectIssue(issue.Id.Value, true, true);
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, Context);
                }
            }
        }

        public async void UpdateCheckPointComment(InspectionCheckPointDetail checkPoint)
        {
            await ViewModel.UpdateCheckPointComment(checkPoint.Comment, checkPoint.InspectionCheckPointId);
        }

        public async void UpdateCheckPointDateTime(InspectionCheckPointDetail checkPoint)
        {
            await ViewModel.UpdateCheckPointDateTimeValue(checkPoint.DateTimeValue, checkPoint.InspectionCheckPointId);
        }

        /// <summary>
        /// The dialog gets this fragment as its handler, so OnDialogDestroyed runs when it closes
        /// and reloads the checkpoints.
        /// </summary>
        public void UpdateCheckPointMultimedia(InspectionCheckPointDetail checkPoint)
        {
            var multimediaFragment = MultimediaFragment.New(inspectionCheckPointId: checkPoint.InspectionCheckPointId);
            multimediaFragment.DialogFragmentHandler = new WeakReference<IDialogFragmentHandler>(this);
            multimediaFragment.Show(ChildFragmentManager, "dialog");
        }
        
        /// <summary>
        /// After the multimedia dialog closes, only the data and the checkpoint list are reloaded.
        /// </summary>
        public async void OnDialogDestroyed()
        {
            _checkPointList?.ClearFocus();

            try
            {
                await LoadData();
                LoadCheckPointsView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        public void OnSelectElementAction(Guid actionId, int elementStructureId)
        {
            ActionElementEditFragment.DisplayAt(FragmentManager, View, actionId, _structureId, elementStructureId, _inspectionId, this);
        }

        public void OnIssueActionAdded(Guid actionId, int issueId)
        {
            IssueActionEditFragment.DisplayAt(FragmentManager, View, actionId: actionId, issueId: issueId, this);
        }

        /// <summary>
        /// Reloads only the element groups.
        /// </summary>
        public void OnActionUpdated(Guid? id)
        {
            LoadElementsView();
        }
        
        public async Task OnStructureSelected(int structureId)
        {

        }

        /// <summary>
        /// Reloads the data and the issue, checkpoint and element parts. The title and the edit
        /// button are not refreshed.
        /// </summary>
        public async void OnStructureUpdated(int structureId)
        {
            try
            {
                await LoadData();
                LoadDirectIssueView();
                LoadCheckPointsView();
                LoadElementsView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// The camera is shown only when it is not already added and no fragment carries its tag,
        /// which keeps quick repeated taps from opening it twice. The ids are stored even when the
        /// camera is not shown.
        /// </summary>
        private async void ShowCameraView(int issueId, int elementStructureId)
        {
            _currentIssueId = issueId;
            _currentElementStructureId = elementStructureId;

            InitializeCameraFragmentIfNeeded();

            if (!_cameraFragment.IsAdded && ChildFragmentManager.FindFragmentByTag("CameraFragmentDialog") == null)
            {
                _cameraFragment.Show(ChildFragmentManager, "CameraFragmentDialog");
                SetupCameraFragment(issueId);
            }
        }

        /// <summary>
        /// The counter starts at the number of images the issue already has, for example 4 with a
        /// maximum of 6. The last entry supplies the initial preview path when it has a file and at
        /// least one of its two paths is null or empty. The snapshot path is used unless it is
        /// null.
        /// </summary>
        private void SetupCameraFragment(int issueId)
        {
            var multimedia = ViewModel.GetElementIssueMultimedia(issueId);
            _cameraFragment.ImageCounter = multimedia.Count;
            _cameraFragment.MaxImageCount = _maximumImageNumber;

            if (!multimedia.Any())
                return;

            var previousCapture = multimedia.Last();

            if (previousCapture.HasFile && (string.IsNullOrEmpty(previousCapture.LocalFilePath) ||
                                           string.IsNullOrEmpty(previousCapture.VideoSnapshotLocalFilePath)))
                _cameraFragment.InitialImageFilePath = previousCapture.VideoSnapshotLocalFilePath ??
                                                       previousCapture.LocalFilePath;
        }

        /// <summary>
        /// A null capture is ignored. Other captures are saved against the ids that ShowCameraView
        /// stored.
        /// </summary>
        public void OnPictureTaken(byte[] pictureBytes)
        {
            if (pictureBytes == null)
                return;

            _elementGroupListComponent.SaveMultimedia(pictureBytes, _currentIssueId, _currentElementStructureId);
        }

        /// <summary>
        /// The two-argument SelectIssue passes true as isNew, so a new issue opens in the editor as
        /// new.
        /// </summary>
        public void OnDialogDismissed()
        {
            LoadElementsView();

            if (_isNewIssue)
            {
                SelectIssue(_currentIssueId, true);
            }
        }

        /// <summary>
        /// The camera fragment is created on first use and then reused for every later capture.
        /// </summary>
        private void InitializeCameraFragmentIfNeeded()
        {
            if (_cameraFragment != null) return;

            _cameraFragment = CameraFragment.New(new WeakReference<IImageHandler>(this), CaptureMode.Multiple);
        }

        /// <summary>
        /// Only the edit-checkpoints button is handled; it opens the checkpoint editor through the
        /// activity, when the activity is an InspectionSplitViewActivity.
        /// </summary>
        public void OnClick(View view)
        {
            var activity = BaseActivity as InspectionSplitViewActivity;

            if (view == _editCheckpointsButton)
            {
                activity?.EditCheckpoints(_structureId, this);
            }
        }

        public void OnNewElementAction(Guid actionId, int issueId)
        {
        }
    }
}
