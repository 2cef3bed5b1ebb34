/*
 * Turns two toggle frames inside an item view into a selector over a struct value such as an enum.
 * Callers set the two values, whose translated labels and highlight colours fill the frames, and
 * then SelectedValue. A tap on a frame selects its value, or clears the selection when that value
 * is already selected. Every change restyles both frames through UpdateState, and a tap also
 * reports the new value, which may be null, to a handler held by weak reference.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    public class CheckPointValueTwoStateButton<T> : Java.Lang.Object, View.IOnClickListener where T : struct
    {
        private readonly View _itemView;
        private readonly FrameLayout _firstToggle;
        private readonly FrameLayout _secondToggle;
        private readonly AutoSizeTextView _firstText;
        private readonly AutoSizeTextView _secondText;
        private float _defaultElevation;
        private float _raisedElevation;
        private float _downElevation;
        /// <summary>
        /// Null means neither side is selected, which UpdateState shows as the neutral state.
        /// </summary>
        private T? _selectedValue;
        private Color _firstColor;
        private Color _secondColor;
        private Color _defaultColor;
        private Color _disabledColor;
        private ColorStateList _defaultTextColor;

        private T FirstValue { get; set; }
        private T SecondValue { get; set; }

        /// <summary>
        /// Held weakly, so the handler can be collected; when it is unset or collected,
        /// OnValueSelected is simply not called.
        /// </summary>
        public WeakReference<ITwoStateHandler<T>> TwoStateHandler { get; set; }

        /// <summary>
        /// The colour takes effect only at the next UpdateState, so set both values before
        /// assigning SelectedValue.
        /// </summary>
        public void SetFirstValue(T value, int colorRes = Resource.Color.colorTextPrimary)
        {
            FirstValue = value;
            _firstText.Text = EnumTranslations.GetTranslation(value);
            _firstColor = _itemView.Context.GetColorCompat(colorRes);
        }

        public void SetSecondValue(T value, int colorRes = Resource.Color.colorTextPrimary)
        {
            SecondValue = value;
            _secondText.Text = EnumTranslations.GetTranslation(value);
            _secondColor = _itemView.Context.GetColorCompat(colorRes);
        }

        public T? SelectedValue
        {
            get => _selectedValue;
            set
            {
                _selectedValue = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Both frames share this instance as their click listener, and OnClick tells them apart by
        /// reference.
        /// </summary>
        public CheckPointValueTwoStateButton(View itemView)
        {
            _itemView = itemView;
            _itemView.Elevation = DpToPixels(1);
            _firstToggle = itemView.FindViewById<FrameLayout>(Resource.Id.firstToggle);
            _secondToggle = itemView.FindViewById<FrameLayout>(Resource.Id.secondToggle);
            _firstText = itemView.FindViewById<AutoSizeTextView>(Resource.Id.firstText);
            _secondText = itemView.FindViewById<AutoSizeTextView>(Resource.Id.secondText);
            _firstToggle.SetOnClickListener(this);
            _secondToggle.SetOnClickListener(this);
            InitValues();
        }

        private void InitValues()
        {
            _defaultElevation = DpToPixels(3);
            // Default and raised elevation are both 3 dp and down elevation is 2 dp, so a selected
            // side sits 1 dp lower.
            _raisedElevation = DpToPixels(3);
            _downElevation = DpToPixels(2);
            // Keeps the label's original text colours so the neutral state can restore them after
            // a selection has replaced them.
            _defaultTextColor = _firstText.TextColors;
            _defaultColor = _itemView.Context.GetColorCompat(Resource.Color.lightBlack);
            _disabledColor = _itemView.Context.GetColorCompat(Resource.Color.lightGray);
        }

        public void OnClick(View v)
        {
            var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)_itemView.Context.GetSystemService(Android.Content.Context.InputMethodService);
            // The cast needs the toggle's context to be an Activity. A focused view such as a text
            // field loses focus and the keyboard is hidden before the value changes.
            var view = ((Android.App.Activity)v.Context).CurrentFocus;
            if (view != null)
            {
                view.ClearFocus();
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }

            if (v == _firstToggle)
            {
                // Tapping the side that is already selected clears it: with First selected, a tap
                // on the first frame gives null, and from Second or null it gives First.
                SelectedValue = SelectedValue != null && SelectedValue.Equals(FirstValue) ? (T?)null : FirstValue;
            }
            else if (v == _secondToggle)
            {
                SelectedValue = SelectedValue != null && SelectedValue.Equals(SecondValue) ? (T?)null : SecondValue;
            }

            UpdateState();
            // Runs after restyling and passes null when the tap cleared the selection.
            TwoStateHandler?.TryGetTarget()?.OnValueSelected(SelectedValue);
        }

        /// <summary>
        /// Handles three states. The selected side drops to down elevation and takes its own colour
        /// for background and text, while the other side gets the default background and the
        /// disabled text colour.
        /// </summary>
        private void UpdateState()
        {
            // FirstValue is tested first, so if both values are equal the first side wins; a null
            // selection boxes to null, never equals either value and lands in the neutral branch.
            if (FirstValue.Equals(SelectedValue))
            {
                _firstToggle.Elevation = _downElevation;
                _secondToggle.Elevation = _raisedElevation;
                _firstToggle.SetBackgroundColor(_firstColor);
                _secondToggle.SetBackgroundColor(_defaultColor);
                _firstText.SetTextColor(_firstColor);
                _secondText.SetTextColor(_disabledColor);
            }
            else if (SecondValue.Equals(SelectedValue))
            {
                _firstToggle.Elevation = _raisedElevation;
                _secondToggle.Elevation = _downElevation;
                _firstToggle.SetBackgroundColor(_defaultColor);
                _secondToggle.SetBackgroundColor(_secondColor);
                _firstText.SetTextColor(_disabledColor);
                _secondText.SetTextColor(_secondColor);
            }
            else
            {
                _firstToggle.Elevation = _downElevation;
                _secondToggle.Elevation = _defaultElevation;
                _firstToggle.SetBackgroundColor(_defaultColor);
                _secondToggle.SetBackgroundColor(_defaultColor);
                _firstText.SetTextColor(_defaultTextColor);
                _secondText.SetTextColor(_defaultTextColor);
            }
        }

        /// <summary>
        /// Scales by display density, for example 3 dp on a 2.0 density gives 6.0 px.
        /// </summary>
        private float DpToPixels(int dp)
        {
            return Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp,
                _itemView.Resources.DisplayMetrics);
        }

        /// <summary>
        /// Applies to the whole item view, so both toggles hide and show together.
        /// </summary>
        public ViewStates Visibility
        {
            get => _itemView.Visibility;
            set => _itemView.Visibility = value;
        }
    }
}
