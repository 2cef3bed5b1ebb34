/*
 * Makes a clickable text span drawn in the primary colour without an underline, which forwards
 * clicks to a listener. The context and the listener are both held weakly, so the span does not
 * keep them alive. If they are collected, the default link styling remains and a click only
 * redraws the widget.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text.Style;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class LinkSpanClick : ClickableSpan
    {
        private readonly WeakReference<Context> _context;

        private readonly WeakReference<View.IOnClickListener> _onclickListener;

        public LinkSpanClick(Context context, View.IOnClickListener onClickListener)
        {
            this._context = new WeakReference<Context>(context);
            this._onclickListener = new WeakReference<View.IOnClickListener>(onClickListener);
        }

        public override void UpdateDrawState(Android.Text.TextPaint ds)
        {
            base.UpdateDrawState(ds);
            var context = _context?.TryGetTarget();
            if (context != null)
            {
                ds.Color = context.GetColorCompat(Resource.Color.colorPrimary);
                ds.UnderlineText = false;
            }
        }

        public override void OnClick(View widget)
        {
            _onclickListener?.TryGetTarget()?.OnClick(widget);
            // Invalidate redraws the widget so the span's drawn state is refreshed after the
            // click.
            widget.Invalidate();
        }
    }
}
