/*
 * Flattens a dictionary that maps structure keys to issue lists into one list in which each key is
 * followed by its issues, and shows the keys as title rows and the issues as issue rows.
 * SetStructureIssues builds the flat list on a worker thread and swaps it in, and callers call
 * NotifyDataSetChanged after awaiting it. The view type of each row follows the runtime type of
 * its item, and both view type lookups throw on any other item type.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.Evaluation;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    public class StructureIssueListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids shared by GetItemViewType and OnCreateViewHolder.
        /// </summary>
        private const int StructureKeyViewType = 0;
        private const int IssueViewType = 1;

        /// <summary>
        /// Null until the first SetStructureIssues call, and ItemCount reports 0 until then.
        /// </summary>
        private List<object> _objects;

        public WeakReference<IIssueHandler> IssueViewHolderEventHandler { get; set; }
        
        /// <summary>
        /// For example, {A: [i1, i2], B: [i3]} becomes [A, i1, i2, B, i3], which is five rows in
        /// the dictionary's enumeration order.
        /// </summary>
        public async Task SetStructureIssues(Dictionary<StructureKey, List<IssueSummary>> structureIssues)
        {
            var objects = await Task.Run(() => 
            {
                // A new list is built and assigned after the rebuild instead of clearing the old one,
                // so a bind running during the rebuild still reads the previous, complete list.
                var list = new List<object>();

                foreach (var kvp in structureIssues)
                {
                    list.Add(kvp.Key);
                    list.AddRange(kvp.Value);
                }

                return list;
            });

            // After the await, this assignment runs back on the caller's context, which is the UI
            // thread when the call comes from the UI.
            _objects = objects;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var o = _objects[position];

            if (o is StructureKey structureKey)
            {
                var structureKeyHolder = (StructureKeyViewHolder)holder;
                // Header rows show the key's StructurePath.
                structureKeyHolder.Title.Text = structureKey.StructurePath;
            }
            else if (o is Issue issue)
            {
                var issueHolder = (IssueViewHolder)holder;
                issueHolder.Issue = issue;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case StructureKeyViewType:
                {
                    return new StructureKeyViewHolder(new TitleView(parent.Context));
                }
                case IssueViewType:
                {
                    // Each issue holder copies the handler reference when it is created, so a
                    // later change to the property reaches only holders created after it.
                    return new IssueViewHolder(parent) { IssueViewHolderEventHandler = IssueViewHolderEventHandler };
                }
                default:
                {
                    throw new Exception("Unknown View Type at StructureIssueListAdapter.");
                }
            }
        }

        public override int GetItemViewType(int position)
        {
            var item = _objects[position];

            if (item is StructureKey)
                return StructureKeyViewType;
            else if (item is Issue)
                return IssueViewType;
            else
                throw new Exception("Unknown Item Type at StructureIssueListAdapter.");
        }

        public override int ItemCount => _objects?.Count ?? 0;
    }

    /// <summary>
    /// Header row holder, which adds a top margin to separate the groups.
    /// </summary>
    internal class StructureKeyViewHolder : RecyclerView.ViewHolder
    {
        public TitleView Title { get; }

        public StructureKeyViewHolder(View itemView) : base(itemView)
        {
            // Works only with a TitleView, which OnCreateViewHolder always passes.
            Title = itemView as TitleView;
            Title.SetMargins(0, itemView.Context.Resources.MarginMedium(), 0, 0);
        }
    }
}
