/*
 * Draws the theme's list divider after each child of a RecyclerView and reserves room for it in
 * each item's offsets. Orientation comes from SetOrientation. A vertical list gets a line under
 * each child spanning the padded width. A horizontal list gets a line to the right of each child
 * spanning the padded height. DisplayLast and, in vertical lists only, SetHiddenIndexes leave
 * children out of drawing, but GetItemOffsets still reserves the divider's size for every item.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class DividerListItemDecoration : RecyclerView.ItemDecoration
    {
        private const int HorizontalList = LinearLayoutManager.Horizontal;
        private const int VerticalList = LinearLayoutManager.Vertical;

        public bool DisplayLast { get; set; }

        private readonly Drawable _divider;

        private int _orientation;
        private int[] _indexes = new int[] { };

        public DividerListItemDecoration(Context context, int orientation = VerticalList, bool displayLast = true)
        {
            // Reads the drawable of the theme's android:listDivider attribute; the TypedArray is
            // recycled right after reading, as Android requires.
            var a = context.ObtainStyledAttributes(new[] { Android.Resource.Attribute.ListDivider });
            _divider = a.GetDrawable(0);
            a.Recycle();
            SetOrientation(orientation);
            SetDisplayLast(displayLast);
        }

        /// <summary>
        /// Replaces any earlier set, and calling it with no arguments clears it. The values are
        /// compared with indexes among the currently attached child views, not adapter positions,
        /// so the hidden rows change as the list scrolls.
        /// </summary>
        public void SetHiddenIndexes(params int[] index)
        {
            _indexes = index;
        }

        public void SetOrientation(int orientation)
        {
            // Any value other than the two LinearLayoutManager constants throws, so _orientation
            // is always one of them.
            if (orientation != HorizontalList && orientation != VerticalList)
                throw new Java.Lang.IllegalArgumentException("Invalid orientation for DividerItemDecoration");

            _orientation = orientation;
        }

        public void SetDisplayLast(bool displayLast)
        {
            DisplayLast = displayLast;
        }

        [System.Obsolete("deprecated")]
        public override void OnDraw(Canvas c, RecyclerView parent)
        {
            Draw(c, parent);
        }

        public override void OnDraw(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            Draw(c, parent);
        }

        private void Draw(Canvas c, RecyclerView parent)
        {
            if (_orientation == VerticalList)
                DrawVertical(c, parent);
            else
                DrawHorizontal(c, parent);
        }

        private void DrawVertical(Canvas canvas, RecyclerView parent)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;
            var childCount = parent.ChildCount;
            for (var i = 0; i < childCount; i++)
            {
                // The last attached child is not necessarily the adapter's last item, so with
                // DisplayLast false the divider under whichever child is currently lowest is
                // skipped.
                if (!DisplayLast && i == childCount - 1) continue;
                if (_indexes.Contains(i)) continue;

                var child = parent.GetChildAt(i);
                var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;
                // The divider starts just below the child's bottom margin: a child ending at 200
                // with margin 8 and a 2 px divider draws from 208 to 210.
                var top = child.Bottom + layoutParams.BottomMargin;
                var bottom = top + _divider.IntrinsicHeight;
                _divider.SetBounds(left, top, right, bottom);
                _divider.Draw(canvas);
            }
        }

        private void DrawHorizontal(Canvas canvas, RecyclerView parent)
        {
            var top = parent.PaddingTop;
            var bottom = parent.Height - parent.PaddingBottom;
            var childCount = parent.ChildCount;
            for (var i = 0; i < childCount; i++)
            {
                if (!DisplayLast && i == childCount - 1) continue;

                var child = parent.GetChildAt(i);
                var layoutParams = (RecyclerView.LayoutParams)child.LayoutParameters;
                var left = child.Right + layoutParams.RightMargin;
                var right = left + _divider.IntrinsicWidth;
                _divider.SetBounds(left, top, right, bottom);
                _divider.Draw(canvas);
            }
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent,
                RecyclerView.State state)
        {
            if (_orientation == VerticalList)
                outRect.Set(0, 0, 0, _divider.IntrinsicHeight);
            else
                outRect.Set(0, 0, _divider.IntrinsicWidth, 0);
        }
    }
}
