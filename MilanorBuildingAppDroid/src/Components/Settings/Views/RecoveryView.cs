/*
 * A vertical LinearLayout that builds a title, a description and one upload button in code. A
 * click on the button is re-raised as ButtonClicked, and the listener carries out the actual
 * database upload.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Settings.Views
{
    public class RecoveryView : LinearLayout
    {
        /// <summary>
        /// Raised with EventArgs.Empty on each button click; there are no other properties to read.
        /// </summary>
        public event EventHandler ButtonClicked;

        private TextView _recoveryTitle;
        private TextView _recoveryDescription;
        private Button _sendButton;

        /// <summary>
        /// Unlike FeedbackView, this constructor always builds a fresh set of children instead of
        /// rebinding existing ones.
        /// </summary>
        protected RecoveryView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitializeView();
        }

        public RecoveryView(Context context) : base(context)
        {
            InitializeView();
        }

        public RecoveryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitializeView();
        }

        public RecoveryView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitializeView();
        }

        public RecoveryView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitializeView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeFromEvents();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every constructor calls this, so each instance creates its own three children and one
        /// click subscription.
        /// </summary>
        private void InitializeView()
        {
            int margins = (int) Resources.GetDimension(Resource.Dimension.default_margin);
            Android.Graphics.Color textColor = Context.GetColorCompat(Resource.Color.text);

            Orientation = Orientation.Vertical;
            SetBackgroundColor(Context.GetColorCompat(Resource.Color.primary));

            // TITLE
            _recoveryTitle = new TextView(Context);
            _recoveryTitle.TextSize = 20f;
            _recoveryTitle.SetTextColor(textColor);
            _recoveryTitle.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                TopMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            _recoveryTitle.Text = Localization.RecoveryTitle;

            // DESCRIPTION
            _recoveryDescription = new TextView(Context);
            _recoveryDescription.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                LeftMargin = margins,
                RightMargin = margins
            };
            _recoveryDescription.Text = Localization.RecoveryMessage;

            // SEND BUTTON
            _sendButton = new Button(Context);
            _sendButton.LayoutParameters = new LinearLayout.LayoutParams(-1, -2)
            {
                TopMargin = margins,
                BottomMargin = margins,
                LeftMargin = margins,
                RightMargin = margins
            };
            _sendButton.Text = Localization.UploadDB;
            _sendButton.SetTextColor(textColor);

            // The order here sets the vertical order on screen: title, description, then button.
            AddView(_recoveryTitle);
            AddView(_recoveryDescription);
            AddView(_sendButton);

            // Attached last, once _sendButton exists; Dispose removes the same handler.
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            _sendButton.Click += SendButtonOnClick;
        }

        private void UnsubscribeFromEvents()
        {
            _sendButton.Click -= SendButtonOnClick;
        }

        /// <summary>
        /// Forwards the click without arguments, so this view never needs to know what the upload
        /// does.
        /// </summary>
        private void SendButtonOnClick(object sender, EventArgs eventArgs)
        {
            ButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
