/*
 * Shows the checklist check points of one inspection and structure in a scrolling list, followed
 * by a list of direct issues titled as other issues. The two ids reach the fragment through the
 * arguments built by New and are read in OnCreate. OnCreateView builds the views and starts
 * Initialize, which loads the view model and then fills both lists. Issue edits and deletions,
 * closing the multimedia dialog and structure updates rerun these load steps. Changes to check
 * point values, dates and comments go straight to the view model without reloading the lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Animation;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections
{
	public class InspectionChecklistCheckPointListFragment : Fragment, IIssueHandler, IDirectIssueHandler, ICheckPointViewHolderEventHandler, IIssueEditHandler, Structures.IStructureHandler, IDialogFragmentHandler, ISectionTitleDetailEventHandler
	{
		/// <summary>
		/// Bundle keys shared by New, which writes them, and OnCreate, which reads them back.
		/// </summary>
		private const string InspectionIdParam = "InspectionIdParam";
		private const string StructureIdParam = "StructureIdParam";

		/// <summary>
		/// Set only in OnCreate from the arguments and passed unchanged to every load and editor
		/// call.
		/// </summary>
		private int _inspectionId;
		private int _structureId;

		private LinearLayout _layout;
		private ProgressBar _progress;
		private CheckPointListView _checkPointListView;
		private DirectIssueListComponent _directIssueList;
		/// <summary>
		/// Resolved lazily on the first LoadData and reused by every later reload, so all callbacks
		/// act on the same instance.
		/// </summary>
		private InspectionChecklistCheckPointListViewModel _viewModel;

		/// <summary>
		/// Uses an argument bundle rather than constructor parameters so that OnCreate can read the
		/// ids from Arguments.
		/// </summary>
		public static InspectionChecklistCheckPointListFragment New(int inspectionId, int structureId)
		{
			var bundle = new Bundle();
			bundle.PutInt(InspectionIdParam, inspectionId);
			bundle.PutInt(StructureIdParam, structureId);
			return new InspectionChecklistCheckPointListFragment { Arguments = bundle };
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Arguments comes from New; if the ids were missing, GetInt would return 0.
			_inspectionId = Arguments.GetInt(InspectionIdParam);
			_structureId = Arguments.GetInt(StructureIdParam);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.NestedScrollView, container, false);
			_layout = view.FindViewById<LinearLayout>(Resource.Id.nestedScrollViewLinearLayout);
			// Animates size changes of existing children as well as additions and removals, so
			// rows that grow or shrink move smoothly.
			_layout.LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);

			// NestedScrollView
			MergeListView nestedScrollContainer = new MergeListView(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
			// The bottom padding, together with SetClipToPadding(false) below, lets the last
			// content scroll into the padded area instead of being cut off.
			nestedScrollContainer.SetPadding(0, 0, 0, Resources.PaddingMedium());
			nestedScrollContainer.SetClipToPadding(false);
			_layout.AddView(nestedScrollContainer);

			// Progress
			_progress = view.FindViewById<ProgressBar>(Resource.Id.progress);
			// Stays visible until LoadCheckPointsView has filled the adapter.
			_progress.Visibility = ViewStates.Visible;

			// Checklist Check Point List View
			nestedScrollContainer.AddView(_checkPointListView = new CheckPointListView(Context)
			{
				NestedScrollingEnabled = false,
				InspectionId = _inspectionId,
				IssueHandler = new WeakReference<IIssueHandler>(this),
				CheckPointHandler = new WeakReference<ICheckPointViewHolderEventHandler>(this),
				SectionTitleDetailEventHandler = new WeakReference<ISectionTitleDetailEventHandler>(this)
			});

			FrameLayout resultDetailLayout = new FrameLayout(Context)
			{
				LayoutParameters = new global::Android.App.ActionBar.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			};
			resultDetailLayout.AddView(_directIssueList = new DirectIssueListComponent(Context)
			{
				Title = Localization.OtherIssues,
				IssueHandler = new WeakReference<IDirectIssueHandler>(this)
			});
			resultDetailLayout.SetPadding(null, Resources.PaddingXXLarge(), null, null);
			nestedScrollContainer.AddView(resultDetailLayout);

			// handle dividers
			nestedScrollContainer.DisplayDividerDecoration(true, false, new[] { 0 });

			// Initialize is async void, so the view is returned at once and the lists fill once
			// loading finishes.
			Initialize();

			return view;
		}

		public override void OnPause()
		{
			_checkPointListView.ClearFocus();
			base.OnPause();
		}

		/// <summary>
		/// Shared by the first load and by OnIssueUpdated; a failure in loading or binding goes to
		/// ExceptionHelper with the view model and context.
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
				ExceptionHelper.HandleException(e, _viewModel, Context);
			}
		}

		private async Task LoadData()
		{
			// The view model is created once; later calls only run Load again with the same ids.
			if (_viewModel == null)
			{
				_viewModel = IocConfig.Resolve<InspectionChecklistCheckPointListViewModel>();
			}
			await _viewModel.Load(_inspectionId, _structureId);
		}

		private void LoadView()
		{
			// Skips binding when no layout has been created.
			if (_layout != null)
			{
				LoadDirectIssueView();
				LoadCheckPointsView();
			}
		}

		private void LoadDirectIssueView()
		{
			if (_directIssueList != null)
			{
				_directIssueList.Load(_inspectionId, _structureId, false);
			}
		}

		/// <summary>
		/// Needs LoadData to have finished first, because it reads TemplateChecklist and
		/// GroupedCheckpoints from the view model.
		/// </summary>
		private async void LoadCheckPointsView()
		{
			if (_checkPointListView?.Adapter != null)
			{
				// show progress
				_progress.Visibility = ViewStates.Visible;

				// set checkpoints and refresh
				await _checkPointListView.Adapter.SetChecklistCheckPointsAsync(_viewModel.TemplateChecklist, _viewModel.GroupedCheckpoints);
				// The adapter is refreshed only after the async set completes, so it never shows a
				// partial list.
				_checkPointListView.Adapter.NotifyDataSetChanged();

				// hide progress
				_progress.Visibility = ViewStates.Gone;
			}
		}

		public void SelectIssue(int issueId, bool isNew)
		{
			SelectIssue(issueId, true, isNew);
		}

		public void SelectDirectIssue(int issueId, bool isNew)
		{
			SelectIssue(issueId, true, isNew);
		}

		/// <summary>
		/// Both public overloads pass allowSelectCategory as true; this fragment is passed to the
		/// editor so that it can call back into it.
		/// </summary>
		private void SelectIssue(int issueId, bool allowSelectCategory, bool isNew)
		{
			// clear focus
			_checkPointListView.ClearFocus();

			IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this, allowSelectCategory, true, true);
		}

		/// <summary>
		/// The id is not used: every update reloads both lists in full through Initialize, which
		/// hides the progress bar again when the check points are set.
		/// </summary>
		public void OnIssueUpdated(int? id)
		{
			// clear focus
			_checkPointListView.ClearFocus();

			// show progress
			_progress.Visibility = ViewStates.Visible;

			Initialize();
		}

		/// <summary>
		/// A deletion is handled like an update, with a full reload.
		/// </summary>
		public void OnIssueDeleted(int? id)
		{
			OnIssueUpdated(id);
		}

		/// <summary>
		/// The value may be null and is stored against the check point's InspectionCheckPointId;
		/// the list is not reloaded.
		/// </summary>
		public void SelectCheckPointValue(InspectionCheckPointDetail checkPoint, CheckPointValue? value)
		{
			try
			{
				_viewModel.UpdateCheckPointValue(value, checkPoint.InspectionCheckPointId);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, _viewModel, Context);
			}
		}

		public void SelectCheckPointDateTime(InspectionCheckPointDetail checkPoint, DateTime? dateTime)
		{
			try
			{
				_viewModel.UpdateCheckPointDateTimeValue(dateTime, checkPoint.InspectionCheckPointId);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, _viewModel, Context);
			}
		}

		/// <summary>
		/// Creates the issue first, then opens the editor on it as new with category selection
		/// allowed; issue.Id.Value requires the created issue to carry an id.
		/// </summary>
		public async void AddIssue(InspectionCheckPointDetail checkPoint)
		{
			try
			{
				var issue = await _viewModel.AddIssue(checkPoint);
				SelectIssue(issue.Id.Value, true, true);
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, _viewModel, Context);
			}
		}

		public void UpdateCheckPointComment(InspectionCheckPointDetail checkPoint)
		{
			// Saves the comment already held on the check point detail object under its
			// InspectionCheckPointId.
			_viewModel.UpdateCheckPointComment(checkPoint.Comment, checkPoint.InspectionCheckPointId);
		}

		public void UpdateCheckPointDateTime(InspectionCheckPointDetail checkPoint)
		{
			_viewModel.UpdateCheckPointDateTimeValue(checkPoint.DateTimeValue, checkPoint.InspectionCheckPointId);
		}

		public void UpdateCheckPointMultimedia(InspectionCheckPointDetail checkPoint)
		{
			// The dialog is scoped to this check point and holds this fragment only through a weak
			// reference, so the dialog does not keep the fragment alive.
			var fragment = MultimediaFragment.New(inspectionCheckPointId: checkPoint.InspectionCheckPointId);
			fragment.DialogFragmentHandler = new WeakReference<IDialogFragmentHandler>(this);
			fragment.Show(ChildFragmentManager, "dialog");
		}

		/// <summary>
		/// Reloads only the checkpoints, since multimedia changes affect only the checkpoint rows.
		/// As in Initialize, a failure here is caught and handled.
		/// </summary>
		public async void OnDialogDestroyed()
		{
			// clear focus
			_checkPointListView?.ClearFocus();

			// refresh data
			try
			{
				await LoadData();
				LoadCheckPointsView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, _viewModel, Context);
			}
		}

		public async Task OnStructureSelected(int structureId)
		{

		}

		/// <summary>
		/// Repeats the steps of LoadView after reloading the view model, but without its layout
		/// check.
		/// </summary>
		public async void OnStructureUpdated(int structureId)
		{
			try
			{
				await LoadData();
				LoadDirectIssueView();
				LoadCheckPointsView();
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e, _viewModel, Context);
			}
		}

		public void SelectMultimedium(Multimedium multimedium)
		{
			// Opens the medium in its own activity, using the server URL built by the view model
			// together with the medium's type and file name.
			StartActivity(MultimediumActivity.New(Context, _viewModel.GetServerUrlForMultimedium(multimedium), multimedium.Type, multimedium.Filename, null));
		}
	}
}
