/*
 * Creates a plain TitleView with a medium margin and exposes it as TitleView for the caller to
 * fill.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders
{
    internal class TitleViewHolder : RecyclerView.ViewHolder
    {
        public TitleView TitleView { get; }
        
        public TitleViewHolder(ViewGroup parent) : base(CreateView(parent.Context))
        {
            TitleView = (TitleView)ItemView;
        }

        /// <summary>
        /// Static because it runs as the base constructor argument, before the instance exists.
        /// </summary>
        private static View CreateView(Context context)
        {
            var titleView = new TitleView(context);
            titleView.SetMargins(0, context.Resources.MarginMedium(), 0, 0);
            return titleView;
        }
    }
}
