/*
 * Flattens checkpoint lists grouped by issue category into a single list and shows it in a
 * RecyclerView below one header row. Position 0 is always the header. Every other position p reads
 * _objects[p - 1], and the runtime type of that entry picks the category or the checkpoint view
 * type. All three holder kinds are built on one inflated layout, and each holder makes its own
 * parts visible. Checkpoint holders get the adapter's weak Handler when they are created, so their
 * checkbox changes reach it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Structures
{
    class StructureCheckPointAdapter : RecyclerView.Adapter
    {
        #region Constants

        const int HeaderViewType = 0,
            CategoryViewType = 1,
            CheckPointViewType = 2;

        #endregion

        #region Variables

        /// <summary>
        /// Category keys and checkpoint items are mixed in one list. It is null until
        /// SetStructureCheckPoints finishes, and while it is null ItemCount reports 0.
        /// </summary>
        private List<object> _objects;

        #endregion

        #region Properties

        public WeakReference<IStructureCheckPointHandler> Handler { get; set; }

        /// <summary>
        /// The flattening runs on a worker task, and the field changes only when the await resumes.
        /// This method raises no change notification itself, so the rows shown change only the next
        /// time the adapter is notified.
        /// </summary>
        public async Task SetStructureCheckPoints(Dictionary<IssueCategoryType, List<EditStructureCheckpointItem>> items)
        {
            _objects = await Task.Run(() =>
            {
                // A new list is built off the UI thread and only assigned once it is complete.
                var objects = new List<object>();
                // Each key is followed by its items. For example, {A: [x, y], B: [z]} becomes [A,
                // x, y, B, z], in the order the dictionary enumerates.
                foreach (var i in items)
                {
                    objects.Add(i.Key);
                    objects.AddRange(i.Value);
                }
                return objects;
            });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // This cast holds because all three holder types derive from
            // StructureCheckPointGroupViewHolder.
            var group = (StructureCheckPointGroupViewHolder) holder;
            // The header row at position 0 has no backing entry. Other positions shift down by
            // one, so position 3 reads _objects[2].
            var item = position >= 1 ? _objects[position - 1] : null;
            if (holder is StructureCheckPointHeaderViewHolder)
            {
                group.Header1.Text = Localization.Visible;
                group.Header2.Text = Localization.Mandatory;
            }

            if (holder is StructureCheckPointCategoryViewHolder)
                group.Label.Text = EnumTranslations.GetTranslation((IssueCategoryType) item);
            if (holder is StructureCheckPointViewHolder)
            {
                var checkPoint = (EditStructureCheckpointItem) item;
                ((StructureCheckPointViewHolder) group).CheckPoint = checkPoint;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Every view type inflates the same layout. The holder constructors decide which
            // label, headers and checkboxes are visible.
            var view = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.structure_checkpoint_group_header, parent, false);
            if (viewType == HeaderViewType)
                return new StructureCheckPointHeaderViewHolder(view);
            if (viewType == CategoryViewType)
                return new StructureCheckPointCategoryViewHolder(view);
            // Only checkpoint rows report changes, so only they receive the handler.
            if (viewType == CheckPointViewType)
                return new StructureCheckPointViewHolder(view)
                {
                    Handler = Handler,
                };
            throw new Exception("Unknown ViewType at StructureCheckPointsAdapter");
        }

        public override int GetItemViewType(int position)
        {
            if (position == 0)
                return HeaderViewType;
            var item = _objects[position - 1];
            if (item is IssueCategoryType)
                return CategoryViewType;
            if (item is EditStructureCheckpointItem)
                return CheckPointViewType;
            throw new Exception("Unknown item type at StructureCheckPointsAdapter");
        }

        /// <summary>
        /// One row is added for the header, but only when there is data. Five flattened entries
        /// give 6 rows, while an empty or null list gives 0, so a header never shows alone.
        /// </summary>
        public override int ItemCount => _objects?.Count > 0 ? _objects.Count + 1 : 0;

        #endregion
    }
}
