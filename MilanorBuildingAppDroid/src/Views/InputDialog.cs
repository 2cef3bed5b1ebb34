/*
 * Builds an alert dialog around a single text field: a TextInputEditText inside a
 * CenteredTextInputLayout, wrapped in a padded FrameLayout that becomes the dialog view. The
 * fluent setters configure the field and return this for chaining, and Text reads the current
 * input.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Extensions;
using Google.Android.Material.TextField;

namespace Milanor.Building.App.Droid.Views
{
    public class InputDialog : AlertDialog.Builder
    {
        private TextInputLayout _layoutInput;
        private EditText _labelInput;

        public InputDialog(Context context) : base(context)
        {
            Initialize();
        }

        public string Text => _labelInput.Text;

        private void Initialize()
        {
            _labelInput = new TextInputEditText(Context);
            _layoutInput = new CenteredTextInputLayout(Context);
            var view = new FrameLayout(Context);

            _layoutInput.AddView(_labelInput);
            view.AddView(_layoutInput);

            var padding = GetPadding();
            // Horizontal padding follows the theme's dialog padding, the top uses the large
            // spacing and the bottom has none.
            view.SetPadding(padding, Context.Resources.PaddingLarge(), padding, 0);

            SetView(view);
        }

        public virtual InputDialog SetAutoFocus(bool autofocus)
        {
            if (autofocus)
            {
                _labelInput.RequestFocus();
            }

            return this;
        }

        public virtual InputDialog SetHint(string hint)
        {
            _layoutInput.Hint = hint;

            return this;
        }

        public virtual InputDialog SetText(string text)
        {
            _labelInput.Text = text;
            // Puts the cursor after the new text.
            _labelInput.SetSelection(_labelInput.Text.Length);

            return this;
        }

        public virtual InputDialog SetType(InputTypes inputType)
        {
            _labelInput.InputType = inputType;

            return this;
        }

        public virtual InputDialog SetSingleLine()
        {
            _labelInput.SetSingleLine();

            return this;
        }

        private int GetPadding()
        {
            // From API 22 on, the theme's dialogPreferredPadding is read, or -1 if it is not
            // defined, and the TypedArray is recycled after reading. Older versions use the
            // extra-large margin instead.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 22)
            {
                var style = Context.ObtainStyledAttributes(new TypedValue().Data, new int[] { Android.Resource.Attribute.DialogPreferredPadding });
                int padding = style.GetDimensionPixelSize(0, -1);
                style.Recycle();

                return padding;
            }

            return Context.Resources.MarginXLarge();
        }
    }
}
