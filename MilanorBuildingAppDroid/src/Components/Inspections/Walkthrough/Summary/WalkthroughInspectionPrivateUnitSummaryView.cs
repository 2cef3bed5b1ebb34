/*
 * Shows a card that summarises one private unit in a walkthrough inspection: its title, contact
 * name and telephone, from and to values, and occupant type. The constructor inflates the layout,
 * caches the child views, makes only the summary panel clickable and sets a top margin. Each
 * assignment to the summary property rewrites every bound view right away. A tap on the panel
 * raises ClickedWeak through a weak event manager and passes the unit's PrivateUnitStructureId, so
 * subscribers get the id rather than the whole summary object.
 */
using System;
using Android.Content;
using Android.Text.Method;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Translations;
using AView = Android.Views.View;

#nullable enable
namespace Milanor.Building.App.Droid.Components.Inspections.Walkthrough.Summary
{
    internal class WalkthroughInspectionPrivateUnitSummaryView : FrameLayout, AView.IOnClickListener
    {
        /// <summary>
        /// The setter calls BindView straight away, so views always show the most recently assigned
        /// summary.
        /// </summary>
        public WalkthroughInspectionPrivateUnitSummary WalkthroughInspectionPrivateUnitSummary
        {
            get => _walkthroughInspectionPrivateUnitSummary;
            set
            {
                _walkthroughInspectionPrivateUnitSummary = value;
                BindView();
            }
        }
        
        #region External Events

        /// <summary>
        /// Carries the tapped unit's structure id to subscribers of ClickedWeak.
        /// </summary>
        private readonly WeakEventManager<int> _clickedWeakEventManager = new WeakEventManager<int>();

        public event EventHandler<int> ClickedWeak
        {
            // Handlers are registered and removed under the event's name, and RaiseEvent in
            // OnClick uses the same name.
            add => _clickedWeakEventManager.AddEventHandler(value, nameof(ClickedWeak));
            remove => _clickedWeakEventManager.RemoveEventHandler(value, nameof(ClickedWeak));
        }

        #endregion
        
        #region Fields

        private TextView? _titleView;
        private AView? _summaryPanel;
        
        private TextView? _nameView;
        private ImageView? _telephoneIcon;
        private TextView? _telephoneView;
        private TextView? _fromView;
        private TextView? _toView;
        private TextView? _occupantTypeView;

        private WalkthroughInspectionPrivateUnitSummary? _walkthroughInspectionPrivateUnitSummary;

        #endregion

        public WalkthroughInspectionPrivateUnitSummaryView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Passing this as the root attaches the inflated layout to this view, so the
            // FindViewById calls below can find its children; this line must run before those
            // calls.
            Inflate(Context, Resource.Layout.Inspections_Walkthrough_Summary_PrivateUnit, this);
            _titleView = FindViewById<TextView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Title_Label);
            _nameView = FindViewById<TextView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Data_Name);
            
            _telephoneIcon = FindViewById<ImageView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Data_TelephoneIcon);
            _telephoneView = FindViewById<TextView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Data_Telephone);
            
            _fromView = FindViewById<TextView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Data_From);
            _toView = FindViewById<TextView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Data_To);
            _occupantTypeView = FindViewById<TextView>(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_Data_OccupantType);
            
            _summaryPanel = FindViewById(Resource.Id.Inspections_Walkthrough_Summary_PrivateUnit_SummaryPanel);
            // Only the summary panel takes clicks; the rest of the frame does not raise
            // ClickedWeak.
            _summaryPanel.SetOnClickListener(this);

            // Fills the parent's width and wraps its content's height, with a medium top margin
            // that separates stacked summary cards.
            var layoutParams = new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            layoutParams.SetMargins(0, Context.Resources.MarginMedium(), 0, 0);
            LayoutParameters = layoutParams;
        }

        private void BindView()
        {
            _titleView.Text = WalkthroughInspectionPrivateUnitSummary.PrivateUnitLabel;
            // Each label is a localized prefix joined to the raw value; the occupant line uses a
            // space instead of a colon.
            _nameView.Text = Localization.Contact + ": " + WalkthroughInspectionPrivateUnitSummary.ContactName;
            _telephoneView.Text = WalkthroughInspectionPrivateUnitSummary.ContactTelephone;
            _fromView.Text = Localization.From + ": " + WalkthroughInspectionPrivateUnitSummary.From;
            _toView.Text = Localization.To + ": " + WalkthroughInspectionPrivateUnitSummary.To;
            _occupantTypeView.Text = Localization.OccupantIs + " " + WalkthroughInspectionPrivateUnitSummary.OccupantType;

            // The icon and the number are shown or hidden together; Gone also removes their layout
            // space when the telephone is null or empty.
            _telephoneIcon.Visibility = string.IsNullOrEmpty(WalkthroughInspectionPrivateUnitSummary.ContactTelephone)
                ? ViewStates.Gone
                : ViewStates.Visible;
            _telephoneView.Visibility = _telephoneIcon.Visibility;

            // On tablets no text is auto-linked and the number stays plain text; on other devices
            // the mask turns phone numbers into links.
            if (Resources.IsTabletMode())
            {
                _telephoneView.LinksClickable = false;
                _telephoneView.AutoLinkMask = 0;
            }
            else
            {
                _telephoneView.LinksClickable = false;
                _telephoneView.AutoLinkMask = MatchOptions.PhoneNumbers;
            }
        }

        /// <summary>
        /// Reads the summary assigned earlier and sends its PrivateUnitStructureId as the event
        /// argument.
        /// </summary>
        public void OnClick(AView? v)
        {
            _clickedWeakEventManager.RaiseEvent(this, WalkthroughInspectionPrivateUnitSummary.PrivateUnitStructureId, nameof(ClickedWeak));
        }
    }
}
