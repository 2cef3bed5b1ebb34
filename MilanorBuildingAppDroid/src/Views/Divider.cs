/*
 * Thin gray separator whose thickness is the default_content_margin dimension; setting Orientation
 * swaps which side stretches to match the parent.
 */
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class Divider : View
    {
        Orientation _orientation;
        
        public Orientation Orientation 
        { 
            get => _orientation;
            set
            {
                if(value != _orientation)
                    UpdateOrientation(value);
            }
        }

        public Divider(Context context) : base(context)
        {
            Initialize();
        }

        public Divider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public Divider(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        void Initialize()
        {
            SetBackgroundResource(Resource.Color.gray);
            // Called directly rather than through the setter, because the setter skips values
            // equal to the field, so this sets the layout parameters even if the field's default
            // already equals Horizontal.
            UpdateOrientation(Orientation.Horizontal);
        }

        void UpdateOrientation(Orientation orientation)
        {
            _orientation = orientation;
            // Replaces any LayoutParameters set earlier, such as margins from a parent's own
            // params type, with plain width and height.
            LayoutParameters = orientation == Orientation.Horizontal
                ? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, Resources.GetDimensionPixelSize(Resource.Dimension.default_content_margin))
                : new ViewGroup.LayoutParams(Resources.GetDimensionPixelSize(Resource.Dimension.default_content_margin), ViewGroup.LayoutParams.MatchParent);
        }
    }
}
