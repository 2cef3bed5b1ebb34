/*
 * Builds the wizard step where building layers and other structures are arranged: a hint text, a
 * Building Layers panel holding the layer list and an add row, and an Other panel holding a
 * structure list. The two lists and the spinner are created once in Initialize and exposed through
 * properties with private setters. Tapping the add row forwards the tap to the spinner nested
 * inside it. The spinner's DropDownHandler is this view, so the chosen string arrives in
 * OnValueSelected and is passed to CreateBuildingLayer on the handler held in
 * BuildingLayerHandler.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Components.Buildings.BuildingLayer;
using Milanor.Building.App.Droid.Components.Structures;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Buildings.Wizard
{
    /// <summary>
    /// Implements both the dropdown callback and the click listener, so the add row and its spinner
    /// both report back to this object.
    /// </summary>
    class CreateBuildingStructuresStepView : LinearLayout, IDropDownHandler<string>, View.IOnClickListener
    {
        #region Fields

        /// <summary>
        /// The button to add a new building layer.
        /// </summary>
        ButtonRowView _addBuildingLayerButton;

        #endregion


        #region Properties

        /// <summary>
        /// THe dropdown control for the layer spinner.
        /// </summary>
        public ItemSpinner<string> BuildingLayerSpinner { get; private set; }

        /// <summary>
        /// The view containing building layers.
        /// </summary>
        public BuildingLayerListView BuildingLayerView { get; private set; }

        /// <summary>
        /// The view containing structures below a building.
        /// </summary>
        public StructureListView<StructureTreeNode> OtherStructuresView { get; private set; }

        /// <summary>
        /// The handler for building layers.
        /// </summary>
        public WeakReference<IBuildingLayerHandler> BuildingLayerHandler { get; set; }

        #endregion


        #region Constructor

        public CreateBuildingStructuresStepView(Context context) : base(context)
        {
            Initialize();
        }

        public CreateBuildingStructuresStepView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CreateBuildingStructuresStepView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        void Initialize()
        {
            Orientation = Orientation.Vertical;

            var textView = new TextView(Context)
            {
                Text = Localization.CreateBuildingStructuresHint,
            };
            // Padding is medium on the sides, large on top and extra large at the bottom, which
            // separates the hint from the first panel.
            textView.SetPadding(Context.Resources.PaddingMedium(),
                                Context.Resources.PaddingLarge(),
                                Context.Resources.PaddingMedium(),
                                Context.Resources.PaddingXLarge());
            AddView(textView);
            
            var layersGroup = new PanelView(Context) { Title = Localization.BuildingLayers };
            layersGroup.AddView(BuildingLayerView = new BuildingLayerListView(Context));

            // The row text fills the AddItem template with the BuildingLayer word.
            _addBuildingLayerButton = new ButtonRowView(Context) {
                Text = string.Format(Localization.AddItem, Localization.BuildingLayer),
                IconResource = Resource.Drawable.ic_add
            };
            _addBuildingLayerButton.SetOnClickListener(this);
            layersGroup.AddView(_addBuildingLayerButton);

            // The spinner is added as a child of the add row rather than of the panel. It gets a
            // weak reference back to this view as its handler, so it does not keep this view
            // alive.
            _addBuildingLayerButton.AddView(BuildingLayerSpinner = new ItemSpinner<string>(Context) { DropDownHandler = new WeakReference<IDropDownHandler<string>>(this) });
            AddView(layersGroup);

            var otherGroup = new PanelView(Context) { Title = Localization.Other };
            // The other structures list is created with sorting off and without a divider after
            // its last item.
            otherGroup.AddView(OtherStructuresView = new StructureListView<StructureTreeNode>(Context) { IsSortable = false, DisplayFinalDivider = false });
            AddView(otherGroup);
        }

        #endregion


        #region Methods

        #region IDropDownHandler<string>

        /// <summary>
        /// Handles a user selecting an item from the dropdown.
        /// </summary>
        /// <param name="value">The selected value.</param>
        /// <param name="view">The selected view.</param>
        public void OnValueSelected(string value, View view)
        {
            // With no handler set, or one already collected, the selection is dropped and no layer
            // is created.
            if (BuildingLayerHandler == null) { return; }
            BuildingLayerHandler.TryGetTarget()?.CreateBuildingLayer(value);
        }

        #endregion

        /// <summary>
        /// Handles user clicks.
        /// </summary>
        /// <param name="v">The view that was clicked on.</param>
        public void OnClick(View v)
        {
            if (v == _addBuildingLayerButton)
            {
                // Only the add row is handled. PerformClick hands the tap to the spinner, and the
                // selected value comes back later through OnValueSelected.
                BuildingLayerSpinner.PerformClick();
            }
        }

        #endregion
    }
}
