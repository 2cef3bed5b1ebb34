/*
 * Keeps an edit text inside a Material text input layout visually centered while its hint sits in
 * the box, and moves it back when the field is focused or has text. On attach it makes itself the
 * platform focus listener, subscribes to text changes and registers a one-shot pre-draw listener
 * on the enclosing layout, and each of these paths ends in UpdateHintPosition. A listener assigned
 * through OnFocusChangeListener is stored and called from OnFocusChange rather than replacing this
 * view.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Text;
using Android.Util;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;
using Google.Android.Material.TextField;
using static Android.Graphics.Color;
using static Android.Widget.RelativeLayout;

namespace Milanor.Building.App.Droid.Views
{
    public class CenteredTextInputEditText : TextInputEditText, View.IOnFocusChangeListener
    {
        private int? _originalPaddingBottom;
        private int? _originalPaddingTop;
        /// <summary>
        /// An outside focus listener is kept alive by this view for as long as it is assigned.
        /// </summary>
        private WeakReference<View.IOnFocusChangeListener> _onFocusChangeListener;
        private View.IOnFocusChangeListener _onFocusChangeListenerTarget;

        /// <summary>
        /// Outside listeners are stored here instead of on the platform view, which must keep this
        /// view as its listener for the padding logic to run.
        /// </summary>
        public override View.IOnFocusChangeListener OnFocusChangeListener
        {
            get => _onFocusChangeListener?.TryGetTarget();
            set
            {
                _onFocusChangeListenerTarget = value;
                _onFocusChangeListener = new WeakReference<IOnFocusChangeListener>(value);
            }
        }

        public CenteredTextInputEditText(Context context) : base(context)
        {
        }

        public CenteredTextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CenteredTextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Assigned through base so the platform receives this view; the overridden setter
            // would only store it.
            base.OnFocusChangeListener = this;
            TextChanged += OnTextChanged;

            // The layout is looked for as the direct parent, then as the grandparent; with
            // neither, the pre-draw step is skipped.
            var textInputLayout = Parent as TextInputLayout;
            if (textInputLayout == null) 
            {
                textInputLayout = Parent?.Parent as TextInputLayout;
            }
            if (textInputLayout == null) return;

            textInputLayout.ViewTreeObserver.AddOnPreDrawListener(
                new TextInputLayoutOnPreDrawListener(textInputLayout, this)
            );
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            base.OnFocusChangeListener = null;
            // Unsubscribing pairs with the attach step, so repeated attach and detach cycles don't
            // stack handlers.
            TextChanged -= OnTextChanged;
        }

        /// <summary>
        /// Offset from the top of the layout, computed only when the layout is the grandparent: Top
        /// 8 plus parent Top 32 gives 40. Otherwise 0, which leaves the padding unchanged.
        /// </summary>
        private int GetTextInputLayoutTopSpace()
        {
            if (Parent?.Parent is TextInputLayout)
            {
                return Top + ((View) Parent).Top;
            }
            return 0;
        }

        private void UpdateHintPosition(bool hasFocus, bool hasText)
        {
            // The first padding seen is kept, so repeated calls shift from the same base instead
            // of adding up.
            _originalPaddingBottom ??= PaddingBottom;
            _originalPaddingTop ??= PaddingTop;

            // Unfocused and empty, half the offset moves from top padding to bottom. With an
            // offset of 40, top 24 and bottom 8 become 4 and 28, which keeps the total height
            // while raising the text. When the field is focused or has text, the first values are
            // restored.
            SetPadding(
                PaddingLeft,
                (_originalPaddingTop ?? default) - ((hasFocus || hasText) ? 0 : GetTextInputLayoutTopSpace() / 2),
                PaddingRight,
                (_originalPaddingBottom ?? default) + ((hasFocus || hasText) ? 0 : GetTextInputLayoutTopSpace() / 2)
            );
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            OnFocusChangeListener?.OnFocusChange(this, hasFocus);
            UpdateHintPosition(hasFocus, !string.IsNullOrEmpty(Text));
            if (hasFocus && string.IsNullOrEmpty(Text))
            {
                // Posted so the tap lands after focus handling finishes; a Handler made without a
                // looper uses the calling thread's looper.
                new Handler().PostDelayed(RaiseClickEvent, 100);
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // While the field is focused the padding is already at its base, so only text changes
            // on an unfocused field need a new position.
            if (!HasFocus)
            {
                UpdateHintPosition(HasFocus, !string.IsNullOrEmpty(Text));
            }
        }

        private void RaiseClickEvent()
        {
            // A down event followed by an up event at view coordinate 0,0 with no meta state,
            // forming a tap at the top-left corner.
            DispatchTouchEvent(
                MotionEvent.Obtain(
                    SystemClock.UptimeMillis(),
                    SystemClock.UptimeMillis(),
                    MotionEventActions.Down,
                    0,
                    0,
                    0
                )
            );
            DispatchTouchEvent(
                MotionEvent.Obtain(
                    SystemClock.UptimeMillis(),
                    SystemClock.UptimeMillis(),
                    MotionEventActions.Up,
                    0,
                    0,
                    0
                )
            );
        }
        
        public void ErrorType(Context context)
        {
            // Requesting focus runs OnFocusChange, which may also post the synthetic tap when the
            // field is empty.
            RequestFocus();
            BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Red);
            SetTextColor(context.GetColorCompat(Resource.Color.errorText));
            SetHintTextColor(context.GetColorCompat(Resource.Color.errorText));
        }

        public class TextInputLayoutOnPreDrawListener : Java.Lang.Object, ViewTreeObserver.IOnPreDrawListener
        {
            private readonly TextInputLayout _textInputLayout;
            private readonly CenteredTextInputEditText _textInputEditText;

            public TextInputLayoutOnPreDrawListener(TextInputLayout textInputLayout, CenteredTextInputEditText textInputEditText)
            {
                _textInputLayout = textInputLayout;
                _textInputEditText = textInputEditText;
            }

            public bool OnPreDraw()
            {
                // Waits for the first pass in which the layout has a height, then removes itself
                // so the position is applied once; returning true lets that frame draw.
                if (_textInputLayout.Height > 0)
                {
                    _textInputLayout.ViewTreeObserver.RemoveOnPreDrawListener(this);
                    _textInputEditText.UpdateHintPosition(_textInputEditText.HasFocus, !string.IsNullOrEmpty(_textInputEditText.Text));
                }

                return true;
            }
        }
    }
}
