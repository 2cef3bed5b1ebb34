/*
 * Segmented toggle between two values of a struct type, each shown as a card whose label is
 * translated by EnumTranslations. SetFirstValue and SetSecondValue fill each card's text and
 * selection colour; SelectedValue, nullable so that nothing may be chosen, drives UpdateState,
 * which restyles both cards by elevation, background, text colour and alpha. Taps on either card
 * go to OnClick, which picks the new value and reports it to the weakly held TwoStateHandler.
 * Styling fields are filled in Initialize before any value is set.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    public class TwoStateButton<T> : FrameLayout, View.IOnClickListener where T: struct
    {
        private CardView _firstToggle;
        private CardView _secondToggle;
        private TextView _firstText;
        private TextView _secondText;
        private T FirstValue { get; set; }
        private T SecondValue { get; set; }
        private float _defaultElevation;
        private float _raisedElevation;
        private float _downElevation;
        
        public WeakReference<ITwoStateHandler<T>> TwoStateHandler { get; set; }

        /// <summary>
        /// This does not restyle, so if SelectedValue already equals this value the new colour
        /// appears only after the next UpdateState.
        /// </summary>
        public void SetFirstValue(T value, int colorRes = Resource.Color.Primary)
        {
            FirstValue = value;
            _firstText.Text = EnumTranslations.GetTranslation(value);
            _firstColor = Context.GetColorCompat(colorRes);
        }
        
        public void SetSecondValue(T value, int colorRes = Resource.Color.Primary)
        {
            SecondValue = value;
            _secondText.Text = EnumTranslations.GetTranslation(value);
            _secondColor = Context.GetColorCompat(colorRes);
        }

        /// <summary>
        /// Null means neither value is chosen.
        /// </summary>
        private T? _selectedValue;

        public T? SelectedValue
        {
            get => _selectedValue;

            set
            {
                // Setting the property restyles at once but never notifies the handler; only
                // OnClick does.
                _selectedValue = value;
                UpdateState();
            }
        }

        public TwoStateButton(Context context) : base(context)
        {
            Initialize();
        }

        public TwoStateButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TwoStateButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }
        
        private void Initialize()
        {
            Inflate(Context, Resource.Layout.two_state_button, this);
            _firstToggle = FindViewById<CardView>(Resource.Id.twoStateButton_firstLayout);
            _secondToggle = FindViewById<CardView>(Resource.Id.twoStateButton_secondLayout);
            _firstText = FindViewById<TextView>(Resource.Id.twoStateButton_firstText);
            _secondText = FindViewById<TextView>(Resource.Id.twoStateButton_secondText);
            _firstToggle.SetOnClickListener(this);
            _secondToggle.SetOnClickListener(this);
            SetBackgroundColor(Context.GetColorCompat(Resource.Color.Background));
            // The container's own 2 dp elevation is separate from the card elevations set in
            // InitValues.
            Elevation = DpToPixels(2);
            InitValues();
        }

        private void InitValues()
        {
            _defaultElevation = DpToPixels(3);
            _raisedElevation = DpToPixels(8);
            _downElevation = DpToPixels(2);
            // Captures the label's inflated text colours before any selection overrides them, so
            // an unselected label can be restored; this must run after Inflate.
            _defaultTextColor = _firstText.TextColors;
            _defaultColor = Context.GetColorCompat(Resource.Color.Grayscale_100);
        }

        private Color _firstColor;
        private Color _secondColor;
        private Color _defaultColor;
        private Android.Content.Res.ColorStateList _defaultTextColor;

        /// <summary>
        /// Once a value is chosen, a tap on either card flips to the other value; only the first
        /// choice depends on which card was tapped. For example, with First selected, tapping the
        /// first card selects Second. If both values are equal, the first branch always wins.
        /// </summary>
        public void OnClick(View v)
        {
            if (FirstValue.Equals(SelectedValue))
            {
                SelectedValue = SecondValue;
            }
            else if (SecondValue.Equals(SelectedValue))
            {
                SelectedValue = FirstValue;
            }
            else
            {
                SelectedValue = v == _secondToggle ? SecondValue : FirstValue;
            }
            
            UpdateState();
            // The handler receives the new value after the cards have been restyled.
            TwoStateHandler?.TryGetTarget()?.OnValueSelected(SelectedValue);
        }

        private void UpdateState()
        {
            // Equals against a null SelectedValue is false, so null falls through to the last
            // branch.
            if (FirstValue.Equals(SelectedValue))
            {
                // The chosen card sinks to 2 dp while the other rises to 8 dp, so the selection
                // looks pressed in.
                _firstToggle.CardElevation = _downElevation;
                _secondToggle.CardElevation = _raisedElevation;
                
                _firstToggle.SetCardBackgroundColor(_firstColor);
                _secondToggle.SetCardBackgroundColor(_defaultColor);
                
                _firstText.SetTextColor(_firstColor);
                _secondText.SetTextColor(_defaultTextColor);

                _firstText.Alpha = 1;
                _secondText.Alpha = 0.7f;

            }
            else if(SecondValue.Equals(SelectedValue))
            {
                _firstToggle.CardElevation = _raisedElevation;
                _secondToggle.CardElevation = _downElevation;
                
                _firstToggle.SetCardBackgroundColor(_defaultColor);
                _secondToggle.SetCardBackgroundColor(_secondColor);

                _firstText.SetTextColor(_defaultTextColor);
                _secondText.SetTextColor(_secondColor);
                
                _firstText.Alpha = 0.7f;
                _secondText.Alpha = 1;
            }
            else
            {
                // With nothing chosen both cards use the neutral colours and full alpha, with the
                // first card at 2 dp and the second at 3 dp.
                _firstToggle.CardElevation = _downElevation;
                _secondToggle.CardElevation = _defaultElevation;
                
                _firstToggle.SetCardBackgroundColor(_defaultColor);
                _secondToggle.SetCardBackgroundColor(_defaultColor);
                
                _firstText.SetTextColor(_defaultTextColor);
                _secondText.SetTextColor(_defaultTextColor);
                
                _firstText.Alpha = 1;
                _secondText.Alpha = 1;
            }
        }

        /// <summary>
        /// Scales by the display density; for example, 8 dp at density 2.0 gives 16 pixels.
        /// </summary>
        private float DpToPixels(int dp)
        {
            return Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp, Resources.DisplayMetrics);
        }
    }
}
