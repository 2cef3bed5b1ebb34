/*
 * Gives an image view the app's icon look: clickable, with a borderless ripple background, a grey
 * tint, small padding and a capped width. Enabled switches between a grey tint at full opacity and
 * a translucent tint at 20% opacity, and IconWeight sets a square size.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class IconView : AppCompatImageView
    {
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                SetColorResource(value ? Resource.Color.colorGrey : Resource.Color.colorTranslucent);
                Alpha = value ? 1f : 0.2f;
            }
        }

        public virtual int IconResource
        {
            set => SetImageResource(value);
        }

        public IconView(Context context) : base(context)
        {
            Initialize();
        }

        public IconView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public IconView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public int IconWeight
        {
            set
            {
                // Existing layout params are edited in place. If there are none, a plain
                // ViewGroup.LayoutParams with equal width and height is created.
                if (LayoutParameters != null)
                {
                    LayoutParameters.Height = value;
                    LayoutParameters.Width = value;
                }
                else
                {
                    LayoutParameters = new ViewGroup.LayoutParams(value, value);
                }
            }
        }

        public void SetColorResource(int colorResource)
        {
            SetColorFilter(Context.GetColorCompat(colorResource));
        }

        private void Initialize()
        {
            Clickable = true;
            TypedValue outValue = new TypedValue();
            // Resolves the theme's borderless selectable background to a resource id, which gives
            // touch feedback without drawing a rectangle.
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackgroundBorderless, outValue, true);
            SetBackgroundResource(outValue.ResourceId);
            SetColorResource(Resource.Color.colorGrey);
            // FitXy stretches the image to fill the view and ignores its aspect ratio.
            SetScaleType(ScaleType.FitXy);
            SetMaxWidth(Context.Resources.GetDimensionPixelSize(Resource.Dimension.iconMaxWidth));
            var padding = Context.Resources.PaddingSmall();
            SetPadding(padding, padding, padding, padding);
        }
    }
}
