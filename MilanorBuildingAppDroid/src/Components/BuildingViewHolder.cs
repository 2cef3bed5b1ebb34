/*
 * Binds one list row's views and forwards taps and long presses on the row to a building handler,
 * using the row's StructureId. The constructor looks up the child views once and registers the
 * holder as the row's click and long-click listener. The adapter is expected to fill the views and
 * set Handler and StructureId before the row can be clicked, since both callbacks read
 * StructureId.Value.
 */
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components
{
    class BuildingViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, View.IOnLongClickListener
    {
        public CardView Layout { get; }

        public ImageView Image { get; }

        public TextView CountView { get; }

        public TextView Title { get; }

        public TextView SubTitle { get; }

        public TextView Reference { get; }

        public ImageView DescriptionIcon { get; }

        public TextView Description { get; }

        /// <summary>
        /// Held weakly so a row does not keep its handler alive; once the target is gone, clicks
        /// are silently ignored.
        /// </summary>
        public System.WeakReference<IBuildingHandler> Handler { get; set; }

        public int? StructureId { get; set; }

        public BuildingViewHolder(View view) : base(view)
        {
            Layout = view.FindViewById<CardView>(Resource.Id.layout);
            Image = view.FindViewById<ImageView>(Resource.Id.image);
            CountView = view.FindViewById<TextView>(Resource.Id.count);
            Title = view.FindViewById<TextView>(Resource.Id.title);
            Reference = view.FindViewById<TextView>(Resource.Id.reference);
            SubTitle = view.FindViewById<TextView>(Resource.Id.subtitle);
            DescriptionIcon = view.FindViewById<ImageView>(Resource.Id.description_icon);
            Description = view.FindViewById<TextView>(Resource.Id.description);

            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
        }

        public void OnClick(View v)
        {
            Handler?.TryGetTarget()?.OnBuildingSelected(StructureId.Value);
        }

        public bool OnLongClick(View v)
        {
            // Returning true marks the long press as consumed, so no ordinary click follows it.
            Handler?.TryGetTarget()?.OnBuildingLongSelected(StructureId.Value);
            return true;
        }
    }

}
