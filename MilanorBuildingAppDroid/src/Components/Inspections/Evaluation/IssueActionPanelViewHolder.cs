/*
 * Builds and drives one evaluation panel for an issue action inside a RecyclerView row: setting
 * IssueAction rebuilds the panel's fields (job type, directive, executor team, executor name,
 * email, due date) from that action. Edits write back into the same IssueActionSummary object and
 * are also announced through the public events, each backed by its own DelegateWeakEventManager.
 * Title and IsActionEditable are read only while the panel is built, so they must be set before
 * IssueAction. ShowJobActionsButton adds the delete and urgency buttons that OnClick compares
 * against, and the lite-subscription flag changes which executor controls and buttons appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    using Common = Milanor.Building.Common;
    /// <summary>
    /// Acts as the click listener for the title buttons and as the handler for both dropdowns: the
    /// job-type dropdown calls the ActionType overload of OnValueSelected and the executor dropdown
    /// calls the Guid? overload, each reaching this holder through a WeakReference.
    /// </summary>
    class IssueActionPanelViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, IDropDownHandler<Milanor.Common.Enums.ActionType>, IDropDownHandler<Guid?>
    {
        /// <summary>
        /// One manager per public event below; every raise passes nameof of the matching event.
        /// </summary>
        private readonly DelegateWeakEventManager _changedWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _interventionTeamChangedWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _interventionTeamNameChangedWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _interventionTeamEmailChangedWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _dueDateChangedWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _deleteJobWeakEventManager = new DelegateWeakEventManager();
        private readonly DelegateWeakEventManager _urgencyJobWeakEventManager = new DelegateWeakEventManager();

        /// <summary>
        /// Held by reference as passed to the constructor; LoadView tolerates null here, building
        /// an empty executor list and no email.
        /// </summary>
        List<InterventionTeam> _interventionTeams;
        Context _context;

        readonly IssuePanelView _actionPanelView;
        DropDownEnumLabelView<Milanor.Common.Enums.ActionType> _typeOfJobView;
        CenteredTextInputEditText _directiveDescriptionView;
        ImageButton _deleteButton;
        ImageButton _urgencyButton;
        DropDownLabelView<Guid?> _interventionTeamView;

        CenteredTextInputEditText _executorNameView;
        CenteredTextInputLayout _executorNameInputView;
        CenteredTextInputEditText _executorEmailView;
        CenteredTextInputLayout _executorEmailLayout;
        DateTimeEditText _dueDateView;

        /// <summary>
        /// In lite mode the executor list gains a "create new team" entry, the email field is
        /// shown, and the delete and urgency buttons are not attached.
        /// </summary>
        bool _isLiteSubscription;

        /// <summary>
        /// Read only when LoadView runs, so changing it later has no effect until IssueAction is
        /// assigned again.
        /// </summary>
        public bool IsActionEditable { get; set; }
        public string Title { get; set; } = null;

        IssueActionSummary _issueAction = null;
        public event EventHandler<string> ChangedWeak
        {
            add => _changedWeakEventManager.AddEventHandler(value);
            remove => _changedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Guid?> InterventionTeamChangedWeak
        {
            add => _interventionTeamChangedWeakEventManager.AddEventHandler(value);
            remove => _interventionTeamChangedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<string> InterventionTeamNameChangedWeak
        {
            add => _interventionTeamNameChangedWeakEventManager.AddEventHandler(value);
            remove => _interventionTeamNameChangedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<string> InterventionTeamEmailChangedWeak
        {
            add => _interventionTeamEmailChangedWeakEventManager.AddEventHandler(value);
            remove => _interventionTeamEmailChangedWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<DateTimeOffset> DueDateChangedWeak
        {
            add => _dueDateChangedWeakEventManager.AddEventHandler(value);
            remove => _dueDateChangedWeakEventManager.RemoveEventHandler(value);
        }

        public event EventHandler<Guid> DeleteJobWeak
        {
            add => _deleteJobWeakEventManager.AddEventHandler(value);
            remove => _deleteJobWeakEventManager.RemoveEventHandler(value);
        }
        public event EventHandler<Guid> UrgencyJobWeak
        {
            add => _urgencyJobWeakEventManager.AddEventHandler(value);
            remove => _urgencyJobWeakEventManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// Assigning rebuilds the panel immediately, even when the same summary is assigned again.
        /// </summary>
        public IssueActionSummary IssueAction
        {
            get => _issueAction;
            set
            {
                _issueAction = value;
                LoadView();
            }
        }

        /// <summary>
        /// Inflates the IssuePanelView layout without attaching it to the parent, as RecyclerView
        /// requires, and builds no fields; those appear only once IssueAction is set.
        /// </summary>
        public IssueActionPanelViewHolder(ViewGroup parent, List<InterventionTeam> interventionTeams, bool isLiteSubscription) : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.IssuePanelView, parent, false))
        {
            // Sets dependendpies required before loading view
            _context = parent.Context;
            _interventionTeams = interventionTeams;
            _actionPanelView = ItemView.FindViewById<IssuePanelView>(Resource.Id.actionPanelView);
            _isLiteSubscription = isLiteSubscription;
        }

        /// <summary>
        /// Creates each field, adds it to the panel in display order, then raises
        /// InterventionTeamChangedWeak and, when the due date text parses, DueDateChangedWeak, so
        /// listeners start from the loaded values.
        /// </summary>
        protected virtual void LoadView() 
        {
            // Sets title
            _actionPanelView.Title = Title;

            // Set Type of job
            _typeOfJobView = new DropDownEnumLabelView<Milanor.Common.Enums.ActionType>(_context)
            {
                Hint = Localization.TypeOfJob,
                ShowIcons = true,
                Enabled = IsActionEditable,
                SelectedValue = _issueAction.Action.Type,
                DropDownHandler = new WeakReference<IDropDownHandler<Milanor.Common.Enums.ActionType>>(this),
                ShowBackground = _issueAction.Action != null,
            };

            // The job-type dropdown ends up enabled whatever IsActionEditable says; only the
            // initializer's value is replaced.
            _typeOfJobView.Enabled = true;
            _actionPanelView.AddView(_typeOfJobView);

            // Sets Directive
            _directiveDescriptionView = new CenteredTextInputEditText(_context)
            {
                Text = _issueAction.Action?.Instructions,
            };
            // Attached after the initial text is set, so loading the directive does not itself
            // write back or raise ChangedWeak.
            _directiveDescriptionView.TextChanged += DirectiveTextChange;

            var actionTextInputLayout = new CenteredTextInputLayout(_context)
            {
                Hint = Localization.Directive
            };
            actionTextInputLayout.AddView(_directiveDescriptionView);
            _actionPanelView.AddView(actionTextInputLayout);
            // Must follow creation of _directiveDescriptionView, because GetIconResource reads its
            // text whenever a job type is already selected.
            _actionPanelView.SetIconResource(GetIconResource());

            // Sets Executor
            _interventionTeamView = new DropDownLabelView<Guid?>(_context)
            {
                ShowIcons = true,
                Enabled = IsActionEditable,
                DropDownHandler = new WeakReference<IDropDownHandler<Guid?>>(this),
                Hint = Localization.Executor,
                IsExecutor = true,
                Visibility = (IsActionEditable || _issueAction?.Action?.InterventionTeamId != null) ? ViewStates.Visible : ViewStates.Gone,
            };

            // Example: two teams in lite mode give three items, the last labelled
            // CreateNewInterventionTeam with Guid.Empty as its value; OnValueSelected treats that
            // value the same as null.
            var interventionTeamItems = new List<Common.ListItem<Guid?>>();
            if (_interventionTeams != null)
            {
                interventionTeamItems.AddRange(_interventionTeams.Select(it => new Common.ListItem<Guid?>() { Label = it.Label, Value = it.Id.Value }));
            }

            if (_isLiteSubscription)
            {
                interventionTeamItems.Add(new Common.ListItem<Guid?>() { Label = Localization.CreateNewInterventionTeam, Value = Guid.Empty });
            }
            _interventionTeamView.ListItems = interventionTeamItems;
            // A stored team id missing from the list still becomes the selected value; the email
            // lookup below then finds nothing.
            _interventionTeamView.SelectedValue = _issueAction?.Action?.InterventionTeamId;
            _actionPanelView.AddView(_interventionTeamView);

                        // Sets Executor Name
            _executorNameView = new CenteredTextInputEditText(_context);
            // Stays hidden until OnValueSelected receives an empty choice and swaps it in for the
            // executor dropdown.
            _executorNameInputView = new CenteredTextInputLayout(_context)
            {
                Visibility = ViewStates.Gone,
                Hint = Localization.ExecutorName
            };
            _executorNameView.TextChanged += OnNameChanged;
            _executorNameInputView.AddView(_executorNameView);
            _actionPanelView.AddView(_executorNameInputView);

            // Sets Email
            _executorEmailView = new CenteredTextInputEditText(_context)
            {
                Text = _interventionTeams?.Where(it => it.Id.Equals(_interventionTeamView.SelectedValue)).FirstOrDefault()?.Email,
                InputType = InputTypes.TextVariationEmailAddress,
                Visibility = _isLiteSubscription ? ViewStates.Visible : ViewStates.Gone
            };
            // Attached before the reassignment below, so setting the email there goes through
            // OnEmailChanged and reaches InterventionTeamEmailChangedWeak listeners.
            _executorEmailView.TextChanged += OnEmailChanged;
            if (_interventionTeamView.SelectedValue != null)
            {
                // A team missing from the list gives no email, as in the initializer above.
                _executorEmailView.Text = _interventionTeams?.Where(it => it.Id.Equals(_interventionTeamView.SelectedValue)).FirstOrDefault()?.Email;
            }
            _executorEmailLayout = new CenteredTextInputLayout(_context)
            {
                Hint = Localization.Email,
                Visibility = _isLiteSubscription ? ViewStates.Visible : ViewStates.Gone
            };
            _executorEmailLayout.AddView(_executorEmailView);
            _actionPanelView.AddView(_executorEmailLayout);


            // Sets DueDate
            var dueDateLayout = new CenteredTextInputLayout(_context)
            {
                Hint = Localization.DueDate,
                Visibility = (IsActionEditable || _issueAction?.Action?.DueDate != null) ? ViewStates.Visible : ViewStates.Gone
            };

            // Due date input
            _dueDateView = new DateTimeEditText(_context)
            { 
                Text = _issueAction?.Action?.DueDate.ToString(),
                DateTime = _issueAction?.Action?.DueDate?.LocalDateTime,
                Enabled = IsActionEditable
            };

            // Attached after the initializer, so the loaded date is not parsed by
            // OnDueDateChanged; with no due date the text comes from a null DateTimeOffset? and is
            // empty.
            _dueDateView.TextChanged += OnDueDateChanged;
            dueDateLayout.AddView(_dueDateView);
            _actionPanelView.AddView(dueDateLayout);

            // Sets margins
            _actionPanelView.SetMargins(null, null, null,  _context.Resources.GetDimensionPixelSize(Resource.Dimension.TopMarginPlus));
            
            // Emits interventionTeamId and due date
            _interventionTeamChangedWeakEventManager.RaiseEvent(this, _interventionTeamView.SelectedValue, nameof(InterventionTeamChangedWeak));

            // An empty or unparsable text raises nothing here, unlike OnDueDateChanged, which
            // parses without checking.
            if (DateTimeOffset.TryParse(
                    _dueDateView.Text,
                    out DateTimeOffset dueDate))
            {
                _dueDateChangedWeakEventManager.RaiseEvent(this, dueDate, nameof(DueDateChangedWeak));
            }
        }

        private void DirectiveTextChange(object sender, TextChangedEventArgs e)
        {
            // Writes the directive straight into the shared action, so the owner of the summary
            // sees it without handling the event.
            _issueAction.Action.Instructions = e.Text.ToString();
            _changedWeakEventManager.RaiseEvent(this, _directiveDescriptionView.Text, nameof(ChangedWeak));
        }

        /// <summary>
        /// Only the two buttons from ShowJobActionsButton register this listener; the final branch
        /// refreshes the icon and reports the directive for any other view.
        /// </summary>
        public void OnClick(View v)
        {
            if (v == _deleteButton)
            {
                _deleteJobWeakEventManager.RaiseEvent(this, IssueAction.Action.Id, nameof(DeleteJobWeak));
            } 
            else if (v == _urgencyButton)
            {
                // The holder leaves Urgency unchanged; it paints the colour ShowJobActionsButton
                // uses for the opposite state (Normal shows calmRed, so a click while Normal shows
                // urgentRed) and leaves the change to UrgencyJobWeak listeners.
                _urgencyButton.SetColorFilter(_issueAction.Action.Urgency != Milanor.Common.Enums.UrgencyType.Normal ? _context.GetColorCompat(Resource.Color.calmRed) : _context.GetColorCompat(Resource.Color.urgentRed));
                _urgencyJobWeakEventManager.RaiseEvent(this, IssueAction.Action.Id, nameof(UrgencyJobWeak));
            }
            else
            {
                _actionPanelView.SetIconResource(GetIconResource());
                _changedWeakEventManager.RaiseEvent(this, _directiveDescriptionView.Text, nameof(ChangedWeak));
            }
        }

        /// <summary>
        /// Stores the chosen type on the action, then refreshes the icon; GetIconResource reads the
        /// dropdown's SelectedValue, not this parameter.
        /// </summary>
        public void OnValueSelected(Milanor.Common.Enums.ActionType value, View view)
        {
            _issueAction.Action.Type = value;
            _actionPanelView.SetIconResource(GetIconResource());
        }

        /// <summary>
        /// With no job type selected, returns the grey circle and raises nothing; otherwise it also
        /// highlights the panel icon and raises ChangedWeak with the directive text, so each icon
        /// refresh doubles as a change notification.
        /// </summary>
        protected int GetIconResource()
        {
            if(!_typeOfJobView.SelectedValue.HasValue)
            {
                return Resource.Drawable.SmallCircleGreyIcon;
            }
            _actionPanelView?.SetIconHighlighted(true);
            _changedWeakEventManager.RaiseEvent(this, _directiveDescriptionView.Text, nameof(ChangedWeak));
            return _typeOfJobView.SelectedValue.Value.GetThickIconResource();
        }

        /// <summary>
        /// Can run any time after construction since it needs only the context and panel; the
        /// button size comes from IconDeleteWidth for both width and height.
        /// </summary>
        internal void ShowJobActionsButton(Milanor.Common.Enums.UrgencyType? urgencyType)
        {
            _deleteButton = new ImageButton(_context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = new ViewGroup.MarginLayoutParams(
                        _context.Resources.GetDimensionPixelSize(Resource.Dimension.IconDeleteWidth),
                        _context.Resources.GetDimensionPixelSize(Resource.Dimension.IconDeleteWidth)
                    )
            };
            _deleteButton.SetColorFilter(_context.GetColorCompat(Resource.Color.attention));
            _deleteButton.SetImageDrawable(_context.GetDrawable(Resource.Drawable.TrashcanIcon));
            _deleteButton.SetScaleType(ImageView.ScaleType.FitXy);
            _deleteButton.SetMargins(_context.Resources.GetDimensionPixelSize(Resource.Dimension.Padding), 0, 0, 0);
            _deleteButton.SetPadding(0, 0, 0, 0);
            _deleteButton.SetBackgroundColor(Color.Transparent);
            _deleteButton.SetOnClickListener(this);

            _urgencyButton = new ImageButton(_context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = new ViewGroup.MarginLayoutParams(
                        _context.Resources.GetDimensionPixelSize(Resource.Dimension.IconDeleteWidth),
                        _context.Resources.GetDimensionPixelSize(Resource.Dimension.IconDeleteWidth)
                    )
            };
            // The initial colour follows the passed urgency: Normal gives calmRed, any other
            // value, including null, gives urgentRed.
            _urgencyButton.SetColorFilter(
                urgencyType == Milanor.Common.Enums.UrgencyType.Normal 
                    ? _context.GetColorCompat(Resource.Color.calmRed) 
                    : _context.GetColorCompat(Resource.Color.urgentRed)
            );
            _urgencyButton.SetImageDrawable(_context.GetDrawable(Resource.Drawable.ExclamationIcon));
            _urgencyButton.SetScaleType(ImageView.ScaleType.FitXy);
            _urgencyButton.SetMargins(0, 0, 0, 0);
            _urgencyButton.SetPadding(0, 0, 0, 0);
            _urgencyButton.SetBackgroundColor(Color.Transparent);
            _urgencyButton.SetOnClickListener(this);

            var parameter = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            parameter.AddRule(LayoutRules.LeftOf, _deleteButton.Id);

            var addIssueLineLayout = new LinearLayout(_context)
            {
                Orientation = Orientation.Horizontal,
            };
            // Right gravity pushes the buttons to the end of the title line, urgency first, then
            // delete.
            addIssueLineLayout.SetHorizontalGravity(GravityFlags.Right);

            // In lite mode the buttons are still created but never attached, so they cannot be
            // clicked, and an empty row is added to the title.
            if (!_isLiteSubscription)
            {
                addIssueLineLayout.AddView(_urgencyButton);
                addIssueLineLayout.AddView(_deleteButton);
            }
            
            _actionPanelView.AddViewToTitle(addIssueLineLayout);
        }

        /// <summary>
        /// Null and Guid.Empty (the lite "create new" entry) both count as an empty choice; the
        /// event is raised with the original value in every case.
        /// </summary>
        public void OnValueSelected(Guid? value, View view)
        {
            var emptyChoice = 
                value == null 
                ||
                value == Guid.Empty;

            // If empty interventionTeamId
            if (emptyChoice)
            {
                // Replaces the dropdown with the free-text name input and focuses it; the action's
                // InterventionTeamId is not changed on this path.
                _interventionTeamView.Visibility = ViewStates.Gone;
                _executorNameInputView.Visibility = ViewStates.Visible;
                _executorNameInputView.EditText.RequestFocus();
                // Clearing the email goes through OnEmailChanged, so listeners receive an empty
                // email.
                _executorEmailView.Text = string.Empty;
            }
            else
            {
                _issueAction.Action.InterventionTeamId = value;
                // Looks up the email by the dropdown's current SelectedValue rather than the value
                // parameter.
                _executorEmailView.Text = _interventionTeams.Where(it => it.Id.Equals(_interventionTeamView.SelectedValue)).FirstOrDefault().Email;
            }

            _interventionTeamChangedWeakEventManager.RaiseEvent(this, value, nameof(InterventionTeamChangedWeak));
        }

        /// <summary>
        /// Reports the typed name only; nothing is written to the action here.
        /// </summary>
        private void OnNameChanged(object sender, TextChangedEventArgs e)
        {
            _interventionTeamNameChangedWeakEventManager.RaiseEvent(this, _executorNameView.Text, nameof(InterventionTeamNameChangedWeak));
        }

        /// <summary>
        /// Reports the email text only; nothing is written to the action or to the team list.
        /// </summary>
        private void OnEmailChanged(object sender, TextChangedEventArgs e)
        {
            _interventionTeamEmailChangedWeakEventManager.RaiseEvent(this, _executorEmailView.Text, nameof(InterventionTeamEmailChangedWeak));
        }

        /// <summary>
        /// Both parses expect the field to hold a date string; DateTime.Parse and
        /// DateTimeOffset.Parse throw FormatException otherwise.
        /// </summary>
        private void OnDueDateChanged(object sender, TextChangedEventArgs e)
        {
            // The parsed DateTime converts to DateTimeOffset using the local offset, whereas the
            // raised value keeps any offset written in the text.
            _issueAction.Action.DueDate = DateTime.Parse(_dueDateView.Text);
            _dueDateChangedWeakEventManager.RaiseEvent(this, DateTimeOffset.Parse(_dueDateView.Text), nameof(DueDateChangedWeak));
        }
    }
}
