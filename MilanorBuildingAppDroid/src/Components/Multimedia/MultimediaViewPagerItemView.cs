/*
 * Base view for one page of a multimedia pager. LoadView fills the shared comment and date fields,
 * then hands the item to the subclass's LoadMultimediumView. Subclasses must assign
 * DateTakenTextView and CommentTextView before LoadView runs.
 */
using System;
using Android.Content;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Model.Table;
using Milanor.Common.Culture;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public abstract class MultimediaViewPagerItemView : LinearLayout
    {
        protected MultimediaViewPagerItemView(Context context) : base(context)
        {
        }

        protected TextView DateTakenTextView { get; set; }
        protected TextView CommentTextView { get; set; }

        public void LoadView(Multimedium multimedium)
        {
            // A blank comment leaves the text view unchanged.
            if (!string.IsNullOrWhiteSpace(multimedium.Comment))
            {
                CommentTextView.Text = multimedium.Comment;
                CommentTextView.Alpha = 1;
            }

            // DateTime.MinValue counts as no date. The "g" format gives the current culture's
            // short date with short time.
            DateTakenTextView.Text = multimedium.DateTaken != DateTime.MinValue ? multimedium.DateTaken.ToString("g") : null;
            DateTakenTextView.HideIfEmpty();
            LoadMultimediumView(multimedium);
        }

        protected abstract void LoadMultimediumView(Multimedium multimedium);
    }
}
