/*
 * A pager page for pictures. It inflates its layout into itself and fills the base class's date
 * and comment text-view properties from it. Items with a file are decoded through ImageHelper with
 * 1024 by 1024 arguments, and items without one show a placeholder picture.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Droid.Helpers;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    public class MultimediaViewPagerImageView : MultimediaViewPagerItemView
    {
        public ImageView MultimediumImageView { get; private set; }

        public MultimediaViewPagerImageView(Context context) : base(context)
        {
            Initialize();
        }

        void Initialize()
        {
            Inflate(Context, Resource.Layout.view_multimedia_image_pager, this);
            MultimediumImageView = FindViewById<ImageView>(Resource.Id.multimediumImageView);
            DateTakenTextView = FindViewById<TextView>(Resource.Id.dateTakenTextView);
            CommentTextView = FindViewById<TextView>(Resource.Id.commentTextView);
        }

        protected override void LoadMultimediumView(Multimedium multimedium)
        {
            // Items without a file get a placeholder instead.
            if (multimedium.HasFile)
            {
                using (var imageBitmap = ImageHelper.GetOptimizedBitmap(multimedium.LocalFilePath, 1024, 1024))
                {
                    MultimediumImageView.SetImageBitmap(imageBitmap);
                }
            }
            else
            {
                MultimediumImageView.SetImageResource(Resource.Drawable.placeholder_picture);
            }
        }
    }
}
