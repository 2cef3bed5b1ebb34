/*
 * Draws a clickable header bar: a bold text label that takes the free width, an action label
 * hidden until SetAction, and a trailing icon, on a gray background with a selectable foreground.
 * Two of the constructors wrap the context in a theme overlay before the views are built.
 * SubTitleView reuses this structure and restyles it after the base setup, with gray all-caps
 * text, no background, medium text size and a small left padding.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views 
{
    public class TitleView : FrameLayout {
        /// <summary>
        /// Theme overlay resource id, applied through ContextThemeWrapper by the first two
        /// constructors.
        /// </summary>
        private const int ThemeOverlayResource = 16974411;

        private LinearLayout _view;

        /// <summary>
        /// Protected so that SubTitleView can restyle the label.
        /// </summary>
        protected TextView TextLabel { get; private set; }
        private TextView _actionLabel;
        public IconView ActionIcon { get; private set; }

        public string Text
        {
            get => TextLabel.Text;
            set => TextLabel.Text = value;
        }

        public TitleView(Context context) : base(new ContextThemeWrapper(context, ThemeOverlayResource))
        {
            Initialize();
        }

        public TitleView(Context context, IAttributeSet attrs) : base(new ContextThemeWrapper(context, ThemeOverlayResource), attrs)
        {
            Initialize();
        }

        public TitleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            _view = new LinearLayout(Context);

            // Keeps any layout parameters already present; otherwise uses full width and wrapped
            // height.
            LayoutParameters = LayoutParameters ?? new ViewGroup.MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

            _view.Orientation = Orientation.Horizontal;
            _view.SetGravity(GravityFlags.CenterVertical);

            // Large left padding, medium top and bottom padding, and extra-large right padding.
            SetPadding(Resources.PaddingLarge(), Resources.PaddingMedium(), Resources.PaddingXLarge(),
                Resources.PaddingMedium());
            
            TextLabel = new TextView(Context);
            _actionLabel = new TextView(Context)
            {
                Visibility = ViewStates.Gone
            };
            
            ActionIcon = new IconView(Context)
            {
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.smallIconWidth),
                Clickable = false
            };

            TextLabel.SetTypeface(TextLabel.Typeface, TypefaceStyle.Bold);

            // Width 0 with weight 1 lets the label take all the space the action label and the
            // icon leave.
            TextLabel.LayoutParameters = new TableLayout.LayoutParams(0, LayoutParams.WrapContent, 1f);

            _view.AddView(TextLabel);
            _view.AddView(_actionLabel);
            _view.AddView(ActionIcon);

            SetBackgroundResource(Resource.Color.gray);
            SetTextColor(Context.GetColorCompat(Resource.Color.mainText));
            SetActionTextColor(Context.GetColorCompat(Resource.Color.red));
            
            ActionIcon.SetColorFilter(Context.GetColorCompat(Resource.Color.mainText));

            // Clickable, with the theme's selectableItemBackground as the foreground, gives the
            // whole bar touch feedback.
            Clickable = true;

            var outValue = new TypedValue();
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
            Foreground = Context.GetDrawableCompat(outValue.ResourceId);
            
            AddView(_view);
        }

        /// <summary>
        /// Shows the action text and sets the icon's layout width to 0, which leaves the text in
        /// the icon's place. The icon has layout parameters once Initialize has added it to _view.
        /// </summary>
        public void SetAction(string action)
        {
            _actionLabel.Visibility = ViewStates.Visible;
            _actionLabel.Text = action;
            
            if (ActionIcon?.LayoutParameters != null)
                ActionIcon.LayoutParameters.Width = 0;
        }

        public void SetTextColor(Color color)
        {
            TextLabel.SetTextColor(color);
        }

        /// <summary>
        /// The size is taken in pixels, not sp.
        /// </summary>
        public void SetTextSize(int textSize)
        {
            TextLabel.SetTextSize(ComplexUnitType.Px, textSize);
        }

        public void SetTextColorResource(int resourceId)
        {
            TextLabel.SetTextColor(Context.GetColorCompat(resourceId));
        }

        private void SetActionTextColor(Color color)
        {
            _actionLabel.SetTextColor(color);
        }
        
        public void SetActionTextColorResource(int resourceId)
        {
            _actionLabel.SetTextColor(Context.GetColorCompat(resourceId));
        }
    }

    public class SubTitleView : TitleView
    {
        public SubTitleView(Context context) : base(context)
        {
            Initialize();
        }

        public SubTitleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SubTitleView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        /// <summary>
        /// Runs after TitleView's own Initialize, so the gray text color and the cleared background
        /// replace the base mainText color and gray background.
        /// </summary>
        private void Initialize()
        {
            SetTextColorResource(Resource.Color.gray);
            SetBackgroundResource(0);

            SetTextSize(Resources.TextMedium());
            this.SetPadding(left: Resources.PaddingSmall());

            TextLabel.SetAllCaps(true);
        }
    }
}
