/*
 * A CardView with 2 dp corners and elevation that puts added children into an inner, centered
 * LinearLayout filling the card.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Helpers;

namespace Milanor.Building.App.Droid.Views
{
    public class MaterialButtonLayout : CardView
    {
        private LinearLayout _layout;

        public MaterialButtonLayout(Context context) : base(context)
        {
            Initialize();
        }

        public MaterialButtonLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MaterialButtonLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            Radius = ScreenHelper.DpToPx(2);
            CardElevation = ScreenHelper.DpToPx(2);

            _layout = new LinearLayout(Context) { LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent) };
            _layout.SetMinimumHeight(40);
            _layout.SetGravity(GravityFlags.Center);
            // base.AddView skips the override below, which would otherwise try to add the inner
            // layout to itself.
            base.AddView(_layout);
        }

        /// <summary>
        /// Only this single-argument overload is redirected into the inner layout.
        /// </summary>
        public override void AddView(Android.Views.View child)
        {
            _layout.AddView(child);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // The 4 dp margins on every side are applied again each time the view is attached to a
            // window.
            this.SetMargins(ScreenHelper.DpToPx(4), ScreenHelper.DpToPx(4), ScreenHelper.DpToPx(4), ScreenHelper.DpToPx(4));
        }
    }
}
