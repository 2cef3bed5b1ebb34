/*
 * Recycler view holder for the header row of a direct issues list, backed by an IssueGroupView
 * built in code. The holder passes its group handler on to that view. LoadTitleView sets the title
 * and, for sub-title headers, restyles it as a small bold caps label with no background.
 */
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using Android.Views;
using System;
using Milanor.Building.App.Droid.Extensions;
using Android.Widget;
using Android.Util;
using Milanor.Building.App.Droid.Components.Common;
using AndroidX.Fragment.App;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class DirectIssueGroupViewHolder : RecyclerView.ViewHolder
    {
        private readonly IssueGroupView _issueGroupView;

        public WeakReference<IIssueGroupHandler> Handler
        {
            set => _issueGroupView.IssueGroupHandler = value;
        }

        public DirectIssueGroupViewHolder(ViewGroup parent) 
            : base(new IssueGroupView(parent.Context))
        {
            _issueGroupView = (IssueGroupView)ItemView;
        }

        public void LoadTitleView(string label, bool subTitleHeader)
        {
            _issueGroupView.Title = label;

            // When subTitleHeader is false only the title changes, and any styling already applied
            // to this view stays.
            if (!subTitleHeader) return;
            _issueGroupView.LeftTextView.SetTextSize(ComplexUnitType.Px, ItemView.Resources.TextMedium());
            _issueGroupView.LeftTextView.SetTextColor(ItemView.Context.GetColorCompat(Resource.Color.placeholder));
            _issueGroupView.LeftTextView.SetAllCaps(true);
            _issueGroupView.LeftTextView.SetTypeface(_issueGroupView.LeftTextView.Typeface, TypefaceStyle.Bold);
            _issueGroupView.SetPadding(ItemView.Resources.PaddingSmall());
            _issueGroupView.Background = null;
        }
    }
}
