using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Meters
{
    /// <summary>
    /// One meter: its label and reference on one line, where it is on the next. A tap reports the
    /// meter through the weak handler, to open it for editing.
    /// </summary>
    public class MeterView : LinearLayout, View.IOnClickListener
    {
        private SplitLabelView _labelView;
        private TextView _locationView;
        private MeterDetail _meterDetail;

        public WeakReference<IMeterHandler> MeterHandler { get; set; }

        /// <summary>
        /// Setting the meter rebinds both lines; a null meter leaves them empty.
        /// </summary>
        public MeterDetail MeterDetail
        {
            get => _meterDetail;
            set
            {
                _meterDetail = value;
                LoadView();
            }
        }

        public MeterView(Context context) : base(context)
        {
            Initialize();
        }

        public MeterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            if (LayoutParameters == null)
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            Orientation = Orientation.Vertical;

            AddView(_labelView = new SplitLabelView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            });
            _labelView.LeftTextView.SetTypeface(_labelView.LeftTextView.Typeface, Android.Graphics.TypefaceStyle.Bold);

            AddView(_locationView = new TextView(Context));
            _locationView.SetPadding(Resources.PaddingLarge(), 0, Resources.PaddingLarge(), Resources.PaddingMedium());
            _locationView.SetTextColor(Context.GetColorCompat(Resource.Color.secondaryText));

            Clickable = true;
            SetOnClickListener(this);
        }

        private void LoadView()
        {
            var meter = _meterDetail?.Meter;

            _labelView.LeftText = meter?.GetDisplayLabel();
            _labelView.RightText = string.IsNullOrEmpty(meter?.Reference) ? meter?.Code : meter.Reference;

            // For example "Floor 1 - Apartment 2"; a meter of the building itself shows no line.
            _locationView.Text = string.Join(" - ", new[] { _meterDetail?.LocationPath, _meterDetail?.PrivateUnitLabel }.Where(s => !string.IsNullOrEmpty(s)));
            _locationView.HideIfEmpty();
        }

        public void OnClick(View v)
        {
            var meterId = _meterDetail?.Meter?.Id;
            if (meterId == null) return;

            MeterHandler?.TryGetTarget()?.OnMeterSelected(meterId);
        }
    }
}
