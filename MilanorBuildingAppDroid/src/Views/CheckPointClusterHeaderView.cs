/*
 * Clickable header row for a group of checkpoints. A horizontal linear layout inside this frame
 * holds a chevron, a bold title that takes the spare width, an optional completion panel and an
 * info icon. Initialize builds every child view, so the setters and the statistics methods rely on
 * it having run in the constructor. IsCollapsed only swaps the chevron and changes nothing else in
 * this view, while ShowCheckPointStatistics fills and reveals the panel and
 * HideCheckPointStatistics removes it from the layout.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Milanor.Building.App.Droid.Extensions;
using Android.Widget;
using Android.Views;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    public class CheckPointClusterHeaderView : FrameLayout
    {
        private IconView _expandCollapseIcon;
        private TextView _textLabel;
        private TextView _completionStatusLabel;
        private Android.Widget.LinearLayout _completionStatusPanel;
        private IconView _completionStatusIcon;
        private bool _isCollapsed;

        /// <summary>
        /// Exposed so callers can attach their own handling; it is clickable, while the chevron is
        /// not.
        /// </summary>
        public IconView InfoIcon { get; private set; }

        public bool IsCollapsed
        {
            get => _isCollapsed;
            set
            {
                _isCollapsed = value;
                // Collapsed shows a down chevron and expanded an up chevron, matching the up icon
                // set when the view is built.
                _expandCollapseIcon.IconResource = _isCollapsed ? Resource.Drawable.chevron_down : Resource.Drawable.chevron_up;
            }
        }

        public string Text 
        {
            set => _textLabel.Text = value;
        }
        
        public int TextSize
        {
            // The value is applied in pixels.
            set => _textLabel.SetTextSize(ComplexUnitType.Px, value);
        }

        public int BackgroundResource
        {
            set => SetBackgroundResource(value);
        }

        public bool ShowInfoIcon
        {
            set => InfoIcon.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        public CheckPointClusterHeaderView(Context context) : base(new ContextThemeWrapper(context, 16974411))
        {
            Initialize();
        }

        public CheckPointClusterHeaderView(Context context, IAttributeSet attrs) : base(new ContextThemeWrapper(context, 16974411), attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the other two constructors, this one passes the caller's context on without the
        /// theme wrapper.
        /// </summary>
        public CheckPointClusterHeaderView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetBackgroundColor(Context.GetColorCompat(Resource.Color.barBackground));

            // Being clickable, together with the resolved foreground, gives the whole header touch
            // feedback.
            Clickable = true;
            SetForeground();

            // Fills the parent in both directions when no layout parameters were supplied.
            if (LayoutParameters == null) LayoutParameters = new MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            SetPadding
            (
                Resources.PaddingMedium(),
                Resources.PaddingMedium(),
                Resources.PaddingMedium(),
                Resources.PaddingMedium()
            );

            _expandCollapseIcon = new IconView(Context)
            {
                IconResource = Resource.Drawable.chevron_up,
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.formMenuIconWeight),
                Clickable = false
            };
            _expandCollapseIcon.SetColorResource(Resource.Color.icon);

            // A zero width with weight 1 lets the title take all the space left by the icons and
            // panel, which pushes them to the right end.
            _textLabel = new TextView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f)
            };
            _textLabel.SetTypeface(_textLabel.Typeface, Android.Graphics.TypefaceStyle.Bold);
            _textLabel.SetTextColor(Context.GetColorCompat(Resource.Color.icon));
            
            InfoIcon = new IconView(Context)
            {
                IconResource = Resource.Drawable.information_outline,
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.formCheckpointInfoIconWeight),
                Clickable = true
            };
            InfoIcon.SetColorResource(Resource.Color.icon);

            SetupCompletionStatusPanel();

            var innerLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal
            };
            // Centers all four children vertically within the row.
            innerLayout.SetGravity(GravityFlags.CenterVertical);
            innerLayout.AddView(_expandCollapseIcon);
            innerLayout.AddView(_textLabel);
            innerLayout.AddView(_completionStatusPanel);
            innerLayout.AddView(InfoIcon);

            AddView(innerLayout);
        }

        private void SetForeground()
        {
            var outValue = new TypedValue();
            // Resolving references makes ResourceId point at the theme's selectable background
            // drawable.
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
            Foreground = Context.GetDrawableCompat(outValue.ResourceId);
        }

        private void SetupCompletionStatusPanel()
        {
            // Faded to 30% opacity and centered within the panel's height.
            _completionStatusLabel= new TextView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent),
                Alpha = 0.3f,
                Gravity = GravityFlags.CenterVertical | GravityFlags.CenterHorizontal
            };
            // A padding of 15 on each side keeps the count text apart from the title and from the
            // status icon.
            _completionStatusLabel.SetPadding(left: 15, right: 15);
            _completionStatusLabel.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.formCheckpointCompletionStatusTextSize));
            _completionStatusLabel.SetTextColor(Android.Graphics.Color.White);

            _completionStatusIcon = new IconView(Context)
            {
                IconResource = Resource.Drawable.information,
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.formCheckpointInfoIconWeight)
            };

            _completionStatusPanel = new Android.Widget.LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Horizontal,
                LayoutParameters = new FrameLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent)
            };
            _completionStatusPanel.SetGravity(GravityFlags.CenterVertical);
            _completionStatusPanel.AddView(_completionStatusLabel);
            _completionStatusPanel.AddView(_completionStatusIcon);
        }

        public void ShowCheckPointStatistics(int filledInCheckPointCount, int totalCheckPointCount)
        {
            // Equal counts show a check icon in the enabled color, so 5 of 5 and also 0 of 0 count
            // as complete, while 3 of 5 shows the information icon.
            if(filledInCheckPointCount == totalCheckPointCount)
            {
                _completionStatusIcon.IconResource = Resource.Drawable.check;
                _completionStatusIcon.SetColorResource(Resource.Color.buttonEnabled);
            }
            else
            {
                _completionStatusIcon.IconResource = Resource.Drawable.information;
                _completionStatusIcon.SetColorResource(Resource.Color.icon);
            }
            // The filled and total counts fill the localized progress format.
            _completionStatusLabel.Text = string.Format(Localization.CheckpointEvaluationProgress, filledInCheckPointCount, totalCheckPointCount);
            _completionStatusPanel.Visibility = ViewStates.Visible;
        }

        public void HideCheckPointStatistics()
        {
            // Gone rather than invisible, so the title can widen into the freed space.
            _completionStatusPanel.Visibility = ViewStates.Gone;
        }
    }
}
