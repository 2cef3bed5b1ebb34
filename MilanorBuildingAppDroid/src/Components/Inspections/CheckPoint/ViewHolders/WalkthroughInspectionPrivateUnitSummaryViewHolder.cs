/*
 * Wraps a private unit summary view as a list row holder. The summary property and the ClickedWeak
 * event forward straight to the view, so a caller binding or subscribing on the holder is working
 * on the view itself.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model;
using Milanor.Building.App.Droid.Components.Inspections.Walkthrough.Summary;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders
{
    internal class WalkthroughInspectionPrivateUnitSummaryViewHolder : RecyclerView.ViewHolder
    {
        private readonly WalkthroughInspectionPrivateUnitSummaryView _walkthroughInspectionPrivateUnitSummaryView;

        /// <summary>
        /// Add and remove both go to the view's event, so the same delegate must be removed to
        /// unsubscribe; the int argument comes from the view.
        /// </summary>
        public event EventHandler<int> ClickedWeak
        {
            add => _walkthroughInspectionPrivateUnitSummaryView.ClickedWeak += value;
            remove => _walkthroughInspectionPrivateUnitSummaryView.ClickedWeak -= value;
        }

        /// <summary>
        /// Setting the summary assigns it on the view, which does the display.
        /// </summary>
        public WalkthroughInspectionPrivateUnitSummary WalkthroughInspectionPrivateUnitSummary
        {
            get => _walkthroughInspectionPrivateUnitSummaryView.WalkthroughInspectionPrivateUnitSummary;
            set => _walkthroughInspectionPrivateUnitSummaryView.WalkthroughInspectionPrivateUnitSummary = value;
        }
        
        public WalkthroughInspectionPrivateUnitSummaryViewHolder(WalkthroughInspectionPrivateUnitSummaryView itemView) : base(itemView)
        {
            _walkthroughInspectionPrivateUnitSummaryView = itemView;
        }
    }
}
