/*
 * Shows a building structure's inspections in a list split into two tabs, Scheduled and Completed,
 * and opens a report preview for a chosen inspection. OnCreate builds the tabs, list and empty
 * view, then starts LoadData, which resolves and loads the view model before LoadView fills the
 * adapter. Picking a tab asks the view model to re-filter by that tab's status and redraws. A tap
 * on a row arrives through SelectInspection, which remembers the inspection, then either opens its
 * only report directly or shows a popup whose choice comes back through OnItemSelect.
 */
using System;
using System.Linq;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Inspections;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Google.Android.Material.Tabs;
using Object = Java.Lang.Object;
using Uri = Android.Net.Uri;
using View = Android.Views.View;

namespace Milanor.Building.App.Droid.Components.Logbook
{
    /// <summary>
    /// Because orientation and UI mode changes are listed here, Android keeps this activity alive
    /// for them instead of recreating it, so the loaded view model and tab state survive a
    /// rotation.
    /// </summary>
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Uimode | Android.Content.PM.ConfigChanges.Orientation)]
    public class LogbookActivity : AndroidX.AppCompat.App.AppCompatActivity, IInspectionHandler, Views.IListItemHandler<ReportType>, TabLayout.IOnTabSelectedListener, IEmptyStateHandler
    {
        private BackBar _toolbar;
        /// <summary>
        /// Read from the intent extra; it is -1 when the extra is missing.
        /// </summary>
        private int _buildingStructureId;
        private RecyclerView _rv;
        private LogbookAdapter _adapter;
        /// <summary>
        /// Set by SelectInspection and read later by OnItemSelect, which may run after a popup
        /// choice rather than straight away.
        /// </summary>
        private InspectionDetail _selectedInspection;
        private ProgressBar _progress;
        private TabLayout _tabLayout;
        private EmptyListView _emptyView;

        public const string BuildingStructureIdParam = "BuildingStructureIdParam";

        public LogbookViewModel ViewModel { get; private set; }

        /// <summary>
        /// Builds the intent that starts this screen; OnCreate reads the structure id back under
        /// BuildingStructureIdParam.
        /// </summary>
        public static Intent New(Context context, int? buildingStructureId)
        {
            var intent = new Intent(context, typeof(LogbookActivity));
            intent.PutExtra(BuildingStructureIdParam, buildingStructureId);
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_container);

            _buildingStructureId = Intent.GetIntExtra(BuildingStructureIdParam, -1);

            var container = FindViewById<FrameLayout>(Resource.Id.container);
            var content = FindViewById<LinearLayout>(Resource.Id.content);

            _toolbar = FindViewById<BackBar>(Resource.Id.back_bar);
            _toolbar.Title = Localization.Logbook;

            _progress = FindViewById<ProgressBar>(Resource.Id.progress);
            _progress.Visibility = Android.Views.ViewStates.Visible;

            _tabLayout = FindViewById<TabLayout>(Resource.Id.tab_layout);
            // This listener is registered before the tabs are added, so adding the first tab can
            // already call OnTabSelected; ViewModel is still null then and that call is ignored.
            _tabLayout.AddOnTabSelectedListener(this);
            _tabLayout.Visibility = Android.Views.ViewStates.Visible;

            var scheduledTab = _tabLayout.NewTab();
            scheduledTab.SetText(Localization.Scheduled);
            // Each tab's tag holds an InspectionFlowStatus as an int, and OnTabSelected casts it
            // back to pick the filter.
            scheduledTab.SetTag((int) InspectionFlowStatus.Scheduled);

            var completedTab = _tabLayout.NewTab();
            completedTab.SetText(Localization.Completed);
            completedTab.SetTag((int) InspectionFlowStatus.Executed);

            _tabLayout.AddTab(scheduledTab);
            _tabLayout.AddTab(completedTab);

            _rv = new RecyclerView(this)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            // The adapter holds the activity only weakly, so rows do not keep a finished activity
            // in memory.
            _rv.SetAdapter(_adapter = new LogbookAdapter() {Handler = new WeakReference<IInspectionHandler>(this)});
            _rv.SetLayoutManager(new LinearLayoutManager(this));
            _rv.AddItemDecoration(new DividerItemDecoration(this, LinearLayoutManager.Vertical));
            content.AddView(_rv);

            // The empty view is placed in the outer container, not in the list's content layout,
            // and starts hidden until LoadView decides which of the two to show.
            container.AddView(_emptyView = new EmptyListView(this) {Visibility = Android.Views.ViewStates.Gone});

            _emptyView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { MarginStart = 0, Gravity = Android.Views.GravityFlags.Center };
            _emptyView.SetImageResource(Resource.Drawable.empty_watch, Resource.Color.highlight4);
            // The "\n\n" argument puts line breaks where the localized text has its placeholder.
            _emptyView.SetText(string.Format(Localization.InspectionListEmptyText, "\n\n"), Localization.CreateAnInspection);

            _emptyView.EmptyStateHandler = new WeakReference<IEmptyStateHandler>(this);

            // Runs last so that every view LoadView touches already exists.
            LoadData();
        }

        /// <summary>
        /// This is async void, so any exception must be caught here; a failure goes to
        /// ExceptionHelper and the list is not filled.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                // The view model is resolved once and reused if LoadData runs again.
                ViewModel ??= IocConfig.Resolve<LogbookViewModel>();

                await ViewModel.Load(_buildingStructureId);

                LoadView();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, this);
            }
        }

        /// <summary>
        /// Shows the progress bar, then either gives the filtered list to the adapter or shows the
        /// empty view, and hides the progress bar again. When the filtered list is empty the
        /// adapter keeps its old list, but the RecyclerView is hidden.
        /// </summary>
        private void LoadView()
        {
            if (_adapter != null)
            {
                _toolbar.Subtitle = ViewModel.Building.Address.ResidenceOrAddress();
                _progress.Visibility = Android.Views.ViewStates.Visible;
                if (ViewModel.FilteredInspections.Count > 0)
                {
                    _adapter.Inspections = ViewModel.FilteredInspections;
                    _adapter.NotifyDataSetChanged();

                    _emptyView.Visibility = Android.Views.ViewStates.Gone;
                    _rv.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    _rv.Visibility = Android.Views.ViewStates.Gone;
                    _emptyView.Visibility = Android.Views.ViewStates.Visible;
                }
                _progress.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// Throws if no filtered inspection has this id, because First is used. Null or empty
        /// reports show a toast. One report opens directly. Two or more open a popup that closes on
        /// selection.
        /// </summary>
        public void SelectInspection(int inspectionId)
        {
            _selectedInspection = ViewModel.FilteredInspections.First(i => i.Inspection.Id == inspectionId);

            var reports = ViewModel.GetAvailableReportsFor(inspectionId);

            if (reports?.Count > 0)
            {
                if (reports.Count == 1)
                {
                    OnItemSelect(reports.First());
                }
                else
                {
                    new EnumPopupDialog<ReportType>(reports, new WeakReference<Views.IListItemHandler<ReportType>>(this))
                        .SetDismissOnSelect(true)
                        .Show(SupportFragmentManager, "dialog");
                }
            }
            else
            {
                Toast.MakeText(this, Localization.NoReportsForInspectionDescription, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Called directly for a single report, or by the popup; it needs _selectedInspection to
        /// have been set by SelectInspection first.
        /// </summary>
        public void OnItemSelect(ReportType value)
        {
            StartActivity(InspectionReportPreviewActivity.New(this, _selectedInspection.Inspection.Id.Value, true, value));
        }

        public void OnTabReselected(TabLayout.Tab tab)
        {
        }

        /// <summary>
        /// Guards against calls before LoadData has resolved the view model; after that, it
        /// re-filters by the tab's stored status and redraws the list.
        /// </summary>
        public void OnTabSelected(TabLayout.Tab tab)
        {
            if (ViewModel != null)
            {
                ViewModel.SortLogsBy((InspectionFlowStatus) (int) tab.Tag);
                LoadView();
            }
        }

        public void OnTabUnselected(TabLayout.Tab tab)
        {
        }

        /// <summary>
        /// The empty view's primary action does nothing on this screen.
        /// </summary>
        public void EmptyStateHandlerPrimaryAction()
        {
        }
    }
}
