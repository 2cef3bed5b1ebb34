/*
 * Builds the address step of the structure creation wizard as a scrolling view with two panels
 * stacked vertically. One holds an address identification form, and the other holds a frame for
 * pictures. The frame gets a generated id, so that on attach a MultimediaFragment can be placed
 * into it through the host activity's fragment manager. Both the form and the fragment are exposed
 * as properties so the wizard can read them.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using AndroidX.Fragment.App;
using AndroidX.Core.Widget;
using Android.Views;

namespace Milanor.Building.App.Droid.Components.Buildings.Wizard
{
    class CreateBuildingAddressStepView : NestedScrollView
    {
        public BuildingIdentificationView BuildingIdentificationView { get; private set; }
        public MultimediaFragment MultimediaFragment { get; private set; }
        private ViewGroup _multimediaLayout;

        public CreateBuildingAddressStepView(Context context) : base(context)
        {
            Initialize();
        }

        public CreateBuildingAddressStepView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CreateBuildingAddressStepView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors. A NestedScrollView takes one direct child, so every
        /// panel goes into a single vertical layout.
        /// </summary>
        private void Initialize()
        {
            LinearLayout parentLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical
            };
            AddView(parentLayout);
            PanelView identificationPanel = new PanelView(Context)
            {
                Title = Localization.FillOutTheAddress
            };
            identificationPanel.AddView(BuildingIdentificationView = new BuildingIdentificationView(Context));
            parentLayout.AddView(identificationPanel);
            PanelView multimediaPanel = new PanelView(Context)
            {
                Title = Localization.AddAPicture
            };
            // A fragment container needs a view id. GenerateViewId gives a unique one without a
            // layout resource.
            multimediaPanel.AddView(_multimediaLayout = new FrameLayout(Context)
            {
                Id = GenerateViewId()
            });
            parentLayout.AddView(multimediaPanel);
        }

        /// <summary>
        /// The fragment is added on attach because the hosting activity's fragment manager is
        /// needed. Replace means a later attach swaps in a new fragment, and the property then
        /// points at that new instance.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // start nested fragment
            FragmentTransaction addTransaction = this.Activity().SupportFragmentManager.BeginTransaction();
            addTransaction.Replace(_multimediaLayout.Id, MultimediaFragment = MultimediaFragment.New(null, null, null, true, false, false, 1)).Commit();
        }
    }
}
