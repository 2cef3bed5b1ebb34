/*
 * Wraps a CheckPointView as a list row holder and leaves all behaviour to the view. Both handler
 * properties read and write the view's own weakly held handlers, and Load hands the data to the
 * view's Data property, which does the binding.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders
{
    public class CheckPointViewHolder : RecyclerView.ViewHolder
    {
        private readonly CheckPointView _view;

        /// <summary>
        /// Assigning here sets the handler on the view itself, so the holder keeps no separate
        /// copy.
        /// </summary>
        public WeakReference<ICheckPointViewHolderEventHandler> CheckPointViewHolderEventHandler { get => _view.CheckPointViewHolderEventHandler; set => _view.CheckPointViewHolderEventHandler = value; }

        public WeakReference<ICheckPointViewHolderValueSelectedEventHandler> CheckPointViewHolderValueSelectedEventHandler
        {
            get => _view.CheckPointViewHolderValueSelectedEventHandler;
            set => _view.CheckPointViewHolderValueSelectedEventHandler = value;
        }

        public CheckPointViewHolder(CheckPointView itemView) : base(itemView)
        {
            _view = itemView;
        }

        public void Load(CheckPointViewHolderData data)
        {
            _view.Data = data;
        }
    }
}
