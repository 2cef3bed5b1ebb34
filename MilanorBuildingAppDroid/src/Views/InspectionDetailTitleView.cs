/*
 * Builds in code a horizontal header row with a QR icon, a bold title and a checkbox that starts
 * invisible. Tapping the icon raises OnOpenQrScanner. The checkbox tint is a color state list
 * built from the index-matched Colors and States properties.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using System;
using Android.Util;

namespace Milanor.Building.App.Droid.Views
{
    public class InspectionDetailTitleView : LinearLayout, View.IOnClickListener
    {
        /// <summary>
        /// Raised with a null sender and null args, so handlers cannot rely on either.
        /// </summary>
        public EventHandler OnOpenQrScanner { get; set; }

        public TextView TitleTextView;
        public CheckBox CheckBox;

        public IconView _qrIcon;

        public InspectionDetailTitleView(Context context) : base(context)
        {
            this.Initialize();
        }
        void Initialize()
        {
            _qrIcon = new IconView(Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent),
                IconResource = Resource.Drawable.ic_qr_code,
                IconWeight = this.Resources.GetDimensionPixelSize(Resource.Dimension.icon_xlarge),
                Clickable = true
            };
            _qrIcon.SetColorResource(Resource.Color.primaryText);
            _qrIcon.SetOnClickListener(this);
            this.AddView(_qrIcon);

            // A weight of 1 lets the title take the width left between the icon and the checkbox.
            this.AddView(this.TitleTextView = new TextView(Context)
            {
                Gravity = GravityFlags.Center,
                LayoutParameters =
                    new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent,
                        1f)
            });
            TitleTextView.SetTypeface(TitleTextView.Typeface, TypefaceStyle.Bold);
            TitleTextView.SetTextColor(Context.GetColorCompat(Resource.Color.primaryText));

            // Invisible rather than gone, so its space stays reserved and showing it later does
            // not shift the title.
            this.AddView(this.CheckBox = new CheckBox(Context) {Visibility = ViewStates.Invisible});
            CheckBox.ButtonTintList = new ColorStateList(States, Colors);

            this.SetBackgroundResource(Resource.Color.backgroundPrimary);

            this.SetPadding(Resources.PaddingXLarge(), Resources.PaddingMedium(),
                Resources.PaddingXLarge(), Resources.PaddingMedium());
        }
        public void OnClick(View v)
        {
            if (v == _qrIcon)
            {
                OnOpenQrScanner?.Invoke(null,null);
            }
        }

        /// <summary>
        /// Index-matched with States: accent for checked, white for enabled, gray for disabled. A
        /// new array is built on each read.
        /// </summary>
        int[] Colors
        {
            get => new[]
            {
                (int) Context.GetColorCompat(Resource.Color.accent),
                (int) Color.White,
                (int) Color.Gray
            };
        }

        /// <summary>
        /// The first matching state set wins, so checked is listed before enabled and a checked,
        /// enabled box gets accent. The negative attribute matches a box that is not enabled.
        /// </summary>
        int[][] States
        {
            get => new[]
            {
                new[] {Android.Resource.Attribute.StateChecked},
                new[] {Android.Resource.Attribute.StateEnabled},
                new[] {-Android.Resource.Attribute.StateEnabled}
            };
        }
    }
}
