/*
 * Base holder for every row of the checkpoint list. It looks up the label, the two header texts
 * and the two checkboxes in the shared row layout. Each subclass then makes visible the parts its
 * row type uses, and the adapter fills them through these properties.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Milanor.Building.App.Droid.Components.Structures
{
    class StructureCheckPointGroupViewHolder : RecyclerView.ViewHolder
    {
        #region Properties

        public TextView Label { get; }
        public TextView Header1 { get; }
        public TextView Header2 { get; }
        public CheckBox CheckBox1 { get; }
        public CheckBox CheckBox2 { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Each view is looked up once, when the holder is created. Recycled holders reuse these
        /// references instead of searching the view tree on every bind.
        /// </summary>
        public StructureCheckPointGroupViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.checkpoint_label);
            Header1 = itemView.FindViewById<TextView>(Resource.Id.checkpoint_header1);
            Header2 = itemView.FindViewById<TextView>(Resource.Id.checkpoint_header2);
            CheckBox1 = itemView.FindViewById<CheckBox>(Resource.Id.checkpoint_checkbox1);
            CheckBox2 = itemView.FindViewById<CheckBox>(Resource.Id.checkpoint_checkbox2);
        }

        #endregion
    }
}
