/*
 * A vertical LinearLayout that builds a feedback form in code: title, description, a multi-line
 * text area, and a send button. It mirrors the text area's contents into a cached string that
 * TextAreaText exposes. The send button raises ButtonClicked and passes no payload, so listeners
 * read TextAreaText and SendButton directly.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Translations;
using Java.Lang;
using Orientation = Android.Widget.Orientation;

namespace Milanor.Building.App.Droid.Components.Settings.Views
{
    public class FeedbackView : LinearLayout
    {
        /// <summary>
        /// Raised with EventArgs.Empty on each send-button click; the view does no validation
        /// itself.
        /// </summary>
        public event EventHandler ButtonClicked;

        private TextView _feedbackTitle;
        private TextView _feedbackDescription;
        private EditText _textArea;
        /// <summary>
        /// Kept in sync with the EditText by TextAreaOnTextChanged and by the TextAreaText setter.
        /// </summary>
        private string _textAreaText;

        /// <summary>
        /// Public so a listener can disable the button while a send is in progress.
        /// </summary>
        public Button SendButton { get; private set; }

        /// <summary>
        /// Every constructor calls InitializeControl, except that the JNI handle one rebinds the
        /// child views of an existing native view, so the child views exist however the view gets created.
        /// </summary>
        protected FeedbackView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            if (ChildCount == 0)
            {
                InitializeControl();
                return;
            }
            // The indices follow the AddView order in InitializeControl: title, description, text
            // area, then the button.
            _feedbackTitle = GetChildAt(0).JavaCast<TextView>();
            _feedbackDescription = GetChildAt(1).JavaCast<TextView>();
            _textArea = GetChildAt(2).JavaCast<EditText>();
            SendButton = GetChildAt(3).JavaCast<Button>();
            _textAreaText = _textArea.Text;
            SubscribeToEvents();
        }

        public FeedbackView(Context context) : base(context)
        {
            InitializeControl();
        }

        public FeedbackView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitializeControl();
        }

        public FeedbackView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitializeControl();
        }

        public FeedbackView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitializeControl();
        }

        public string TextAreaText
        {
            get => _textAreaText;
            set
            {
                _textAreaText = value;
                // Writes to the EditText only when the value differs. This stops the TextChanged
                // handler, which calls this setter, from reassigning the same text again.
                if (!_textArea.Text.Equals(_textAreaText)) _textArea.Text = _textAreaText;
            }
        }

        /// <summary>
        /// Detaches the button and text-change handlers that SubscribeToEvents attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeFromEvents();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the children in a fixed order that the JNI constructor relies on when it rebinds
        /// them by index, then wires up their events.
        /// </summary>
        private void InitializeControl()
        {
            int margins = (int)Resources.GetDimension(Resource.Dimension.default_margin);
            Android.Graphics.Color textColor = Context.GetColorCompat(Resource.Color.text);

            Orientation = Orientation.Vertical;
            SetBackgroundColor(Context.GetColorCompat(Resource.Color.primary));

            // TITLE
            _feedbackTitle = new TextView(Context);
            _feedbackTitle.TextSize = 20f;
            _feedbackTitle.SetTextColor(textColor);
            // -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT: full width, natural height.
            _feedbackTitle.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            _feedbackTitle.Text = Localization.FeedbackTitle;

            // DESCRIPTION
            _feedbackDescription = new TextView(Context);
            _feedbackDescription.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                LeftMargin = margins,
                RightMargin = margins
            };
            _feedbackDescription.Text = Localization.FeedbackMessage;

            // TEXTAREA
            GradientDrawable backgroundDrawable = new GradientDrawable();
            Android.Graphics.Color borderColor = Context.GetColorCompat(Resource.Color.border);
            backgroundDrawable.SetColor(Context.GetColorCompat(Resource.Color.primary));
            backgroundDrawable.SetCornerRadius(5);
            backgroundDrawable.SetStroke(1, borderColor);

            _textArea = new EditText(Context)
            {
                Text = "",
            };
            // Shows at least five lines, with text starting at the top, so the field reads as a
            // multi-line box even when empty.
            _textArea.SetMinLines(5);
            _textArea.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            _textArea.Gravity = GravityFlags.Top;
            _textArea.Background = backgroundDrawable;
            
            // SEND BUTTON
            SendButton = new Button(Context);
            SendButton.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                TopMargin = margins,
                BottomMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            SendButton.Text = Localization.Send;
            SendButton.SetTextColor(textColor);

            AddView(_feedbackTitle);
            AddView(_feedbackDescription);
            AddView(_textArea);
            AddView(SendButton);

            // Subscribes only after every child exists, because both handlers reference SendButton
            // and _textArea.
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            SendButton.Click += SendButtonOnClick;
            _textArea.TextChanged += TextAreaOnTextChanged;
        }

        private void UnsubscribeFromEvents()
        {
            SendButton.Click -= SendButtonOnClick;
            _textArea.TextChanged -= TextAreaOnTextChanged;
        }

        /// <summary>
        /// Sends each edit through the property setter; the equality check there ends the loop,
        /// because the EditText already holds this text.
        /// </summary>
        private void TextAreaOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            TextAreaText = _textArea?.Text;
        }

        private void SendButtonOnClick(object sender, EventArgs eventArgs)
        {
            ButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
