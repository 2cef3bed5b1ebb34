/*
 * Displays the document of a PdfRenderer through a PdfListAdapter laid out as a vertical list.
 * Every constructor builds the adapter via Initialize, so assigning PdfRenderer is the only step
 * callers need.
 */
using Android.Content;
using Android.Graphics.Pdf;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    internal class PdfListView : RecyclerView
    {
        private PdfListAdapter _adapter;

        public PdfRenderer PdfRenderer
        {
            set
            {
                _adapter.PdfRenderer = value;
                // Refreshes every row so that they are rebuilt from the new renderer.
                _adapter.NotifyDataSetChanged();
            }
        }

        public PdfListView(Context context) : base(context)
        {
            Initialize();
        }

        public PdfListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PdfListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetLayoutManager(new LinearLayoutManager(Context));
            SetAdapter(_adapter = new PdfListAdapter());
        }
    }
}
