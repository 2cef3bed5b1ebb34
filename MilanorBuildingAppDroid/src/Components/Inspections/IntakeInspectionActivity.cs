/*
 * Hosts an intake inspection for one inspection id passed in the start intent. OnCreate shows a
 * progress dialog and adds a Finish toolbar item. It then starts Initialize, which loads the view
 * model asynchronously, dismisses the dialog and swaps in the intake fragment for the inspection's
 * root structure. If loading fails, the exception is passed to ExceptionHelper and the activity
 * closes. Choosing Finish clears the fragment back stack and opens the finish screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Milanor.Building.App.Droid.Components.Inspections.Finish;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    /// <summary>
    /// Orientation and screen size changes are handled without recreating the activity, so the
    /// loaded view model and fragment survive rotation.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class IntakeInspectionActivity : AInspectionActivity,
        AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, IOptionHandler<InspectionOptionType>
    {
        /// <summary>
        /// This item id is used to add the Finish item, to look it up when changing its visibility,
        /// and to match clicks on it.
        /// </summary>
        const int ToolBarMenuFinishId = 0;

        const string InspectionIdParam = "InspectionIdParam";

        int _inspectionId;

        InspectionViewModel ViewModel { get; set; }

        SpinningProgressDialog _progressDialog;

        BackBar _toolbar;

        public static Intent New(Context context, int inspectionId)
        {
            var intent = new Intent(context, typeof(IntakeInspectionActivity));
            intent.PutExtra(InspectionIdParam, inspectionId);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the intent has no id, this yields -1.
            _inspectionId = Intent.GetIntExtra(InspectionIdParam, -1);
            SetContentView(Resource.Layout.intake_inspection_activity);

            _progressDialog = new SpinningProgressDialog(this);
            _progressDialog.Show();

            _toolbar = FindViewById<BackBar>(Resource.Id.inspection_toolbar);

            _toolbar.AddMenuItem(ToolBarMenuFinishId, Localization.Finish, showAsAction: ShowAsAction.IfRoom);
            _toolbar.SetOnMenuItemClickListener(this);

            Initialize();
        }

        internal override async void CancelInspection()
        {
            // The activity closes only after the view model's cancel has completed.
            await ViewModel.CancelInspection();
            Finish();
        }
        
        internal override void FinishInspection()
        {
            StartActivity(InspectionFinishActivity.New(this, _inspectionId));
        }

        internal override void ReloadFinishInspectionButton(bool isVisible)
        {   
            // Shows or hides the Finish item added in OnCreate.
            _toolbar.Menu.FindItem(ToolBarMenuFinishId).SetVisible(isVisible);
        }

        /// <summary>
        /// This is async void, so the catch here is the only handler for failures in LoadData or
        /// LoadView.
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
        }

        async Task LoadData()
        {
            // The view model is resolved only once, and later loads reuse the same instance.
            if (ViewModel == null)
                ViewModel = IocConfig.Resolve<InspectionViewModel>();

            await ViewModel.Init(_inspectionId);
        }

        void LoadView()
        {
            // Dismisses the dialog shown in OnCreate once the data is in.
            _progressDialog?.Dismiss();

            SetTitle(ViewModel.Title);

            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment_container, InspectionStructureIntakeFragment.New(_inspectionId, ViewModel.Inspection.RootStructureId))
                .Commit();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ToolBarMenuFinishId:
                    // Popping with a null name and the inclusive flag removes every back stack
                    // entry before the finish screen starts.
                    SupportFragmentManager.PopBackStack(null, AndroidX.Fragment.App.FragmentManager.PopBackStackInclusive); 
                    FinishInspection();
                    return true;
            }

            return false;
        }
        
        public void SetTitle(string title)
        {
            // Guards against a call made before OnCreate has found the toolbar.
            if (_toolbar != null)
                _toolbar.Title = title;
        }
    }
}
