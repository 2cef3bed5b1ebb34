/*
 * Provides a selectable split label whose right text shows a date and time picked in a
 * DateTimePickerDialog opened on tap. _dateTimePickerDialog builds the picker and returns the
 * shown AlertDialog, which is kept in _dialog. The shown dialog is used for dismissal and for the
 * IsShowing check when the configuration changes. Results arrive through OnDateTimeSet, or through
 * OnDateSet for plain dates. Each result updates DateTime and notifies the weakly held handler.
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
using AndroidX.AppCompat.App;

namespace Milanor.Building.App.Droid.Views
{
    public class DateTimeSplitView : SelectableSplitLabelView, DatePickerDialog.IOnDateSetListener, View.IOnClickListener, IOnDateTimeSetListener
    {
        private DateTime? _dateTime;

        private AndroidX.AppCompat.App.AlertDialog _dialog;

        private DateTimePickerDialog _dateTimePickerDialog;

        public WeakReference<IDateTimeHandler> DateTimeHandler { get; set; }

        public DateTime? DateTime
        {
            get => _dateTime;
            set
            {
                _dateTime = value;
                // With a null value both null-conditional parts yield null, so the right text
                // becomes a single space.
                RightText = value?.ToShortDateString() + " " + value?.ToShortTimeString();
            }
        }

        public bool AllowClear { get; set; } = false;

        public DateTimeSplitView(Context context) : base(context)
        {
            Initialize();
        }

        public DateTimeSplitView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DateTimeSplitView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            DisplayDialog();
        }

        private void DisplayDialog()
        {
            // The previous shown dialog is closed before a new picker is built.
            _dialog?.Dismiss();

            var v = DateTime ?? System.DateTime.Now;

            _dateTimePickerDialog = new DateTimePickerDialog(this.Context, this, v);
            // The clear button is set on the builder before Show, so the dialog is built with it.
            if (AllowClear)
                _dateTimePickerDialog.SetNeutralButton(Localization.Clear,
                    new EventHandler<DialogClickEventArgs>((sender, args) => OnDateTimeSet(null)));
            // Show returns the AlertDialog; it is kept so a rotation can tell whether it is still
            // open.
            _dialog = _dateTimePickerDialog.Show();
        }

        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            if (_dialog?.IsShowing ?? false)
            {
                // The picker's current value is kept, null if no picker exists, and the dialog is
                // rebuilt on it.
                _dateTime = _dateTimePickerDialog?.DateTime;
                DisplayDialog();
            }

            base.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Plain date callback: the zero-based month gets 1 added, and the time part is midnight.
        /// </summary>
        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            DateTime = new DateTime(year, month + 1, dayOfMonth);
            DateTimeHandler?.TryGetTarget()?.OnSelectDate(DateTime);
        }

        /// <summary>
        /// The picker calls this non-null overload; unlike the private one, it leaves _dialog set.
        /// </summary>
        public void OnDateTimeSet(DateTime dateTime)
        {
            DateTime = dateTime;
            DateTimeHandler?.TryGetTarget()?.OnSelectDate(DateTime);
        }

        /// <summary>
        /// The Clear button's null argument binds here, because null cannot convert to a
        /// non-nullable DateTime.
        /// </summary>
        private void OnDateTimeSet(DateTime? dateTime)
        {
            DateTime = dateTime;
            DateTimeHandler?.TryGetTarget()?.OnSelectDate(dateTime);
            _dialog = null;
        }
    }
}
