/*
 * Extends the two-label row with a trailing chevron icon that follows Enabled, and keeps the
 * right-hand text lightBlackText even after the base Invalidate resets both label colors to their
 * default.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views 
{
    public class SelectableSplitLabelView : SplitLabelView
    {
        private ImageView _icon;
        
        public SelectableSplitLabelView(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Only the setter is overridden; reads go to SplitLabelView.Enabled. base.Enabled runs
        /// last, so the label colors it sets are the ones that remain.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                _icon.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                Clickable = value;

                base.Enabled = value;
            }
        }

        public SelectableSplitLabelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SelectableSplitLabelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Runs after the base Initialize, so the icon is added after the left label, the right
        /// label and the spacer, at the end of the row, in a square of smallIconWidth on each side.
        /// </summary>
        private void Initialize()
        {
            AddView(_icon = new ImageView(Context)
            {
                LayoutParameters = new LayoutParams(Resources.GetDimensionPixelSize(Resource.Dimension.smallIconWidth), Resources.GetDimensionPixelSize(Resource.Dimension.smallIconWidth))
            });
            
            SetIcon(Resource.Drawable.chevron_right_icon);
            SetIconColor(Resource.Color.lightBlackText);

            RightTextColorResource = Resource.Color.lightBlackText;
        }

        public void SetIcon(int? iconResource)
        {
            // A null resource id is passed on as 0.
            _icon.SetImageResource(iconResource.GetValueOrDefault());
        }

        public void SetIconColor(int? colorResource)
        {
            // A null color resource falls back to lightBlackText.
            _icon.SetColorFilter(Context.GetColorCompat(colorResource ?? Resource.Color.lightBlackText));
        }

        public override void Invalidate()
        {
            base.Invalidate();

            // The base call has just reset both labels to the default color, so this puts the
            // right label back to lightBlackText.
            RightTextColorResource = Resource.Color.lightBlackText;
        }
    }
}
