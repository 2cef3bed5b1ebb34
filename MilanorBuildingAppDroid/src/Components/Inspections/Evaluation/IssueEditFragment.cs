/*
 * Edits a single inspection issue in a non-cancelable dialog: where it is, what was observed
 * (category, description, urgency, media), the jobs attached to it, and whether it goes into the
 * report. DisplayAt or New packs the launch values into Arguments, OnCreate reads them back, and
 * OnCreateView builds a fixed shell before starting LoadData. LoadData loads the view model and
 * then LoadView fills every panel from it. User edits go back into the view model through MapView
 * before validating, saving or adding a job. Under the maintenance subscription, the executor and
 * due date of the single job are mirrored from action-list events into fields, and the save button
 * checks them. Results go to the weakly held Handler, and then the dialog dismisses itself.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Uri = Android.Net.Uri;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    /// <summary>
    /// The views built here register this instance as their listener, so OnClick and
    /// OnCheckedChanged branch on which view fired instead of each view having its own listener
    /// object.
    /// </summary>
    public class IssueEditFragment : DialogFragment, IValidationComponent,
        View.IOnClickListener, IDropDownHandler<IssueCategoryType>, IActionEditHandler, IDropDownHandler<ActionType>,
        CompoundButton.IOnCheckedChangeListener, IMultimediaHandler
    {
        /// <summary>
        /// Resolved from the IoC container on the first LoadData and kept for later reloads; every
        /// panel reads from it and MapView writes edits back into it.
        /// </summary>
        public EditIssueViewModel ViewModel { get; private set; }
        /// <summary>
        /// Held weakly so the dialog does not keep the calling screen alive; it is set only in New
        /// and is not stored in Arguments, so an instance recreated from its arguments has no
        /// handler and reports nothing.
        /// </summary>
        public WeakReference<IIssueEditHandler> Handler { get; private set; }

        /// <summary>
        /// Copied from Arguments in OnCreate; these decide which fields can be changed and which
        /// buttons appear.
        /// </summary>
        private int _issueId;
        private int? _inspectionId;
        private bool _allowSelectCategory;
        private bool _allowSelectLocation;
        private bool _showActions;
        /// <summary>
        /// Set by the action list's team-changed event: true when the chosen team id is null or
        /// empty, meaning the typed name and email describe an executor that save has to create
        /// first.
        /// </summary>
        private bool _isNewExecutor;
        private bool _isNew;
        /// <summary>
        /// Share of the screen width the dialog takes; chosen in OnCreateView and applied in
        /// OnStart, e.g. 0.7 on a 1200 px tablet screen gives an 840 px wide dialog.
        /// </summary>
        private double _dialogWidthFactor;
        /// <summary>
        /// Set by OnMultimediaUpdated and read by IsEmpty.
        /// </summary>
        private bool _multimediaUpdated = false;
        /// <summary>
        /// Executor and due date for the maintenance job, captured from the action list's events
        /// rather than read from its views; MapLiteAction, SaveIssue and the save-button checks use
        /// them.
        /// </summary>
        private Guid? _interventionTeamId;
        private string _interventionTeamName;
        private string _interventionTeamEmail;
        private DateTimeOffset? _dueDate;

        private ProgressBar _progress;
        private IssuePanelView _locationPanel;
        private ObservationDescriptionView _observationDescriptionView;
        private StructureSelectorLabelView _locationView;
        private SplitLabelView _checkPointView;
        private IssuePanelView _observationPanel;
        private DropDownEnumLabelView<IssueCategoryType> _kindOfProblemView;
        private StructureSelectorLabelView _elementSelectorView;
        private SplitLabelView _urgencyView;
        private Switch _urgencySwitch;
        private FrameLayout _mediaLayout;
        private DropDownEnumLabelView<ActionType> _typeOfJobView;
        private CenteredTextInputEditText _directiveDescriptionView;
        private DateTimeEditText _dueDateView;
        private IssueActionListView _actionsView;
        private ButtonRowView _addActionButton;
        private CardView _includeLayout;
        private SplitLabelView _includeView;
        private CheckBox _includeCheckBox;
        private Button _removeResolveButton;
        private Button _saveButton;
        private DialogTitleView _dialogTitleView;
        private SplitLabelView _copyButtonView;
        private LinearLayout _saveToolbarLayout;
        private LinearLayout _innerLayout;
        private IconView _qrIcon;

        /// <summary>
        /// Hosted in _mediaLayout through the child fragment manager; its QR camera is also opened
        /// from the location panel's icon.
        /// </summary>
        private MultimediaFragment _multimediaFragment;

        /// <summary>
        /// Opens the editor under a fixed tag and does nothing if a fragment with that tag is
        /// already attached, so repeated taps open only one dialog. The handler is wrapped in a
        /// WeakReference even when it is null.
        /// </summary>
        public static void DisplayAt(FragmentManager fm, View parentView, int issueId, bool isNew,
            int? inspectionId = null,
            IIssueEditHandler handler = null, bool allowSelectCategory = false, bool allowSelectLocation = false, bool showActions = true)
        {
            if (fm.FindFragmentByTag("IssueEditFragment") == null)
            {
                var fragment = IssueEditFragment.New(issueId, isNew, inspectionId,
                    new WeakReference<IIssueEditHandler>(handler), allowSelectCategory, allowSelectLocation, showActions);
                fragment.Show(fm, "IssueEditFragment");
            }
        }

        /// <summary>
        /// Bundle keys shared by New and OnCreate; a key changed in one place but not the other
        /// makes OnCreate read defaults.
        /// </summary>
        private const string IssueIdParam = "IssueIdParam";
        private const string InspectionIdParam = "InspectionIdParam";
        private const string AllowSelectCategoryParam = "AllowSelectCategoryParam";
        private const string AllowSelectLocationParam = "AllowSelectLocationParam";
        private const string IsNew = "IsNew";
        private const string ShowActionsParam = "ShowActionsParam";

        /// <summary>
        /// Plain values go into Arguments so that they survive the framework recreating the
        /// fragment, while the handler is only assigned to the property.
        /// </summary>
        public static IssueEditFragment New(int issueId, bool isNew, int? inspectionId, WeakReference<IIssueEditHandler> handler, bool allowSelectCategory, bool allowSelectLocation, bool showActions)
        {
            var bundle = new Bundle();
            bundle.PutInt(IssueIdParam, issueId);
            bundle.PutNullableInt(InspectionIdParam, inspectionId);
            bundle.PutBoolean(AllowSelectCategoryParam, allowSelectCategory);
            bundle.PutBoolean(AllowSelectLocationParam, allowSelectLocation);
            bundle.PutBoolean(IsNew, isNew);
            bundle.PutBoolean(ShowActionsParam, showActions);
            return new IssueEditFragment
            {
                Arguments = bundle,
                Handler = handler
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _issueId = Arguments.GetInt(IssueIdParam);
            _inspectionId = Arguments.GetNullableInt(InspectionIdParam);
            _allowSelectCategory = Arguments.GetBoolean(AllowSelectCategoryParam);
            _allowSelectLocation = Arguments.GetBoolean(AllowSelectLocationParam);
            _isNew = Arguments.GetBoolean(IsNew);
            _showActions = Arguments.GetBoolean(ShowActionsParam);
            // Back presses and taps outside no longer close the dialog, so it closes only through
            // the close, save, resolve and delete paths, each of which deals with the issue first.
            Cancelable = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Context.HideKeyboard();
            // Only chosen here; the dialog window is sized in OnStart.
            _dialogWidthFactor = Resources.IsTabletMode() ? 0.7 : 0.97;
            var layout = new FrameLayout(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            var view = inflater.Inflate(Resource.Layout.inspections_issue_edit_fragment, container, false);
            layout.AddView(view);
            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);
            // Stays visible until LoadView hides it after the view model has loaded.
            _progress.Visibility = ViewStates.Visible;

            var innerView = view.FindViewById<LinearLayout>(Resource.Id.inner_layout);
            // Making the container focusable before its descendants lets it take the initial focus
            // itself, so no text field is focused when the dialog opens.
            innerView.Focusable = true;
            innerView.FocusableInTouchMode = true;
            innerView.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            // Turns off the animation of children shifting when siblings change size, which panels
            // do each time they are rebuilt.
            innerView.LayoutTransition.DisableTransitionType(Android.Animation.LayoutTransitionType.Changing);
            innerView.SetPadding(0,0,0,0);
            _dialogTitleView = new DialogTitleView(Context)
            {
                Text = string.Format(Localization.AddItem, Localization.Issue)
            };
            // Close-button taps reach OnClick as _dialogTitleView.CloseButton.
            _dialogTitleView.SetCloseActionListener(this);
            innerView.AddView(_dialogTitleView);
   
            _innerLayout = new LinearLayout(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Orientation = Orientation.Vertical
            };
            _innerLayout.SetPadding(Resources.MarginXLarge(), Resources.MarginLarge(), Resources.MarginXLarge(), Resources.MarginXLarge());
            // Both panels start empty and are filled by SetupLocationPanel and
            // SetupObservationPanel once data has loaded.
            _innerLayout.AddView(_locationPanel = CreateIssuePanel(Localization.Location, Resource.Drawable.ic_directions));
            _innerLayout.AddView(_observationPanel = CreateIssuePanel(Localization.Observation, Resource.Drawable.ic_report));

            innerView.AddView(_innerLayout);
            // Without actions the add-job button is never created, and SetupAddNewJobButton and
            // UpdateAddNewJobButtonVisibility return early on its null.
            if (_showActions)
            {
                _innerLayout.AddView(_addActionButton = new ButtonRowView(Context)
                {
                    RightText = string.Format(Localization.AddItem, Localization.Job),
                    TextAlignment = TextAlignment.ViewEnd,
                    IconResource = Resource.Drawable.ic_jobs_add
                });
            }
            // On tablets the footer is horizontal, so the include card and the remove/resolve
            // button, each with weight 1, share the row equally; on phones they stack.
            var footerLayout = new LinearLayout(Context)
            {
                Orientation = Context.Resources.IsTabletMode() ? Orientation.Horizontal : Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            footerLayout.AddView(_includeLayout = new CardView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    Weight = 1
                },
                Elevation = 0
            });
            _includeLayout.AddView(_includeView = new SplitLabelView(Context)
            {
                LeftText = Localization.IncludeInReport,
                AutoSizeText = true,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            });
            _includeLayout.SetMargins(right: Resources.MarginXLarge(), top: Resources.MarginSmall());
            footerLayout.SetPadding(Resources.MarginXLarge(), Resources.MarginLarge(), Resources.MarginXLarge(), Resources.MarginXLarge());
            _includeView.SetPadding(left: Resources.PaddingSmall(), top: Resources.PaddingSmall(), right: Resources.PaddingSmall(), bottom: Resources.PaddingSmall());
            _includeView.SetBackgroundColor(Context.GetColorCompat(Resource.Color.light_grey));
            _includeView.AddView(_includeCheckBox = new CheckBox(Context));
            // SetIncludedCheckBoxValue detaches this listener while it sets the box from code, so
            // only user changes reach OnCheckedChanged.
            _includeCheckBox.SetOnCheckedChangeListener(this);
            // A tap anywhere on the row is forwarded to the checkbox in OnClick.
            _includeView.SetOnClickListener(this);

            // Starts disabled; LoadRemoveResolveButton sets its label, colour, visibility and
            // enabled state once data is loaded.
            footerLayout.AddView(_removeResolveButton = new Button(Context)
            {
                Enabled = false,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    Weight = 1
                }
            });

            // The footer is the last child; SetupJobsPanel inserts the job list at ChildCount - 2,
            // e.g. with location, observation, add button and footer present it goes to index 2,
            // right after the observation panel.
            _innerLayout.AddView(footerLayout);
            _removeResolveButton.SetOnClickListener(this);
            _removeResolveButton.SetMargins(right: Resources.MarginXLarge());
            _removeResolveButton.RequestLayout();

            SetUpSaveToolBar(view);

            // LoadData is async void, so the layout is returned at once while loading continues,
            // and the panels are filled in when it completes.
            LoadData();

            return layout;
        }

        /// <summary>
        /// Builds a white bar one clickable row high, with a 2 px divider above a right-aligned
        /// transparent Save button, pinned to the bottom of the layout's container.
        /// </summary>
        private void SetUpSaveToolBar(View view)
        {
            _saveToolbarLayout = new LinearLayout(Context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)Resources.ClickableRowHeight(), GravityFlags.Bottom),
                Orientation = Orientation.Vertical
            };
            _saveToolbarLayout.SetBackgroundColor(Context.GetColorCompat(Resource.Color.white));
            _saveToolbarLayout.SetGravity(GravityFlags.Right);
            _saveToolbarLayout.AddView(new Divider(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2)
            });
            _saveToolbarLayout.AddView(_saveButton = new Button(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent),
                Text = Localization.Save
            });
            _saveToolbarLayout.SetPadding(right: base.Resources.GetDimensionPixelSize(Resource.Dimension.bar_height));
            _saveButton.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _saveButton.SetOnClickListener(this);

            var container = view.FindViewById<FrameLayout>(Resource.Id.container);
            // Added at index 1 so it is drawn above the container's first child.
            container.AddView(_saveToolbarLayout, 1);
            _saveButton.SetTextColor(Context.GetColorCompat(Resource.Color.newlook_osl));
        }

        /// <summary>
        /// Also sets the icon after construction and returns the same panel, so the call can sit
        /// inside AddView.
        /// </summary>
        private IssuePanelView CreateIssuePanel(string title, int iconResourceId)
        {
            return new IssuePanelView(Context)
            {
                Title = title
            }.Also(p => { p.SetIconResource(iconResourceId); });
        }

        /// <summary>
        /// The dialog window is sized here and not in OnCreateView; width is the screen width times
        /// the factor, height wraps content, e.g. 1080 px × 0.97 = 1047.6, truncated to 1047.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            var window = Dialog.Window;
            var screenSize = new Point();
            window.WindowManager.DefaultDisplay.GetSize(screenSize);

            window.SetLayout((int) (screenSize.X * _dialogWidthFactor),
                ViewGroup.LayoutParams.WrapContent);
        }

        /// <summary>
        /// Only a loaded, non-deleted, editable issue is checked: edits are mapped into the view
        /// model and its rule result returned. A null issue gives a null IsDeleted, which is not
        /// equal to false, so it counts as valid, as do deleted or read-only issues. An exception
        /// while mapping or validating is reported and also counts as valid.
        /// </summary>
        public async Task<bool> Validate()
        {
            return ViewModel.Issue?.IsDeleted == false && ViewModel.IsEditable() ? new Func<bool>(() =>
            {
                try
                {
                    MapView();
                    return ViewModel.Validate().IsValid;
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, Context);
                    return true;
                }
            })() : true;
        }

        /// <summary>
        /// Detaches the handlers that were attached to the description field and the location
        /// dialog, so those views stop calling into this fragment once it is closed.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            _observationDescriptionView.DescriptionView.TextChanged -= ObservationTextChanged;
            if (_directiveDescriptionView != null)
                _directiveDescriptionView.TextChanged -= DirectiveTextChanged;

            if (_locationView?.Dialog != null)
                _locationView.Dialog.Dismissed -= LocationDialogDismissed;

            base.OnDismiss(dialog);
        }

        /// <summary>
        /// With a null negativeText only the positive button is shown; the handler runs only on
        /// that button.
        /// </summary>
        private void ShowSaveWarning(string title, string message, string positiveText, string negativeText, EventHandler<DialogClickEventArgs> handler)
        {
            var builder = new AlertDialog.Builder(Context)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(positiveText, handler);

            if (negativeText != null)
            {
                builder.SetNegativeButton(negativeText, (senderAlert, args) => { });
            }
            builder.Create().Show();
        }

        /// <summary>
        /// Asks for confirmation before a job is removed; the handler runs only on Delete, and
        /// Cancel does nothing.
        /// </summary>
        private void ShowDeleteJobWarning(EventHandler<DialogClickEventArgs> handler)
        {
            var issueDeleteDialog = new AlertDialog.Builder(Context)
                .SetTitle(Localization.DeleteJob)
                .SetMessage(Localization.DeleteJobWarningMessage)
                .SetPositiveButton(Localization.Delete, handler)
                .SetNegativeButton(Localization.Cancel, (senderAlert, args) => { })
                .Create();

            issueDeleteDialog.Show();
        }

        /// <summary>
        /// Used both for the first load and for reloads after job changes. ??= keeps the same view
        /// model instance, so only Load refreshes its data, and LoadView then rebuilds every panel
        /// from it. Failures are reported and LoadView is skipped.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                ViewModel ??= IocConfig.Resolve<EditIssueViewModel>();
                await ViewModel.Load(_issueId, _inspectionId, _isNew);
                LoadView();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Writes back only fields the user could change: category only when selectable, location
        /// only when selectable, element only when CanEditElement. A blank or whitespace
        /// description is stored as null, e.g. "  " becomes null.
        /// </summary>
        private void MapView()
        {
            if (_allowSelectCategory && _kindOfProblemView != null)
            {
                ViewModel.Issue.Category = _kindOfProblemView.SelectedValue.Value;
            }
            if (_allowSelectLocation && _locationView != null)
            {
                ViewModel.Issue.StructureId = _locationView.SelectedStructureId;
            }
            if (_observationDescriptionView?.DescriptionView != null)
            {
                ViewModel.Issue.Description = string.IsNullOrWhiteSpace(_observationDescriptionView.DescriptionView.Text) ? null : _observationDescriptionView.DescriptionView.Text;
            }
            if (_elementSelectorView != null && ViewModel.CanEditElement)
            {
                ViewModel.Issue.ElementStructureId = _elementSelectorView.SelectedStructureId;
            }
            if (ViewModel.HasSubscription(BuildingProductType.HasMaintenance))
            {
                MapLiteAction();
            }
        }

        /// <summary>
        /// Relies on Actions having at least one entry, which SetupJobsPanel guarantees under the
        /// maintenance subscription by adding an action when the list is empty.
        /// </summary>
        private void MapLiteAction()
        {
            this.ViewModel.Actions[0].Action.InterventionTeamId = _interventionTeamId;
            this.ViewModel.Actions[0].Action.DueDate = _dueDate;
        }

        /// <summary>
        /// BindValidation must follow SetupObservationPanel because it binds the description view
        /// created there. SetupJobsPanel is async void, so when it first has to add an action, its
        /// list appears after this method returns.
        /// </summary>
        private void LoadView()
        {
            SetupLocationPanel();
            SetupObservationPanel();
            SetupJobsPanel();
            SetupAddNewJobButton();
            LoadIncludeView();
            LoadRemoveResolveButton();
            BindValidation();
            if (_progress != null)
            {
                _progress.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Removes the previous list first, so repeated calls replace it rather than stack. Under
        /// the maintenance subscription an empty action is added if there is none, giving
        /// MapLiteAction a target.
        /// </summary>
        private async void SetupJobsPanel()
        {
            if (_actionsView != null)
            {
                _innerLayout.RemoveView(_actionsView);
            }
            if (ViewModel.HasSubscription(BuildingProductType.HasMaintenance) && !ViewModel.Actions.Any())
            {
                await ViewModel.AddNewAction();
            }
            _actionsView = new IssueActionListView(Context, ViewModel.IsActionEditable(), ViewModel.HasSubscription(BuildingProductType.HasMaintenance), ViewModel.AvailableInterventionTeams)
            {
                IssueActions = ViewModel.Actions
            };
            // Name, email and due date are only mirrored into fields here; they reach the view
            // model in MapLiteAction and SaveIssue.
            _actionsView.InterventionTeamNameChangedWeak += (s, name) => _interventionTeamName = name;
            _actionsView.InterventionTeamEmailChangedWeak += (s, email) => _interventionTeamEmail = email;
            _actionsView.DueDateChangedWeak += (s, dueDate) => _dueDate = dueDate;
            // A null or empty team id marks the entry as a new executor to be created on save. A
            // real id keeps the selection and clears _isNewExecutor.
            _actionsView.InterventionTeamChangedWeak += (s, guid) =>
            {
                if (guid != null && guid != Guid.Empty)
                {
                    _interventionTeamId = guid.Value;
                    _isNewExecutor = false;
                }
                else
                {
                    _isNewExecutor = true;
                }
            };
            // Any edit in the list re-evaluates whether a further job may be added.
            _actionsView.ChangedWeak += (s, text) => UpdateAddNewJobButtonVisibility();
            // After confirmation, focus is cleared before the job is deleted and the list rebuilt.
            _actionsView.DeleteJobWeak += (s, id) =>
              ShowDeleteJobWarning((a, e) =>
              {
                  ClearAllFocus();
                  DeleteAction(id);
              });
            _actionsView.UrgencyJobWeak += (s, id) => ActionUrgencyChanged(id);
            // Inserted before the last two children (add-job button and footer), see the note
            // where the footer is added.
            _innerLayout.AddView(_actionsView, _innerLayout.ChildCount - 2);
        }

        /// <summary>
        /// Binds the issue-description rule from the view model to the description field; it is
        /// skipped if the field does not exist yet.
        /// </summary>
        private void BindValidation()
        {
            if (_observationDescriptionView?.DescriptionView != null)
            {
                ViewModel.ValidationRules.Get(ValidationRuleType.IssueDescription.ToString()).BindToView(
                    _observationDescriptionView.DescriptionView,
                    true, true);
            }

        }

        /// <summary>
        /// True only when the description is empty, there are no actions and no media changed, e.g.
        /// a typed description or a single action makes it false.
        /// </summary>
        private bool IsEmpty()
        {
            return string.IsNullOrEmpty(_observationDescriptionView?.DescriptionView?.Text)
                   && ViewModel?.Actions?.Any() != true
                   && !_multimediaUpdated;
        }

        /// <summary>
        /// Clears and refills the panel, so it can run again after every load. The location field
        /// is hidden only when there is no path and the user cannot pick one; e.g. an empty path
        /// with selection allowed on an editable issue still shows it.
        /// </summary>
        private void SetupLocationPanel()
        {
            if (_locationPanel == null || Context == null) return;
            _locationPanel?.RemoveAllViews();
            _locationPanel.AddView(new CenteredTextInputLayout(Context)
            {
                Hint = Localization.Location,
                Visibility = string.IsNullOrEmpty(ViewModel.LocationPath) && (!_allowSelectLocation || !ViewModel.IsEditable())
                    ? ViewStates.Gone
                    : ViewStates.Visible
            }.Also(t => t.AddView(_locationView = new StructureSelectorLabelView(Context)
            {
                Enabled = _allowSelectLocation && ViewModel.IsEditable(),
                Text = ViewModel.LocationPath,
                SelectedStructureId = ViewModel.Issue.StructureId
            })));
            // The selector is scoped to the building, falling back to the site when there is no
            // building id; one of the two must be set or Value throws.
            _locationView.Load( ViewModel.Issue.BuildingStructureId ?? ViewModel.Issue.SiteStructureId.Value, ViewModel.GetAllowedStructureTypesForSelector());
            _locationPanel.SetIconHighlighted(true);
            // A new selector is created on each rebuild, so this handler is attached to the new
            // dialog every time; OnDismiss detaches it from the last one.
            _locationView.Dialog.Dismissed += LocationDialogDismissed;

            // Tapping this icon reaches OnClick, which opens the media fragment's QR camera.
            _qrIcon = new IconView(Context)
            {
                IconResource = Resource.Drawable.ic_qr_code,
                IconWeight = base.Resources.GetDimensionPixelSize(Resource.Dimension.tiny_icon_height),
                Clickable = true,
            };
            _qrIcon.SetOnClickListener(this);
            _locationPanel.AddLeftViewToTitle(_qrIcon);


            // A checkpoint row, with a divider below it, only when the view model has a template
            // checkpoint.
            if (ViewModel.TemplateCheckPoint != null)
            {
                _locationPanel.AddView(new SplitLabelView(Context)
                {
                    LeftText = Localization.Checkpoint,
                    RightText = ViewModel.TemplateCheckPoint?.Label
                }.Also(label =>
                    label.SetPadding(
                        left: Resources.PaddingMedium(), top: Resources.PaddingMedium(),
                        right: Resources.PaddingMedium(), bottom: Resources.PaddingMedium())));
                _locationPanel.AddView(new Divider(Context));
            }

            // The element selector appears only when the element can be edited and is meant to be
            // shown; besides the element types it gets the issue's location id.
            if (ViewModel.CanEditElement && ViewModel.ShowElement)
            {
                _locationPanel.AddView(new CenteredTextInputLayout(Context)
                {
                    Hint = Localization.Element
                }.Also(t => t.AddView(_elementSelectorView = new StructureSelectorLabelView(Context)
                {
                    Enabled = ViewModel.IsEditable(),
                    Text = ViewModel.ElementPath,
                    SelectedStructureId = ViewModel.Issue.ElementStructureId
                })));
                _elementSelectorView.Load(ViewModel.Issue.BuildingStructureId ?? ViewModel.Issue.SiteStructureId.Value,
                    ViewModel.GetStructureElementTypes(), ViewModel.Issue.StructureId);
                _locationPanel.AddView(new Divider(Context));
            }

            if (ViewModel.ShowIssueCreationInfo)
            {
                // With an element selector present a further divider separates its section from
                // the creation info.
                if (ViewModel.CanEditElement) _locationPanel.AddView(new Divider(Context));
                _locationPanel.AddView(new SplitLabelView(Context)
                {
                    MaxLines = 2,
                    LeftText = ViewModel.IssueCreationInfo
                });
            }
        }

        /// <summary>
        /// Runs when the location dialog closes. With no selection nothing happens; otherwise the
        /// view model counts existing issues at the chosen structure, and a nonzero count offers to
        /// review them.
        /// </summary>
        private void LocationDialogDismissed()
        {
            var selectedStructure = _locationView.SelectedStructure;

            if (selectedStructure == null) return;

            var issuesCount = ViewModel.DetermineNumberOfExistingIssuesForLocation(selectedStructure.Id);

            if (issuesCount != 0)
                PresentExistingIssueSelector(issuesCount, selectedStructure);
        }

        /// <summary>
        /// Singular texts are used when the count is 1, otherwise plural, e.g. 3 formats
        /// OpenIssuesReview with 3. "Add new issue" and Cancel have no listener, so both just close
        /// and keep the chosen location.
        /// </summary>
        private void PresentExistingIssueSelector(uint numberOfIssues, StructureSelection selectedStructure)
        {
            var dialog = new InputDialog(Context);
            dialog.SetTitle(numberOfIssues == 1 ? Localization.IssuePresent : Localization.IssuesPresent)
                .SetMessage(
                    numberOfIssues == 1 ? Localization.OpenIssueReview : string.Format(Localization.OpenIssuesReview, numberOfIssues))
                .SetPositiveButton(
                    numberOfIssues == 1 ? Localization.ReviewIssue : Localization.ReviewIssues,
                    (sender, args) => PresentIssuesForLocation(selectedStructure))
                .SetNegativeButton(Localization.AddNewIssue, (IDialogInterfaceOnClickListener)null)
                .SetNeutralButton(Localization.Cancel, (IDialogInterfaceOnClickListener)null)
                .Show();

        }

        private void PresentIssuesForLocation(StructureSelection selectedStructure)
        {
            // Only issues with a building id can open the building's issue list filtered on the
            // selected structure; for other issues the review button does nothing.
            if (ViewModel.Issue.BuildingStructureId is int buildingId)
                this.StartActivity(BuildingIssueListActivity.New(Activity, buildingId, selectedStructure?.Id, selectedStructure?.Label, true));
        }

        /// <summary>
        /// Builds the urgency toggle in the panel title, then the category drop-down, the
        /// description field and the frame for media.
        /// </summary>
        private void SetupObservationPanel()
        {
            if (_observationPanel == null || Context == null) return;

            _observationPanel?.RemoveAllViews();
            _urgencyView = new SplitLabelView(Context)
            {
                Enabled = ViewModel.IsEditable()
            };
            _urgencyView.SetPadding(0, Resources.PaddingMedium(), 0, Resources.PaddingMedium());
            _urgencyView.SetHorizontalGravity(GravityFlags.Right);
            _urgencyView.LeftTextView.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
            _urgencyView.LeftTextView.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.TextSmall());
            // Two lines leave room for the not-urgent label, which UpdateUrgentSwitchText splits
            // at its spaces.
            _urgencyView.LeftTextView.SetLines(2);
            _urgencyView.LeftTextView.LayoutParameters = _urgencyView.LeftTextView.LayoutParameters.Also(p =>
            {
                p.Width = ViewGroup.LayoutParams.WrapContent;
            });
            // Checked is set in the initializer, before this listener is attached, so the initial
            // value does not trigger OnCheckedChanged.
            _urgencySwitch = new Switch(new ContextThemeWrapper(Context,
                Resource.Style.SwitchButtonTheme))
            {
                Checked = ViewModel.Issue.Urgency == UrgencyType.Urgent
            };
            _urgencySwitch.SetOnCheckedChangeListener(this);
            _urgencySwitch.SetPadding(0, 0, 0, 0);
            UpdateUrgentSwitchText();
            _urgencyView.AddView(_urgencySwitch);
            // A tap anywhere on the label row toggles the switch through OnClick.
            _urgencyView.SetOnClickListener(this);
            _observationPanel.AddViewToTitle(_urgencyView);
            _urgencyView.LayoutParameters = _urgencyView.LayoutParameters.Also(p =>
            {
                p.Width = ViewGroup.LayoutParams.WrapContent;
            });

            _observationPanel.AddView(_kindOfProblemView = new DropDownEnumLabelView<IssueCategoryType>(Context)
            {
                ShowIcons = true,
                Hint = Localization.KindOfProblem,
                DropDownHandler = new WeakReference<IDropDownHandler<IssueCategoryType>>(this),
                Enabled = ViewModel.IsEditable() && _allowSelectCategory
            });
            _kindOfProblemView.OnItemSelect(ViewModel.Issue.Category);

            _observationDescriptionView = new ObservationDescriptionView(Context);
            // The description is hidden only when it is empty and the issue cannot be edited.
            _observationDescriptionView.DescriptionWrapper.Visibility =
                !string.IsNullOrEmpty(ViewModel.Issue.Description) ||
                ViewModel.IsEditable()
                    ? ViewStates.Visible
                    : ViewStates.Gone;

            // The handler is attached before the initial text is set, so setting that text already
            // runs ObservationTextChanged.
            _observationDescriptionView.DescriptionView.TextChanged += ObservationTextChanged;
            _observationDescriptionView.DescriptionView.Text = ViewModel.Issue.Description;
            _observationDescriptionView.DescriptionView.Enabled = ViewModel.IsEditable();
            _observationDescriptionView.ClearFocus();
            _observationPanel.AddView(_observationDescriptionView);

            _observationPanel.AddView(_mediaLayout = new FrameLayout(Context)
            {
                Id = View.GenerateViewId()
            });

            _observationPanel.SetIconHighlighted(true);
            // A media fragment for this issue, editable when the issue is; Replace puts it into
            // the new frame that was just added.
            _multimediaFragment = MultimediaFragment.New(null, _issueId, null, ViewModel.IsEditable());
            _multimediaFragment.MultimediaHandler = new WeakReference<IMultimediaHandler>(this);
            ChildFragmentManager.BeginTransaction()
                .Replace(_mediaLayout.Id, _multimediaFragment)
                .Commit();
        }

        /// <summary>
        /// Routes clicks to OnClick and sets the initial visibility; does nothing when actions are
        /// not shown.
        /// </summary>
        public void SetupAddNewJobButton()
        {
            if (_addActionButton == null) return;
            _addActionButton.SetOnClickListener(this);
            UpdateAddNewJobButtonVisibility();

        }

        public void UpdateAddNewJobButtonVisibility()
        {
            if (_addActionButton == null) return;
            // Visible only when the issue is editable, the view model allows another job and there
            // is no maintenance subscription, where the single job from SetupJobsPanel is used
            // instead.
            _addActionButton.Visibility = ViewModel.IsEditable() && ViewModel.EnableAddNewJob() && !ViewModel.HasSubscription(BuildingProductType.HasMaintenance) ? ViewStates.Visible : ViewStates.Gone;

        }

        /// <summary>
        /// The include card shows only when the view model allows it, and the box is then set
        /// without notifying the view model.
        /// </summary>
        private void LoadIncludeView()
        {
            if (_includeLayout == null || Context == null) return;

            if (ViewModel.ShowIncludeInReport)
            {
                _includeLayout.Visibility = ViewStates.Visible;
                SetIncludedCheckBoxValue(ViewModel.IncludedInReport);
            }
            else
            {
                _includeLayout.Visibility = ViewStates.Gone;
            }
        }

        private void LoadRemoveResolveButton()
        {
            if (_removeResolveButton != null && Context != null)
            {
                // New issues get no remove/resolve button. Enabled is reset to true on each call,
                // so a later call can turn a disabled resolve button back on.
                _removeResolveButton.Visibility = _isNew ? ViewStates.Gone : ViewStates.Visible;
                _removeResolveButton.Enabled = true;

                // Delete takes precedence over resolve, both for the label and in OnClick.
                if (ViewModel.IsDeleteEnabled())
                {
                    _removeResolveButton.Text = Localization.Delete;
                    _removeResolveButton.SetTextColor(Context.GetColorCompat(Resource.Color.dark_red_2));
                }
                else if (ViewModel.IsResolveEnabled() && ViewModel.CanResolveIssue)
                {
                    _removeResolveButton.Text = Localization.Resolve;
                    _removeResolveButton.SetTextColor(Context.GetColorCompat(Resource.Color.newlook_osl));

                }
                else
                {
                    _removeResolveButton.Text = Localization.Resolve;
                    _removeResolveButton.SetTextColor(Context.GetColorCompat(Resource.Color.fragment_background));
                    _removeResolveButton.Enabled = false;

                }
            }
        }

        /// <summary>
        /// Called by MultimediaFragment through IMultimediaHandler; only recorded for IsEmpty.
        /// </summary>
        public void OnMultimediaUpdated()
        {
            _multimediaUpdated = true;
        }

        /// <summary>
        /// Stores the category straight into the issue and changes the observation panel's icon to
        /// that category's thick icon.
        /// </summary>
        public void OnValueSelected(IssueCategoryType issueCategoryType, View view)
        {
            ViewModel.Issue.Category = issueCategoryType;
            _observationPanel.SetIconResource(issueCategoryType.GetThickIconResource());
        }

        /// <summary>
        /// Runs after a job has been edited: reloads the actions, then the whole view. LoadData is
        /// async void, so the button refresh below runs before that reload ends, and LoadView
        /// refreshes the button again afterwards.
        /// </summary>
        public async void OnActionUpdated(Guid? id)
        {
            if (ViewModel != null && _actionsView != null)
            {
                if (Activity is SplitViewActivity splitView)
                    splitView.BackBarSubtitle = Localization.IssueDetails;

                await ViewModel?.LoadActionsAsync();
                if (Context != null && ViewModel != null)
                {
                    LoadData();
                }

                LoadRemoveResolveButton();
            }
        }

        /// <summary>
        /// The typed comment is passed to ResolveIssue only on Resolve; Cancel has no listener.
        /// </summary>
        private void ShowResolveIssueDialog()
        {
            var dialog = new InputDialog(Context);
            dialog.SetHint(Localization.AdditionalComment)
                .SetTitle(Localization.ResolveIssue)
                .SetMessage(Localization.ResolveIssueDescription)
                .SetPositiveButton(Localization.Resolve, (sender, args) => ResolveIssue(dialog.Text))
                .SetNegativeButton(Localization.Cancel, (IDialogInterfaceOnClickListener)null)
                .Show();

        }

        /// <summary>
        /// Ticks the include box without notifying the view model, resolves with the comment,
        /// reports the update and closes. On failure the error is reported and the dialog stays
        /// open.
        /// </summary>
        private async void ResolveIssue(string comment)
        {
            try
            {
                SetIncludedCheckBoxValue(true);
                await ViewModel.ResolveIssue(comment);
                Handler?.TryGetTarget()?.OnIssueUpdated(ViewModel.Issue.Id);
                Dismiss();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Deletes through the view model, reports the deleted id and closes; on failure the dialog
        /// stays open.
        /// </summary>
        private async void DeleteIssue()
        {
            try
            {
                await ViewModel.DeleteIssue();
                Handler?.TryGetTarget()?.OnIssueDeleted(ViewModel.Issue.Id);
                Dismiss();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Deletes through the view model's own action selection and then reloads the whole view.
        /// </summary>
        private async void DeleteAction()
        {
            try
            {
                await ViewModel.DeleteAction();
                LoadData();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }

        }

        /// <summary>
        /// Removes one job by id, then refreshes the add button and rebuilds only the job list.
        /// </summary>
        private async void DeleteAction(Guid actionId)
        {
            try
            {
                await ViewModel.DeleteAction(actionId);
                UpdateAddNewJobButtonVisibility();
                SetupJobsPanel();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }

        }


        /// <summary>
        /// Flips the job's urgency between null and Urgent, then derives the issue's urgency:
        /// Urgent if any job is urgent, else null. E.g. with one urgent job of two, toggling it off
        /// leaves none, so the issue becomes null. Setting the switch fires OnCheckedChanged, which
        /// sets the same value and updates the label. An unknown id makes First throw, which is
        /// reported.
        /// </summary>
        private void ActionUrgencyChanged(Guid actionId)
        {
            try
            {
                var action = ViewModel.Actions.First(x => x.Action.Id == actionId).Action;
                if (action.Urgency != null)
                {
                    action.Urgency = null;
                }
                else
                {
                    action.Urgency = UrgencyType.Urgent;
                }

                if (ViewModel.Actions.Any(a => a.Action.Urgency == UrgencyType.Urgent))
                {
                    ViewModel.Issue.Urgency = UrgencyType.Urgent;
                }
                else
                {
                    ViewModel.Issue.Urgency = null;
                }

                _urgencySwitch.Checked = ViewModel.Issue.Urgency == UrgencyType.Urgent;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// Creates the executor first so that its id can be stored on the job before saving.
        /// </summary>
        private async void AddInterventionTeam(InterventionTeam interventionTeam)
        {
            try
            {
                await ViewModel.AddInterventionTeam(interventionTeam);
                _interventionTeamId = interventionTeam.Id;
                SaveIssue();
                Dismiss();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        /// <summary>
        /// One entry point for every click; the view that fired picks the branch.
        /// </summary>
        public async void OnClick(View v)
        {
            if (v == _removeResolveButton)
            {
                try
                {
                    // Delete is checked before resolve, matching the label chosen in
                    // LoadRemoveResolveButton.
                    if (ViewModel.IsDeleteEnabled())
                    {
                        DeleteIssue();
                    }
                    else if (ViewModel.IsResolveEnabled())
                    {
                        ShowResolveIssueDialog();
                    }
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, Context);
                }
            }
            else if (v == _includeView)
            {
                _includeCheckBox.PerformClick();
            }
            else if (v == _addActionButton)
            {
                // Focus is cleared before the view is rebuilt for the new job.
                ClearAllFocus();
                AddEmptyAction();
            }
            else if (v == _urgencyView)
            {
                _urgencySwitch.PerformClick();
            }
            else if (v == _copyButtonView)
            {
                CopyObservationText();
            }
            else if (v == _dialogTitleView.CloseButton)
            {
                // A new issue already has a record, so closing deletes it; for an existing issue
                // only the actions added in this session are discarded.
                if (_isNew)
                {
                    DeleteIssue();
                    Handler?.TryGetTarget()?.OnIssueDeleted(ViewModel.Issue.Id);
                }
                else
                {
                    await ViewModel.DeleteNewActions();
                }
                Dismiss();
            }
            else if (v == _saveButton)
            {
                // Under the maintenance subscription the executor is checked in order: a new
                // executor with name and email is created if the email is valid, else a warning is
                // shown and nothing is saved; with no team id, or a team but no email, a warning
                // is shown and OK saves with the executor cleared; otherwise save runs straight
                // away. E.g. name "A" with an invalid email only shows the EmailNotValid warning.
                if (ViewModel.HasSubscription(BuildingProductType.HasMaintenance))
                {
                    if (_isNewExecutor
                        && !string.IsNullOrWhiteSpace(_interventionTeamEmail) //if not empty && invalid email - dialog will throw
                        && !string.IsNullOrWhiteSpace(_interventionTeamName))
                    {
                        if (_interventionTeamEmail.IsValidEmail())
                        {
                            AddInterventionTeam(new InterventionTeam()
                            {
                                Id = Guid.NewGuid(),
                                Label = _interventionTeamName,
                                Email = _interventionTeamEmail,
                                IsLinkedToAllBuildings = true
                            });
                        }
                        else
                        {
                            ShowSaveWarning(Localization.EmailNotValid, Localization.EmailNotValidMessage,
                                            Localization.Back, null, (senderAlert, args) => { });                                    
                        }
                    }
                    else if (_interventionTeamId == null)
                    {
                        ShowSaveWarning(Localization.ExecutorNameMissing, Localization.ExecutorNotAddedMessage, Localization.OK, null, (senderAlert, args) =>
                         {
                             _interventionTeamId = null;
                             SaveIssue();
                         });
                    }
                    else if (string.IsNullOrWhiteSpace(_interventionTeamEmail))
                    {
                        ShowSaveWarning(Localization.ExecutorEmailMissing, Localization.ExecutorNotAddedMessage, Localization.OK, null, (senderAlert, args) =>
                        {
                            _interventionTeamId = null;
                            SaveIssue();
                        });
                    }
                    else
                    {
                        SaveIssue();
                    }    
                }
                else
                {
                    SaveIssue();
                }
            }
            else if (v == _qrIcon)
            {
                _multimediaFragment.ShowQRCamera();
            }
        }

        /// <summary>
        /// Expects the panels and the job list to be built already.
        /// </summary>
        private void ClearAllFocus()
        {
            _observationPanel.ClearFocus();
            _locationPanel.ClearFocus();
            _actionsView.ClearFocus();
        }

        /// <summary>
        /// Adds an empty job, then rebuilds the whole view to show it.
        /// </summary>
        private async void AddEmptyAction()
        {
            await ViewModel.AddNewAction();
            // The whole view is rebuilt after adding an action so that the new job is shown; the
            // fields edited so far go into the view model first, as the rebuilt view reads them there.
            MapView();
            LoadView();
        }

        private async void SaveIssue()
        {
            // A deleted, missing or read-only issue is not saved, and the dialog stays open.
            if (ViewModel.Issue?.IsDeleted == false && ViewModel.IsEditable())
            {
                try
                {
                    MapView();

                    if (ViewModel.HasSubscription(BuildingProductType.HasMaintenance))
                    {
                        // A team is kept only together with an email, e.g. a chosen team with a
                        // blank email is saved without a team.
                        ViewModel.Action.InterventionTeamId = _interventionTeamId != null && !string.IsNullOrWhiteSpace(_interventionTeamEmail) ? _interventionTeamId : null;
                    }
                    else
                    {
                        await ViewModel.DeleteExtraActions();
                    }

                    await ViewModel.Save();

                    Handler?.TryGetTarget()?.OnIssueUpdated(ViewModel.Issue.Id);
                    Dismiss();
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, Context);
                }
            }
        }

        /// <summary>
        /// Choosing a job type creates the first job with that type and the directive text if there
        /// is none; otherwise it changes the first job's type.
        /// </summary>
        public async void OnValueSelected(ActionType actionType, View view)
        {
            try
            {
                var actionSummary = ViewModel.Actions.FirstOrDefault();
                if (actionSummary == null)
                {
                    await ViewModel.AddAction(actionType, null, _directiveDescriptionView.Text);
                }
                else
                {
                    actionSummary.Action.Type = actionType;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, ViewModel, Context);
            }
        }

        public async void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            if (buttonView == _includeCheckBox)
            {
                try
                {
                    // On failure the box is set back without notifying again, so view and view
                    // model agree.
                    await ViewModel.IncludeInReport(isChecked);
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e, ViewModel, Context);
                    SetIncludedCheckBoxValue(!isChecked);
                }
            }
            else if (buttonView == _urgencySwitch)
            {
                // Unchecked clears the urgency to null instead of storing a not-urgent value.
                ViewModel.Issue.Urgency = !isChecked ? null : (UrgencyType?)UrgencyType.Urgent;
                UpdateUrgentSwitchText();
            }
        }

        private void SetIncludedCheckBoxValue(bool isChecked)
        {
            // Detaching the listener keeps this change from reaching OnCheckedChanged and the view
            // model.
            _includeCheckBox.SetOnCheckedChangeListener(null);
            _includeCheckBox.Checked = isChecked;
            _includeCheckBox.SetOnCheckedChangeListener(this);
        }

        private void UpdateUrgentSwitchText()
        {
            // Every space in the not-urgent label becomes a line break, so a two-word label fills
            // the two lines set in SetupObservationPanel.
            _urgencyView.LeftText = ViewModel.Issue.Urgency == UrgencyType.Urgent
                ? Localization.Urgent
                : Localization.NotUrgent.Replace(" ", "\n");
            _urgencyView.LeftTextColorResource = ViewModel.Issue.Urgency == UrgencyType.Urgent
                ? Resource.Color.dark_red_2
                : Resource.Color.light_black;
        }

        private void ObservationTextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only text counts as empty, so no copy is offered.
            var isDescriptionEmpty = string.IsNullOrWhiteSpace(_observationDescriptionView.DescriptionView.Text);

            if (_copyButtonView != null)
            {
                UpdateCopyButtonVisibility(canCopy: !isDescriptionEmpty);
            }
        }

        private void DirectiveTextChanged(object sender, TextChangedEventArgs e)
        {
            // Mirrors the directive text into the first job's instructions, if there is a job.
            var actionSummary = ViewModel.Actions.FirstOrDefault();
            if (actionSummary != null)
            {
                actionSummary.Action.Instructions = _directiveDescriptionView?.Text;
            }
            UpdateAddNewJobButtonVisibility();
            UpdateCopyButtonVisibility(canCopy: !string.IsNullOrWhiteSpace(_observationDescriptionView.DescriptionView.Text));
        }

        /// <summary>
        /// The copy button is visible only when the observation has text and the directive is still
        /// blank.
        /// </summary>
        private void UpdateCopyButtonVisibility(bool canCopy = false)
        {
            var isDirectiveEmpty = string.IsNullOrWhiteSpace(_directiveDescriptionView.Text);
            _copyButtonView.Visibility = canCopy && isDirectiveEmpty ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// After copying, the directive is no longer blank, so the button is hidden.
        /// </summary>
        private void CopyObservationText()
        {
            _directiveDescriptionView.Text = _observationDescriptionView.DescriptionView.Text;
            UpdateCopyButtonVisibility(canCopy: false);
        }
    }
}
