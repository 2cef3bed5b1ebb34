/*
 * Runs a three-step wizard that creates a building or site: pick a structure type, enter the
 * address, then choose how to continue. BuildingWizardPagerAdapter owns the step views and the
 * selected step. Each step change asks this activity to Validate the target step, which first
 * copies view state into CreateBuildingOrSiteViewModel through MapView. Only on success does the
 * adapter record the step and call back OnStepSelected, which fills the step views and sets the
 * buttons. Every finishing path saves through SaveAsync and opens the next screen only when a
 * summary comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Milanor.Building.App.Droid.Components.Buildings.Wizard;
using Milanor.Building.App.Droid.Components.Inspections;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
                  WindowSoftInputMode = SoftInput.AdjustResize)]
    public class BuildingOrSiteCreateActivity : AppCompatActivity, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, View.IOnClickListener, IBuildingWizardHandler, IBuildingFinishHandler
    {
        private ViewGroup _layout;
        private ProgressBar _progress;
        private BackBar _toolbar;
        private BuildingWizardPagerAdapter _wizardPagerAdapter;
        private WizardView _wizardView;
        private Button _backButton;
        private Button _nextButton;

        /// <summary>
        /// Menu item id for the toolbar's cancel action, matched in OnMenuItemClick.
        /// </summary>
        private const int ToolBarMenuCancelId = 1;

        public CreateBuildingOrSiteViewModel ViewModel { get; private set; }

        public static Intent New(Context context)
        {
            var intent = new Intent(context, typeof(BuildingOrSiteCreateActivity));
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.generic_formActivity);

            _layout = FindViewById<ViewGroup>(Resource.Id.formLayout);

            // The form stays hidden behind the progress bar until LoadView has attached the
            // wizard.
            _layout.Visibility = ViewStates.Invisible;
            // Lets the container take focus ahead of its children, so no wizard input is focused
            // when the form first appears.
            _layout.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            _layout.FocusableInTouchMode = true;

            _progress = FindViewById<ProgressBar>(Resource.Id.formProgress);
            _progress.Visibility = ViewStates.Visible;

            _toolbar = FindViewById<BackBar>(Resource.Id.toolbar);
            _toolbar.Title = Localization.BuildingSetup;
            _toolbar.AddMenuItem(ToolBarMenuCancelId, Localization.Cancel, Resource.Drawable.ic_baseline_close_24);
            _toolbar.SetOnMenuItemClickListener(this);

            // The adapter numbers these three steps 1 to 3. A zero height with weight 1 makes the
            // wizard fill the height left over by the navigation buttons.
            _wizardView = new WizardView(this) { Steps = new List<WizardView.WizardStep>
            {
                new WizardView.WizardStep{ Title = Localization.Type },
                new WizardView.WizardStep{ Title = Localization.Address },
                new WizardView.WizardStep{ Title = Localization.Done }
            }, 
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0){ Weight = 1f}};

            _layout.AddView(_wizardView);

            // Back sits on the left and Next on the right of this frame, which is added below the
            // wizard.
            var navigationFrame = new FrameLayout(this) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };

            _backButton = new Button(this)
            {
                Text = Localization.Back,
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Left }
            };
            navigationFrame.AddView(_backButton);

            _backButton.SetTextColor(this.GetColorCompat(Resource.Color.textBackButton));

            _nextButton = new Button(this)
            {
                Text = Localization.Next,
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Right }
            };
            navigationFrame.AddView(_nextButton);

            _nextButton.SetTextColor(this.GetColorCompat(Resource.Color.textBackButton));

            _layout.AddView(navigationFrame);

            _backButton.SetOnClickListener(this);
            _nextButton.SetOnClickListener(this);

            Initialize();
        }

        public override void OnBackPressed()
        {
            // SelectedStep is 0 until a step is accepted and 1-based afterwards. From step 2 or 3,
            // Back moves one step earlier; from step 1, or before any step, it asks to cancel.
            if (_wizardPagerAdapter.SelectedStep > 1)
            {
                _wizardView.SelectStep(_wizardPagerAdapter.SelectedStep - 1);
            }
            else
            {
                Cancel();
            }
        }

        private void Initialize()
        {
            try
            {
                // LoadData is synchronous, so any failure resolving the view model is caught and
                // reported here, and the activity closes.
                LoadData();
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
                Finish();
            }
        }

        private void LoadData()
        {
            ViewModel ??= IocConfig.Resolve<CreateBuildingOrSiteViewModel>();
        }

        private void LoadView()
        {
            if (_layout != null &&
                ViewModel != null)
            {
                _toolbar.Subtitle = ViewModel.Title;

                // Attaching the adapter gives the WizardView its step views; the adapter holds
                // this activity only through a weak reference.
                _wizardView.SetWizardPagerAdapter(_wizardPagerAdapter = new BuildingWizardPagerAdapter(this) { Handler = new(this) });

                _progress.Visibility = ViewStates.Invisible;
                _layout.Visibility = ViewStates.Visible;
            }
        }

        private void LoadIdentificationView()
        {
            // StructureType has a value here because step 2 is selected only after Validate(2)
            // confirmed a type.
            _wizardPagerAdapter.Step2View.BuildingIdentificationView.StructureType = ViewModel.StructureType.Value;
            _wizardPagerAdapter.Step2View.BuildingIdentificationView.BuildingAddress = ViewModel.Address;
            _wizardPagerAdapter.Step2View.BuildingIdentificationView.BuildingReference = ViewModel.BuildingReference;

            // Binds the address rule (a residence name or a street) to the residence input so the
            // field shows validation errors.
            ViewModel.ValidationRules.Get(ValidationRuleType.AddressMinimumRequired.ToString())
                .BindToView(_wizardPagerAdapter.Step2View.BuildingIdentificationView.ResidenceInput);
        }

        private void LoadDoneView()
        {
            // Without a type, the finish view is left as it was.
            if (!ViewModel.StructureType.HasValue) return;

            // Hides the keyboard left open by the address fields before showing the finish
            // options.
            this.HideKeyboard();

            _wizardPagerAdapter.Step3View.LoadView(ViewModel.Address.ResidenceOrAddress(), ViewModel.StructureType.Value, ViewModel.HasIntakeInspectionProduct);
            _wizardPagerAdapter.Step3View.FinishHandler = new WeakReference<IBuildingFinishHandler>(this);
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Returning false leaves every other menu item to default handling.
            if (item.ItemId != ToolBarMenuCancelId) return false;

            Cancel();

            return true;
        }

        public void Cancel()
        {
            // Only Yes proceeds; No passes a null listener, so the dialog simply closes.
            new AlertDialog.Builder(this)
                .SetTitle(Localization.Cancel)
                .SetMessage(Localization.AreYouSure)
                .SetPositiveButton(Localization.Yes, (sender, args) => ConfirmCancel())
                .SetNegativeButton(Localization.No, (IDialogInterfaceOnClickListener)null)
                .Show();
        }

        private async void ConfirmCancel()
        {
            try
            {
                // ViewModel.Cancel is awaited before leaving; if it fails, the error is reported
                // and the activity still closes.
                await ViewModel.Cancel();

                var intent = MainTabActivity.New(this, MainTabActivity.MainTabTypes.Buildings, MainTabActivity.SyncType.StartIfNecessary);
                // ClearTop brings an existing MainTabActivity forward and closes the screens above
                // it.
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
                Finish();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
                Finish();
            }
        }

        public void OnStepSelected(int step)
        {
            // With three steps, step 1 shows only Next, step 2 shows both buttons, and step 3
            // hides both, leaving only the finish view's own actions.
            _backButton.Visibility = step == 1 || step == _wizardPagerAdapter.Steps.Count ? ViewStates.Gone : ViewStates.Visible;
            _nextButton.Visibility = step == _wizardPagerAdapter.Steps.Count ? ViewStates.Gone : ViewStates.Visible;

            // Step 1 needs no loading; steps 2 and 3 refresh their views from the view model each
            // time they are entered.
            switch (step)
            {
                case 2:
                    LoadIdentificationView();
                    break;
                case 3:
                    LoadDoneView();
                    break;
            }
        }

        private void MapView()
        {
            // The type is always copied; the rest is copied only once the identification view
            // exists and holds an address.
            ViewModel.StructureType = _wizardPagerAdapter.Step1View.SelectedType;

            if (_wizardPagerAdapter.Step2View.BuildingIdentificationView?.BuildingAddress == null) return;

            _wizardPagerAdapter.Step2View.BuildingIdentificationView?.MapView();
            ViewModel.BuildingReference = _wizardPagerAdapter.Step2View.BuildingIdentificationView?.BuildingReference;
            // SingleOrDefault yields the one attached media item, or null when there is none; more
            // than one item would throw.
            ViewModel.Multimedium = _wizardPagerAdapter.Step2View.MultimediaFragment?.Multimedia?.SingleOrDefault();
        }

        public bool Validate(int goToStep)
        {
            // Mapping first means validation sees what is currently on screen.
            MapView();

            switch (goToStep)
            {
                // Moving to step 2 needs a type and shows a toast when it is missing. Moving to
                // step 3 needs a type and a valid address, with no toast here. Step 1 is always
                // allowed.
                case 2:
                    if (!ViewModel.StructureType.HasValue)
                    {
                        Toast.MakeText(this, Localization.SelectBuildingTypeAlert, ToastLength.Short).Show();
                        return false;
                    }
                    break;
                case 3:
                    return ViewModel.StructureType != null && ViewModel.ValidateAddress().IsValid;
            }

            return true;
        }

        /// <summary>
        /// Returns null after reporting any exception, so callers test for null instead of
        /// catching.
        /// </summary>
        private async Task<BuildingSummary> SaveAsync()
        {
            try
            {
                MapView();

                var buildingSummary = await ViewModel.Save();

                return buildingSummary;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, this);
            }

            return null;
        }

        public async void OnClick(View v)
        {
            if (v == _backButton)
            {
                OnBackPressed();
            }
            else if (v == _nextButton)
            {
                if (_wizardPagerAdapter.SelectedStep == _wizardPagerAdapter.Steps.Count) // we are on the done step and user tapped done
                {
                    // The progress dialog is dismissed whether or not the save returned a summary.
                    var progress = new SpinningProgressDialog(this);
                    progress.Show();

                    var result = await SaveAsync();

                    if (result != null)
                    {
                        StartActivity(BuildingDetailActivity.New(this, result.StructureId));
                        Finish();
                    }

                    progress.Dismiss();
                }
                else
                {
                    // Advances one step through the WizardView rather than setting SelectedStep,
                    // which only the adapter changes.
                    _wizardView.SelectStep(_wizardPagerAdapter.SelectedStep + 1);
                }
            }
        }

        /// <summary>
        /// Finish-step action that saves the new structure and opens an intake inspection for it.
        /// </summary>
        public async void StartIntake()
        {
            var progress = new SpinningProgressDialog(this);
            progress.Show();

            var result = await SaveAsync();

            if (result != null)
            {
                try
                {
                    // Runs only after a successful save, using the new structure id. If creating
                    // the inspection fails, the error is reported and the wizard still closes,
                    // leaving the saved building.
                    var inspection = await ViewModel.CreateIntakeInspection(result.StructureId);
                    StartActivity(IntakeInspectionActivity.New(this, inspection.Id.Value));
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, ApplicationContext);
                }

                Finish();
            }

            progress.Dismiss();
        }

        public async void ContinueConfiguration()
        {
            var progress = new SpinningProgressDialog(this);
            progress.Show();

            var result = await SaveAsync();

            if (result != null)
            {
                // A site opens its building list with the site editor above it, and a building
                // opens its detail screen with the building editor above it; starting the editor
                // second puts it on top.
                if (ViewModel.StructureType == StructureType.Site)
                {
                    StartActivity(BuildingsActivity.New(this, result.StructureId));
                    StartActivity(SiteEditActivity.New(this, result.StructureId));
                }
                else
                {
                    StartActivity(BuildingDetailActivity.New(this, result.StructureId));
                    StartActivity(BuildingEditActivity.New(this, result.StructureId));
                }

                Finish();
            }

            progress.Dismiss();
        }

        /// <summary>
        /// Saves and opens the new structure's detail screen, the same end as pressing Next on the
        /// last step.
        /// </summary>
        public async void GoToDashboard()
        {
            var progress = new SpinningProgressDialog(this);
            progress.Show();

            var result = await SaveAsync();

            if (result != null)
            {
                StartActivity(BuildingDetailActivity.New(this, result.StructureId));
                Finish();
            }

            progress.Dismiss();
        }
    }

    /// <summary>
    /// Supplies the three step views by 1-based step number and gates step changes. A change is
    /// kept only when the handler's Validate accepts it, and the handler is then told the new step.
    /// </summary>
    internal class BuildingWizardPagerAdapter : WizardPagerAdapter
    {
        public CreateBuildingTypeStepView Step1View { get; set; }
        public CreateBuildingAddressStepView Step2View { get; set; }
        public CreateBuildingFinishedStepView Step3View { get; set; }
        /// <summary>
        /// 0 until the first accepted step change; 1 to 3 afterwards.
        /// </summary>
        public int SelectedStep { get; private set; }
        public WeakReference<IBuildingWizardHandler> Handler { get; set; }

        public BuildingWizardPagerAdapter(Context context)
        {
            Step1View = new CreateBuildingTypeStepView(context);
            Step2View = new CreateBuildingAddressStepView(context);
            Step3View = new CreateBuildingFinishedStepView(context);
        }

        public override View GetView(Context context, int step)
        {
            switch (step)
            {
                case 1:
                    return Step1View;
                case 2:
                    return Step2View;
                case 3:
                    return Step3View;
                default:
                    // Steps outside 1 to 3 throw instead of returning a view.
                    throw new Exception($"Uknown step: {step}");
            }
        }

        internal override bool OnStepSelected(int step)
        {
            // A missing or collected handler counts as invalid, so the step does not change.
            var valid = Handler?.TryGetTarget()?.Validate(step) ?? false;

            if (valid)
            {
                SelectedStep = step;
                Handler?.TryGetTarget()?.OnStepSelected(SelectedStep);
            }

            return valid;
        }
    }
}
