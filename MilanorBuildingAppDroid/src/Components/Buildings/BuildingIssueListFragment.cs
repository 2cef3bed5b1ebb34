/*
 * Shows a building's issues in a list grouped under structure headers, filtered by a location
 * selector and a search box, and opens an issue editor to add or edit issues. New stores the
 * arguments, OnCreate reads them back into fields, and OnCreateView wires the views and starts
 * Initialize. Initialize resolves the view model, loads the building's issues and then calls
 * LoadView, which fills the adapter from the view model's IssueDictionary. A location choice or a
 * change to the search text calls FilterIssues with both current filter values and then LoadView.
 * After an edit or delete, the data is reloaded and the current filters are applied again; errors
 * in these async paths are handled and then close the activity.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Google.Android.Material.FloatingActionButton;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    internal class BuildingIssueListFragment : Fragment, IIssueEditHandler, IIssueHandler, View.IOnClickListener, IStructureSelectorHandler, SearchView.IOnQueryTextListener, IEmptyStateHandler
    {
        /// <summary>
        /// Root building structure whose issues are loaded and whose structures the location
        /// selector offers.
        /// </summary>
        private int _buildingStructureId;
        private TreeNode _default;
        /// <summary>
        /// When true, OnClick finishes the activity instead of adding an issue.
        /// </summary>
        private bool _returnWhenAddingBuilding;
        /// <summary>
        /// Initial location filter taken from the arguments; LoadView applies it once and then sets
        /// it back to null.
        /// </summary>
        private int? _selectedStructureId;
        private string _selectedStructureLabel;
        private ProgressBar _progress;
        private SearchView _searchFilter;
        private StructureSelectorView _structureFilter;
        private StructureIssueListAdapter _adapter;
        private EmptyListView _emptyView;
        private FloatingActionButton _addFab;

        /// <summary>
        /// Bundle keys shared by New and OnCreate, so a key renamed on only one side loses that
        /// argument.
        /// </summary>
        private const string BuildingStructureIdParam = "BuildingStructureIdParam";
        private const string SelectedStructureIdParam = "SelectedStructureIdParam";
        private const string SelectedStructureLabelParam = "SelectedStructureLabelParam";
        private const string ReturnWhenAddingBuildingParam = "ReturnWhenAddingBuildingParam";

        public BuildingIssueListViewModel ViewModel { get; private set; }

        /// <summary>
        /// Arguments go into a Bundle set as Arguments, which Android keeps when it recreates the
        /// fragment, and OnCreate reads them back from there.
        /// </summary>
        public static BuildingIssueListFragment New(int buildingStructureId, int? selectedStructureId = null, string selectedStructureLabel = null, bool returnWhenAddingBuilding = false) 
        {
            var bundle = new Bundle();
            bundle.PutNullableInt(BuildingStructureIdParam, buildingStructureId);
            bundle.PutNullableInt(SelectedStructureIdParam, selectedStructureId);
            bundle.PutString(SelectedStructureLabelParam, selectedStructureLabel);
            bundle.PutBoolean(ReturnWhenAddingBuildingParam, returnWhenAddingBuilding);

            return new BuildingIssueListFragment() { Arguments = bundle };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _buildingStructureId = Arguments.GetInt(BuildingStructureIdParam);
            _selectedStructureId = Arguments.GetNullableInt(SelectedStructureIdParam);
            _selectedStructureLabel = Arguments.GetString(SelectedStructureLabelParam);
            _returnWhenAddingBuilding = Arguments.GetBoolean(ReturnWhenAddingBuildingParam);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_search_with_list, container, false);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);
            // The progress bar shows from the start, and LoadView hides it once the adapter has
            // been filled.
            _progress.Visibility = ViewStates.Visible;

            var filterTitle = view.FindViewById<TextView>(Resource.Id.filterTitle);
            filterTitle.Text = Localization.Filter;
            // The filter title is shown only in tablet mode.
            filterTitle.Visibility = Resources.IsTabletMode() ? ViewStates.Visible : ViewStates.Gone;

            _searchFilter = view.FindViewById<SearchView>(Resource.Id.searchFilter);
            _searchFilter.QueryHint = Localization.Search;
            _searchFilter.SetOnQueryTextListener(this);

            _structureFilter = view.FindViewById<StructureSelectorView>(Resource.Id.structureFilter);
            _structureFilter.LeftText = Localization.Location;
            _structureFilter.SetIcon(Resource.Drawable.ic_building);
            // Views hold this fragment only through weak references, so they don't keep it alive.
            _structureFilter.StructureHandler = new WeakReference<IStructureSelectorHandler>(this);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            // The adapter is kept in _adapter; LoadView checks this field before using it.
            recyclerView.SetAdapter(_adapter = new StructureIssueListAdapter() { IssueViewHolderEventHandler = new WeakReference<IIssueHandler>(this) });
            recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            // Bottom padding with ClipToPadding off leaves space below the last row while rows
            // still scroll through the padded area.
            recyclerView.SetPadding(0, 0, 0, Resources.PaddingMedium());
            recyclerView.ClipToPadding = false;

            _emptyView = view.FindViewById<EmptyListView>(Resource.Id.emptyView);
            _emptyView.SetImageResource(Resource.Drawable.ic_issue, Resource.Color.milanor_red);
            // The "\n\n" argument puts a blank line into the empty-state text.
            _emptyView.SetText(string.Format(Localization.IssueListEmptyText, "\n\n"), string.Format(Localization.AddItem, Localization.Issue));
            _emptyView.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);
            _emptyView.SetClickListener(this);

            _addFab = view.FindViewById<FloatingActionButton>(Resource.Id.addFab);
            _addFab.SetOnClickListener(this);

            // Initialize is async void and returns at its first await, so the view is returned
            // before any data has loaded.
            Initialize();

            return view;
        }

        /// <summary>
        /// Because this method is async void, its catch block is the only handler for load errors;
        /// on failure, the error is handled and the activity closes.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                await LoadData();

                // LoadView runs only after LoadData has finished, so ViewModel is set by then.
                LoadView();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
                Activity?.Finish();
            }
        }

        /// <summary>
        /// The view model is resolved only on the first call and reused on later reloads; each call
        /// then loads the issues for the building.
        /// </summary>
        private async Task LoadData()
        {
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<BuildingIssueListViewModel>();

            await ViewModel.LoadBuildingIssues(_buildingStructureId);
        }

        /// <summary>
        /// Does nothing until both the adapter and the view model exist, for example when a query
        /// event arrives before Initialize has finished. Otherwise it reloads the selector,
        /// rebuilds the adapter off the UI thread while the progress bar shows, and then picks
        /// between the empty view and the add button based on HasIssues.
        /// </summary>
        private async void LoadView()
        {
            if (_adapter != null && ViewModel != null)
            {
                _structureFilter.Load(_buildingStructureId, ViewModel.GetAllowedStructureTypesForSelector());
                _emptyView.Visibility = ViewStates.Gone;
                _progress.Visibility = ViewStates.Visible;
                // NotifyDataSetChanged comes only after the awaited rebuild, when the adapter
                // already holds the new list.
                await _adapter.SetStructureIssues(ViewModel.IssueDictionary);
                _adapter.NotifyDataSetChanged();

                _emptyView.Visibility = ViewModel.HasIssues ? ViewStates.Gone : ViewStates.Visible;
                // The add button is hidden while the list is empty, because the empty view then
                // offers the add action.
                _addFab.Visibility = ViewModel.HasIssues ? ViewStates.Visible : ViewStates.Gone;

                _progress.Visibility = ViewStates.Gone;

                if (_selectedStructureId.HasValue)
                {
                    // The selector is loaded again with a StructureSelection so that it shows the
                    // preselected location.
                    _structureFilter.Load(_buildingStructureId, ViewModel.GetAllowedStructureTypesForSelector(), null, new StructureSelection(_selectedStructureId.Value, _selectedStructureLabel));
                    // Applies the initial location filter together with any search text already
                    // typed. This runs only once, so a later location choice by the user is kept.
                    ViewModel.FilterIssues(_selectedStructureId, _searchFilter.Query);
                    _selectedStructureId = null;
                    await _adapter.SetStructureIssues(ViewModel.IssueDictionary);
                    _adapter.NotifyDataSetChanged();
                }
            }
        }

        public void SelectIssue(int issueId, bool isNew)
        {
            View.RequestFocus();
            // Opens the editor for the issue with its isNew flag and passes this fragment along
            // with it.
            IssueEditFragment.DisplayAt(FragmentManager, View, issueId, isNew, null, this, true, true, true);
        }

        /// <summary>
        /// Shows progress, reloads the issues, applies the location and search text that are
        /// currently chosen, and redraws the list.
        /// </summary>
        public async void OnIssueUpdated(int? id)
        {
            try
            {
                _progress.Visibility = ViewStates.Visible;
                await LoadData();
                ViewModel.FilterIssues(_structureFilter.SelectedStructureId, _searchFilter.Query);
                LoadView();
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
                Activity?.Finish();
            }
        }

        public void OnIssueDeleted(int? id)
        {
            // A deletion triggers the same full reload as an update.
            OnIssueUpdated(id);
        }

        /// <summary>
        /// Creates an issue under structureId (null when no location is chosen) through the view
        /// model and opens it in the editor as new.
        /// </summary>
        private async void AddIssue(int? structureId) 
        {
            try
            {
                var issue = await ViewModel.AddIssue(structureId);
                SelectIssue(issue.Id.Value, true);
            }
            catch (Exception e)
            {
                e.HandleException(ViewModel, Context);
                Activity.Finish();
            }
        }

        /// <summary>
        /// Handles clicks on both the add button and the empty view.
        /// </summary>
        public void OnClick(View v)
        {
            if (_returnWhenAddingBuilding)
            {
                Activity?.Finish();
            }
            else
                AddIssue(_structureFilter.SelectedStructureId);
        }

        public bool OnQueryTextChange(string newText)
        {
            // The null check covers text events that arrive before Initialize has resolved the
            // view model; in that case LoadView also does nothing.
            ViewModel?.FilterIssues(_structureFilter.SelectedStructureId, newText);

            LoadView();

            return true;
        }

        /// <summary>
        /// Submitting does nothing extra, because filtering already runs on every text change.
        /// </summary>
        public bool OnQueryTextSubmit(string newText)
        {
            return true;
        }

        public void OnItemSelect(TreeNode value)
        {
            // A null node sends a null structure id, together with the current search text.
            ViewModel.FilterIssues(value?.Id, _searchFilter.Query);

            LoadView();
        }

        /// <summary>
        /// The empty view's primary action adds an issue at the chosen location, without the
        /// _returnWhenAddingBuilding check that OnClick makes.
        /// </summary>
        public void EmptyStateHandlerPrimaryAction()
        {
            AddIssue(_structureFilter.SelectedStructureId);
        }
    }
}
