/*
 * Shows the last step of the building creation wizard: a message naming the new structure and one
 * or two option rows that hand control to an outside handler. Initialize builds the message view
 * and the intake, setup and dashboard rows once, with intake and setup hidden. LoadView must then
 * be called to fill in the message, label the setup row and decide which rows show. Taps on the
 * rows reach OnClick, which calls StartIntake, ContinueConfiguration or GoToDashboard on the
 * handler held weakly in FinishHandler, so this view does not keep the handler alive.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Util;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Buildings.Wizard
{
    /// <summary>
    /// A view that is displayed when the building creation process is finished.
    /// </summary>
    public class CreateBuildingFinishedStepView : LinearLayout, View.IOnClickListener
    {
        #region Fields

        /// <summary>
        /// The view displaying the finish message.
        /// </summary>
        TextView _finishedTextView;

        /// <summary>
        /// The button to navigate to the dashboard.
        /// </summary>
        IconOptionView _dashboardButton;

        /// <summary>
        /// The button to navigate to the intake panel.
        /// </summary>
        IconOptionView _intakeButton;

        /// <summary>
        /// The button to navigate to the setup panel.
        /// </summary>
        IconOptionView _setupButton;

        #endregion


        #region Properties

        /// <summary>
        /// The handler for buildings finishing.
        /// </summary>
        public WeakReference<IBuildingFinishHandler> FinishHandler { get; set; }

        #endregion


        #region Constructor

        /// <summary>
        /// All three constructors end in Initialize, so the child views exist whether the view is
        /// built in code or inflated from XML with attributes.
        /// </summary>
        public CreateBuildingFinishedStepView(Context context) : base(context)
        {
            Initialize();
        }

        public CreateBuildingFinishedStepView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CreateBuildingFinishedStepView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        /// <summary>
        /// Initializes the view.
        /// </summary>
        void Initialize()
        {
            SetBackgroundResource(Resource.Color.white);
            Orientation = Orientation.Vertical;
            // Padding is extra large on the left, top and right but only small at the bottom,
            // where each row's own extra large bottom margin adds the spacing.
            SetPadding(Resources.MarginXLarge(),
                       Resources.MarginXLarge(),
                       Resources.MarginXLarge(),
                       Resources.MarginSmall());

            AddView(_finishedTextView = new TextView(Context));

            _finishedTextView.SetMargins(Resources.MarginSmall(), 
                                         null, 
                                         Resources.MarginSmall(), 
                                         Resources.MarginXLarge());
            _finishedTextView.SetTextSize(ComplexUnitType.Px, Context.Resources.TextMedium());

            // Intake starts hidden until LoadView decides. The row added to the layout is the same
            // instance the field holds, which lets OnClick match the clicked view by reference.
            AddView(_intakeButton = new IconOptionView(Context) { IconResource = Resource.Drawable.ic_done, LabelText = Localization.StartIntakeInspection, Visibility = ViewStates.Gone });
            _intakeButton.SetMargins(null, null, null, Resources.MarginXLarge());
            _intakeButton.SetOnClickListener(this);

            // The setup row gets no label here; LoadView sets it from the building type, and the
            // row stays hidden until then.
            AddView(_setupButton = new IconOptionView(Context) { IconResource = Resource.Drawable.ic_build, Visibility = ViewStates.Gone });
            _setupButton.SetMargins(null, null, null, Resources.MarginXLarge());
            _setupButton.SetOnClickListener(this);

            // The dashboard row is visible from the start, and LoadView hides it only for a site.
            AddView(_dashboardButton = new IconOptionView(Context) { IconResource = Resource.Drawable.ic_fab_add_items, LabelText = Localization.GoToDashboard });
            _dashboardButton.SetMargins(null, null, null, Resources.MarginXLarge());
            _dashboardButton.SetOnClickListener(this);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Loads the view.
        /// </summary>
        /// <param name="structureLabel">The label of the created structure.</param>
        /// <param name="buildingType">The type of the new building.</param>
        /// <param name="canStartIntake">True if the user can start the intake process; false otherwise.</param>
        public void LoadView(string structureLabel, StructureType buildingType, bool canStartIntake)
        {
            // Intake and setup never show together: with canStartIntake true only intake shows,
            // and with false only setup shows.
            _intakeButton.Visibility = canStartIntake ? ViewStates.Visible : ViewStates.Gone;
            _setupButton.Visibility = canStartIntake ? ViewStates.Gone : ViewStates.Visible;
            // The label is set even when the row ends up hidden: Site gives AddBuildings and any
            // other type gives SetupBuilding.
            _setupButton.LabelText = buildingType == StructureType.Site ? Localization.AddBuildings : Localization.SetupBuilding;

            // Each branch picks one of four localized templates and substitutes structureLabel
            // into it. For example, a site with canStartIntake false gets CompletedSiteWizardText
            // with the label, a setup row reading AddBuildings and no dashboard row.
            if (buildingType == StructureType.Site)
            {
                if (canStartIntake)
                {
                    _finishedTextView.Text = string.Format(Localization.CompletedSiteWizardTextWithIntakePermission, structureLabel);
                }
                else
                {
                    _finishedTextView.Text = string.Format(Localization.CompletedSiteWizardText, structureLabel);
                }

                // This leaves a site with a single option row, either intake or setup.
                _dashboardButton.Visibility = ViewStates.Gone;
            }
            else
            {
                if (canStartIntake)
                {
                    _finishedTextView.Text = string.Format(Localization.CompletedBuildingWizardTextWithIntakePermission, structureLabel);
                }
                else
                {
                    _finishedTextView.Text = string.Format(Localization.CompletedBuildingWizardText, structureLabel);
                }
            }
        }


        #region IOnClickListener

        /// <summary>
        /// Handles the users clicking on a view.
        /// </summary>
        /// <param name="v">The view that was clicked on.</param>
        public void OnClick(View v)
        {
            // Each branch first checks FinishHandler for null, and the ?. skips the call when
            // TryGetTarget yields no handler, so a tap without a live handler does nothing. Views
            // other than the three rows are ignored.
            if (v == _intakeButton)
            {
                if (FinishHandler == null) { return; }
                FinishHandler.TryGetTarget()?.StartIntake();
            }
            else if (v == _setupButton)
            {
                if (FinishHandler == null) { return; }
                FinishHandler.TryGetTarget()?.ContinueConfiguration();
            }
            else if (v == _dashboardButton)
            {
                if (FinishHandler == null) { return; }
                FinishHandler.TryGetTarget()?.GoToDashboard();
            }
        }

        #endregion

        #endregion
    }
}
