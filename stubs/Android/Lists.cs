// Stand-in for AndroidX.RecyclerView.Widget and AndroidX.ViewPager.Widget: lists and pagers that create and bind a real view for every item.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>Shows every item of its adapter: on SetAdapter and on each notification it creates and binds a holder per item.</summary>
    public class RecyclerView : ViewGroup
    {
        public const int Vertical = 1, Horizontal = 0, NoPosition = -1;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private Adapter _adapter;
        private bool _rebuildPosted;
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();

        private LayoutManager _layoutManager;
        public void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager = layout;
            if (layout is LinearLayoutManager linear) linear.Owner = this;
            ScheduleRebuild();
        }
        /// <summary>
        /// The animator is ignored. Changes are shown by a full rebuild, without animation.
        /// </summary>
        public void SetItemAnimator(ItemAnimator animator) { }

        public Adapter GetAdapter() => _adapter;

        public void SetAdapter(Adapter adapter)
        {
            _adapter?.Observers.Remove(this);
            // Holders of the adapter before are not reused for another.
            foreach (var old in _holders) { RemoveView(old.ItemView); old.Owner = null; }
            _holders.Clear();
            _adapter = adapter;
            adapter?.Observers.Add(this);
            ScheduleRebuild();
        }

        /// <summary>
        /// Decorations are only kept in a list. Unlike on the device, they are never drawn and
        /// never asked for item offsets.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
        public ItemDecoration GetItemDecorationAt(int index) => _decorations[index];
        public int ItemDecorationCount => _decorations.Count;
        public void RemoveItemDecoration(ItemDecoration decor) => _decorations.Remove(decor);
        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);
        /// <summary>
        /// This does nothing here, and both scroll measures below always return 0, whereas the
        /// device scrolls and reports real pixel values.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }
        public int ComputeVerticalScrollRange() => 0;
        public int ComputeVerticalScrollOffset() => 0;


        /// <summary>The rows as the host numbers them: one view per adapter item, in order.</summary>
        public IReadOnlyList<View> Rows => _holders.Select(h => h.ItemView).ToList();

        internal ItemTouchHelper TouchHelper;
        internal ViewHolder HolderAt(int position) => position >= 0 && position < _holders.Count ? _holders[position] : null;

        /// <summary>What the host's drag does once a touch has picked up a row: lets it go over row <paramref name="position"/>; false when no row is held.</summary>
        public bool Drop(int position) => TouchHelper?.Drop(position) == true;

        internal void ScheduleRebuild()
        {
            if (_rebuildPosted) return;
            _rebuildPosted = true;
            Host.Post(() => { _rebuildPosted = false; Rebuild(); });
        }

        private void Rebuild()
        {
            foreach (var old in _holders)
            {
                RemoveView(old.ItemView);
                _adapter?.OnViewDetachedFromWindow(old);
                old.Owner = null;
            }
            // As the device recycles them, a holder of the same view type is bound again rather than made anew.
            var recycled = _holders.ToList();
            _holders.Clear();
            if (_adapter == null) return;
            for (var i = 0; i < _adapter.ItemCount; i++)
            {
                var type = _adapter.GetItemViewType(i);
                var holder = recycled.FirstOrDefault(h => h.ItemViewType == type);
                if (holder != null) recycled.Remove(holder);
                else holder = _adapter.OnCreateViewHolder(this, type);
                holder.ItemViewType = type;
                holder.Position = i;
                holder.Owner = this;
                // Only the two-argument overload is called, so the overload with payloads never
                // runs and payloads passed to NotifyItemChanged are dropped. The device calls the
                // payload overload.
                _adapter.OnBindViewHolder(holder, i);
                _holders.Add(holder);
                if (holder.ItemView.Parent != null) (holder.ItemView.Parent as ViewGroup)?.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
            }
            foreach (var l in _scrollListeners.ToList()) l.OnScrolled(this, 0, 0);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();
            private readonly List<AdapterDataObserver> _dataObservers = new List<AdapterDataObserver>();

            protected Adapter() { }
            protected Adapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoPosition;
            public bool HasStableIds { get; set; }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }

            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => _dataObservers.Add(observer);

            private void Changed(Action<AdapterDataObserver> tell)
            {
                foreach (var o in _dataObservers.ToList()) tell(o);
                foreach (var r in Observers) r.ScheduleRebuild();
            }

            public void NotifyDataSetChanged() => Changed(o => o.OnChanged());
            public void NotifyItemChanged(int position) => Changed(o => o.OnItemRangeChanged(position, 1));
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => NotifyItemChanged(position);
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed(o => o.OnItemRangeChanged(positionStart, itemCount));
            public void NotifyItemInserted(int position) => Changed(o => o.OnItemRangeInserted(position, 1));
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed(o => o.OnItemRangeInserted(positionStart, itemCount));
            public void NotifyItemRemoved(int position) => Changed(o => o.OnItemRangeRemoved(position, 1));
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed(o => o.OnItemRangeRemoved(positionStart, itemCount));
            /// <summary>
            /// The move is reported to observers as a whole-data change. The device reports it as
            /// an item range move.
            /// </summary>
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed(o => o.OnChanged());
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
            public virtual void OnItemRangeChanged(int positionStart, int itemCount) { }
            public virtual void OnItemRangeInserted(int positionStart, int itemCount) { }
            public virtual void OnItemRangeRemoved(int positionStart, int itemCount) { }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) => ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            protected ViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

            internal int Position = NoPosition;
            internal RecyclerView Owner;
            public View ItemView { get; }
            public int ItemViewType { get; internal set; }
            public int AdapterPosition => Owner != null ? Position : NoPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            public virtual void OnLayoutChildren(Recycler recycler, State state) { }
            public virtual bool SupportsPredictiveItemAnimations() => false;
        }

        public class Recycler : Java.Lang.Object { }
        public class State : Java.Lang.Object { }
        public abstract class ItemAnimator : Java.Lang.Object { }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDraw(Android.Graphics.Canvas c, RecyclerView parent, State state) => OnDraw(c, parent);
            public virtual void OnDraw(Android.Graphics.Canvas c, RecyclerView parent) { }
            public virtual void GetItemOffsets(Android.Graphics.Rect outRect, View view, RecyclerView parent, State state) { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class DefaultItemAnimator : RecyclerView.ItemAnimator { }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0, Vertical = 1;
        /// <summary>
        /// Both arguments are ignored, and no divider is ever drawn.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation) { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) => Orientation = orientation;
        public int Orientation { get; set; } = RecyclerView.Vertical;
        internal RecyclerView Owner;
        /// <summary>
        /// Every row counts as visible. The first visible row is 0 whenever there is any row, and
        /// the last is the row count minus 1 (for 3 rows, 0 and 2). The device works these out from
        /// the layout.
        /// </summary>
        public int FindFirstVisibleItemPosition() => Owner?.Rows.Count > 0 ? 0 : RecyclerView.NoPosition;
        public int FindLastVisibleItemPosition() => (Owner?.Rows.Count ?? 0) - 1;
        public const int Vertical = 1, Horizontal = 0;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) => SpanCount = spanCount;
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) => SpanCount = spanCount;
        public int SpanCount { get; set; }
    }

    /// <summary>Drag support: a row picked up by StartDrag moves (the callback's OnMove) to the row it is let go over; no swipes.</summary>
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8, Start = 16, End = 32;
        private readonly Callback _callback;
        private RecyclerView _list;
        private RecyclerView.ViewHolder _dragged;
        public ItemTouchHelper(Callback callback) => _callback = callback;

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            _list = recyclerView;
            if (recyclerView != null) recyclerView.TouchHelper = this;
        }

        /// <summary>As on the device, a row is picked up only when the callback lets it be dragged.</summary>
        public void StartDrag(RecyclerView.ViewHolder viewHolder)
        {
            if (_list != null && _callback.GetMovementFlags(_list, viewHolder) >> 16 != 0) _dragged = viewHolder;
        }

        internal bool Drop(int position)
        {
            var dragged = _dragged;
            _dragged = null;
            if (dragged == null) return false;
            var target = _list.HolderAt(position);
            // A single OnMove goes straight from the picked-up row to the drop row, and its result
            // is ignored. On the device, OnMove is called for each row the drag passes. OnSwiped
            // is never called.
            if (target != null && target != dragged) _callback.OnMove(_list, dragged, target);
            return true;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => dragFlags << 16 | swipeFlags;
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    /// <summary>Instantiates every page of its adapter; the current page is the one shown.</summary>
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private PagerAdapter _adapter;
        private int _current;
        private readonly List<Java.Lang.Object> _pages = new List<Java.Lang.Object>();
        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        internal event Action AdapterChanged;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.Pagers.Remove(this);
                _adapter = value;
                value?.Pagers.Add(this);
                _current = 0;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => _current;
            set => SetCurrentItem(value, true);
        }


        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // An out-of-range item is ignored here, whereas the device clamps it into 0 to
            // Count-1. Only OnPageSelected is ever raised: OnPageScrolled and
            // OnPageScrollStateChanged are never raised.
            if (_adapter == null || item < 0 || item >= _adapter.Count || item == _current) return;
            _current = item;
            foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);

        internal void Populate()
        {
            // Every page is destroyed and instantiated again on each change, and GetItemPosition
            // is never consulted. The device uses GetItemPosition to keep pages that are
            // unchanged.
            for (var i = _pages.Count - 1; i >= 0; i--) _adapter?.DestroyItem(this, i, _pages[i]);
            _pages.Clear();
            if (_adapter != null)
                for (var i = 0; i < _adapter.Count; i++) _pages.Add(_adapter.InstantiateItem(this, i));
            if (_adapter != null && _current >= _adapter.Count) _current = Math.Max(0, _adapter.Count - 1);
            AdapterChanged?.Invoke();
        }

        /// <summary>The view of the current page.</summary>
        public View CurrentPage => Children.FirstOrDefault(v => _current < _pages.Count && _adapter.IsViewFromObject(v, _pages[_current]));

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal readonly List<ViewPager> Pagers = new List<ViewPager>();
        public const int PositionNone = -2, PositionUnchanged = -1;

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public void NotifyDataSetChanged() { foreach (var p in Pagers.ToList()) p.Populate(); }
    }
}
