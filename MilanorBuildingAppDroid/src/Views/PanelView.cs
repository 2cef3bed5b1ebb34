/*
 * Builds a card-style section: a subtitle line above a CardView whose inner vertical layout stacks
 * a title row, a content area and an expand/collapse row. Children added through AddView land in
 * the content area, so callers fill the panel like an ordinary layout. The Collapsible and
 * Collapsed flags feed Refresh, which hides or shows the content and swaps the toggle's icon and
 * text, and a tap on the toggle row flips Collapsed. Title text goes to both the subtitle and the
 * in-card title, and ShowTitle and ShowSubTitle choose which of them is visible.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Milanor.Building.App.Droid.Extensions;

namespace Milanor.Building.App.Droid.Views 
{
    public class PanelView : LinearLayout, View.IOnClickListener
    {
        private TitleView _titleView;
        private SubTitleView _subTitleView;
        private LinearLayout _contentLayout;
        private LinearLayout _titleLayout;

        private bool _collapsible;
        private bool _collapsed;
        
        private string _expandMessage;
        private string _collapseMessage;

        private string _title;

        private IconView _expandCollapseIcon;
        private TextView _expandCollapseLabel;
        private LinearLayout _expandCollapseView;

        /// <summary>
        /// Read from resources on each access and used once, as the card's elevation.
        /// </summary>
        private int Elevation => Resources.GetDimensionPixelSize(Resource.Dimension.eletationExtraSmall);

        public bool ShowTitle
        {
            get => _titleView.Visibility == ViewStates.Visible;
            set => _titleView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
        
        public bool ShowSubTitle
        {
            get => _subTitleView.Visibility == ViewStates.Visible;
            set => _subTitleView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Returns the in-card title when it is visible and the subtitle otherwise, whatever
        /// ShowSubTitle says. With the defaults from Initialize this is the subtitle.
        /// </summary>
        public TitleView TitleView => _titleView.Visibility == ViewStates.Visible ? _titleView : _subTitleView;

        /// <summary>
        /// Both title views always carry the same text, so switching between them with ShowTitle
        /// and ShowSubTitle needs no new assignment.
        /// </summary>
        public virtual string Title
        {
            get => _title;

            set
            {
                _title = value;
                _titleView.Text = _title;
                _subTitleView.Text = _title;
            }
        }
        
        /// <summary>
        /// Controls only the toggle row's visibility. Refresh hides the content only when it sees
        /// both this flag and Collapsed set.
        /// </summary>
        public bool Collapsible 
        {
            get => _collapsible;
            set
            {
                _collapsible = value;
                _expandCollapseView.Visibility = _collapsible ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        
        /// <summary>
        /// Every assignment runs Refresh, even one that repeats the current value.
        /// </summary>
        public bool Collapsed 
        {
            get => _collapsed;
            set
            {
                _collapsed = value;
                Refresh();
            }
        }

        public PanelView(Context context) : base(context)
        {
            Initialize();
        }

        public PanelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PanelView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// AddView of this class is overridden to reach the content layout, so the subtitle and card,
        /// added here before _contentLayout is created, go to the panel itself through base.AddView.
        /// </summary>
        private void Initialize()
        {
            Orientation = Orientation.Vertical;

            base.AddView(_subTitleView = new SubTitleView(Context));
            
            // A flat card with square corners wraps everything below the subtitle, and its
            // elevation comes from the Elevation resource.
            var cardView = new CardView(Context)
            {
                CardElevation = Elevation,
                MaxCardElevation = 1f,
                UseCompatPadding = true,
                Radius = 0f,
                PreventCornerOverlap = false
            };

            base.AddView(cardView);

            var panelLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical
            };

            panelLayout.SetBackgroundColor(Context.GetColorCompat(Resource.Color.panelBackground));

            _titleLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal
            };

            cardView.AddView(panelLayout);

            // Margin parameters are set here because OnAttachedToWindow casts LayoutParameters to
            // MarginLayoutParams to add its bottom margin.
            LayoutParameters = new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

            _titleView = new TitleView(Context);
            _contentLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                Id = GenerateViewId()
            };

            // Must come after _titleView and _contentLayout exist, since this SetPadding overload
            // writes to both of them and leaves the panel's own padding alone.
            SetPadding(Resources.PaddingMedium());
            
            // The toggle row has to exist before it is added to panelLayout below and before
            // Collapsible and Collapsed touch it at the end.
            SetupExpandCollapseView();

            _titleLayout.AddView(_titleView);
            
            panelLayout.AddView(_titleLayout);
            panelLayout.AddView(_contentLayout);
            panelLayout.AddView(_expandCollapseView);

            // Defaults are the subtitle shown above the card, the in-card title hidden, no toggle
            // row and content expanded. Collapsed = false also runs Refresh once, which sets the
            // collapse icon and label.
            ShowTitle = false;
            ShowSubTitle = true;

            Collapsible = false;
            Collapsed = false;
        }

        /// <summary>
        /// Pads only the in-card title and the content area, not the subtitle or the toggle row.
        /// Each nullable side is passed straight to the SetPadding extension on those two views.
        /// </summary>
        public void SetPadding(int? left = null, int? top = null, int? right = null,
            int? bottom = null)
        {
            _titleView.SetPadding(left, top, right, bottom);
            _contentLayout.SetPadding(left, top, right, bottom);
        }

        public void SetPadding(int padding)
        {
            SetPadding(padding, padding, padding, padding);
        }

        private void SetupExpandCollapseView()
        {
            // The icon is not clickable, so taps reach the row, whose listener is this panel. It
            // starts with the collapse drawable to match the expanded state.
            _expandCollapseIcon = new IconView(Context)
            {
                IconResource = Resource.Drawable.action_collapse,
                IconWeight = Resources.GetDimensionPixelSize(Resource.Dimension.mediumIconSize),
                Clickable = false
            };
            
            _expandCollapseIcon.SetColorResource(Resource.Color.actionBarTitleColor);

            _expandCollapseLabel = new TextView(Context);

            // Full-width row of clickable-row height, hidden until Collapsible is set.
            _expandCollapseView = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, Resources.ClickableRowHeight()),
                Visibility = ViewStates.Gone,
                Clickable = true
            };

            _expandCollapseView.SetOnClickListener(this);
            _expandCollapseView.SetGravity(GravityFlags.CenterVertical);

            _expandCollapseView.AddView(_expandCollapseIcon);
            _expandCollapseView.AddView(_expandCollapseLabel);
        }

        /// <summary>
        /// Adds a small bottom margin each time the panel is attached. The cast needs the current
        /// parameters to derive from MarginLayoutParams, as the ones set in Initialize do.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            ((MarginLayoutParams)LayoutParameters).SetMargins(0, 0, 0, Resources.MarginSmall());
            
            base.OnAttachedToWindow();
        }

        /// <summary>
        /// Sends children into the content area, which is why Initialize uses base.AddView for its
        /// own views. Only this single-argument overload is redirected.
        /// </summary>
        public override void AddView(View view)
        {
            _contentLayout.AddView(view);
        }

        /// <summary>
        /// Clears the content area only; the subtitle, the card and the title row stay.
        /// </summary>
        public override void RemoveAllViews()
        {
            _contentLayout.RemoveAllViews();
        }

        /// <summary>
        /// The expand text shows while collapsed and the collapse text while expanded, and Refresh
        /// applies them at once. Until this is called, both are null.
        /// </summary>
        public void SetExpandCollapseMessages(string expandMessage, string collapseMessage)
        {
            _expandMessage = expandMessage;
            _collapseMessage = collapseMessage;

            Refresh();
        }
        
        /// <summary>
        /// Virtual, so subclasses can react to other views. An override that does not call base
        /// loses the toggle.
        /// </summary>
        public virtual void OnClick(View view)
        {
            if (view != _expandCollapseView) 
                return;
                
            Collapsed = !Collapsed;
        }

        private void Refresh()
        {
            // Content is hidden only when both flags hold. For example, Collapsed = true with
            // Collapsible = false still shows the content, the collapse icon and the collapse
            // message.
            if (_collapsed && _collapsible)
            {
                _contentLayout.Visibility = ViewStates.Gone;

                _expandCollapseIcon.IconResource = Resource.Drawable.action_expand;
                _expandCollapseLabel.Text = _expandMessage;
            }
            else
            {
                _contentLayout.Visibility = ViewStates.Visible;

                _expandCollapseIcon.IconResource = Resource.Drawable.action_collapse;
                _expandCollapseLabel.Text = _collapseMessage;
            }
        }
    }
}
