/*
 * Floating action button with a white-tinted direct-issues icon, placed at the bottom-right corner
 * with large margins. Each constructor runs the same setup, so the button looks the same whether
 * it is created in code or inflated from a layout.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using Milanor.Building.App.Droid.Extensions;
using Google.Android.Material.FloatingActionButton;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public class DirectIssueFloatingActionButton : FloatingActionButton
    {

        public DirectIssueFloatingActionButton(Context context) : base(context)
        {
            Initialize();
        }

        public DirectIssueFloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DirectIssueFloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            // These are FrameLayout parameters, so the right and bottom gravity and the margins
            // apply when the parent is a FrameLayout.
            LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Right | GravityFlags.Bottom,
                RightMargin = Resources.MarginLarge(),
                BottomMargin = Resources.MarginLarge()
            };
            ImageViewCompat.SetImageTintList(this, Android.Content.Res.ColorStateList.ValueOf(Context.GetColorCompat(Resource.Color.white)));
            SetImageResource(Resource.Drawable.ic_directissues);
            SetScaleType(ImageView.ScaleType.Center);
        }
    }
}
