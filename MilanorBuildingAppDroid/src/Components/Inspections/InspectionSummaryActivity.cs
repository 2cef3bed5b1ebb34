/*
 * Shows an inspection's summary screen. The activity hosts a fragment that loads the summary view
 * model for the inspection id passed in the intent. The fragment lists mandatory checkpoints that
 * are still empty, plus the issues under one of two tab filters. Tapping a checkpoint row hands
 * its structure or checklist node id back to the caller as an activity result and closes the
 * screen. The toolbar Finish item is routed to the fragment, which opens the finish screen only
 * after the checkpoint load has found none empty. A static weak handler, set by New, is told about
 * the update on back press.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Building.App.ViewModel;
using Milanor.Building.App.Model;
using Google.Android.Material.Tabs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.Common.Model.Report;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;

namespace Milanor.Building.App.Droid.Components.Inspections
{
	[Activity(WindowSoftInputMode = SoftInput.AdjustResize, LaunchMode = LaunchMode.SingleTop,
		ConfigurationChanges = (Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize))]
	public class InspectionSummaryActivity : AppCompatActivity, IMandatoryCheckPointHandler
	{
		/// <summary>
		/// Result extra keys: the caller reads one of these after
		/// SelectMandatoryCheckPointStructure or SelectMandatoryCheckPointChecklistNode finishes
		/// the activity with Result.Ok.
		/// </summary>
		public const string SummaryStructureIdParam = "SummaryStructureIdParam";
		public const string SummaryChecklistNodeIdParam = "SummaryChecklistNodeIdParam";
		int _inspectionId;
		const string InspectionIdParam = "InspectionIdParam";

		public BackBar Toolbar { get; private set; }
		public const int ToolBarMenuFinishId = 0;
		/// <summary>
		/// Static, so it is shared by every instance. Held weakly, so this screen does not keep the
		/// handler alive, and TryGetTarget may return nothing later.
		/// </summary>
		static WeakReference<ISummaryHandler> Handler { get; set; }
		public static Intent New(Context context, int inspectionId, WeakReference<ISummaryHandler> handler)
		{
			Intent intent = new Intent(context, typeof(InspectionSummaryActivity));
			intent.PutExtra(InspectionIdParam, inspectionId);
			// The handler is kept in the static property rather than the intent, so a later call
			// to New replaces the handler seen by any instance already open.
			Handler = handler;
			return intent;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Falls back to -1 when the intent carries no inspection id.
			_inspectionId = Intent.GetIntExtra(InspectionIdParam, -1);

			SetContentView(Resource.Layout.activity_inspectionsummary);

			// The fragment gets a weak reference back to this activity, so checkpoint rows can end
			// the activity with a result without the fragment holding it alive.
			var fragment = InspectionSummaryFragment.New(_inspectionId, new WeakReference<IMandatoryCheckPointHandler>(this));
			SupportFragmentManager.BeginTransaction()
				.Replace(Resource.Id.ActivityInspectionSummary_Fragment, fragment)
				.Commit();

			Toolbar = FindViewById<BackBar>(Resource.Id.cw_toolbar);
			Toolbar.Title = Localization.Summary;
			Toolbar.AddMenuItem(ToolBarMenuFinishId, Localization.Finish, null, ShowAsAction.IfRoom, true, true);
			// Menu clicks go to the fragment's OnMenuItemClick, which matches ToolBarMenuFinishId
			// (0).
			Toolbar.SetOnMenuItemClickListener(fragment);
		}


		/// <summary>
		/// Returns Ok with the structure id and closes the screen, ending the summary for the
		/// caller.
		/// </summary>
		public void SelectMandatoryCheckPointStructure(int structureId)
		{
			var data = new Intent();
			data.PutExtra(SummaryStructureIdParam, structureId);
			SetResult(Result.Ok, data);
			Finish();
		}

		public void SelectMandatoryCheckPointChecklistNode(int templateChecklistNodeId)
		{
			var data = new Intent();
			data.PutExtra(SummaryChecklistNodeIdParam, templateChecklistNodeId);
			SetResult(Result.Ok, data);
			Finish();
		}
		/// <summary>
		/// async void. It leaves the screen only if ValidateFragments returns true.
		/// </summary>
		public override async void OnBackPressed()
		{
			if (await this.ValidateFragments())
				base.OnBackPressed();

			// Runs whether or not validation let the screen close.
			Handler?.TryGetTarget()?.OnSummaryUpdated();
		}
	}

	/// <summary>
	/// Loads the summary view model, builds the mandatory-checkpoint rows and the issue list, and
	/// reloads both after tab switches and issue edits or deletions. Tab position 0 loads with
	/// allIssues false and position 1 with true.
	/// </summary>
	class InspectionSummaryFragment : AndroidX.Fragment.App.Fragment, IIssueEditHandler, IIssueHandler, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, TabLayout.IOnTabSelectedListener
	{
		int PaddingSmall => Resources.PaddingSmall();
		int PaddingLarge => Resources.PaddingLarge();

		ProgressBar _progress;
		LinearLayout _checkPointsView;
		TabLayout _tabLayout;

		TextView _placeholder;
		CheckPointListAdapter _issueAdapter;

		int _inspectionId;
		const string InspectionIdParam = "InspectionIdParam";

		/// <summary>
		/// Stays false until LoadCheckpointsView finds no empty mandatory checkpoints. While false,
		/// the Finish item shows an error toast instead of continuing.
		/// </summary>
		bool _allowFinish = false;

		public InspectionSummaryViewModel ViewModel { get; private set; }
		public WeakReference<IMandatoryCheckPointHandler> Handler { get; private set; }
		/// <summary>
		/// Starts true, so any tab selection that arrives before the first load finishes, or during
		/// a reload, is ignored instead of starting a second load.
		/// </summary>
		bool _isLoading = true;

		public static InspectionSummaryFragment New(int inspectionId, WeakReference<IMandatoryCheckPointHandler> handler)
		{
			var args = new Bundle();
			args.PutInt(InspectionIdParam, inspectionId);
			return new InspectionSummaryFragment() { Arguments = args, Handler = handler };
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// GetInt yields 0 if the argument is absent.
			_inspectionId = Arguments.GetInt(InspectionIdParam);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.lay_inspection_summary, container, false);
			_progress = view.FindViewById<ProgressBar>(Resource.Id.InspectionCheckList_ProgressBar);

			_placeholder = view.FindViewById<TextView>(Resource.Id.TextView_Placeholder);
			_placeholder.Text = Localization.NoIssues;

			_checkPointsView = view.FindViewById<LinearLayout>(Resource.Id.CheckPointsView);

			_tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
			_tabLayout.AddOnTabSelectedListener(this);

			// This tab is added first, so it sits at position 0 and loads without all issues. The
			// second tab, at position 1, loads with allIssues true.
			var allOpenIssues = _tabLayout.NewTab();
			allOpenIssues.SetText(Localization.IssueSummaryFilter_DuringInspecion);

			var all = _tabLayout.NewTab();
			all.SetText(Localization.IssueSummaryFilter_AllOpen);

			_tabLayout.AddTab(allOpenIssues);
			_tabLayout.AddTab(all);


			var subTitleView = view.FindViewById<SubTitleView>(Resource.Id.TextView_SubTitle);
			subTitleView.Text = Localization.Issues;
			subTitleView.SetTextColorResource(Resource.Color.red);
			subTitleView.SetPadding(Resources.PaddingMedium());

			var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.RecyclerView);
			recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
			recyclerView.SetAdapter(_issueAdapter = new CheckPointListAdapter() { InspectionId = _inspectionId, IssueViewHolderEventHandler = new WeakReference<IIssueHandler>(this) });
			recyclerView.AddItemDecoration(new DividerItemDecoration(Context, (int)Orientation.Vertical));
			// The progress bar is shown before the asynchronous first load. LoadIssuesView hides
			// it again.
			_progress.Visibility = ViewStates.Visible;
			Initialize();
			return view;
		}
		/// <summary>
		/// async void: the first load always uses allIssues false, matching tab 0. Any exception is
		/// reported, and the host activity is closed.
		/// </summary>
		async void Initialize()
		{
			try
			{
				await LoadData(false);
				LoadView();
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex, ViewModel, Context);
				Activity?.Finish();
			}
		}
		async Task LoadData(bool allIssues)
		{
			_isLoading = true;

			try
			{
				// Resolved once, on the first load, and reused on every reload.
				ViewModel ??= IocConfig.Resolve<InspectionSummaryViewModel>();
				await ViewModel.Load(_inspectionId, allIssues);

			}
			finally
			{
				// Reset in finally, so a failed load does not leave tab switching blocked.
				_isLoading = false;
			}
		}

		void LoadView()
		{
			// LoadCheckpointsView is async void, so this returns before the checkpoints are
			// fetched. The issue list starts binding while _allowFinish may still hold its
			// previous value.
			LoadCheckpointsView();
			LoadIssuesView();
		}

		async void LoadCheckpointsView()
		{
			try
			{
				if (_checkPointsView is not null)
				{
					// Context is checked after the await because the fragment may have been
					// detached while waiting.
					List<CheckpointsStructureInfo> checkpoints = await ViewModel.GetEmptyMandatoryCheckPointInfos();

					if (Context is not null)
					{
						if (checkpoints.Any())
						{
							_allowFinish = false;

							_checkPointsView.Visibility = ViewStates.Visible;
							// Cleared before rebuilding, so a reload does not duplicate the title,
							// description and rows.
							_checkPointsView.RemoveAllViews();

							var checkpointsTitle = new SubTitleView(Context) { Text = Localization.MandatoryCheckpoints };
							checkpointsTitle.SetTextColorResource(Resource.Color.red);
							checkpointsTitle.SetPadding(Resources.PaddingMedium());
							_checkPointsView.AddView(checkpointsTitle);

							var info = new TextView(Context) { Text = Localization.MandatoryCheckpointsDescription };
							info.SetTextColor(Context.GetColorCompat(Resource.Color.red));
							info.SetPadding(PaddingSmall, 0, PaddingSmall, PaddingLarge);
							_checkPointsView.AddView(info);

							foreach (var checkpoint in checkpoints)
							{
								// Each row gets the activity handler this fragment was created
								// with. A tap then closes the activity with that checkpoint's id.
								_checkPointsView.AddView(new CheckPointStructureView(Context) { CheckPointHandler = Handler, CheckpointStructure = checkpoint });
								_checkPointsView.AddView(new Divider(Context));
							}
						}
						else
						{
							_allowFinish = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex, ViewModel, Context);
				Activity?.Finish();
			}
		}

		async void LoadIssuesView()
		{
			if (_issueAdapter is not null)
			{
				// The progress bar stays visible while there are issues to bind. With no issues,
				// the placeholder shows instead.
				_progress.Visibility = ViewModel.IssuesByStructures.Any() ? ViewStates.Visible : ViewStates.Gone;
				_placeholder.Visibility = ViewModel.IssuesByStructures.Any() ? ViewStates.Gone : ViewStates.Visible;
				// The empty message depends on the filter: tab 0 says there are no issues, and tab
				// 1 says the building has none.
				_placeholder.Text = (_tabLayout.SelectedTabPosition == 0 ? Localization.NoIssues : Localization.ThisBuildingDoesNotHaveAnyIssues);

				// The adapter finishes taking the new grouping before the list is refreshed and
				// the progress bar hidden.
				await _issueAdapter.SetInspectionStructureCheckPoints(ViewModel.IssuesByStructures);
				_issueAdapter.NotifyDataSetChanged();

				_progress.Visibility = ViewStates.Gone;
			}
		}

		public void SelectIssue(int issueId, bool isNew)
		{
			// Opens the issue editor with this fragment as its handler, so saves and deletions
			// come back through OnIssueUpdated and OnIssueDeleted.
			IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, _inspectionId, this);
		}

		public async void OnIssueUpdated(int? id)
		{
			try
			{
				// Reloads under the currently selected tab's filter, so the user's choice of tab
				// is kept.
				await LoadData(_tabLayout.SelectedTabPosition != 0);
				LoadView();
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex, ViewModel, Context);
				Activity?.Finish();
			}
		}
		public void OnIssueDeleted(int? id) => OnIssueUpdated(id);

		public bool OnMenuItemClick(IMenuItem item)
		{
			int id = item.ItemId;
			if (id == InspectionSummaryActivity.ToolBarMenuFinishId)
			{
				if (_allowFinish)
				{
					// Popping with a null name and Inclusive clears every back-stack entry before
					// the finish screen starts.
					FragmentManager.PopBackStack(null, (int)PopBackStackFlags.Inclusive);
					StartActivity(InspectionFinishActivity.New(Context, _inspectionId));
				}
				else
					Toast.MakeText(Context, Localization.MandatoryCheckpointsError, ToastLength.Short).Show();
				// The Finish click counts as handled even when it is blocked. Other items return
				// false.
				return true;
			}
			return false;
		}

		/// <summary>
		/// Position 0 loads issues without all issues, and any other position loads with all
		/// issues.
		/// </summary>
		public async void OnTabSelected(TabLayout.Tab tab)
		{
			try
			{
				if (!_isLoading)
				{
					_progress.Visibility = ViewStates.Visible;
					_placeholder.Visibility = ViewStates.Gone;

					await LoadData(tab.Position != 0);
					LoadView();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.HandleException(ex, ViewModel, Context);
				Activity?.Finish();
			}
		}
		/// <summary>
		/// Reselecting the current tab does nothing, so no reload happens.
		/// </summary>
		public void OnTabReselected(TabLayout.Tab tab) { }

		public void OnTabUnselected(TabLayout.Tab tab) { }
	}

	/// <summary>
	/// One clickable red row for a structure or checklist node that still has empty mandatory
	/// checkpoints.
	/// </summary>
	class CheckPointStructureView : FrameLayout, View.IOnClickListener
	{
		CheckpointsStructureInfo _checkpointStructure;
		SplitLabelView _view;
		public WeakReference<IMandatoryCheckPointHandler> CheckPointHandler { get; set; }

		public CheckpointsStructureInfo CheckpointStructure
		{
			get => _checkpointStructure;
			set
			{
				// Setting the value rebuilds the labels at once. The inner label view already
				// exists, because every constructor runs Initialize first.
				_checkpointStructure = value;
				LoadView();
			}
		}
		public CheckPointStructureView(Context context) : base(context) => Initialize();
		public CheckPointStructureView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) => Initialize();
		public CheckPointStructureView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) => Initialize();

		void Initialize()
		{
			SetBackgroundColor(Context.GetColorCompat(Resource.Color.red));

			_view = new SelectableSplitLabelView(Context);
			_view.SetOnClickListener(this);
			AddView(_view);
		}

		void LoadView()
		{
			// Falls back to the checklist node label when there is no structure path.
			_view.LeftText = CheckpointStructure.StructurePath ?? CheckpointStructure.ChecklistNodeLabel;

			// For example, a count of 1 shows "1 checkpoint" on a tablet and 3 shows "3
			// checkpoints". Otherwise only the number, such as "3", is shown.
			var lastWord = CheckpointStructure.NumberOfEmptyCheckpoints == 1 ? Localization.Checkpoint.ToLower() : Localization.Checkpoints.ToLower();
			_view.RightText = Context.Resources.IsTabletMode() ?
				$"{CheckpointStructure.NumberOfEmptyCheckpoints} {lastWord}" :
				$"{CheckpointStructure.NumberOfEmptyCheckpoints}";
		}

		public void OnClick(View v)
		{
			// A structure id takes precedence over a checklist node id. If neither is set, the
			// click does nothing.
			if (CheckpointStructure.StructureId.HasValue)
				CheckPointHandler?.TryGetTarget()?.SelectMandatoryCheckPointStructure(CheckpointStructure.StructureId.Value);
			else if (CheckpointStructure.ChecklistNodeId.HasValue)
				CheckPointHandler?.TryGetTarget()?.SelectMandatoryCheckPointChecklistNode(CheckpointStructure.ChecklistNodeId.Value);
		}
	}
}
