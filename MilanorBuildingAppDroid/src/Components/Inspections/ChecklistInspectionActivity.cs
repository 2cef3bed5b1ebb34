/*
 * Hosts one checklist inspection, identified by the id passed through New. OnCreate shows a
 * spinner, adds the Finish menu item and starts Initialize. Initialize resolves the view model,
 * loads the inspection and fills the fragment container with the checkpoint list of its root
 * structure; the spinner is dismissed whether or not loading failed. Finishing, from the menu or
 * the base Back dialog, starts the summary screen for a result, and an Ok result reloads the
 * checklist page. Cancelling awaits the view model and closes the screen even when that call
 * throws.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Runs a checklist inspection (checklist, janitor, systems, quick audit): one page with the
    /// checklist's checkpoints. Finish goes through the summary of empty mandatory checkpoints.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ChecklistInspectionActivity : AInspectionActivity, Toolbar.IOnMenuItemClickListener, ISummaryHandler
    {
        /// <summary>
        /// Menu item id, looked up again in ReloadFinishInspectionButton and matched in
        /// OnMenuItemClick.
        /// </summary>
        const int ToolBarMenuFinishId = 0;

        /// <summary>
        /// Matched in OnActivityResult to pick out the summary's result.
        /// </summary>
        const int InspectionSummaryRequestCode = 1;

        /// <summary>
        /// Extra key shared by New and OnCreate; changing one without the other makes OnCreate read
        /// -1.
        /// </summary>
        const string InspectionIdParam = "InspectionIdParam";

        int _inspectionId;

        InspectionViewModel ViewModel { get; set; }

        SpinningProgressDialog _progressDialog;

        BackBar _toolbar;

        /// <summary>
        /// Stores the id under the key that OnCreate reads.
        /// </summary>
        public static Intent New(Context context, int inspectionId)
        {
            var intent = new Intent(context, typeof(ChecklistInspectionActivity));
            intent.PutExtra(InspectionIdParam, inspectionId);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // -1 when the intent was not built through New.
            _inspectionId = Intent.GetIntExtra(InspectionIdParam, -1);
            SetContentView(Resource.Layout.activity_inspection);

            _progressDialog = new SpinningProgressDialog(this);
            _progressDialog.Show();

            _toolbar = FindViewById<BackBar>(Resource.Id.inspection_toolbar);

            // Must be added before any ReloadToolbar call, since ReloadFinishInspectionButton
            // finds the item by id and FindItem returns null when it is missing.
            _toolbar.AddMenuItem(ToolBarMenuFinishId, Localization.Finish, showAsAction: ShowAsAction.IfRoom);
            _toolbar.SetOnMenuItemClickListener(this);

            Initialize();
        }

        internal override async void CancelInspection()
        {
            try
            {
                await ViewModel.CancelInspection();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }
            // Reached after success or after a handled failure, so the screen closes on both paths
            // once cancelling was confirmed.
            Finish();
        }

        internal override void FinishInspection()
        {
            // The weak reference lets the summary call OnSummaryUpdated without keeping this
            // activity alive. The request code routes the summary's result back to
            // OnActivityResult.
            StartActivityForResult(InspectionSummaryActivity.New(this, _inspectionId, new WeakReference<ISummaryHandler>(this)), InspectionSummaryRequestCode);
        }

        internal override void ReloadFinishInspectionButton(bool isVisible)
        {
            _toolbar.Menu.FindItem(ToolBarMenuFinishId).SetVisible(isVisible);
        }

        /// <summary>
        /// async void: a failed load is reported and the screen closes.
        /// </summary>
        async void Initialize()
        {
            try
            {
                // The view is built only after Init completes, since LoadView reads Title and
                // Inspection from the view model.
                await LoadData();

                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);

                Finish();
            }

            // Runs after both the success path and the failure path, so the spinner does not
            // outlive the load.
            _progressDialog?.Dismiss();
        }

        async Task LoadData()
        {
            // Kept across calls, so a second LoadData reuses the same view model.
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<InspectionViewModel>();

            await ViewModel.Init(_inspectionId);
        }

        void LoadView()
        {
            _toolbar.Title = ViewModel.Title;

            // Replace, so loading again leaves one checklist page in the container.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment_container, InspectionChecklistCheckPointListFragment.New(_inspectionId, ViewModel.Inspection.RootStructureId))
                .Commit();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ToolBarMenuFinishId:
                    // Clears every stacked page down to the root before the summary opens. Unlike
                    // Back, this does not run the pages' validation.
                    SupportFragmentManager.PopBackStack(null, AndroidX.Fragment.App.FragmentManager.PopBackStackInclusive);
                    FinishInspection();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Back from the summary, or a mandatory checkpoint picked in it: the checklist is loaded
        /// again so it shows what was changed there.
        /// </summary>
        public void OnSummaryUpdated()
        {
            // A summary result that arrives before the first load finished has no view model to
            // build from, so it is ignored.
            if (ViewModel != null)
                LoadView();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Other request codes and a summary closed without Ok change nothing here.
            if (requestCode == InspectionSummaryRequestCode && resultCode == Result.Ok)
                OnSummaryUpdated();
        }
    }
}
