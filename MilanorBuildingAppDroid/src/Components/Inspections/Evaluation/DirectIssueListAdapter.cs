/*
 * Recycler view adapter for a direct issues list: one header row at position 0, followed by one
 * row per IssueSummary. Holders receive their handlers and the inspection id when created. Binding
 * fills either the header title or the issue at the index shifted past the header.
 */
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Interfaces;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class DirectIssueListAdapter : RecyclerView.Adapter
    {
        private const int GroupViewType = 0;
        private const int IssueViewType = 2;

        public string Title { get; set; }
        public List<IssueSummary> DirectIssues { get; set; }
        public int? InspectionId { get; set; }
        public bool SubTitleHeader { get; set; }
        public WeakReference<IIssueHandler> IssueHandler { get; set; }
        public WeakReference<IIssueGroupHandler> IssueGroupHandler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder)
            {
                case DirectIssueGroupViewHolder groupHolder:
                    groupHolder.LoadTitleView(Title, SubTitleHeader);
                    break;
                case IssueViewHolder issueHolder:
                    // Issues are offset by the header: with three issues ItemCount is 4, and
                    // position 2 binds DirectIssues[1].
                    issueHolder.Issue = DirectIssues[position - 1];
                    break;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Only the two type values returned by GetItemViewType are expected; any other value
            // throws.
            return viewType switch
            {
                GroupViewType => new DirectIssueGroupViewHolder(parent) { Handler = IssueGroupHandler },
                IssueViewType => new IssueViewHolder(parent) { IssueViewHolderEventHandler = IssueHandler, InspectionId = InspectionId },
                _ => throw new Exception("Unknown View Type at DirectIssueListAdapter.")
            };
        }

        public override int GetItemViewType(int position)
        {
            if (position == 0)
                return GroupViewType;

            return IssueViewType;
        }

        /// <summary>
        /// A null issue list still yields 1, so the header always shows.
        /// </summary>
        public override int ItemCount => (DirectIssues?.Count ?? 0) + 1;
    }
}
