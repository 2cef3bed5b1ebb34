/*
 * Lays out a label and an edit field in one horizontal row, with the field taking the remaining
 * width through a layout weight of 1. Clicks on the row or the label are passed to the field
 * through PerformClick. Enabled applies to the row, the label and the field together.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    class LabelEditText : LinearLayout, View.IOnClickListener
    {
        private TextView _labelText;
        private EditText _editText;

        public string Label
        {
            get => _labelText.Text;
            set => _labelText.Text = value;
        }

        public string Hint
        {
            get => _editText.Hint;
            set => _editText.Hint = value;
        }

        public string Text
        {
            get => _editText.Text;
            set
            {
                _editText.Text = value;

                // Moves the caret to the end. Null text skips this step because there is no length
                // to use.
                if(value != null) _editText.SetSelection(value.Length);
            }
        }

        public override bool Enabled
        {
            // Reports enabled only when both the row and the field are enabled.
            get => base.Enabled && _editText.Enabled;
            set
            {
                base.Enabled = value;
                _labelText.Enabled = value;
                _editText.Enabled = value;
            }
        }

        private int Padding => Resources.PaddingLarge();

        public LabelEditText(Context context) : base(context)
        {
            Initialize();
        }

        public LabelEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public LabelEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public LabelEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);
            SetPadding(Padding, Padding, Padding, Padding);
            AddView(_labelText = new TextView(Context));
            // Width 0 with weight 1 lets the field fill whatever space the label leaves.
            AddView(_editText = new EditText(Context) { LayoutParameters = new LayoutParams(0, LayoutParams.WrapContent, 1) });
            _editText.SetPadding(Padding, 0, 0, 0);
            // Removing the background drops the field's default box or underline inside the row.
            _editText.Background = null;
            _labelText.SetOnClickListener(this);
            SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            _editText.PerformClick();
        }
    }
}
