/*
 * Placeholder shown when a list has nothing to display. It inflates a layout holding an image, a
 * message, a container for extra views and a floating action button that SetClickListener wires up
 * and makes visible. The message can embed a tappable link whose span receives this view, and
 * OnClick forwards to the weakly held EmptyStateHandler.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;
using Google.Android.Material.FloatingActionButton;

namespace Milanor.Building.App.Droid.Views
{
    public class EmptyListView : FrameLayout, View.IOnClickListener
    {
        private ImageView _image;
        private TextView _text;
        private LinearLayout _extraContainer;
        private FloatingActionButton _fab;

        /// <summary>
        /// Read from resources on every access rather than stored.
        /// </summary>
        public int Padding => Resources.PaddingLarge();
        public WeakReference<IEmptyStateHandler> EmptyStateHandler { get; set; }

        public EmptyListView(Context context) : base(context)
        {
            Initialize();
        }

        public EmptyListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EmptyListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public EmptyListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }
        
        public string Text
        {
            get => _text.Text;
            set => SetText(value);
        }

        /// <summary>
        /// With a link, description is a format string whose {0} receives linkText; without one it
        /// is shown as is. For example, "No items. {0}" with "Add one" becomes "No items. Add one"
        /// with the span over indexes 10 to 17. ExclusiveExclusive keeps text inserted at either
        /// edge out of the link.
        /// </summary>
        public void SetText(string description, string linkText = null)
        {
            if (string.IsNullOrEmpty(linkText))
            {
                _text.Text = description;
            }
            else
            {
                var textToDisplay = string.Format(description, linkText);
                // IndexOf finds the first occurrence, so if the link words also appear earlier in
                // the description the span lands there.
                var startIndex = textToDisplay.IndexOf(linkText);
                var endIndex = startIndex + linkText.Length;
                if (startIndex != -1)
                {
                    var span = new SpannableString(textToDisplay);
                    span.SetSpan(new LinkSpanClick(Context, this), startIndex, endIndex, SpanTypes.ExclusiveExclusive);
                    _text.SetText(span, TextView.BufferType.Spannable);
                }
                else
                {
                    // Reached when the formatted text does not contain linkText, for instance when
                    // description has no {0}; the raw description is shown without a link.
                    _text.Text = description;
                }
            }
        }

        void Initialize()
        {
            Inflate(Context, Resource.Layout.empty_list_view, this);
            _image = FindViewById<ImageView>(Resource.Id.emptyListView_image);
            _text = FindViewById<TextView>(Resource.Id.emptyListView_text);
            // Without LinkMovementMethod the clickable span would draw but never receive taps.
            _text.MovementMethod = LinkMovementMethod.Instance;
            _extraContainer = FindViewById<LinearLayout>(Resource.Id.emptyListView_container);
           
            _fab = FindViewById<FloatingActionButton>(Resource.Id.emptyListView_fab);
        }

        public void OnClick(View v)
        {
            EmptyStateHandler?.TryGetTarget()?.EmptyStateHandlerPrimaryAction();
        }

        public void SetTextColorResource(int color)
        {
            _text.SetTextColor(Context.GetColorCompat(color));
        }

        public void SetImageResource(int imageResource, int tintColor)
        {
            _image.SetImageResource(imageResource);
            _image.SetColorFilter(Context.GetColorCompat(tintColor));
        }

        public void AddCustomView(View view)
        {
            _extraContainer.AddView(view);
        }

        /// <summary>
        /// This listener goes to the floating button, not to this view; OnClick here serves the
        /// link span.
        /// </summary>
        public void SetClickListener(View.IOnClickListener onClickListener)
        {
            _fab.SetOnClickListener(onClickListener);
            _fab.Visibility = ViewStates.Visible;
        }
    }
}
