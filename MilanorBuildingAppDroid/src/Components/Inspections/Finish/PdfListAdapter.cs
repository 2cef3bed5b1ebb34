using Android.Graphics;
using Android.Graphics.Pdf;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    /// <summary>
    /// One row per page of the PDF, each page drawn into a picture as wide as the screen.
    /// </summary>
    internal class PdfListAdapter : RecyclerView.Adapter
    {
        public PdfRenderer PdfRenderer { get; set; }

        /// <summary>
        /// Zero while no document is set.
        /// </summary>
        public override int ItemCount => PdfRenderer?.PageCount ?? 0;

        /// <summary>
        /// A renderer opens one page at a time, so each page is closed again once it is drawn.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var pageView = ((PdfPageViewHolder)holder).PageView;

            var page = PdfRenderer.OpenPage(position);
            try
            {
                // The page keeps its own proportions at the width of the screen.
                var width = pageView.Context.Resources.DisplayMetrics.WidthPixels;
                var height = (int)((long)width * page.Height / page.Width);

                var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                page.Render(bitmap, null, null, PdfRenderMode.ForDisplay);
                pageView.SetImageBitmap(bitmap);
            }
            finally
            {
                page.Close();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var pageView = new ImageView(parent.Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            // A page is drawn on a transparent picture, so the paper colour comes from the row.
            pageView.SetBackgroundColor(Color.White);
            return new PdfPageViewHolder(pageView);
        }
    }

    internal class PdfPageViewHolder : RecyclerView.ViewHolder
    {
        public ImageView PageView { get; }

        public PdfPageViewHolder(ImageView itemView) : base(itemView)
        {
            PageView = itemView;
        }
    }
}
