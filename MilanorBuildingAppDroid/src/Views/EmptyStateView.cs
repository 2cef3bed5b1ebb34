/*
 * Shows an icon, title and description for an empty list, inflated from a layout resource in
 * Initialize, which every constructor calls. The description can carry a tappable link:
 * SetDescription formats the link text into it and marks that range with a span. The text view's
 * LinkMovementMethod lets spans receive taps. Clicks reaching OnClick go to the handler in
 * EmptyStateHandler, if its weak target still exists.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    /// <summary>
    /// Displays a centered layout in the middle of a list, which has a big icon, title, text and a button underneath.
    /// </summary>
    public class EmptyStateView : FrameLayout, View.IOnClickListener
    {
        private ImageView _image;
        private TextView _title;
        private TextView _text;

        public int Padding => Resources.PaddingLarge();

        public WeakReference<IEmptyStateHandler> EmptyStateHandler { get; set; }

        public EmptyStateView(Context context) : base(context)
        {
            Initialize();
        }

        public EmptyStateView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EmptyStateView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public EmptyStateView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        public int TextColorResource
        {
            set
            {
                // Takes a color resource id, not a color value; only the title and description are
                // recolored, and the image is left as is.
                var color = Context.GetColorCompat(value);
                _title.SetTextColor(color);
                _text.SetTextColor(color);
            }
        }

        public int ImageResource
        {
            set => _image.SetImageResource(value);
        }

        public string TitleText
        {
            get => _title.Text;
            set => SetTitle(value);
        }

        public string Description 
        { 
            get => _text.Text;
            set => SetDescription(value);
        }

        public void SetDescription(string description, string linkText = null)
        {
            if (string.IsNullOrEmpty(linkText))
            {
                _text.Text = description;
            }
            else
            {
                // description is a format string with {0} where the link goes, so literal braces
                // must be doubled or string.Format throws. "No items. {0}" with "Add one" gives
                // "No items. Add one", spanned from 10 to 17.
                var text = string.Format(description, linkText);
                // Only the first occurrence is linked; when the format has no {0}, the link text
                // is not found and the unformatted description is shown.
                var linkTextIndex = text.IndexOf(linkText);
                // This is the exclusive end index passed to SetSpan, not a length.
                var linkTextLength = linkTextIndex + linkText.Length;
                if (linkTextIndex != -1)
                {
                    var spannable = new SpannableString(text);
                    spannable.SetSpan(new LinkSpanClick(Context, this), linkTextIndex, linkTextLength, SpanTypes.ExclusiveExclusive);
                    _text.SetText(spannable, TextView.BufferType.Spannable);
                }
                else
                    _text.Text = description;
            }
        }

        private void Initialize()
        {
            Inflate(Context, Resource.Layout.view_empty_screen, this);
            _image = FindViewById<ImageView>(Resource.Id.empty_screen_icon);
            _title = FindViewById<TextView>(Resource.Id.empty_screen_title);
            _text = FindViewById<TextView>(Resource.Id.empty_screen_description);
            // Without this movement method the clickable spans in the description would not react
            // to taps.
            _text.MovementMethod = LinkMovementMethod.Instance;
        }

        private void SetTitle(string text) => _title.Text = text;

        public void OnClick(View v)
        {
            // Does nothing when no handler is set or its target has been collected.
            EmptyStateHandler?.TryGetTarget()?.EmptyStateHandlerPrimaryAction();
        }
    }
}
