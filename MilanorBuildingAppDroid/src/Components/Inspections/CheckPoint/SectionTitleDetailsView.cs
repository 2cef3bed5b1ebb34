/*
 * Shows a section title's details as a vertical grey strip: a comment text above a list of
 * multimedia rows. Initialize builds both parts. Assigning Comment or Multimedia pushes the new
 * value into the text view or the adapter right away. The event handler is not stored here but
 * passed through to the adapter, which hands it to each row it creates.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Extensions;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    public class SectionTitleDetailsView : LinearLayout
    {
        private TextView _commentView;
        private SectionTitleMultimediaAdapter _multimediaAdapter;
        private string _comment;
        private List<Multimedium> _multimedia;
        /// <summary>
        /// The value lives on the adapter, which copies it into each holder when the holder is
        /// created. Rows created before this is set keep the handler the adapter held at that time.
        /// </summary>
        public WeakReference<ISectionTitleDetailEventHandler> SectionTitleDetailHandler
        {
            get => _multimediaAdapter.SectionTitleDetailEventHandler;
            set => _multimediaAdapter.SectionTitleDetailEventHandler = value;
        }

        public string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
                LoadCommentView();
            }
        }

        public List<Multimedium> Multimedia
        {
            get => _multimedia;
            set
            {
                _multimedia = value;
                LoadMultimediaView();
            }
        }
        public SectionTitleDetailsView(Context context) : base(context)
        {
            Initialize();
        }

        public SectionTitleDetailsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SectionTitleDetailsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            SetBackgroundResource(Milanor.Building.App.Droid.Resource.Color.GreyLight);
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // The comment view is added first, so it sits above the list.
            AddView(_commentView = new TextView(Context));
            _commentView.SetTextColor(Context.GetColorCompat(Resource.Color.GreyDark));
            _commentView.SetPadding(Resources.PaddingLarge(), Resources.PaddingLarge(), Resources.PaddingLarge(), Resources.PaddingMedium());
            _commentView.SetTextSize(ComplexUnitType.Px, Resources.TextMedium());

            var multimediaView = new RecyclerView(Context);
            multimediaView.SetLayoutManager(new LinearLayoutManager(Context));
            multimediaView.AddItemDecoration(new DividerListItemDecoration(Context, (int)Android.Widget.Orientation.Vertical, true));
            // The adapter is created here, so SectionTitleDetailHandler may be used as soon as the
            // constructor returns.
            multimediaView.SetAdapter(_multimediaAdapter = new SectionTitleMultimediaAdapter());
            AddView(multimediaView);
        }

        private void LoadCommentView()
        {
            // The text is set before HideIfEmpty, so visibility is decided from the new comment.
            _commentView.Text = Comment;
            _commentView.HideIfEmpty();
        }

        private void LoadMultimediaView()
        {
            // The same list instance is handed to the adapter. NotifyDataSetChanged rebinds every
            // row, because the adapter has no finer change tracking.
            _multimediaAdapter.Multimedia = Multimedia;
            _multimediaAdapter.NotifyDataSetChanged();
        }
    }
}
