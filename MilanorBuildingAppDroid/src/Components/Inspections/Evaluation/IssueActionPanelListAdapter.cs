/*
 * Creates an IssueActionPanelViewHolder for each issue action and binds it with a numbered title,
 * the editability flag and its urgency controls. Each holder's seven events are subscribed once
 * when it is created and re-raised with the adapter as sender. A consumer can therefore subscribe
 * to the adapter once instead of to every row, as IssueActionListView does. InterventionTeams and
 * IsLiteSubscription are passed only when a holder is built, while IsActionEditable is applied on
 * every bind.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    class IssueActionPanelListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Applied in OnBindViewHolder, so a change takes effect on rows bound after it, for
        /// example after NotifyDataSetChanged.
        /// </summary>
        public bool IsActionEditable { get; set; }

        public bool IsLiteSubscription { get; set; }

        public List<IssueActionSummary> IssueActions { get; set; }

        /// <summary>
        /// Passed to each holder's constructor. Holders that already exist keep the list they were
        /// given.
        /// </summary>
        public List<InterventionTeam> InterventionTeams { get; set; }

        /// <summary>
        /// Every holder's team-change event feeds this one manager, so subscribers cannot tell
        /// which row raised the event from the sender.
        /// </summary>
        protected readonly DelegateWeakEventManager _interventionTeamChangedWeakEventManager = new DelegateWeakEventManager();

        /// <summary>
        /// Called when a intervention team is changed
        /// </summary>
        public event EventHandler<Guid?> InterventionTeamChangedWeak
        {
            add { _interventionTeamChangedWeakEventManager.AddEventHandler(value); }
            remove { _interventionTeamChangedWeakEventManager.RemoveEventHandler(value); }
        }

        readonly DelegateWeakEventManager _changedWeakEventManager = new DelegateWeakEventManager();
        /// <summary>
        /// Called when text change in a job
        /// </summary>
        public event EventHandler<string> ChangedWeak
        {
            add { _changedWeakEventManager.AddEventHandler(value); }
            remove { _changedWeakEventManager.RemoveEventHandler(value); }
        }

        readonly DelegateWeakEventManager _deleteJobWeakEventManager = new DelegateWeakEventManager();
        /// <summary>
        /// Called when delete a job
        /// </summary>
        public event EventHandler<Guid> DeleteJobWeak
        {
            add { _deleteJobWeakEventManager.AddEventHandler(value); }
            remove { _deleteJobWeakEventManager.RemoveEventHandler(value); }
        }

        protected readonly DelegateWeakEventManager _urgencyJobWeakEventManager = new DelegateWeakEventManager();
        /// <summary>
        /// Called when open the urgency panel
        /// </summary>
        public event EventHandler<Guid> UrgencyJobWeak
        {
            add { _urgencyJobWeakEventManager.AddEventHandler(value); }
            remove { _urgencyJobWeakEventManager.RemoveEventHandler(value); }
        }

        protected readonly DelegateWeakEventManager _interventionTeamNameChangedWeakEventManager = new DelegateWeakEventManager();
        /// <summary>
        /// Called when intervention team name text change
        /// </summary>
        public event EventHandler<string> InterventionTeamNameChangedWeak
        {
            add { _interventionTeamNameChangedWeakEventManager.AddEventHandler(value); }
            remove { _interventionTeamNameChangedWeakEventManager.RemoveEventHandler(value); }
        }

        protected readonly DelegateWeakEventManager _interventionTeamEmailChangedWeakEventManager = new DelegateWeakEventManager();
        /// <summary>
        /// Called when intervention team email text change
        /// </summary>
        public event EventHandler<string> InterventionTeamEmailChangedWeak
        {
            add { _interventionTeamEmailChangedWeakEventManager.AddEventHandler(value); }
            remove { _interventionTeamEmailChangedWeakEventManager.RemoveEventHandler(value); }
        }

        protected readonly DelegateWeakEventManager _dueDateChangedWeakEventManager = new DelegateWeakEventManager();
        /// <summary>
        /// Called when the due date changes
        /// </summary>
        public event EventHandler<DateTimeOffset> DueDateChangedWeak
        {
            add { _dueDateChangedWeakEventManager.AddEventHandler(value); }
            remove { _dueDateChangedWeakEventManager.RemoveEventHandler(value); }
        }

        #region implementation

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // position must be inside IssueActions; ItemCount below bounds it.
            var issueAction = IssueActions[position];
            IssueActionPanelViewHolder issueActionHolder = (IssueActionPanelViewHolder)holder;

            // With several jobs, each title is numbered from one. For example, with three items,
            // position 0 shows Job #1 and position 2 shows Job #3. A single item shows Job without
            // a number.
            issueActionHolder.Title = IssueActions.Count > 1 ? $"{Localization.Job} #{position + 1}" : Localization.Job;
            // Editability is assigned before IssueAction, so it is already set when the holder
            // receives the item.
            issueActionHolder.IsActionEditable = this.IsActionEditable;
            issueActionHolder.IssueAction = issueAction;
            // The urgency is read from issueAction.Action, which must not be null here.
            issueActionHolder.ShowJobActionsButton(issueAction.Action.Urgency);
        }

        /// <summary>
        /// Holders are reused for other positions without passing through here again. Subscribing
        /// here rather than in OnBindViewHolder gives each holder exactly one forwarder per event,
        /// however often it is rebound.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // InterventionTeams and IsLiteSubscription are read as they are at creation time.
            var issueActionHolder = new IssueActionPanelViewHolder(parent, InterventionTeams, IsLiteSubscription);
            issueActionHolder.InterventionTeamChangedWeak += (s, guid) => _interventionTeamChangedWeakEventManager.RaiseEvent(this, guid, nameof(InterventionTeamChangedWeak));
            issueActionHolder.InterventionTeamNameChangedWeak += (s, name) => _interventionTeamNameChangedWeakEventManager.RaiseEvent(this, name, nameof(InterventionTeamNameChangedWeak));
            issueActionHolder.InterventionTeamEmailChangedWeak += (s, email) => _interventionTeamEmailChangedWeakEventManager.RaiseEvent(this, email, nameof(InterventionTeamEmailChangedWeak));
            issueActionHolder.DueDateChangedWeak += (s, dueDate) => _dueDateChangedWeakEventManager.RaiseEvent(this, dueDate, nameof(DueDateChangedWeak));
            issueActionHolder.ChangedWeak += (s, text) => _changedWeakEventManager.RaiseEvent(this, text, nameof(ChangedWeak));
            issueActionHolder.DeleteJobWeak += (s, id) => _deleteJobWeakEventManager.RaiseEvent(this, id, nameof(DeleteJobWeak));
            issueActionHolder.UrgencyJobWeak += (s, id) => _urgencyJobWeakEventManager.RaiseEvent(this, id, nameof(UrgencyJobWeak));

            return issueActionHolder;
        }

        public override int ItemCount
        {
            get
            {
                // An unset list counts as zero rows, so nothing is bound until IssueActions is
                // assigned.
                return IssueActions?.Count ?? 0;
            }
        }

        #endregion
    }
}
