/*
 * Shows one inspection check point as a row with its label, a value editor, a comment box and a
 * multimedia count. Setting Data rebinds every widget from the InspectionCheckPointDetail. The
 * value editor is a date picker for date-time templates, a two-state toggle when exactly two
 * values are available, and a spinner otherwise. User edits are written straight into the check
 * point object and then reported to handlers held through weak references, so this view does not
 * keep them alive. Every constructor runs Initialize, so child views exist before Data can be
 * assigned.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderData;
using Milanor.Building.App.Droid.Components.Inspections.CheckPoint.ViewHolders.ViewHolderEvents;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Google.Android.Material.TextField;
using System;
using System.Linq;

namespace Milanor.Building.App.Droid.Components.Inspections.CheckPoint
{
    public class CheckPointView : Android.Widget.FrameLayout, Android.Views.View.IOnClickListener, Android.Views.View.IOnFocusChangeListener, PopupMenu.IOnMenuItemClickListener, ITwoStateHandler<CheckPointValue>, IDateTimeHandler, IDropDownHandler<CheckPointValue?>
    {
        /// <summary>
        /// Every call goes through TryGetTarget, so an unset or collected handler turns the
        /// notification into a silent no-op.
        /// </summary>
        public WeakReference<ICheckPointViewHolderEventHandler> CheckPointViewHolderEventHandler { get; set; }
        /// <summary>
        /// Only called after a value is picked, and it receives the whole view holder data rather
        /// than the check point.
        /// </summary>
        public WeakReference<ICheckPointViewHolderValueSelectedEventHandler> CheckPointViewHolderValueSelectedEventHandler { get; set; }

        #region Constants

        /// <summary>
        /// A value the check point reports as negative is drawn in NegativeColorRes, and any other
        /// value in PositiveColorRes.
        /// </summary>
        private const int NegativeColorRes = Resource.Color.RedApple;
        private const int PositiveColorRes = Resource.Color.GreenBondi;

        #endregion


        private CheckPointViewHolderData _data;
        /// <summary>
        /// Assigning runs LoadView, which dereferences Data.InspectionCheckPointDetail at once, so
        /// neither may be null when assigned.
        /// </summary>
        public CheckPointViewHolderData Data
        {
            get => _data;
            set
            {
                _data = value;
                LoadView();
            }
        }

        /// <summary>
        /// Used by every UI callback, so Data must already be set before the user can interact with
        /// the row.
        /// </summary>
        private InspectionCheckPointDetail CheckPoint => Data.InspectionCheckPointDetail;

        #region UI

        private Android.Widget.TextView _labelView;
        private Android.Widget.ImageButton _moreButton;
        private Android.Views.View _divider;
        private TextInputLayout _commentLayout;
        private Android.Widget.EditText _commentInput;
        private IconView _multimediaIcon;
        private Android.Widget.TextView _multimediaCount;
        private ConstraintLayout _multimediaContainer;
        #endregion

        /// <summary>
        /// Kept so that a second tap on the label cancels the previous toast instead of queueing
        /// another one.
        /// </summary>
        private Android.Widget.Toast _labelToast;

        #region Label Value
        private CheckPointValueTwoStateButton<CheckPointValue> _valueButton;
        private CheckPointValueSpinner _valueSpinner;
        private Android.Widget.ImageView _valueSpinnerIcon;
        private DateTimeEditText _valueDatePicker;

        #endregion

        public CheckPointView(Context context) : base(context) { Initialize(); }
        public CheckPointView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public CheckPointView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(); }

        /// <summary>
        /// The layout is inflated into this FrameLayout itself, then the children are cached and
        /// this view is registered as the listener for clicks, comment focus, date, toggle and
        /// spinner callbacks.
        /// </summary>
        private void Initialize()
        {
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            Android.Views.View.Inflate(Context, Milanor.Building.App.Droid.Resource.Layout.CheckPointView, this);

            _labelView = FindViewById<Android.Widget.TextView>(Resource.Id.LabelTextView);
            _valueButton = new CheckPointValueTwoStateButton<CheckPointValue>(FindViewById(Resource.Id.ValueToggleButton))
            {
                TwoStateHandler = new WeakReference<ITwoStateHandler<CheckPointValue>>(this)
            };
            _valueSpinner = FindViewById<CheckPointValueSpinner>(Resource.Id.ValueSpinner);
            _valueSpinnerIcon = FindViewById<Android.Widget.ImageView>(Resource.Id.ValueSpinnerIcon);
            _valueDatePicker = FindViewById<DateTimeEditText>(Resource.Id.DateTimePickerTextView);
            _moreButton = FindViewById<Android.Widget.ImageButton>(Resource.Id.MoreButton);
            _divider = FindViewById(Resource.Id.DetailSeparator);
            _commentLayout = FindViewById<TextInputLayout>(Resource.Id.CommentLayout);
            _commentInput = FindViewById<Android.Widget.EditText>(Resource.Id.CommentInput);
            _multimediaIcon = FindViewById<IconView>(Resource.Id.IssueIcon);
            _multimediaCount = FindViewById<Android.Widget.TextView>(Resource.Id.MultimediaCountTextView);
            _multimediaContainer = FindViewById<ConstraintLayout>(Resource.Id.MultimediaContainer);

            _commentLayout.Hint = Localization.Comment;
            _valueDatePicker.AllowClear = true;

            _labelView.SetOnClickListener(this);
            _moreButton.SetOnClickListener(this);
            _multimediaIcon.SetOnClickListener(this);
            _multimediaCount.SetOnClickListener(this);
            _commentInput.OnFocusChangeListener = this;
            _valueDatePicker.DateTimeHandler = new WeakReference<IDateTimeHandler>(this);
            _valueButton.TwoStateHandler = new WeakReference<ITwoStateHandler<CheckPointValue>>(this);
            _valueSpinner.DropDownHandler = new WeakReference<IDropDownHandler<CheckPointValue?>>(this);
        }

        private void LoadView()
        {
            if (CheckPoint.Mandatory)
            {
                // For example, the label "Roof" becomes "Roof *" and the span covers 4 to 6, so
                // only " *" is coloured. A null label gives " *" with the span starting at 0.
                var targetString = CheckPoint.Label + " *";
                var spannableText = new SpannableString(targetString);
                spannableText.SetSpan(new ForegroundColorSpan(Context.GetColorCompat(Resource.Color.colorDanger)), CheckPoint.Label?.Length ?? 0, targetString.Length, SpanTypes.ExclusiveExclusive);
                _labelView.SetText(spannableText, Android.Widget.TextView.BufferType.Spannable);
            }
            else
            {
                _labelView.Text = CheckPoint.Label;
            }

            // CommentChanged is detached while the stored comment is loaded, so rebinding does not
            // report a change back to the handler. Hint animation is also off while the text is
            // set, and both are restored afterwards.
            _commentLayout.HintAnimationEnabled = false;
            _commentInput.TextChanged -= CommentChanged;
            _commentInput.Text = CheckPoint.Comment;
            _commentInput.TextChanged += CommentChanged;
            _commentLayout.HintAnimationEnabled = true;

            // DisplayDetails, called next, applies the same count rule again and also hides the
            // count when the details block is hidden.
            _multimediaCount.Visibility = CheckPoint.MultimediaCount > 0 ? ViewStates.Visible : ViewStates.Gone;
            _multimediaCount.Text = $"{CheckPoint.MultimediaCount}";

            DisplayDetails(CheckPoint.IsDetailBlockVisible);
            UpdateAvailableValues();
        }

        /// <summary>
        /// Runs on every keystroke, so the model and the handler get the comment immediately and
        /// not only when focus is lost.
        /// </summary>
        private void CommentChanged(object sender, TextChangedEventArgs e)
        {
            CheckPoint.Comment = _commentInput.Text;
            CheckPointViewHolderEventHandler?.TryGetTarget()?.UpdateCheckPointComment(CheckPoint);
        }

        #region UI Events
        /// <summary>
        /// The source is found by comparing the clicked view with the cached children; clicks from
        /// any other view are ignored.
        /// </summary>
        public void OnClick(Android.Views.View v)
        {
            if (v == _labelView)
            {
                _labelToast?.Cancel();
                _labelToast = Android.Widget.Toast.MakeText(v.Context, CheckPoint.Label, Android.Widget.ToastLength.Short);
                _labelToast.Show();
            }
            else if (v == _moreButton)
            {
                ShowContextMenu(v);
            }
            else if (v == _multimediaIcon || v == _multimediaCount)
            {
                // The comment is written back first, so the handler sees the latest text before it
                // opens multimedia.
                UpdateComment();
                CheckPointViewHolderEventHandler?.TryGetTarget()?.UpdateCheckPointMultimedia(CheckPoint);
            }
        }

        /// <summary>
        /// Item ids 0, 1 and 2 stand for issue, comment and photo, and OnMenuItemClick dispatches
        /// on them.
        /// </summary>
        private void ShowContextMenu(Android.Views.View v)
        {
            var popup = new PopupMenu(v.Context, v);

            // Comment and photo are offered only when nothing is attached yet and the comment box
            // is hidden. With the comment "leak", for example, only the issue entry appears.
            if (string.IsNullOrEmpty(CheckPoint?.Comment) && !(CheckPoint?.MultimediaCount > 0) && _commentInput.Visibility != ViewStates.Visible)
            {
                popup.Menu.Add(0, 1, 0, string.Format(Localization.AddItem, Localization.Comment));
                popup.Menu.Add(0, 2, 0, string.Format(Localization.AddItem, Localization.Photo));
            }

            popup.Menu.Add(0, 0, 0, string.Format(Localization.AddItem, Localization.Issue));


            popup.SetOnMenuItemClickListener(this);
            popup.Show();
        }

        /// <summary>
        /// Returning true marks the menu click as handled; unknown ids fall through to false.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case 0: 
                    AddIssue(CheckPoint);
                    return true;
                case 1: //comment
                    DisplayDetails(true);
                    Context.ShowKeyboard(_commentInput);
                    return true;
                case 2: //multimedia
                    DisplayDetails(true);
                    // Reuses the icon click path, so it also writes back the comment and calls
                    // UpdateCheckPointMultimedia.
                    _multimediaIcon.PerformClick();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Losing focus writes the comment back once more, even though CommentChanged has already
        /// reported each edit.
        /// </summary>
        public void OnFocusChange(Android.Views.View v, bool hasFocus)
        {
            if (v == _commentInput && !hasFocus)
            {
                UpdateComment();
            }
        }

        private void UpdateComment()
        {
            CheckPoint.Comment = _commentInput.Text;
            CheckPointViewHolderEventHandler?.TryGetTarget()?.UpdateCheckPointComment(CheckPoint);
        }

        public void AddIssue(InspectionCheckPointDetail checkPoint)
        {
            CheckPointViewHolderEventHandler?.TryGetTarget()?.AddIssue(checkPoint);
        }

        /// <summary>
        /// Dropdown callback; the source view is ignored and the shared overload does the work.
        /// </summary>
        public void OnValueSelected(CheckPointValue? value, Android.Views.View view)
        {
            OnValueSelected(value);
        }

        /// <summary>
        /// The model is updated first and the spinner recoloured, then both handlers are notified
        /// in that order.
        /// </summary>
        public void OnValueSelected(CheckPointValue? checkPointValue)
        {
            CheckPoint.Value = checkPointValue;
            UpdateValueSpinnerColor();

            CheckPointViewHolderEventHandler?.TryGetTarget()?.SelectCheckPointValue(CheckPoint, checkPointValue);
            CheckPointViewHolderValueSelectedEventHandler?.TryGetTarget()?.OnCheckPointValueSelected(_data);
        }

        /// <summary>
        /// Stores the date, which may be null, on the check point and reports it. No colour changes
        /// for dates.
        /// </summary>
        public void OnSelectDate(DateTime? checkPointDateTime)
        {
            CheckPoint.DateTimeValue = checkPointDateTime;
            CheckPointViewHolderEventHandler?.TryGetTarget()?.SelectCheckPointDateTime(CheckPoint, checkPointDateTime);
        }

        #endregion

        #region Value Type

        /// <summary>
        /// Exactly one editor is shown. A date-time template wins whatever the value count; exactly
        /// two values select the toggle; any other count, including 0, 1 or 3, selects the spinner.
        /// The toggle is made Invisible rather than Gone, so it keeps its layout space while the
        /// others collapse.
        /// </summary>
        private void UpdateAvailableValues()
        {
            var values = CheckPoint.AvailableValues().ToList();
            if (CheckPointBusinessRules.IsDateTimeCheckPoint(CheckPoint.TemplateValueType))
            {
                _valueDatePicker.Enabled = true;
                _valueDatePicker.Visibility = ViewStates.Visible;
                _valueButton.Visibility = ViewStates.Invisible;
                _valueSpinner.Visibility = ViewStates.Gone;
                _valueSpinnerIcon.Visibility = ViewStates.Gone;

                _valueDatePicker.DateTime = CheckPoint.DateTimeValue;
                _valueDatePicker.Hint = EnumTranslations.GetTranslation(CheckPoint.TemplateValueType);
            }
            else if (values.Count == 2)
            {
                _valueDatePicker.Enabled = false;
                _valueDatePicker.Visibility = ViewStates.Gone;
                _valueButton.Visibility = ViewStates.Visible;
                _valueSpinner.Visibility = ViewStates.Gone;
                _valueSpinnerIcon.Visibility = ViewStates.Gone;

                // The first and second available values become the toggle's two states, each
                // coloured by whether it is negative.
                _valueButton.SetFirstValue(values[0], GetColorResForCheckPointValue(values[0]));
                _valueButton.SetSecondValue(values[1], GetColorResForCheckPointValue(values[1]));
                _valueButton.SelectedValue = CheckPoint.Value;
            } else
            {
                _valueDatePicker.Enabled = false;
                _valueDatePicker.Visibility = ViewStates.Gone;
                _valueButton.Visibility = ViewStates.Invisible;

                _valueSpinner.Visibility = ViewStates.Visible;
                _valueSpinner.Hint = Localization.Value;
                _valueSpinner.Items = values;
                _valueSpinner.SelectedValue = CheckPoint.Value;
                UpdateValueSpinnerColor();
                _valueSpinnerIcon.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Grey while no value is chosen, otherwise the negative or positive colour of the chosen
        /// value. The text and the arrow icon are tinted alike.
        /// </summary>
        private void UpdateValueSpinnerColor()
        {
            var color = Context.GetColorCompat(CheckPoint.Value.HasValue ? GetColorResForCheckPointValue(CheckPoint.Value.Value) : Resource.Color.GreyMedium);
            _valueSpinner.SetTextColor(color);
            _valueSpinnerIcon.SetColorFilter(color);
        }

        private int GetColorResForCheckPointValue(CheckPointValue value)
        {
            return CheckPoint.IsCheckPointValueNegative(value) ? NegativeColorRes : PositiveColorRes;
        }

        #endregion

        /// <summary>
        /// Shows or hides the divider, the comment input and the multimedia controls together. The
        /// input is disabled while hidden. The count appears only when the block is visible and the
        /// count is above zero.
        /// </summary>
        private void DisplayDetails(bool isVisible)
        {
            var visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
            _divider.Visibility = visibility;
            _commentInput.Visibility = visibility;
            _commentInput.Enabled = isVisible;
            _commentLayout.Visibility = visibility;
            _multimediaIcon.Visibility = visibility;
            _multimediaContainer.Visibility = visibility;
            _multimediaCount.Visibility = isVisible ? (CheckPoint.MultimediaCount > 0 ? ViewStates.Visible : ViewStates.Gone) : ViewStates.Gone;
        }
    }
}
