/*
 * Compound view that shows one meter reading's value, date and photo and reports user edits to a
 * weakly held reading handler, keyed by the reading's id. Setting MeterReading fills the fields
 * and records the id. Without an id, value, date, photo and icon events are not passed on. A value
 * is reported when the field loses focus, together with the date. A picked date is reported on its
 * own, a photo goes through the multimedium callbacks, and a click on the reading icon passes the
 * id on. All four constructors share Initialize, which inflates the layout and wires the
 * listeners.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;

namespace Milanor.Building.App.Droid.Components.Meters
{
    public class MeterReadingView : FrameLayout, View.IOnClickListener, IDateTimeHandler, View.IOnFocusChangeListener, IMultimediumHandler
    {
        TextInputLayout _valueLayout;
        EditText _value;
        IconView _dateIcon;
        TextInputLayout _dateLayout;
        DateTimeEditText _date;
        MultimediumView _image;
        IconView _meterReadingIcon;

        /// <summary>
        /// Write-only and one-way: false hides the icon, while true leaves its current visibility
        /// unchanged.
        /// </summary>
        public bool AllowMeterReadingIcon
        {
            set
            {
                if (_meterReadingIcon != null)
                {
                    if (!value)
                        _meterReadingIcon.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Replaces the value hint that Initialize sets.
        /// </summary>
        public string Label { set => _valueLayout.Hint = value; }

        /// <summary>
        /// Turns every input on or off and switches the date icon between two gray color resources.
        /// </summary>
        public bool Editable
        {
            set
            {
                _value.Enabled = value;
                _dateIcon.Enabled = value;
                _dateIcon.SetColorResource(value ? Resource.Color.gray87 : Resource.Color.gray54);
                _date.Enabled = value;
                _image.Enabled = value;
            }
        }
        public int? MeterReadingId { get; set; }
        public WeakReference<IMeterReadingHandler> MeterReadingHandler { get; set; }

        /// <summary>
        /// Hint animation is turned off around each change, so the floating labels jump into place
        /// instead of animating. A null reading clears both fields and the id.
        /// </summary>
        public MeterReading MeterReading
        {
            set
            {
                _valueLayout.HintAnimationEnabled = false;
                _value.Text = value?.Value;
                _valueLayout.HintAnimationEnabled = true;

                _dateLayout.HintAnimationEnabled = false;
                _date.DateTime = value?.DateTime;
                _dateLayout.HintAnimationEnabled = true;

                // Every handler callback is keyed by this id.
                MeterReadingId = value?.Id;
            }
        }

        public Multimedium Multimedium
        {
            set => _image.SetImage(value);
        }

        public MeterReadingView(Context context) : base(context)
        {
            Initialize();
        }

        public MeterReadingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MeterReadingView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Initialize();
        }

        public MeterReadingView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        void Initialize()
        {
            // Gives the view a default width and height when no layout params are set yet.
            if (LayoutParameters == null)
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);

            Inflate(Context, Resource.Layout.view_meter_reading, this);

            _valueLayout = FindViewById<TextInputLayout>(Resource.Id.valueLayout);
            _value = FindViewById<EditText>(Resource.Id.value);
            _dateIcon = FindViewById<IconView>(Resource.Id.dateIcon);
            _meterReadingIcon = FindViewById<IconView>(Resource.Id.MeterReadingIcon);
            _dateLayout = FindViewById<TextInputLayout>(Resource.Id.dateLayout);
            _image = FindViewById<MultimediumView>(Resource.Id.imageView);

            _valueLayout.Hint = Localization.MeterReading;
            _value.OnFocusChangeListener = this;
            _dateIcon.SetOnClickListener(this);
            _meterReadingIcon.SetOnClickListener(this);
            _dateLayout.Hint = Localization.Date;
            _image.PictureMode = Multimedia.PictureMode.Camera;
            _image.MultimediumHandler = new WeakReference<IMultimediumHandler>(this);

            // The date field is created in code and added to the date layout, so it is not looked
            // up by id.
            _dateLayout.AddView(_date = new DateTimeEditText(Context));
            _date.DateTimeHandler = new WeakReference<IDateTimeHandler>(this);
        }

        public void OnClick(View v)
        {
            if (v == _dateIcon)
            {
                // The icon opens the same picker as tapping the date field.
                _date.PerformClick();
            }

            if (v == _meterReadingIcon)
            {
                if (MeterReadingId.HasValue)
                    MeterReadingHandler?.TryGetTarget()?.OnMeterReadingIconClick(MeterReadingId.Value);
            }
        }

        /// <summary>
        /// Sends the field's current DateTime to the handler, not the argument passed in.
        /// </summary>
        public void OnSelectDate(DateTime? dateTime)
        {
            if (MeterReadingId.HasValue)
                MeterReadingHandler?.TryGetTarget()
                    ?.OnUpdateMeterReadingDate(MeterReadingId.Value, _date.DateTime);
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            if (v == _value)
            {
                if (hasFocus)
                {
                    // Focusing the value with no date filled in pre-fills the current time, so a
                    // new value gets a date.
                    if (!_date.DateTime.HasValue)
                        _date.DateTime = DateTime.Now;
                }
                else
                {
                    // On losing focus, a non-empty value is reported first and then the current
                    // date. An empty field reports nothing.
                    if (MeterReadingId.HasValue && !string.IsNullOrEmpty(_value.Text))
                    {
                        MeterReadingHandler?.TryGetTarget()
                            ?.OnUpdateMeterReadingValue(MeterReadingId.Value, _value.Text);
                        MeterReadingHandler?.TryGetTarget()
                            ?.OnUpdateMeterReadingDate(MeterReadingId.Value, _date.DateTime);
                    }
                }
            }
        }

        /// <summary>
        /// Passes a new photo for the current reading on to the handler.
        /// </summary>
        public async Task OnUpdateMultimedium(PictureData pictureData)
        {
            if (MeterReadingId.HasValue)
                MeterReadingHandler?.TryGetTarget()
                    ?.OnUpdateMeterReadingPhoto(MeterReadingId.Value, pictureData);
        }

        /// <summary>
        /// Forwarded even when there is no reading id.
        /// </summary>
        public void OnMultimediumUpdated()
        {
            MeterReadingHandler?.TryGetTarget()?.OnMeterReadingPhotoUpdated();
        }
    }
}
