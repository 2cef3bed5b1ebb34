/*
 * Binds one issue action summary to a recycler row, showing its translated type, urgency and
 * status and its intervention team label, and passes row clicks to a weakly held handler.
 * Assigning IssueAction redraws the row at once, so the child views must already be found, which
 * the constructor does. Assigning Handler turns clicking and the arrow indicator on or off. A
 * click sends the action id and issue id to the handler's SelectIssueAction.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    class IssueActionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private readonly TextView _labelView;
        private readonly TextView _descriptionView;
        private readonly TextView _urgencyView;
        private readonly TextView _statusView;
        private readonly ImageView _arrowView;

        private IssueActionSummary _issueAction;
        /// <summary>
        /// Held through a WeakReference so this row does not keep the handler alive.
        /// </summary>
        private WeakReference<Interfaces.IIssueActionHandler> _handler;

        public IssueActionSummary IssueAction
        {
            get => _issueAction;
            set
            {
                _issueAction = value;
                LoadView();
            }
        }

        public WeakReference<Interfaces.IIssueActionHandler> Handler
        {
            get => _handler;
            set
            {
                _handler = value;
                // Any non-null reference makes the row clickable, even if its target has since
                // been collected; assigning null disables clicks and hides the arrow.
                ItemView.Clickable = value != null;
                _arrowView.Visibility = ItemView.Clickable ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Inflates the row without attaching it to parent, because the RecyclerView attaches rows
        /// itself, then registers this holder as the click listener and caches the views LoadView
        /// fills.
        /// </summary>
        public IssueActionViewHolder(ViewGroup parent)
            : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.inspection_evaluation_detail_irregularity_action_item, parent, false))
        {
            ItemView.SetOnClickListener(this);
            _labelView = ItemView.FindViewById<TextView>(Resource.Id.inspection_evaluation_detail_irregularity_action_row_label);
            _descriptionView = ItemView.FindViewById<TextView>(Resource.Id.inspection_evaluation_detail_irregularity_action_row_description);
            _urgencyView = ItemView.FindViewById<TextView>(Resource.Id.inspection_evaluation_detail_irregularity_action_row_urgency);
            _statusView = ItemView.FindViewById<TextView>(Resource.Id.inspection_evaluation_detail_irregularity_action_row_status);
            _arrowView = ItemView.FindViewById<ImageView>(Resource.Id.inspection_evaluation_detail_irregularity_action_row_arrow);
        }

        private void LoadView()
        {
            _labelView.Text = EnumTranslations.GetTranslation<ActionType>(IssueAction.Action.Type);
            _labelView.HideIfEmpty();

            // Urgency is optional: with no value the text is set to an empty string instead of a
            // translation.
            _urgencyView.Text = IssueAction.Action.Urgency.HasValue ? EnumTranslations.GetTranslation<UrgencyType>(IssueAction.Action.Urgency.Value) : "";
            _urgencyView.HideIfEmpty();

            _statusView.Text = EnumTranslations.GetTranslation<ActionStatusType>(IssueAction.Action.Status);
            _statusView.HideIfEmpty();

            // With no intervention team, the null-conditional access sets the text to null.
            _descriptionView.Text = IssueAction.InterventionTeam?.Label;
            _descriptionView.HideIfEmpty();
        }

        public void OnClick(View v)
        {
            // Action.Id must hold a value here, since Value throws InvalidOperationException on an
            // empty nullable, and IssueAction must be set before any click.
            Handler?.TryGetTarget()?.SelectIssueAction(IssueAction.Action.Id.Value, IssueAction.IssueId);
        }
    }
}
