/*
 * A RecyclerView that shows issue-action panels through an IssueActionPanelListAdapter and relays
 * that adapter's seven events as its own. Each event's add and remove go to its own
 * DelegateWeakEventManager, and Initialize re-raises every adapter event through the matching
 * manager with this view as sender. Editability, the lite flag and the intervention teams come
 * only from the first constructor and are copied into the adapter once, in Initialize.
 * IssueActions only swaps the adapter's list, so callers must call NotifyDataSetChanged to redraw.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Maintenance;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class IssueActionListView : RecyclerView
    {
        /// <summary>
        /// The property is write only. Setting it does not refresh the rows by itself.
        /// </summary>
        public List<IssueActionSummary> IssueActions
        {
            set => _adapter.IssueActions = value;
        }

        /// <summary>
        /// Each event below has its own manager. Initialize raises it using the event's nameof, so
        /// renaming an event also changes the name passed when it is raised.
        /// </summary>
        readonly DelegateWeakEventManager _interventionTeamChangedWeakEventManager = new DelegateWeakEventManager();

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

        IssueActionPanelListAdapter _adapter;
        List<InterventionTeam> _interventionTeams;
        bool _isActionEditable;
        bool _isLiteSubscription;

        #region Constructors

        /// <summary>
        /// The fields must be assigned before Initialize, because Initialize reads them when it
        /// builds the adapter.
        /// </summary>
        public IssueActionListView(Context context, bool isActionEditable, bool isLiteSubscription, List<InterventionTeam> interventionTeams = null) : base(context)
        {
            _isActionEditable = isActionEditable;
            _interventionTeams = interventionTeams;
            _isLiteSubscription = isLiteSubscription;
            Initialize();
        }
        /// <summary>
        /// The layout-inflation constructors leave the fields at their defaults: not editable, not
        /// lite, and no intervention teams.
        /// </summary>
        public IssueActionListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public IssueActionListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        void Initialize()
        {
            // The adapter is created once and receives copies of the three settings. Changing the
            // fields afterwards does not reach it.
            SetAdapter(_adapter = new IssueActionPanelListAdapter { IsActionEditable = _isActionEditable, IsLiteSubscription = _isLiteSubscription, InterventionTeams = _interventionTeams });
            // Each forwarder drops the adapter's sender and raises the event again with this view
            // as sender, keeping the same argument.
            _adapter.InterventionTeamChangedWeak += (s, guid) => _interventionTeamChangedWeakEventManager.RaiseEvent(this, guid, nameof(InterventionTeamChangedWeak));
            _adapter.ChangedWeak += (s, text) => _changedWeakEventManager.RaiseEvent(this, text, nameof(ChangedWeak));
            _adapter.DeleteJobWeak += (s, id) => _deleteJobWeakEventManager.RaiseEvent(this, id, nameof(DeleteJobWeak));
            _adapter.UrgencyJobWeak += (s, id) => _urgencyJobWeakEventManager.RaiseEvent(this, id, nameof(UrgencyJobWeak));
            _adapter.InterventionTeamNameChangedWeak += (s, name) => _interventionTeamNameChangedWeakEventManager.RaiseEvent(this, name, nameof(InterventionTeamNameChangedWeak));
            _adapter.InterventionTeamEmailChangedWeak += (s, email) => _interventionTeamEmailChangedWeakEventManager.RaiseEvent(this, email, nameof(InterventionTeamEmailChangedWeak));
            _adapter.DueDateChangedWeak += (s, dueDate) => _dueDateChangedWeakEventManager.RaiseEvent(this, dueDate, nameof(DueDateChangedWeak));
            // Rows are laid out vertically in a single column.
            SetLayoutManager(new LinearLayoutManager(Context));
        }

        /// <summary>
        /// Must be called after IssueActions is set, because the setter does not tell the adapter
        /// to redraw. It does nothing before the adapter exists.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            _adapter?.NotifyDataSetChanged();
        }
    }
}
