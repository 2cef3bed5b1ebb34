/*
 * A focus indicator made of two full-size stacked images that start transparent. A single
 * AnimatorSet plays one inflated animator on each image together. ShowAt moves the whole view by
 * translation and restarts the animation from the beginning.
 */
using Android.Animation;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Milanor.Building.App.Droid.Components.Multimedia
{
    class FocusFeedbackView : FrameLayout
    {
        ImageView _inner;
        ImageView _outer;
        AnimatorSet _animatorSet;

        public FocusFeedbackView(Context context) : base(context)
        {
            Initialize();
        }

        public FocusFeedbackView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public FocusFeedbackView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        void Initialize()
        {
            // The view's size comes from a dimension resource.
            var size = Resources.GetDimensionPixelSize(Resource.Dimension.focus_feedback_layout_size);
            LayoutParameters = new ViewGroup.LayoutParams(size, size);
            // Turning off clipping lets the children draw outside the view's bounds while they
            // animate.
            SetClipToPadding(false);
            SetClipChildren(false);

            _inner = new ImageView(Context) { Alpha = 0f, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
            _inner.SetImageResource(Resource.Drawable.ic_focus_inner);
            _outer = new ImageView(Context) { Alpha = 0f, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
            _outer.SetImageResource(Resource.Drawable.ic_focus_outer);
            // The inner image is added first, so the outer one draws on top of it.
            AddView(_inner);
            AddView(_outer);

            _animatorSet = new AnimatorSet();
            _animatorSet.PlayTogether(
                        NewAnimator(Resource.Animator.animation_focus_outer, _outer),
            NewAnimator(Resource.Animator.animation_focus_inner, _inner));
        }

        Animator NewAnimator(int animResId, View target)
        {
            var animator = AnimatorInflater.LoadAnimator(Context, animResId);
            animator.SetTarget(target);
            return animator;
        }

        /// <summary>
        /// Translation offsets the view's top-left corner, not its centre, by x and y from its
        /// laid-out position.
        /// </summary>
        public void ShowAt(float x, float y)
        {
            TranslationX = x;
            TranslationY = y;

            // Cancelling first makes a tap during a running animation start it over instead of
            // being ignored.
            _animatorSet?.Cancel();
            _animatorSet?.Start();
        }
    }
}
