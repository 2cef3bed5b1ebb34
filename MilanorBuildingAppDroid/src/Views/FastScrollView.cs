/*
 * Draws a draggable handle and a text bubble beside a RecyclerView and keeps them in sync with the
 * list in both directions. SetRecyclerView installs a vertical CustomLinearLayoutManager, which
 * shows or hides the scroller after each layout. It also installs a CustomOnScrollListener, which
 * turns the list's scroll offset into a handle position. Dragging the handle turns the touch Y
 * into an item index, smooth-scrolls the list there and asks the adapter for the bubble's text.
 * The handle's Selected state keeps scroll callbacks from moving the handle during a drag, and
 * _currentAnimator holds the one bubble fade in progress.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class FastScrollView : LinearLayout
    {
        public interface IScrollTextHandler
        {
            string GetScrollTextForItem(int pos);
        }

        private TextView _bubble;
        private ImageView _handle;
        private AndroidX.RecyclerView.Widget.RecyclerView _recyclerView;

        /// <summary>
        /// This is the view height in pixels from the last OnSizeChanged. It serves as the track
        /// length for clamping and as the divisor that turns a touch Y into a list proportion.
        /// </summary>
        private int _height;
        private bool _isInitialized;

        private ObjectAnimator _currentAnimator;
        private AndroidX.RecyclerView.Widget.RecyclerView.OnScrollListener _onScrollListener;

        private static int BUBBLE_ANIMATION_DURATION = 100;
        /// <summary>
        /// If the handle's bottom edge is within this many pixels of the view's bottom, the drag
        /// maps to proportion 1, which is the last item.
        /// </summary>
        private static int TRACK_SNAP_RANGE = 5;

        public Color BubbleColor
        {
            // SrcIn keeps the background drawable's shape, taken from its alpha, and paints it in
            // the given color.
            set => _bubble.Background.SetColorFilter(new PorterDuffColorFilter(value, PorterDuff.Mode.SrcIn));
        }

        public Color BubbleTextColor
        {
            set => _bubble.SetTextColor(value);
        }

        public FastScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
        }

        public FastScrollView(Context context) : base(context)
        {
            Init(context);
        }

        public FastScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        protected void Init(Context context)
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.fast_scroll_layout, this, true);
            _bubble = FindViewById<TextView>(Resource.Id.fastscroll_bubble);
            _handle = FindViewById<ImageView>(Resource.Id.fastscroll_handle);
            _bubble.Visibility = ViewStates.Invisible;

            _onScrollListener = new CustomOnScrollListener() { FastScrollView = this };

            // Orientation and clipping are applied once per instance. With clipping off, child
            // views are not clipped to their own bounds when drawn.
            if (_isInitialized) return;
            _isInitialized = true;
            Orientation = Orientation.Horizontal;
            SetClipChildren(false);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            _height = h;
            UpdateBubbleAndHandlePosition();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // A touch that lands left of the handle's padded start is not consumed, so the
                    // rest of that gesture goes elsewhere and only the handle strip starts a drag.
                    if (e.GetX() < _handle.GetX() - _handle.PaddingStart) return false;
                    // The pending fade-out is cancelled first because its listener makes the
                    // bubble invisible at once; the visibility check on the next line then shows
                    // the bubble again.
                    _currentAnimator?.Cancel();
                    if (_bubble != null && _bubble.Visibility == ViewStates.Invisible) ShowBubble();
                    // A selected handle makes UpdateBubbleAndHandlePosition ignore the scroll
                    // callbacks that this drag causes.
                    _handle.Selected = true;
                    var y1 = e.GetY();
                    // The handle moves before the list so that the end-snapping checks in
                    // SetRecyclerViewPosition see the handle's new Y.
                    SetBubbleAndHandlePosition(y1);
                    SetRecyclerViewPosition(y1);
                    return true;
                case MotionEventActions.Move:
                    var y2 = e.GetY();
                    SetBubbleAndHandlePosition(y2);
                    SetRecyclerViewPosition(y2);
                    return true;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    _handle.Selected = false;
                    HideBubble();
                    return true;
            }
            return base.OnTouchEvent(e);
        }

        public void SetRecyclerView(AndroidX.RecyclerView.Widget.RecyclerView recyclerView)
        {
            // Returning on the same instance keeps the scroll listener from being added twice.
            if(_recyclerView == recyclerView)
            {
                return;
            }

            _recyclerView?.RemoveOnScrollListener(_onScrollListener);
            _recyclerView = recyclerView;
            if (_recyclerView == null) return;
            // This replaces the list's layout manager with a vertical one. The manager captures
            // the adapter now, so the adapter must be set on the list before this call.
            recyclerView.SetLayoutManager(new CustomLinearLayoutManager(Context, LinearLayoutManager.Vertical, false) { Adapter = recyclerView.GetAdapter(), FastScrollView = this });
            recyclerView.AddOnScrollListener(_onScrollListener);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // The list reference is dropped here, so after the view is reattached SetRecyclerView
            // must be called again for the handle to follow scrolling.
            if (_recyclerView == null) return;
            _recyclerView.RemoveOnScrollListener(_onScrollListener);
            _recyclerView = null;
        }

        private void SetRecyclerViewPosition(float y)
        {
            if (_recyclerView == null) return;
            var itemCount = _recyclerView.GetAdapter().ItemCount;
            float proportion;

            // Example: with _height 1000, 50 items and a touch at y 300 with the handle mid-track,
            // the proportion is 0.3 and the target is item 15. At proportion 1, the value 50 is
            // clamped to 49.
            if (_handle.GetY() == 0)
                proportion = 0f;
            else if (_handle.GetY() + _handle.Height >= _height - TRACK_SNAP_RANGE)
                proportion = 1f;
            else
                proportion = y / _height;

            var targetPos = GetValueInRange(0, itemCount - 1, (int)(proportion * itemCount));
            _recyclerView.SmoothScrollToPosition(targetPos);
            // The adapter must implement IScrollTextHandler, or this cast throws an
            // InvalidCastException.
            var scrollTextHandler = (IScrollTextHandler)_recyclerView.GetAdapter();
            var scrollText = scrollTextHandler.GetScrollTextForItem(targetPos);

            if (_bubble != null)
                _bubble.Text = scrollText;
        }

        private static int GetValueInRange(int min, int max, int value)
        {
            // The lower bound is applied first and the upper bound second, so when max is below
            // min the result is max.
            var minimum = System.Math.Max(min, value);

            return System.Math.Min(minimum, max);
        }

        internal void UpdateBubbleAndHandlePosition()
        {
            // Returning early while the handle is selected keeps the list's own scrolling from
            // pulling the handle away from the finger.
            if (_recyclerView == null || _bubble == null || _handle.Selected) return;

            var verticalScrollOffset = _recyclerView.ComputeVerticalScrollOffset();
            var verticalScrollRange = _recyclerView.ComputeVerticalScrollRange();
            // Example: with a range of 5000, an offset of 2000 and _height 1000, the proportion is
            // 2000 / 4000 = 0.5, so the handle is centred at y 500.
            var proportion = (float)verticalScrollOffset / ((float)verticalScrollRange - _height);
            SetBubbleAndHandlePosition(_height * proportion);
        }

        private void SetBubbleAndHandlePosition(float y)
        {
            var handleHeight = _handle.Height;
            // The handle is centred on y and clamped inside the track. With _height 1000 and a 100
            // px handle, y 30 gives -20, which is clamped to 0.
            _handle.SetY(GetValueInRange(0, _height - handleHeight, (int)(y - handleHeight / 2)));

            if (_bubble != null)
            {
                var bubbleHeight = _bubble.Height;
                // The bubble's bottom edge sits at y, and the bubble stays inside the view and at
                // least half a handle height above its bottom.
                _bubble.SetY(GetValueInRange(0, _height - bubbleHeight - handleHeight / 2, (int)(y - bubbleHeight)));
            }
        }

        private void ShowBubble()
        {
            if (_bubble == null) return;
            _bubble.Visibility = ViewStates.Visible;
            _currentAnimator?.Cancel();
            _currentAnimator = ObjectAnimator.OfFloat(_bubble, "alpha", 0f, 1f);
            _currentAnimator.SetDuration(BUBBLE_ANIMATION_DURATION);
            _currentAnimator.Start();
        }

        private void HideBubble()
        {
            if (_bubble == null) return;
            _currentAnimator?.Cancel();
            _currentAnimator = ObjectAnimator.OfFloat(_bubble, "alpha", 1f, 0f);
            _currentAnimator.SetDuration(BUBBLE_ANIMATION_DURATION);
            // The listener makes the bubble invisible when the fade ends or when a new touch
            // cancels it.
            _currentAnimator.AddListener(new CustomAnimatorListenerAdapter() { Bubble = _bubble, CurrentAnimator = _currentAnimator });
            _currentAnimator.Start();
        }
    }

    /// <summary>
    /// Makes the bubble invisible once a fade-out finishes or is cancelled, so Bubble must be set
    /// before the animation ends.
    /// </summary>
    internal class CustomAnimatorListenerAdapter : AnimatorListenerAdapter
    {
        public TextView Bubble { get; set; }

        public ObjectAnimator CurrentAnimator { get; set; }

        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            Bubble.Visibility = ViewStates.Invisible;
            CurrentAnimator = null;
        }

        public override void OnAnimationCancel(Animator animation)
        {
            base.OnAnimationCancel(animation);
            Bubble.Visibility = ViewStates.Invisible;
            CurrentAnimator = null;
        }
    }

    /// <summary>
    /// Passes every list scroll on to the fast scroller so the handle and bubble follow the list;
    /// FastScrollView must be set before the listener is added.
    /// </summary>
    internal class CustomOnScrollListener : AndroidX.RecyclerView.Widget.RecyclerView.OnScrollListener
    {
        public FastScrollView FastScrollView { get; set; }

        public override void OnScrolled(AndroidX.RecyclerView.Widget.RecyclerView recyclerView, int dx, int dy)
        {
            FastScrollView.UpdateBubbleAndHandlePosition();
        }
    }

    internal class CustomLinearLayoutManager : LinearLayoutManager
    {
        public FastScrollView FastScrollView { get; set; }

        public AndroidX.RecyclerView.Widget.RecyclerView.Adapter Adapter { get; set; }

        public CustomLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { }

        /// <summary>
        /// After each layout, if item 0 is visible, the scroller is shown only when the adapter
        /// holds more items than are on screen. If no item is visible, the scroller is hidden.
        /// Otherwise its visibility is left as it is.
        /// </summary>
        public override void OnLayoutChildren(AndroidX.RecyclerView.Widget.RecyclerView.Recycler recycler, AndroidX.RecyclerView.Widget.RecyclerView.State state)
        {
            base.OnLayoutChildren(recycler, state);
            var firstVisibleItemPosiition = FindFirstVisibleItemPosition();

            if (firstVisibleItemPosiition == 0)
            {
                var lastVisibleItemPosition = FindLastVisibleItemPosition();
                // Example: with 20 items and items 0 to 11 on screen, the count is 12, so the
                // scroller is visible. With 10 items all on screen, it is gone.
                var visibleItems = lastVisibleItemPosition - firstVisibleItemPosiition + 1;
                FastScrollView.Visibility = Adapter.ItemCount > visibleItems ? ViewStates.Visible : ViewStates.Gone;
            }
            else if (firstVisibleItemPosiition == -1)
            {
                FastScrollView.Visibility = ViewStates.Gone;
            }
        }
    }
}
