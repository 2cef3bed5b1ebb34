/*
 * Lays out a horizontal row of two equally wide single-line labels, the left one aligned left and
 * the right one aligned right, plus a spacer that sets a minimum height. Properties forward text,
 * color, size, line count and auto-size settings to the labels, and each text setter runs
 * HideIfEmpty on its label. The labels' starting color is captured once: Enabled = true and
 * Invalidate restore it, while Enabled = false tints both labels lightBlackText.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views
{
    public class SplitLabelView : LinearLayout
    {
        /// <summary>
        /// Auto-size bounds in sp: label text may range from 8 to 14 sp in steps of 1 sp.
        /// </summary>
        private const int SmallMinSizeTextSize = 8;
        private const int SmallMaxSizeTextSize = 14;
        private const int SmallSizeStep = 1;

        private int PaddingLeftRight => Resources.PaddingLarge();
        private int PaddingTopBottom => Resources.PaddingLarge();

        /// <summary>
        /// Taken from the left label and used for both labels whenever colors are restored.
        /// </summary>
        private Android.Content.Res.ColorStateList _defaultTextColor;

        public TextView LeftTextView { get; private set; }
        public TextView RightTextView { get; private set; }

        /// <summary>
        /// A false value returns before touching the view. A true value marks the row clickable and
        /// uses the theme's selectableItemBackground as the foreground for touch feedback.
        /// </summary>
        public override bool Clickable
        {
            set
            {
                if (!value)
                    return;

                base.Clickable = true;

                var outValue = new TypedValue();
                Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);

                Foreground = Context.GetDrawableCompat(outValue.ResourceId);
            }
        }

        /// <summary>
        /// Write-only; applies the same color resource to both labels.
        /// </summary>
        public int TintColorResource
        {
            set
            {
                LeftTextColorResource = value;
                RightTextColorResource = value;
            }
        }

        /// <summary>
        /// Resolves the dimension to pixels and applies it in px units, so no further sp scaling is
        /// applied.
        /// </summary>
        public int TextSizeDimension
        {
            set
            {
                LeftTextView.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(value));
                RightTextView.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(value));
            }
        }

        public string LeftText
        {
            get => LeftTextView.Text;

            set
            {
                LeftTextView.Text = value;
                LeftTextView.HideIfEmpty();
            }
        }
        
        public string RightText
        {
            get => RightTextView.Text;

            set
            {
                RightTextView.Text = value;
                RightTextView.HideIfEmpty();
            }
        }

        public int LeftTextColorResource
        {
            set => LeftTextView.SetTextColor(Context.GetColorCompat(value));
        }

        public int RightTextColorResource
        {
            set => RightTextView.SetTextColor(Context.GetColorCompat(value));
        }

        /// <summary>
        /// Enabling restores the captured default color on both labels, and disabling tints both
        /// lightBlackText; base.Enabled is applied after either branch.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;

            set
            {
                if (value)
                {
                    LeftTextView.SetTextColor(_defaultTextColor);
                    RightTextView.SetTextColor(_defaultTextColor);
                }
                else
                {
                    TintColorResource = Resource.Color.lightBlackText;
                }

                base.Enabled = value;
            }
        }

        /// <summary>
        /// The getter checks only the left label. The setter applies uniform auto-sizing from 8 to
        /// 14 sp in 1 sp steps to both labels.
        /// </summary>
        public bool AutoSizeText
        {
            get => AndroidX.Core.Widget.TextViewCompat.GetAutoSizeTextType(LeftTextView) == (int)AutoSizeTextType.Uniform;
            set
            {
                AndroidX.Core.Widget.TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(LeftTextView, SmallMinSizeTextSize,
                    SmallMaxSizeTextSize, SmallSizeStep,(int) ComplexUnitType.Sp);
                
                AndroidX.Core.Widget.TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(RightTextView, SmallMinSizeTextSize,
                    SmallMaxSizeTextSize, SmallSizeStep,(int) ComplexUnitType.Sp);
            }
        }

        /// <summary>
        /// The getter reports the left label's value only.
        /// </summary>
        public int MaxLines
        {
            get => LeftTextView.MaxLines;
            set
            {
                LeftTextView.SetMaxLines(value);
                RightTextView.SetMaxLines(value);
            }
        }

        public SplitLabelView(Context context) : base(context)
        {
            Initialize();
        }

        public SplitLabelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SplitLabelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetGravity(GravityFlags.CenterVertical);
            Orientation = Orientation.Horizontal;

            this.SetPadding(PaddingLeftRight, PaddingTopBottom, PaddingLeftRight, PaddingTopBottom);

            // Width 0 with weight 1 on each label splits the row's free width evenly between them.
            LeftTextView = new TextView(Context)
            {
                LayoutParameters = new LayoutParams(0, LayoutParams.WrapContent, 1f),
                Gravity = GravityFlags.Left
            };
            
            RightTextView = new TextView(Context)
            {
                LayoutParameters = new LayoutParams(0, LayoutParams.WrapContent, 1f),
                Gravity = GravityFlags.Right
            };

            LeftTextView.SetMaxLines(1);
            // The left label is cut at its end and the right label at its start, so each keeps the
            // text nearest the row's outer edge.
            LeftTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            RightTextView.SetMaxLines(1);
            RightTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.Start;

            // Assigned through the setters so that HideIfEmpty runs on both labels from the start.
            LeftText = null;
            RightText = null;

            // Captured before any color resource is applied, so it holds the labels' initial text
            // colors.
            _defaultTextColor = LeftTextView.TextColors;

            AddView(LeftTextView);
            AddView(RightTextView);
            
            // Zero width and mediumIconSize height keep the row at least that tall even when both
            // labels are hidden.
            AddView(new View(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(0, Resources.GetDimensionPixelSize(Resource.Dimension.mediumIconSize))
            });
        }

        public override void Invalidate()
        {
            // Resets both labels to the default color, dropping any tint set through the color
            // properties or through Enabled = false.
            base.Invalidate();

            LeftTextView.SetTextColor(_defaultTextColor);
            RightTextView.SetTextColor(_defaultTextColor);
        }
    }
}
