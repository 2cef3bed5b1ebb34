/*
 * Panel that shows one maintenance action's details and lets the user edit its type, urgency,
 * instructions, due date and intervention team, with location, element and status shown read-only.
 * Controls are built once in the constructors. Assigning Action, LocationPath, ElementPath,
 * InterventionTeams or InterventionTeam then refreshes the matching controls. User changes to
 * type, urgency and team go at once to a weakly held IActionEditDetailsHandler. MapView copies
 * type, urgency, instructions and due date back into Action on demand, so the team choice reaches
 * the caller only through the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;
using CheckBox = Android.Widget.CheckBox;
using Path = System.IO.Path;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class ActionEditDetailsView : PanelView, CompoundButton.IOnCheckedChangeListener, IDropDownHandler<ActionType>, IDropDownHandler<Guid?>
    {
        private SplitLabelView _locationView;
        private Divider _locationDivider;
        private SplitLabelView _elementView;
        private Divider _elementDivider;
        private DropDownEnumView<ActionType> _actionView;
        private SplitLabelView _urgencyView;
        private CheckBox _urgentCheckView;
        private DropDownView<Guid?> _interventionTeamSelectorView;
        private EditText _instructionsView;
        private DateTimeEditText _dueDateView;
        private DropDownEnumView<ActionStatusType> _statusView;

        /// <summary>
        /// Held weakly so this view does not keep its handler alive. The getter yields null when
        /// nothing was ever assigned, and every notification uses ?. so it is then skipped.
        /// </summary>
        private WeakReference<IActionEditDetailsHandler> _actionDetailsHandler;
        public IActionEditDetailsHandler ActionDetailsHandler
        {
            get => _actionDetailsHandler?.TryGetTarget();
            set => _actionDetailsHandler = new WeakReference<IActionEditDetailsHandler>(value);
        }

        private Action _action;
        /// <summary>
        /// Setting the action reloads type, urgency, instructions, due date and status. A null
        /// action leaves those controls as they were, since each loader checks for it.
        /// </summary>
        public Action Action
        {
            get => _action;
            set
            {
                _action = value;
                LoadView();
            }
        }
        
        private bool _allowEdit;
        /// <summary>
        /// Write-only switch for editing type, urgency (row and checkbox), instructions and team.
        /// Due date and status keep their own enabled state.
        /// </summary>
        public bool AllowEdit
        {
            set
            {
                _actionView.Enabled = value;
                _urgencyView.Enabled = value;
                _urgentCheckView.Enabled = value;
                _instructionsView.Enabled = value;
                _interventionTeamSelectorView.Enabled = value;
            }
        }

        private string _elementPath;
        /// <summary>
        /// Assigning a path shows the element row with its divider, or hides both when the path is
        /// null or empty.
        /// </summary>
        public string ElementPath
        {
            get => _elementPath;
            set
            {
                _elementPath = value;
                LoadElementView();
            }
        }

        private string _locationPath;
        /// <summary>
        /// Same show-or-hide rule as ElementPath, applied to the location row and its divider.
        /// </summary>
        public string LocationPath
        {
            get => _locationPath;
            set
            {
                _locationPath = value;
                LoadLocationView();
            }
        }

        private List<InterventionTeam> interventionTeams;
        /// <summary>
        /// Assigning either this list or InterventionTeam rebuilds the whole selector from both
        /// current values, so the order of the two assignments does not change the final selection.
        /// </summary>
        public List<InterventionTeam> InterventionTeams
        {
            get => interventionTeams;
            set
            {
                interventionTeams = value;
                LoadInterventionTeamView();
            }
        }

        private InterventionTeam interventionTeam;
        public InterventionTeam InterventionTeam
        {
            get => interventionTeam;
            set
            {
                interventionTeam = value;
                LoadInterventionTeamView();
            }
        }
        
        public ActionEditDetailsView(Context context) : base(context)
        {
            Initialize();
        }

        public ActionEditDetailsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ActionEditDetailsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Title = Localization.ActionDetails;
            
            // Location and element rows start hidden and appear only once a non-empty path is
            // assigned.
            AddView(_locationView = new SplitLabelView(Context)
            {
                LeftText = Localization.Location,
                Enabled = false,
                Visibility = ViewStates.Gone
            });
            AddView(_locationDivider = new Divider(Context)
            {
                Visibility = ViewStates.Gone
            });
            AddView(_elementView = new SplitLabelView(Context)
            {
                LeftText = Localization.Element,
                Enabled = false,
                Visibility = ViewStates.Gone
            });
            AddView(_elementDivider = new Divider(Context)
            {
                Visibility = ViewStates.Gone
            });
            
            // Selections come back through OnValueSelected(ActionType, View) via a weak reference
            // to this panel.
            AddView(_actionView = new DropDownEnumView<ActionType>(Context, true, null)
            {
                LeftText = Localization.Action,
                DropDownHandler = new WeakReference<IDropDownHandler<ActionType>>(this)
            });
            AddView(new Divider(Context)
            {
                Visibility = ViewStates.Gone
            });
            
            AddView(_urgencyView = new SplitLabelView(Context)
            {
                LeftText = Localization.Urgent
            });
            // The checkbox sits inside the urgency row. Clicks on the row itself reach OnClick,
            // which forwards them as a checkbox click, so tapping anywhere on the row toggles
            // urgency.
            _urgencyView.AddView(_urgentCheckView = new Android.Widget.CheckBox(Context));
            _urgentCheckView.SetOnCheckedChangeListener(this);
            _urgencyView.SetOnClickListener(this);
            AddView(new Divider(Context));
            
            AddView(_interventionTeamSelectorView = new DropDownView<Guid?>(Context, false, null)
            {
                LeftText = Localization.InterventionTeam,
                DropDownHandler = new WeakReference<IDropDownHandler<Guid?>>(this)
            });
            // Clicks go to this panel's OnClick first. It opens the list only when items exist and
            // otherwise shows a toast.
            _interventionTeamSelectorView.SetOnClickListener(this);
            AddView(new Divider(Context));
            
            var instructionsLayout = new CenteredTextInputLayout(Context)
            {
                Hint = Localization.Instructions,
                DividerPadding = 0
            };
            instructionsLayout.SetPadding(0, Resources.PaddingSmall(), 0, 0);
            instructionsLayout.AddView(_instructionsView = new CenteredTextInputEditText(Context)
            {
                Background = null,
                InputType = Android.Text.InputTypes.TextFlagCapSentences
            });
            AddView(instructionsLayout);
            AddView(new Divider(Context));
            
            var dueDateLayout = new CenteredTextInputLayout(Context)
            {
                Hint = Localization.DueDate
            };
            dueDateLayout.SetPadding(0, Resources.PaddingSmall(), 0, 0);
            // The due date can be cleared and past dates are not allowed. MapView reads the value
            // back.
            dueDateLayout.AddView(_dueDateView = new DateTimeEditText(Context)
            {
                Background = null,
                AllowClear = true,
                AllowPastDate = false
            });
            AddView(dueDateLayout);
            AddView(new Divider(Context));
            
            // Status is display-only; LoadStatusView keeps it disabled on every load and shows
            // Action.Status.
            AddView(_statusView = new DropDownEnumView<ActionStatusType>(Context, false, null)
            {
                LeftText = Localization.Status,
                Enabled = false
            });
        }
        
        /// <summary>
        /// Writes control values into Action, so Action must be set first or the first assignment
        /// throws. An unchecked urgency box stores null rather than a non-urgent value, and the
        /// team choice is not copied here.
        /// </summary>
        public void MapView()
        {
            if (_actionView != null)
                Action.Type = _actionView.SelectedValue.Value;
            
            if (_urgentCheckView != null)
                Action.Urgency = _urgentCheckView.Checked ? UrgencyType.Urgent : (UrgencyType?) null;
            
            if (_instructionsView != null)
                Action.Instructions = _instructionsView.Text;

            if (_dueDateView != null)
                Action.DueDate = _dueDateView.DateTime;
        }

        /// <summary>
        /// Refreshes only the Action-bound controls. The location, element and team rows are driven
        /// by their own properties.
        /// </summary>
        private void LoadView()
        {
            LoadActionView();
            LoadUrgencyView();
            LoadInstructionsView();
            LoadDueDayView();
            LoadStatusView();
        }

        private void LoadActionView()
        {
            if (_actionView != null && Action != null)
            {
                _actionView.SelectedValue = Action.Type;
            }
        }
        
        private void LoadUrgencyView()
        {
            if (_urgentCheckView != null && Action != null)
            {
                // Setting Checked from code fires OnCheckedChanged when the state differs, so
                // loading an urgent action also notifies the handler.
                _urgentCheckView.Checked = Action.IsUrgent();
            }
        }
        
        private void LoadInstructionsView()
        {
            if (_instructionsView != null && Action != null)
            {
                _instructionsView.Text = Action.Instructions;
            }
        }
        
        private void LoadDueDayView()
        {
            if (_dueDateView != null && Action != null)
            {
                // The stored due date is shown converted to local time.
                _dueDateView.DateTime = Action.DueDate?.LocalDateTime;
            }
        }

        private void LoadStatusView()
        {
            if (_statusView != null && Action != null)
            {
                _statusView.Enabled = false;
                _statusView.SelectedValue = Action.Status;
            }
        }

        private void LoadInterventionTeamView()
        {
            if (_interventionTeamSelectorView != null)
            {
                // A blank entry with a null value comes first so that "no team" can be chosen. For
                // teams A (id g1) and B (id g2) the items become blank/null, A/g1, B/g2. With
                // InterventionTeam null the blank item matches, and an id absent from the list
                // gives a null selection.
                var interventionTeamItems = new List<ListItem<Guid?>> { new ListItem<Guid?> { Label = "", Value = null } };
                if (InterventionTeams != null)
                    interventionTeamItems.AddRange(
                        InterventionTeams.Select(it => new ListItem<Guid?>
                        {
                            Label = it.Label, Value = it.Id.Value
                        }));

                _interventionTeamSelectorView.Items = interventionTeamItems;
                _interventionTeamSelectorView.SelectedValue =
                    _interventionTeamSelectorView.Items?.FirstOrDefault(i => i.Value == InterventionTeam?.Id);
            }
        }
        
        private void LoadLocationView()
        {
            if (_locationView != null)
            {
                _locationView.Visibility = string.IsNullOrEmpty(LocationPath) ? ViewStates.Gone : ViewStates.Visible;
                _locationDivider.Visibility = _locationView.Visibility;
                _locationView.RightText = LocationPath;
            }
        }

        private void LoadElementView()
        {
            if (_elementView != null)
            {
                _elementView.Visibility = string.IsNullOrEmpty(ElementPath) ? ViewStates.Gone : ViewStates.Visible;
                _elementDivider.Visibility = _elementView.Visibility;
                _elementView.RightText = ElementPath;
            }
        }
        
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // Checked maps to Urgent and unchecked to null, the same mapping MapView uses.
            ActionDetailsHandler?.OnUrgencyChanged(isChecked ? UrgencyType.Urgent : (UrgencyType?) null);
        }

        public void OnValueSelected(ActionType value, View view)
        {
            ActionDetailsHandler?.OnActionTypeChanged(value);
        }
        
        public void OnValueSelected(Guid? value, View view)
        {
            ActionDetailsHandler?.OnInterventionTeamChanged(value);
            // Status is reloaded after the handler runs, so the row shows Action.Status as it
            // stands at that point.
            LoadStatusView();
        }

        /// <summary>
        /// Clicks on these two rows are redirected to the control they wrap. base.OnClick runs
        /// afterwards for every view, these two included.
        /// </summary>
        public override void OnClick(View view)
        {
            if (view == _urgencyView)
            {
                _urgentCheckView.PerformClick();
            } else if (view == _interventionTeamSelectorView)
            {
                if(_interventionTeamSelectorView.Items?.Any() == true)
                    _interventionTeamSelectorView.OnClick(view);
                else
                    Toast.MakeText(Context, Localization.NoInterventionTeamsCreated, ToastLength.Short).Show();
            }
            
            base.OnClick(view);
        }
    }
}
