/*
 * Holds the text views of one function row and reports taps to a handler through a weak reference,
 * so the row does not keep that handler alive. Assigning Handler also decides whether the row is
 * clickable and whether its arrow is shown.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.StructureContact
{
    [Preserve(AllMembers = true)]
    class ContactFunctionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView Type { get; }
        public TextView Description { get; }
        public TextView Structure { get; }

        public int? StructureContactId { get; set; }

        /// <summary>
        /// A null reference makes the item unclickable and hides the arrow. Any non-null reference,
        /// even one whose target has been collected, makes the item clickable and shows the arrow.
        /// </summary>
        public WeakReference<IContactFunctionHandler> Handler
        {
            get => _handler;
            set
            {
                _handler = value;
                ItemView.Clickable = value != null;
                _arrow.Visibility = ItemView.Clickable ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private readonly ImageView _arrow;
        private WeakReference<IContactFunctionHandler> _handler;

        public ContactFunctionViewHolder(View itemView) : base(itemView)
        {
            Type = itemView.FindViewById<TextView>(Resource.Id.Type);
            Description = itemView.FindViewById<TextView>(Resource.Id.Description);
            Structure = itemView.FindViewById<TextView>(Resource.Id.Path);
            _arrow = itemView.FindViewById<ImageView>(Resource.Id.Arrow);
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Passes the id that the adapter bound most recently. Nothing is called if the
            // reference is null or yields no target.
            Handler?.TryGetTarget()?.OnFunctionSelected(StructureContactId);
        }
    }
}
