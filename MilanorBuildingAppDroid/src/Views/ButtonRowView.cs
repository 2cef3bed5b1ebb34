/*
 * Makes a clickable row on top of SplitLabelView: padded on all sides, with the theme's selectable
 * background and an IconView appended after the labels. Text maps onto LeftText. The tint setter
 * colours both the labels and the icon. Taps on the icon are forwarded to the row's own click
 * listener, so one handler covers the whole row.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class ButtonRowView : SplitLabelView, View.IOnClickListener
    {
        private IconView _iconView;

        private int IconWeight => Resources.GetDimensionPixelSize(Resource.Dimension.material_large_icon_size);

        private int Padding => Resources.PaddingLarge();

        public string Text
        {
            get => LeftText;
            set => LeftText = value;
        }

        public int IconResource
        {
            set => _iconView.SetImageResource(value);
        }

        /// <summary>
        /// Declared with new, so this hides the base property. Assigning through a SplitLabelView
        /// reference skips the icon tint.
        /// </summary>
        public new int TintColorResource
        {
            set
            {
                base.TintColorResource = value;
                _iconView.SetColorResource(value);
            }
        }

        public ButtonRowView(Context context) : base(context)
        {
            Initialize();
        }

        public ButtonRowView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ButtonRowView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetPadding(Padding, Padding, Padding, Padding);
            Clickable = true;
            var outValue = new TypedValue();
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
            SetBackgroundResource(outValue.ResourceId);
            // The icon is a square sized by the large material icon dimension.
            _iconView = new IconView(Context) {LayoutParameters = new ViewGroup.LayoutParams(IconWeight, IconWeight)};
            _iconView.SetOnClickListener(this);
            AddView(_iconView);
            // This must run after _iconView exists, because the tint setter writes to it.
            TintColorResource = Resource.Color.colorPrimary;
        }

        public void SetCustomPadding(int left, int top, int right, int bottom)
        {
            SetPadding(left, top, right, bottom);
        }

        public void OnClick(View v)
        {
            // CallOnClick fires the row's own OnClickListener, so an icon tap behaves like a row
            // tap.
            base.CallOnClick();
        }
    }
}
