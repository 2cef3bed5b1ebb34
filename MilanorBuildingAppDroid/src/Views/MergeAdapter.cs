/*
 * Joins several RecyclerView adapters into one list, placing each child's items after those of the
 * adapters added before it. A merged position is resolved by walking the children and subtracting
 * earlier item counts. GetAdapterOffsetForItem stores the local position on the returned
 * LocalAdapter, so callers read it right after the lookup. Child view types are remapped to
 * merge-wide keys, assigned lazily in GetItemViewType and translated back in OnCreateViewHolder,
 * which therefore needs GetItemViewType to have seen that type first. Change events reach the
 * merged list through ForwardingDataSetObserver, and loose views are shown through ViewsAdapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class MergeAdapter : RecyclerView.Adapter
    {
        readonly List<LocalAdapter> _adapters;
        int _viewTypeIndex = 0;
        public MergeAdapter()
        {
            _adapters = new List<LocalAdapter>();
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var a = GetAdapterOffsetForItem(position);
            a.Adapter.OnBindViewHolder(holder, a.LocalPosition);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            foreach (var adapter in _adapters)
            {
                if (adapter.ViewTypesMap.ContainsKey(viewType))
                {
                    return adapter.Adapter.OnCreateViewHolder(parent, adapter.ViewTypesMap[viewType]);
                }
            }
            return null;
        }
        public override long GetItemId(int position)
        {
            // Ids are merged positions, so they shift whenever items are inserted or removed
            // before them.
            return position;
        }
        public override int GetItemViewType(int position)
        {
            var adapter = GetAdapterOffsetForItem(position);
            var itemViewType = adapter.Adapter.GetItemViewType(adapter.LocalPosition);
            // Worked example: the first child reports type 0, which is not mapped yet, so the
            // counter becomes 1 and that child's map gets 1→0; a second child reporting type 0
            // gets key 2. Keys start at 1 and are never reused across children.
            if (adapter.ViewTypesMap.ContainsValue(itemViewType))
            {
                foreach (var viewType in adapter.ViewTypesMap)
                {
                    if (viewType.Value == itemViewType) return viewType.Key;
                }
            }
            _viewTypeIndex++;
            adapter.ViewTypesMap.Add(_viewTypeIndex, itemViewType);
            return _viewTypeIndex;
        }
        /// <summary>
        /// Recomputed on every call from the children's current counts.
        /// </summary>
        public override int ItemCount => _adapters.Sum(la => la.Adapter.ItemCount);
        /// <summary>
        /// By default this method will add the supplied adaspter to the end
        /// the list of adapters.
        /// </summary>
        public void AddAdapter(RecyclerView.Adapter adapter)
        {
            AddAdapter(_adapters.Count, adapter);
        }
        private void AddAdapter(int index, RecyclerView.Adapter adapter)
        {
            // The child is inserted before its observer is registered and its items announced, so
            // OffsetOf can already find it; the offset is handed over as a function so it is
            // recomputed for each forwarded event after earlier adapters have grown or shrunk.
            _adapters.Insert(index, new LocalAdapter(adapter));
            // Child change events are forwarded offset by the items of earlier adapters.
            adapter.RegisterAdapterDataObserver(new ForwardingDataSetObserver(this, () => OffsetOf(adapter)));
            // The inserted items start after the items of every earlier adapter.
            NotifyItemRangeInserted(OffsetOf(adapter), adapter.ItemCount);
        }
        /// <summary>
        /// Adapters are matched by reference; one not in the list yields the total item count.
        /// </summary>
        private int OffsetOf(RecyclerView.Adapter adapter)
        {
            int total = 0;
            foreach (var la in _adapters)
            {
                if (ReferenceEquals(la.Adapter, adapter)) return total;
                total += la.Adapter.ItemCount;
            }
            return total;
        }
        public void AddView(View view)
        {
            AddViews(new List<View> { view });
        }
        public void AddViews(List<View> views)
        {
            AddAdapter(new ViewsAdapter(views));
        }
        private LocalAdapter GetAdapterOffsetForItem(int position)
        {
            // For each adapter check if the position falls in the range handled by the adapter
            var adaptersCount = _adapters.Count;
            int total = 0;
            int index = 0;
            // Example: with children of 3 and 5 items and position 4, the first range ends at 3
            // and the second at 8, so the second child is returned with local position 1. A
            // position at or beyond the total returns null.
            while (index < adaptersCount)
            {
                var adapter = _adapters[index];
                int newTotal = total + adapter.Adapter.ItemCount;
                if (position < newTotal)
                {
                    // This is it!
                    // Set the local position (e.g. adjusted for the positions used by the adapter) and
                    // return the adapter
                    adapter.LocalPosition = position - total;
                    return adapter;
                }
                // Keep iterating
                total = newTotal;
                index++;
            }
            return null;
        }
    }
    /// <summary>
    /// Extended wrapper around a standard <see cref="RecyclerView.Adapter"/>.
    /// </summary>
    public class LocalAdapter
    {
        public RecyclerView.Adapter Adapter { get; }
        /// <summary>
        /// Scratch value overwritten by each position lookup; it holds only the last resolved
        /// position.
        /// </summary>
        public int LocalPosition = 0;
        /// <summary>
        /// Maps merge-wide view type keys to this child's own view types.
        /// </summary>
        public Dictionary<int, int> ViewTypesMap = new Dictionary<int, int>();
        public LocalAdapter(RecyclerView.Adapter adapter)
        {
            Adapter = adapter;
        }
    }
    /// <summary>
    /// Relays a child adapter's change events to the merged adapter, offset by the supplied offset.
    /// </summary>
    public class ForwardingDataSetObserver : RecyclerView.AdapterDataObserver
    {
        readonly MergeAdapter _mergeAdapter;
        readonly Func<int> _offset;
        public ForwardingDataSetObserver(MergeAdapter mergeAdapter, Func<int> offset)
        {
            _mergeAdapter = mergeAdapter;
            _offset = offset;
        }
        int Offset => _offset();
        public override void OnChanged()
        {
            // A whole-set change in any child refreshes the entire merged list.
            _mergeAdapter.NotifyDataSetChanged();
        }
        public override void OnItemRangeChanged(int positionStart, int itemCount)
        {
            base.OnItemRangeChanged(positionStart, itemCount);
            _mergeAdapter.NotifyItemRangeChanged(Offset + positionStart, itemCount);
        }
        public override void OnItemRangeInserted(int positionStart, int itemCount)
        {
            base.OnItemRangeInserted(positionStart, itemCount);
            _mergeAdapter.NotifyItemRangeInserted(Offset + positionStart, itemCount);
        }
        public override void OnItemRangeRemoved(int positionStart, int itemCount)
        {
            base.OnItemRangeRemoved(positionStart, itemCount);
            _mergeAdapter.NotifyItemRangeRemoved(Offset + positionStart, itemCount);
        }
    }
    public class ViewsAdapter : RecyclerView.Adapter
    {
        readonly List<View> _views;
        public ViewsAdapter(List<View> views)
        {
            _views = views;
        }
        /// <summary>
        /// The views are supplied ready-made, so there is nothing to bind.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // viewType is the view's index here, because GetItemViewType returns the position and
            // MergeAdapter translates its own key back to it before calling.
            return new ViewsViewHolder(_views[viewType]);
        }
        public override int GetItemViewType(int position)
        {
            return position;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int ItemCount => _views.Count;
    }
    public class ViewsViewHolder : RecyclerView.ViewHolder
    {
        public ViewsViewHolder(View itemView) : base(NestView(itemView))
        {
        }
        static View NestView(View view)
        {
            // The frame matches the parent's width and wraps its height; the supplied view is
            // added inside it unchanged.
            var frame = new Android.Widget.FrameLayout(view.Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
            frame.AddView(view);
            return frame;
        }
    }
}
