// Stand-in for Android.Animation and Android.Views.Animations: the device draws no frames, so an animation ends at once with its final value.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        private readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();
        public long Duration { get; private set; }
        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }
        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);
        public void RemoveAllListeners() => _listeners.Clear();
        public virtual void SetTarget(Java.Lang.Object target) { }
        /// <summary>
        /// Android's Cancel only reaches the listeners of a running animator and follows
        /// OnAnimationCancel with OnAnimationEnd; this stub calls OnAnimationCancel alone, whether
        /// or not the animator is running.
        /// </summary>
        public void Cancel() { foreach (var l in _listeners.ToList()) l.OnAnimationCancel(this); }

        /// <summary>
        /// Unlike Android, which plays over Duration and feeds update listeners, this stub ignores
        /// Duration, sends no updates and delivers the end callback through Host.Post.
        /// </summary>
        public virtual void Start()
        {
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(this);
            Run();
            Host.Post(() => { foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this); });
        }

        internal virtual void Run() { }

        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationStart(Animator animation) { }
    }

    public class ValueAnimator : Animator
    {
        internal object[] Values = new object[0];
        public Java.Lang.Object AnimatedValue { get; private set; }

        internal override void Run()
        {
            var last = Values.LastOrDefault();
            AnimatedValue = last switch { int i => new Java.Lang.Integer(i), float f => new Java.Lang.Float(f), _ => null };
        }

        public interface IAnimatorUpdateListener { void OnAnimationUpdate(ValueAnimator animation); }
    }

    public class ObjectAnimator : ValueAnimator
    {
        private Java.Lang.Object _target;
        private string _property;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { _target = target, _property = propertyName, Values = values.Cast<object>().ToArray() };

        public override void SetTarget(Java.Lang.Object target) => _target = target;

        /// <summary>Sets the target's property (alpha, translationX …) to the final value.</summary>
        internal override void Run()
        {
            base.Run();
            var property = _target?.GetType().GetProperty(char.ToUpperInvariant(_property[0]) + _property.Substring(1));
            if (property != null && Values.LastOrDefault() is float f) property.SetValue(_target, f);
        }
    }

    public sealed class AnimatorSet : Animator
    {
        private Animator[] _items = new Animator[0];
        public void PlayTogether(params Animator[] items) => _items = items;
        internal override void Run() { foreach (var a in _items) a.Start(); }
    }

    public enum LayoutTransitionType { ChangeAppearing = 0, ChangeDisappearing = 1, Appearing = 2, Disappearing = 3, Changing = 4, ChangingAppearing = 5 }

    public class LayoutTransition : Java.Lang.Object
    {
        private readonly HashSet<LayoutTransitionType> _enabled = new HashSet<LayoutTransitionType> { LayoutTransitionType.ChangeAppearing, LayoutTransitionType.ChangeDisappearing, LayoutTransitionType.Appearing, LayoutTransitionType.Disappearing };
        public void EnableTransitionType(LayoutTransitionType transitionType) => _enabled.Add(transitionType);
        public void DisableTransitionType(LayoutTransitionType transitionType) => _enabled.Remove(transitionType);
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        private IAnimationListener _listener;
        public long Duration { get; set; }
        public IInterpolator Interpolator { get; set; }
        public void SetAnimationListener(IAnimationListener listener) => _listener = listener;

        internal void Run()
        {
            _listener?.OnAnimationStart(this);
            Host.Post(() => _listener?.OnAnimationEnd(this));
        }

        public interface IAnimationListener
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
    }

    public interface IInterpolator { }

    public class CycleInterpolator : Java.Lang.Object, IInterpolator
    {
        public CycleInterpolator(float cycles) { }
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// This stub ignores the resource id and returns a plain Animation, where Android loads the
        /// XML resource and throws for an unknown id.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}
