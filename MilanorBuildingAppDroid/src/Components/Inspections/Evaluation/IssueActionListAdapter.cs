/*
 * Binds a list of issue-action summaries to RecyclerView rows, giving each new
 * IssueActionViewHolder the same weak handler reference.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    class IssueActionListAdapter : RecyclerView.Adapter
    {
        public List<IssueActionSummary> IssueActions { get; set; }

        public WeakReference<IIssueActionHandler> IssueActionHandler  { get; set; }

        #region implementation

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var issueAction = IssueActions[position];
            // The cast assumes that every holder came from OnCreateViewHolder below.
            IssueActionViewHolder issueActionHolder = (IssueActionViewHolder)holder;

            issueActionHolder.IssueAction = issueAction;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new IssueActionViewHolder(parent) { Handler = IssueActionHandler };
        }

        public override int ItemCount
        {
            get
            {
                // A null list counts as zero rows, so OnBindViewHolder never indexes it.
                return IssueActions?.Count ?? 0;
            }
        }
        #endregion
    }
}
