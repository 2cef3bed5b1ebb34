/*
 * Shows a dialog for editing one inspection action and, when asked, the description and multimedia
 * of its issue. DisplayAt puts the ids and the edit flag into a Bundle, and OnCreate reads them
 * back. OnCreateView builds the views in code and starts an asynchronous load, which resolves the
 * view model, fills the panels and binds validation. MapView copies the edits from the views into
 * the view model; both Validate and Save call it, and Save runs from OnPause, so leaving the
 * dialog persists the changes. Delete removes the action, and the issue when it is being edited,
 * and then closes the dialog.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    /// <summary>
    /// Acts as the click listener for the title's close button and for the Save and Delete buttons.
    /// It also receives the callbacks from ActionEditDetailsView.
    /// </summary>
    public class IssueActionEditFragment : DialogFragment, IValidationComponent, View.IOnClickListener, IActionEditDetailsHandler
    {
        private Guid _actionId;
        private int _issueId;
        private bool _editIssue;
        private double _dialogWidthFactor;

        private const string ActionIdParam = "ActionIdParam";
        private const string IssueIdParam = "IssueIdParam";
        private const string EditIssueParam = "EditIssueParam";
        
        public const string FragmentTag = "ActionEditFragment";

        private EditIssueActionViewModel ViewModel { get; set; }
        /// <summary>
        /// The handler is held weakly, so the dialog does not keep its caller alive. It is set only
        /// in New and is not stored in Arguments, so a fragment that the system recreates has a
        /// null Handler and skips the update notification.
        /// </summary>
        public WeakReference<IActionEditHandler> Handler { get; private set; }

        private ActionEditDetailsView _detailsPanel;
        private PanelView _editIssuePanel;
        private ObservationDescriptionView _observationDescriptionView;
        private ViewGroup _issueMultimediaLayout;

        private Button _deleteButton;
        private Button _saveButton;
        private LinearLayout _saveToolbarLayout;
        private DialogTitleView _dialogTitleView;

        public static void DisplayAt(
            FragmentManager fm,
            View parentView,
            Guid actionId,
            int issueId,
            IActionEditHandler handler = null,
            bool editIssue = default)
        {
            // Only one instance is shown at a time; it is added and looked up under FragmentTag.
            var existingFragment = fm.FindFragmentByTag(FragmentTag);
            // If a dialog with this tag already exists, the call does nothing, even when a
            // different actionId is passed.
            if (existingFragment is null)
            {
                var inspectionEditFragment = New(actionId, issueId, new WeakReference<IActionEditHandler>(handler), editIssue);
                inspectionEditFragment.Show(fm, FragmentTag);
            }
        }

        private static IssueActionEditFragment New(Guid actionId, int? issueId, WeakReference<IActionEditHandler> handler, bool editIssue)
        {
            var args = new Bundle();
            args.PutString(ActionIdParam, actionId.ToString());
            args.PutNullableInt(IssueIdParam, issueId);
            args.PutBoolean(EditIssueParam, editIssue);
            return new IssueActionEditFragment
            {
                Arguments = args,
                Handler = handler
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Parses the Guid string that New wrote, so the id survives recreation of the
            // fragment.
            _actionId = Guid.Parse(Arguments.GetString(ActionIdParam));
            _issueId = Arguments.GetInt(IssueIdParam);
            _editIssue = Arguments.GetBoolean(EditIssueParam);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Context.HideKeyboard();

            _dialogWidthFactor = Resources.IsTabletMode() ? 0.7 : 0.97;

            // This wrapper, not the inflated layout, is returned as the fragment's view.
            var containerView = new FrameLayout(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            var view = inflater.Inflate(Resource.Layout.fragment_inspection_action_edit, container, false);
            containerView.AddView(view);

            var transparentPanel = view.FindViewById<LinearLayout>(Resource.Id.inspection_issue_action_edit_container);
            transparentPanel.Focusable = true;
            // BeforeDescendants lets the container take focus before its children, so no text
            // field grabs focus when the dialog opens. Disabling the Changing transition stops
            // resize animations while panels fill in.
            transparentPanel.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            transparentPanel.LayoutTransition.DisableTransitionType(Android.Animation.LayoutTransitionType.Changing);
            transparentPanel.SetPadding(0, 0, 0, 0);

            _dialogTitleView = new DialogTitleView(Context) { Text = string.Format(Localization.AddItem, Localization.Issue) };
            _dialogTitleView.SetCloseActionListener(this);
            transparentPanel.AddView(_dialogTitleView);

            transparentPanel.AddView(_detailsPanel = new ActionEditDetailsView(Context) { ActionDetailsHandler = this, Title = Localization.ActionDetails });

            // The issue panel, the description view and the multimedia frame exist only when
            // _editIssue is set. Otherwise they stay null, and the null checks in MapView,
            // BindValidation, LoadIssueDetailView and OnDismiss depend on that.
            if(_editIssue)
            {
                _editIssuePanel = new PanelView(Context) { Title = Localization.Issue };
                _observationDescriptionView = new ObservationDescriptionView(Context);
                // Subscribed here and removed in OnDismiss.
                _observationDescriptionView.DescriptionView.TextChanged += ObservationTextChanged;
                _editIssuePanel.AddView(_observationDescriptionView);
                _editIssuePanel.AddView(_issueMultimediaLayout = new FrameLayout(Context) { Id = View.GenerateViewId() });
                transparentPanel.AddView(_editIssuePanel);
            }

            transparentPanel.AddView(_deleteButton = new Button(Context) { Text = Localization.Delete });
            _deleteButton.SetTextColor(Context.GetColorCompat(Resource.Color.primaryDark));
            _deleteButton.SetOnClickListener(this);
            _deleteButton.SetMargins(bottom: Resources.MarginXXLarge());
            _deleteButton.RequestLayout();
            SetUpSaveToolBar(view);

            // Initialize is async void, so this method returns before the data arrives and the
            // panels stay empty until LoadView runs.
            Initialize();

            return containerView;
        }

        private void SetUpSaveToolBar(View view)
        {
            _saveToolbarLayout = new LinearLayout(Context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, Resources.ClickableRowHeight(), GravityFlags.Bottom),
                Orientation = Orientation.Vertical
            };
            _saveToolbarLayout.SetBackgroundColor(this.Context.GetColorCompat(Resource.Color.white));
            _saveToolbarLayout.SetGravity(GravityFlags.Right);
            _saveToolbarLayout.AddView(new Divider(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2) });
            // Save starts disabled. Only ObservationTextChanged enables it, and that handler is
            // attached only when the issue is edited, so without issue editing the button stays
            // disabled.
            _saveToolbarLayout.AddView(_saveButton = new Button(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent), Text = Localization.Save, Enabled = false });
            _saveButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _saveButton.SetTextColor(this.Context.GetColorCompat(Resource.Color.primary));
            _saveButton.SetOnClickListener(this);
            var layout = view.FindViewById<FrameLayout>(Resource.Id.fragment_issue_action_edit_dialog_container);
            // Inserts the toolbar as the second child of the dialog frame, and its bottom gravity
            // pins it to the foot of the dialog.
            layout.AddView(_saveToolbarLayout, 1);
        }

        /// <summary>
        /// If loading or filling the views fails, the error is reported and the dialog is closed
        /// rather than left half filled.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                await LoadData();
                LoadView();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, ViewModel, Context);
                Dismiss();
            }
        }

        private async Task LoadData()
        {
            // Keeps an existing view model and resolves one from the IoC container only the first
            // time.
            ViewModel = ViewModel ?? Milanor.Building.App.ViewModel.IocConfig.Resolve<EditIssueActionViewModel>();
            await ViewModel.Load(_actionId, _issueId);
        }

        public override void OnResume()
        {
            base.OnResume();

            if (Activity is Droid.Components.Common.SplitViewActivity splitViewActivity)
            {
                splitViewActivity.BackBarSubtitle = Localization.ActionDetails;
            }

            // On phones the window width is 97% of the display width, truncated. For a 1080 px
            // display that is 1047.6, giving 1047. The height wraps the content. On tablets the
            // default size is kept.
            if (!Resources.IsTabletMode())
            {
                var window = Dialog.Window;
                var size = new Android.Graphics.Point();
                window.WindowManager.DefaultDisplay.GetSize(size);
                window.SetLayout((int)(size.X * 0.97), WindowManagerLayoutParams.WrapContent);
            }

            base.OnResume();
        }

        public override void OnPause()
        {
            // Save comes before base.OnPause. Dismissing also pauses the fragment, so this is
            // where edits are written. Because Save is async void, the write can finish after this
            // method returns.
            Save();
            base.OnPause();
            if (Activity is SplitViewActivity splitViewActivity) splitViewActivity.BackBarSubtitle = null;
        }

        public async Task<bool> Validate()
        {
            // Checks only when the issue is being edited, exists, is not deleted and editing is
            // allowed. In every other case, and when an exception is caught, the result is true.
            if(_editIssue && ViewModel.Issue?.IsDeleted == false && ViewModel.AllowEdit)
            {
                try
                {
                    MapView();
                    return ViewModel.Validate().IsValid;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, ViewModel, Context);
                }
            }
            return true;
        }

        private async void Save()
        {
            // A null view model, action or issue makes these comparisons false, so nothing is
            // saved. The issue must also exist and not be deleted even when only the action is
            // being edited.
            if(ViewModel?.Action?.IsDeleted == false && ViewModel?.Issue?.IsDeleted == false && ViewModel.AllowEdit)
            {
                try
                {
                    // need the updated comments from dialog
                    MapView();

                    // The action is saved first, and the issue only when its panel is shown.
                    await ViewModel.Save();
                    if (_editIssue)
                    {
                        await ViewModel.SaveIssue();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, ViewModel, Context);
                }
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            if (_observationDescriptionView?.DescriptionView != null)
            {
                _observationDescriptionView.DescriptionView.TextChanged -= ObservationTextChanged;
            }

            base.OnDismiss(dialog);
        }

        private void ObservationTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Text made only of whitespace counts as empty and disables Save.
            _saveButton.Enabled = !string.IsNullOrWhiteSpace(_observationDescriptionView.DescriptionView.Text);
            var color = _saveButton.Enabled ? this.Context.GetColorCompat(Resource.Color.primaryLight) : this.Context.GetColorCompat(Resource.Color.primary);
            _saveButton.SetTextColor(color);
        }

        private void MapView()
        {
            if(_detailsPanel != null)
            {
                _detailsPanel.MapView();
            }

            if(_editIssue)
            {
                if (_observationDescriptionView?.DescriptionView != null)
                {
                    // A blank description is stored as null rather than as whitespace, so the
                    // IssueDescription rule sees it as missing.
                    ViewModel.Issue.Description = string.IsNullOrWhiteSpace(_observationDescriptionView.DescriptionView.Text) ? null : _observationDescriptionView.DescriptionView.Text;
                }
            }
        }

        private void LoadView()
        {
            // The order matters: BindValidation expects the description view and the view model to
            // be in place.
            LoadActionDetailsView();
            LoadIssueDetailView();
            LoadDeleteButtonView();

            BindValidation();
        }

        private void BindValidation()
        {
            if (_observationDescriptionView?.DescriptionView != null)
            {
                // The rule is looked up by the enum member's name as a string.
                ViewModel.ValidationRules.Get(ValidationRuleType.IssueDescription.ToString()).BindToView(_observationDescriptionView.DescriptionView);
            }
        }

        private void LoadActionDetailsView()
        {
            if (_detailsPanel == null) return;
            _detailsPanel.Action = ViewModel.Action;
            _detailsPanel.InterventionTeams = ViewModel.AvailableInterventionTeams;
            _detailsPanel.InterventionTeam = ViewModel.InterventionTeam;
            _detailsPanel.ElementPath = ViewModel.ElementPath;
            _detailsPanel.LocationPath = ViewModel.LocationPath;
            _detailsPanel.AllowEdit = ViewModel.AllowEdit;
        }

        private void LoadIssueDetailView()
        {
            // LoadView runs after an await, so the dialog may already be closing. The guards skip
            // the child transaction unless the fragment still has a context and is neither being
            // removed nor detached.
            if (_editIssuePanel != null && Context != null && !IsRemoving && !IsDetached)
                ChildFragmentManager.BeginTransaction().Replace(_issueMultimediaLayout.Id, MultimediaFragment.New(issueId: _issueId))
                .Commit();
        }

        private void LoadDeleteButtonView()
        {
            if(_deleteButton != null)
            {
                // Users who cannot edit do not see Delete at all.
                _deleteButton.Visibility = ViewModel.AllowEdit ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public async void OnClick(View v)
        {
            if (v == _dialogTitleView.CloseButton)
            {
                Dismiss();
            }

            if (v == _saveButton)
            {
                // Save only notifies the handler and closes the dialog. The actual writing happens
                // in OnPause while the dialog is being dismissed.
                Handler?.TryGetTarget()?.OnActionUpdated(_actionId);
                Dismiss();
            }
            else if(v == _deleteButton)
            {
                try
                {
                    // The action is deleted before the issue. The dialog is dismissed even if
                    // either delete throws.
                    await ViewModel.Delete();
                    if (_editIssue)
                    {
                        await ViewModel.DeleteIssue();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, ViewModel, Context);
                }
                Dismiss();
            }
        }

        public void OnUrgencyChanged(UrgencyType? urgency)
        {
        }

        public void OnActionTypeChanged(ActionType actionType)
        {
        }

        public void OnInterventionTeamChanged(Guid? interventionTeamId)
        {
            // The team choice made in the details panel is forwarded to the view model.
            ViewModel.AssignInterventionTeam(interventionTeamId);
        }
    }
}
