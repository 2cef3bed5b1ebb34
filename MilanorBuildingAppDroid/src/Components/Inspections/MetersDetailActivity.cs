/*
 * Loads the inspection whose id the intent carries, showing a spinning dialog until the inspection
 * view model has initialised, then sets the toolbar title and puts the meters page into the
 * fragment container. The toolbar's Finish item empties the fragment back stack and opens the
 * finish screen for the same inspection id. CancelInspection waits for the meters page to cancel
 * before closing, and ReloadFinishInspectionButton shows or hides the Finish item.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Runs a meter reading inspection: one page with the meters of the building and their
    /// readings.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MetersDetailActivity : AInspectionActivity, Toolbar.IOnMenuItemClickListener
    {
        /// <summary>
        /// Id of the Finish menu item; OnMenuItemClick matches on it and
        /// ReloadFinishInspectionButton finds the item by it.
        /// </summary>
        const int ToolBarMenuFinishId = 0;

        const string InspectionIdParam = "InspectionIdParam";

        int _inspectionId;

        InspectionViewModel ViewModel { get; set; }

        InspectionMetersDetailFragment _metersFragment;

        SpinningProgressDialog _progressDialog;

        BackBar _toolbar;

        /// <summary>
        /// OnCreate reads the inspection id back from this extra.
        /// </summary>
        public static Intent New(Context context, int inspectionId)
        {
            var intent = new Intent(context, typeof(MetersDetailActivity));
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

            _toolbar.AddMenuItem(ToolBarMenuFinishId, Localization.Finish, showAsAction: ShowAsAction.IfRoom);
            _toolbar.SetOnMenuItemClickListener(this);

            // Initialize is async void, so OnCreate returns before the data is loaded, and the
            // dialog shown above stays until the load ends.
            Initialize();
        }

        /// <summary>
        /// The meters page cancels the inspection; its errors are reported there.
        /// </summary>
        internal override async void CancelInspection()
        {
            if (_metersFragment != null)
                await _metersFragment.CancelInspection();
            // The screen closes even when no meters page exists yet, for example when the load has
            // not finished.
            Finish();
        }

        internal override void FinishInspection()
        {
            StartActivity(InspectionFinishActivity.New(this, _inspectionId));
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
                await LoadData();

                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);

                Finish();
            }

            // The dialog is dismissed after success and after failure alike.
            _progressDialog?.Dismiss();
        }

        async Task LoadData()
        {
            // The view model is resolved only once, so a later LoadData reuses it.
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<InspectionViewModel>();

            await ViewModel.Init(_inspectionId);
        }

        void LoadView()
        {
            _toolbar.Title = ViewModel.Title;

            // Replace leaves only the meters page in the container, and the field keeps it for
            // CancelInspection.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment_container, _metersFragment = InspectionMetersDetailFragment.New(_inspectionId))
                .Commit();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ToolBarMenuFinishId:
                    // A null name with the inclusive flag pops every back stack entry before the
                    // finish screen starts.
                    SupportFragmentManager.PopBackStack(null, AndroidX.Fragment.App.FragmentManager.PopBackStackInclusive);
                    FinishInspection();
                    return true;
            }

            // Other items are not handled here.
            return false;
        }
    }
}
