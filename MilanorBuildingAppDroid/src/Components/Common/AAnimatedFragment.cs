/*
 * Lets a fragment react when its exit transition finishes. Both the Animator and the view
 * Animation hooks load the transition resource only when the fragment is leaving, register this
 * fragment as the listener, and route either kind of end callback to the single abstract
 * OnAnimationEnd that subclasses implement. Enter transitions return null and so never reach that
 * callback.
 */
using System;
using Android.Animation;
using Android.Views.Animations;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Components.Common
{
    public abstract class AAnimatedFragment : Fragment, Animator.IAnimatorListener, Animation.IAnimationListener
    {
        public override Animator OnCreateAnimator(int transit, bool enter, int nextAnim)
        {
            Animator animator = null;
            try
            {
                // Only exit transitions are loaded; an exception thrown while loading is swallowed
                // and null is returned.
                if (!enter)
                {
                    animator = AnimatorInflater.LoadAnimator(Context, nextAnim);
                    animator?.AddListener(this);
                }
            }
            catch (Exception)
            {
            }

            return animator;
        }

        public override Animation OnCreateAnimation(int transit, bool enter, int nextAnim)
        {
            Animation animation = null;
            try
            {
                if (!enter)
                {
                    animation = AnimationUtils.LoadAnimation(Context, nextAnim);
                    animation?.SetAnimationListener(this);
                }
            }
            catch (Exception)
            {
            }

            return animation;
        }

        /// <summary>
        /// Both end callbacks, for Animator here and for Animation below, funnel into the abstract
        /// hook, so a subclass need not know which system ran the transition.
        /// </summary>
        public void OnAnimationEnd(Animator animator)
        {
            OnAnimationEnd();
        }

        public void OnAnimationStart(Animator animation)
        {
        }

        public void OnAnimationCancel(Animator animation)
        {
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }

        public void OnAnimationEnd(Animation animation)
        {
            OnAnimationEnd();
        }

        public void OnAnimationRepeat(Animation animation)
        {
        }

        public void OnAnimationStart(Animation animation)
        {
        }

        public abstract void OnAnimationEnd();
    }
}
