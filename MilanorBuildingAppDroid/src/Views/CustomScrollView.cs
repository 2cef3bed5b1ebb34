/*
 * Makes a NestedScrollView whose scrolling can be switched off through IsScrollingEnabled. When
 * the flag is false, both touch overrides return false without calling the base. The view then
 * neither intercepts nor consumes touches, so the events go to other views.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class CustomScrollView : NestedScrollView
    {
        public bool IsScrollingEnabled { get; set; } = true;
        
        /// <summary>
        /// Used when the runtime wraps an existing Java instance, not when inflating or creating
        /// the view from code.
        /// </summary>
        public CustomScrollView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        { }
        
        public CustomScrollView(Context context) : base(context)
        { }

        public CustomScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        { }

        public CustomScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        { }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return IsScrollingEnabled && base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return IsScrollingEnabled && base.OnTouchEvent(e);
        }
    }
}
