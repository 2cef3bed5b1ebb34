/*
 * Wraps a StructureElementGroupView as a RecyclerView row and passes the element handler down to
 * it, so that taps inside the group reach that handler.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Structures
{
    internal class StructureElementGroupViewHolder : RecyclerView.ViewHolder
    {
        public StructureElementGroupView ElementGroupView { get; }

        public WeakReference<Interfaces.IElementHandler> ElementHandler
        {
            set => ElementGroupView.ElementHandler = value;
        }

        public StructureElementGroupViewHolder(StructureElementGroupView itemView) : base(itemView)
        {
            ElementGroupView = itemView;
        }
    }
}
