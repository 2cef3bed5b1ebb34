/*
 * Links validation rules to Android views: BindToView sets a ValidationHandler as the rule's
 * handler, and OnValidate shows the result on the view. An invalid result tints the view red, or
 * sets the danger colour on a SplitLabelView, and when animating also reddens the hint of a
 * surrounding TextInputLayout and shakes the view. A valid result clears the tint and restores the
 * saved hint colour. All view changes run on the UI thread of the activity that hosts the view.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Milanor.Building.Common.Validation;
using Google.Android.Material.TextField;
using System.Threading.Tasks;
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class ValidationExtensions
    {
        public static void BindToView(this IValidationRule rule, View v, bool allowAnimate = true, bool focusOnError = false) => rule.Handler = new ValidationHandler(v, allowAnimate, focusOnError);
    }

    class ValidationHandler : IValidationRuleHandler
    {
        private readonly View _view;
        private readonly bool _allowAnimate;
        private readonly bool _focusOnError;
        private ColorStateList _hintTextColor;

        /// <summary>
        /// Checks the parent, then the grandparent, for a TextInputLayout; null when neither is
        /// one.
        /// </summary>
        private TextInputLayout InputLayout => _view.Parent as TextInputLayout ?? _view.Parent?.Parent as TextInputLayout;

        public ValidationHandler(View view, bool allowAnimate, bool focusOnError)
        {
            _view = view;
            _allowAnimate = allowAnimate;
            _focusOnError = focusOnError;
        }

        public void OnValidate(IValidationRule rule, bool animate)
        {
            // Does nothing when the view is null; Activity() returning null would throw here.
            _view?.Activity().RunOnUiThread(() =>
            {
                if (rule.ValidationResult.IsValid)
                {
                    // A valid result takes back the red filter and the hint colour of an earlier
                    // invalid one; the redraw gives a SplitLabelView its own colours again.
                    _view.Background?.ClearColorFilter();
                    if (_hintTextColor != null && InputLayout is TextInputLayout layout)
                    {
                        layout.DefaultHintTextColor = _hintTextColor;
                    }
                    _view.Invalidate();
                }
                else
                {
                    if (_view is SplitLabelView splitLabelView)
                    {
                        splitLabelView.LeftTextColorResource = Resource.Color.colorDanger;
                    }
                    else
                    {
                        _view.Background?.Mutate().SetColorFilter(Color.Red, PorterDuff.Mode.SrcAtop);
                    }

                    if (_allowAnimate && animate)
                    {
                        var t = InputLayout;
                        // Shakes the whole TextInputLayout when there is one, otherwise the view
                        // itself.
                        var v = (View)t ?? _view;
                        if (t != null)
                        {
                            var danger = t.Context.GetColorCompat(Resource.Color.colorDanger).ToArgb();
                            // Saves the original hint colour only on the first invalid result, so
                            // later red states do not overwrite what a valid result restores.
                            _hintTextColor ??= t.DefaultHintTextColor;
                            t.DefaultHintTextColor = new ColorStateList(States
                                , new[] {
                                    danger, //enabled
                                    danger, //disabled
                                    danger, //unchecked
                                    danger  //pressed
                                });
                            t.SetHintTextAppearance(Resource.Style.TextAppearance_Error_Floating);
                            if (_focusOnError)
                            {
                                RequestFocus(t);
                            }
                        }

                        // Moves 0 to 10 pixels along x; CycleInterpolator(5) repeats the swing
                        // five times within 400 ms, giving a shake.
                        v.StartAnimation(new TranslateAnimation(0, 10, 0, 0) {Duration = 400, Interpolator = new CycleInterpolator(5)});
                    }
                }
            });
        }

        /// <summary>
        /// Waits about 10 ms on a pool thread before requesting focus; the await resumes on the
        /// calling context, which here is the UI thread.
        /// </summary>
        private async void RequestFocus(View v)
        {
            await Task.Run(() => { System.Threading.Thread.Sleep(10); });
            v?.RequestFocus();
        }

        /// <summary>
        /// Each state set lines up with one danger entry in OnValidate; ColorStateList uses the
        /// first set that matches, and enabled or disabled covers every view, so the hint is always
        /// red.
        /// </summary>
        private static readonly int[][] States = {
            new[] { Android.Resource.Attribute.StateEnabled }, // enabled
            new[] {-Android.Resource.Attribute.StateEnabled }, // disabled
            new[] {-Android.Resource.Attribute.StateChecked, }, // unchecked
            new[] { Android.Resource.Attribute.StatePressed } , // pressed
        };
    }
}
