/*
 * Builds a vertical panel with a title row, holding an icon and a bold accent title, above a white
 * content area. Plain AddView calls are redirected into the content area, while the class's own
 * setup uses base.AddView to place the two sections. Extra title views go in through
 * AddViewToTitle or AddLeftViewToTitle. RemoveAllViews clears both sections but restores the icon
 * and title text. Both sections are created in Initialize, which every constructor runs before any
 * other member can be used.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Util;
using Milanor.Building.App.Droid.Extensions;
using AndroidX.ConstraintLayout.Widget;

namespace Milanor.Building.App.Droid.Views
{
    public class IssuePanelView : LinearLayout
    {
        /// <summary>
        /// A relative layout so the title text and extra title views can be positioned against the
        /// icon and the row edges.
        /// </summary>
        RelativeLayout _titleLayout;
        LinearLayout _contentLayout;

        TextView _titleTextView;
        IconView _titleIconView;

        string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                _titleTextView.Text = _title;
            }
        }

        public IssuePanelView(Context context) : base(context)
        {
            Initialize();
        }

        public IssuePanelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public IssuePanelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            this.Orientation = Orientation.Vertical;
            this.LayoutParameters = new MarginLayoutParams(ConstraintLayout.LayoutParams.MatchParent,
                ConstraintLayout.LayoutParams.WrapContent);

            SetupTitleLayout();
            SetupContentLayout();
        }

        void SetupTitleLayout()
        {
            _titleLayout = new RelativeLayout(Context)
            {
                LayoutParameters = new MarginLayoutParams(ConstraintLayout.LayoutParams.MatchParent,
                    ConstraintLayout.LayoutParams.WrapContent)
            };
            _titleLayout.SetGravity(GravityFlags.CenterVertical);
            _titleLayout.SetPadding(null, Resources.MarginXLarge(), null, Resources.MarginMedium());

            // A generated id is needed because the title text is placed RightOf this icon by id.
            _titleIconView = new IconView(Context)
            {
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.icon_large),
                Clickable = false,
                Id = GenerateViewId(),
            };
            // Starts in the plain label color; SetIconHighlighted(true) switches it to accent.
            SetIconHighlighted(false);

            _titleTextView = new TextView(Context);
            _titleTextView.SetPadding(Resources.PaddingLarge(), null, null, null);
            _titleTextView.SetTextSize(Android.Util.ComplexUnitType.Px, Context.Resources.TextXLarge());
            _titleTextView.SetTextColor(Context.GetColorCompat(Resource.Color.accent));
            _titleTextView.SetTypeface(_titleTextView.Typeface, TypefaceStyle.Bold);

            var titleTextLayoutParams = new RelativeLayout.LayoutParams(WindowManagerLayoutParams.WrapContent,
                WindowManagerLayoutParams.WrapContent);
            titleTextLayoutParams.AddRule(LayoutRules.RightOf, _titleIconView.Id);
            _titleTextView.LayoutParameters = titleTextLayoutParams;

            _titleLayout.AddView(_titleIconView);
            _titleLayout.AddView(_titleTextView);

            // base.AddView is required because the AddView override would send the row to
            // _contentLayout, which is still null at this point.
            base.AddView(_titleLayout);
        }

        void SetupContentLayout()
        {
            _contentLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                Id = GenerateViewId()
            };
            _contentLayout.SetBackgroundColor(Color.White);
            _contentLayout.SetPadding(Resources.MarginLarge(), Resources.MarginMedium(), Resources.MarginLarge(),
                Resources.MarginXLarge());

            // Same reason: the override would try to add the content layout to itself.
            base.AddView(_contentLayout);
        }

        public void SetIconResource(int iconResourceId)
        {
            _titleIconView.IconResource = iconResourceId;
        }

        public void SetIconHighlighted(bool iconHighlighted)
        {
            _titleIconView.SetColorResource(iconHighlighted ? Resource.Color.accent : Resource.Color.label);
        }

        /// <summary>
        /// Only this one-argument overload is redirected to the content area; other AddView
        /// overloads are not overridden here.
        /// </summary>
        public override void AddView(View view)
        {
            _contentLayout.AddView(view);
        }

        public void AddViewToTitle(View view)
        {
            // Full width, pinned to the row's right edge and centered vertically.
            var layoutParams = new RelativeLayout.LayoutParams(ConstraintLayout.LayoutParams.MatchParent,
                ConstraintLayout.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.AlignParentRight);
            layoutParams.AddRule(LayoutRules.CenterVertical);
            layoutParams.AddRule(LayoutRules.RightOf, _titleTextView.Id);
            _titleLayout.AddView(view, layoutParams);
        }

        public void AddLeftViewToTitle(View view)
        {
            // Sized to its content, pinned to the row's right edge and centered vertically.
            var layoutParams = new RelativeLayout.LayoutParams(ConstraintLayout.LayoutParams.WrapContent,
                ConstraintLayout.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.AlignParentRight);
            layoutParams.AddRule(LayoutRules.CenterVertical);
            _titleLayout.AddView(view, layoutParams);
        }

        /// <summary>
        /// The icon and title text are re-added after clearing and keep their earlier layout
        /// parameters, so the title row keeps its base content and the current Title text.
        /// </summary>
        public override void RemoveAllViews()
        {
            _titleLayout.RemoveAllViews();
            _titleLayout.AddView(_titleIconView);
            _titleLayout.AddView(_titleTextView);
            _contentLayout.RemoveAllViews();
        }
    }
}
