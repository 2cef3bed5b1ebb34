/*
 * Builds a vertically scrolling list whose content comes from a MergeAdapter: every constructor
 * calls Initialize, which installs a linear layout manager and creates that adapter. AddView then
 * feeds it either another RecyclerView's adapter or a plain view.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class MergeListView : RecyclerView
    {
        MergeAdapter _adapter;
        DividerListItemDecoration _decoration;

        public MergeListView(Context context) : base(context)
        {
            Initialize();
        }

        public MergeListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MergeListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            SetLayoutManager(new LinearLayoutManager(Context));
            SetAdapter(_adapter = new MergeAdapter());
        }

        public void AddView(View view)
        {
            // A nested RecyclerView is not added itself; only its adapter is passed on.
            if (view is RecyclerView listView)
            {
                _adapter.AddAdapter(listView.GetAdapter());
            }
            else
            {
                _adapter.AddView(view);
            }
        }

        public void DisplayDividerDecoration(bool display = true, bool displayLast = true, params int[] excludedIndex)
        {
            // The old decoration is removed first, so repeated calls replace dividers rather than
            // stacking them.
            if (_decoration != null) RemoveItemDecoration(_decoration);
            _decoration = null;
            if (display != false)
                AddItemDecoration(_decoration = new DividerListItemDecoration(Context, DividerItemDecoration.Vertical, true) { DisplayLast = displayLast });

            // Hidden indexes apply only when display is true; otherwise excludedIndex is ignored.
            _decoration?.SetHiddenIndexes(excludedIndex);
        }
    }

}
