/*
 * Shows a read-only text field that opens a DatePickerDialog on tap and displays the chosen date
 * as a short date string. The dialog starts on the current value, or today if there is none. It
 * can forbid past dates and offer a Clear button. A pick stores the value, updates the text and
 * notifies the weakly held IDateTimeHandler. If the configuration changes while the dialog is
 * open, the picker's date is copied into the field and the dialog is rebuilt.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    public class DateTimeEditText : CenteredTextInputEditText, DatePickerDialog.IOnDateSetListener, View.IOnClickListener
    {
        private DateTime? _dateTime;

        private DatePickerDialog _dialog;

        public WeakReference<IDateTimeHandler> DateTimeHandler { get; set; }

        public DateTime? DateTime
        {
            get => _dateTime;
            set
            {
                _dateTime = value;
                Text = value?.ToShortDateString();
            }
        }

        public bool AllowClear { get; set; } = false;

        public bool AllowPastDate { get; set; } = true;

        public DateTimeEditText(Context context) : base(context)
        {
            Initialize(context);
        }

        public DateTimeEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public DateTimeEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Initialize(context);
        }

        public void Initialize(Context context)
        {
            SetMaxLines(1);
            InputType = Android.Text.InputTypes.ClassText;
            // With focus disabled, a tap reaches the click listener and opens the dialog instead
            // of bringing up a keyboard.
            Focusable = false;
            FocusableInTouchMode = false;
            LongClickable = false;
            SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // Any earlier dialog is closed first, so at most one stays open.
            _dialog?.Dismiss();
            var v = DateTime ?? System.DateTime.Now;
            // DatePickerDialog months are zero based, hence Month - 1; the listener adds 1 back.
            _dialog = new DatePickerDialog(this.Context, this, v.Year, v.Month - 1, v.Day);
            if (!AllowPastDate)
                _dialog.DatePicker.MinDate =
                    (long) (System.DateTime.Now.Date - new System.DateTime(1970, 1, 1)).TotalMilliseconds;

            if (AllowClear)
                _dialog.SetButton((int) DialogButtonType.Neutral, Localization.Clear,
                    new EventHandler<DialogClickEventArgs>((sender, args) => OnDateSet(null)));
            _dialog.Show();
        }


        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            if (_dialog?.IsShowing ?? false)
            {
                // Writing the field skips the setter, so Text keeps the old value; DisplayDialog
                // then reopens on the date the user had reached.
                _dateTime = _dialog.DatePicker.DateTime;
                DisplayDialog();
            }

            base.OnConfigurationChanged(newConfig);
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            // Converts the zero-based picker month back: month 11 becomes 12. The result has no
            // time part.
            OnDateSet(new DateTime(year, month + 1, dayOfMonth));
        }

        private void OnDateSet(DateTime? dateTime)
        {
            DateTime = dateTime;
            DateTimeHandler?.TryGetTarget()?.OnSelectDate(dateTime);
            // Dropping the reference stops a later configuration change from reopening a dialog
            // that has closed.
            _dialog = null;
        }
    }
}
