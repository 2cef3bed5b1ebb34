/*
 * Holds a TitleView styled once as an issue group heading, with dark primary text on a light black
 * background and a medium margin, and exposes it as Title for the caller to fill.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders
{
    internal class IssuesGroupViewHolder : RecyclerView.ViewHolder
    {
        public TitleView Title { get; }

        public IssuesGroupViewHolder(ViewGroup parent) : base(GetView(parent.Context))
        {
            Title = (TitleView)ItemView;
        }
        
        /// <summary>
        /// Static because the view must exist before the base constructor runs.
        /// </summary>
        private static View GetView(Context context)
        {
            var titleView = new TitleView(context);
            titleView.SetTextColorResource(Resource.Color.colorPrimaryDark);
            titleView.SetBackgroundResource(Resource.Color.lightBlack);
            titleView.SetMargins(default, context.Resources.MarginMedium());
            return titleView;
        }
    }
}
