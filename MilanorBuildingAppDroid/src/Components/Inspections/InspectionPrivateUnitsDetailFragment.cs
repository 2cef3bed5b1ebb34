/*
 * Lists the check points of an inspection's private units. The ids come from the arguments.
 * LoadData resolves the view model and loads it by inspection and structure id. LoadView then puts
 * either the walkthrough or the audit summaries into the check point list adapter. Row events
 * update single check points directly through the view model. Issue changes and the closing of the
 * multimedia dialog rerun Initialize, which reloads the data and then the view. Tapping a private
 * unit summary asks the hosting split-view activity to select that structure.
 */
using Android.Animation;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Receives events from the check point rows, the issue editor and the multimedia dialog, each
    /// through the handler interfaces listed here.
    /// </summary>
    public class InspectionPrivateUnitsDetailFragment : InspectionDetailFragment<InspectionPrivateUnitsDetailViewModel>, ICheckPointViewHolderEventHandler, IIssueEditHandler, IIssueHandler, IDialogFragmentHandler
    {
        private int _inspectionId;
        private int _structureId;

        private const string InspectionIdParam = "InspectionIdParam";
        private const string StructureIdParam = "StructureIdParam";

        private LinearLayout _layout;
        private ProgressBar _progress;
        private TextView _placeHolder;
        private CheckPointListView _checkPointsView;

        public override InspectionPrivateUnitsDetailViewModel ViewModel { get; protected set; }

        public static InspectionPrivateUnitsDetailFragment New(int inspectionId, int structureId)
        {
            var bundle = new Bundle();
            bundle.PutInt(InspectionIdParam, inspectionId);
            bundle.PutInt(StructureIdParam, structureId);

            return new InspectionPrivateUnitsDetailFragment { Arguments = bundle };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _inspectionId = Arguments.GetInt(InspectionIdParam);
            _structureId = Arguments.GetInt(StructureIdParam);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container)
        {
            var root = inflater.Inflate(Resource.Layout.FragmentInspectionCheckPoints, container, false);

            _layout = root.FindViewById<LinearLayout>(Resource.Id.layout);
            _layout.LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);

            _progress = root.FindViewById<ProgressBar>(Resource.Id.progress);
            // Stays visible from creation until LoadView has filled the adapter.
            _progress.Visibility = ViewStates.Visible;

            _checkPointsView = new CheckPointListView(Context)
            {
                InspectionId = _inspectionId,
                CheckPointHandler = new System.WeakReference<ICheckPointViewHolderEventHandler>(this),
                IssueHandler = new System.WeakReference<IIssueHandler>(this)
            };

            // The returned Task is discarded, so the handler does not wait for the selection to
            // finish.
            _checkPointsView.PrivateUnitSummaryCellClickedWeak += (s, id) => SelectStructureAsync(id);
            _checkPointsView.SetPadding(0, 0, 0, Resources.PaddingMedium());
            // With clipping off, rows scroll into the bottom padding instead of being cut off
            // above it.
            _checkPointsView.SetClipToPadding(false);
            _layout.AddView(_checkPointsView);

            // Hidden until LoadView decides whether there are no private units to show.
            _layout.AddView(_placeHolder = new TextView(Context)
            {
                Text = Localization.NoPrivateUnits,
                Visibility = ViewStates.Gone,
                Gravity = GravityFlags.Center,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            });

            return root;
        }

        public override void OnPause()
        {
            _checkPointsView.ClearFocus();
            base.OnPause();
        }

        /// <summary>
        /// async void wrapper that reloads the data, then the view; errors from either step are
        /// handled here.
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
                e.HandleException(ViewModel, Context);
            }
        }

        /// <summary>
        /// No try block here; errors propagate to the caller, such as Initialize.
        /// </summary>
        protected override async Task LoadData()
        {
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<InspectionPrivateUnitsDetailViewModel>();

            await ViewModel.Load(_inspectionId, _structureId);
        }

        protected override async void LoadView()
        {
            // The title is set before the null check below.
            Title = ViewModel.Title;

            if (_checkPointsView == null)
                return;

            _progress.Visibility = ViewStates.Visible;

            // Walkthrough summaries win whenever any exist; otherwise the audit summaries are
            // used, even if that list is empty.
            if (ViewModel.WalkthroughInspectionPrivateUnitSummaries.Any())
            {
                await _checkPointsView.Adapter.SetWalkthroughInspectionSummariesAsync(ViewModel.WalkthroughInspectionPrivateUnitSummaries);
            }
            else
            {
                await _checkPointsView.Adapter.SetAuditInspectionSummariesAsync(ViewModel.AuditInspectionPrivateUnitSummaries);
            }

            // Called only after the chosen summaries have been set.
            _checkPointsView.Adapter.NotifyDataSetChanged();

            // The placeholder shows only for a walkthrough inspection with no summaries; an audit
            // inspection with none still shows no placeholder.
            _placeHolder.Visibility = ViewModel.IsWalkthroughInspection && !ViewModel.WalkthroughInspectionPrivateUnitSummaries.Any() ? ViewStates.Visible : ViewStates.Gone;
            _progress.Visibility = ViewStates.Gone;
        }

        public void SelectCheckPointValue(InspectionCheckPointDetail checkPoint, CheckPointValue? value)
        {
            try
            {
                // A null value is passed through to the view model as is.
                ViewModel.UpdateCheckPointValue(value, checkPoint.InspectionCheckPointId);
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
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
                e.HandleException(ViewModel, Context);
            }
        }

        public async void AddIssue(InspectionCheckPointDetail checkPoint)
        {
            try
            {
                var issue = await ViewModel.AddIssue(checkPoint);

                // Opens the editor for the new issue; if Id is null, .Value throws and the catch
                // below reports it.
                SelectIssue(issue.Id.Value, true);
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
            }
        }

        public void UpdateCheckPointComment(InspectionCheckPointDetail checkPoint)
        {
            // Unlike the value setters above, these update methods have no try block, so errors
            // reach the row that called them.
            ViewModel.UpdateCheckPointComment(checkPoint.Comment, checkPoint.InspectionCheckPointId);
        }

        public void UpdateCheckPointDateTime(InspectionCheckPointDetail checkPoint)
        {
            ViewModel.UpdateCheckPointDateTimeValue(checkPoint.DateTimeValue, checkPoint.InspectionCheckPointId);
        }

        public void UpdateCheckPointMultimedia(InspectionCheckPointDetail checkPoint)
        {
            // Shown in the child fragment manager. The dialog reports back through
            // OnDialogDestroyed, which reloads everything.
            var dialog = MultimediaFragment.New(null, null, checkPoint.InspectionCheckPointId, true, true, true);
            dialog.DialogFragmentHandler = new WeakReference<IDialogFragmentHandler>(this);
            dialog.Show(ChildFragmentManager, "dialog");
        }

        public void OnIssueUpdated(int? id)
        {
            _checkPointsView?.ClearFocus();
            // Unlike the building fragment, which reloads only issues, any issue change reloads
            // the whole data set and view.
            Initialize();
        }

        public void OnIssueDeleted(int? id)
        {
            OnIssueUpdated(id);
        }

        public void SelectIssue(int issueId, bool isNew)
        {
            _checkPointsView?.ClearFocus();

            IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this, true);
        }

        private async Task SelectStructureAsync(int privateUnitStructureId)
        {
            // Does nothing unless the fragment is hosted by an InspectionSplitViewActivity.
            if (Activity is InspectionSplitViewActivity splitViewActivity)
            {
                await splitViewActivity.SelectStructureAsync(privateUnitStructureId);
            }
        }

        public void OnDialogDestroyed()
        {
            _checkPointsView?.ClearFocus();
            Initialize();
        }
    }
}
