using System;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Components.Buildings.Wizard
{
    /// <summary>
    /// A view displaying options for the building type during the building creation process.
    /// </summary>
    public class CreateBuildingTypeStepView : LinearLayout, View.IOnClickListener
    {
        #region Fields

        /// <summary>
        /// The view displaying building type options.
        /// </summary>
        BuildingTypeView _buildingTypeView, _siteTypeView;

        #endregion


        #region Properties

        /// <summary>
        /// The building type that has been selected, if any.
        /// </summary>
        public StructureType? SelectedType { get; private set; }

        #endregion


        #region Constructor

        public CreateBuildingTypeStepView(Context context) : base(context)
        {
            Initialize();
        }

        public CreateBuildingTypeStepView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CreateBuildingTypeStepView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }


        /// <summary>
        /// Initializes the view.
        /// </summary>
        void Initialize()
        {
            Orientation = Orientation.Horizontal;
            // Width matches the parent so the two weighted children below can share it.
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            // Both children have MatchParent width and weight 1 in a horizontal layout, so they
            // split the row evenly.
            AddView(_buildingTypeView = GetTypeView(StructureType.Building));
            _buildingTypeView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1
            };
            // GetTypeView has already set this listener, so setting it again here has no further
            // effect.
            _buildingTypeView.SetOnClickListener(this);

            AddView(_siteTypeView = GetTypeView(StructureType.Site));
            _siteTypeView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 1
            };
            _siteTypeView.SetOnClickListener(this);
        }

        /// <summary>
        /// Gets an instance of <see cref="BuildingTypeView"/> for the given <see cref="StructureType"/> value.
        /// </summary>
        /// <param name="type">The type attribute for the view.</param>
        /// <returns>A <see cref="BuildingTypeView"/> instance.</returns>
        BuildingTypeView GetTypeView(StructureType type)
        {
            var view = new BuildingTypeView(Context, type);
            view.SetOnClickListener(this);
            return view;
        }

        #endregion


        #region IOnClickListener

        /// <summary>
        /// Handles clicking a view.
        /// </summary>
        /// <param name="v">The view that was clicked.</param>
        public void OnClick(View v)
        {
            // This cast assumes only BuildingTypeView instances use this listener. Any other view
            // would make the cast throw.
            var buildingView = (BuildingTypeView)v;
            SelectedType = buildingView.Type;

            // Only the clicked option becomes active and the other is reset, so at most one
            // appears selected. Until the user clicks, SelectedType stays null and neither option
            // looks active.
            _buildingTypeView.SetActive(v == _buildingTypeView);
            _siteTypeView.SetActive(v == _siteTypeView);
        }

        #endregion


        /// <summary>
        /// A custom <see cref="FrameLayout"/> for displaying a type of building.
        /// </summary>
        internal class BuildingTypeView : FrameLayout
        {
            #region Fields

            /// <summary>
            /// The background layout for the view.
            /// </summary>
            SquareCardView _layout;

            /// <summary>
            /// The image view to display an image of the building type.
            /// </summary>
            ImageView _imgView;

            /// <summary>
            /// The label view to display the type of building.
            /// </summary>
            TextView _labelView;

            #endregion


            #region Properties

            /// <summary>
            /// The building type that the view represents.
            /// </summary>
            public StructureType Type { get; private set; }

            #endregion


            #region Constructor

            public BuildingTypeView(Context context, StructureType type) : base(context)
            {
                Initialize(type);
            }


            /// <summary>
            /// Initializes the view.
            /// </summary>
            /// <param name="type">The building type that the view represents.</param>
            void Initialize(StructureType type)
            {
                Type = type;

                // The layout is inflated into this FrameLayout. The child views are then looked up
                // inside the card, so the layout must contain these IDs nested under panelLayout.
                var root = Inflate(Context, Resource.Layout.panelMediumStructure, this);
                _layout = root.FindViewById<SquareCardView>(Resource.Id.panelLayout);
                _imgView = _layout.FindViewById<ImageView>(Resource.Id.imageView);
                _labelView = _layout.FindViewById<TextView>(Resource.Id.labelView);

                // Any type other than Building gets the site image and label.
                _imgView.SetImageResource(type == StructureType.Building ? Resource.Drawable.ic_building : Resource.Drawable.ic_site);
                _labelView.Text = type == StructureType.Building ? Localization.Building : Localization.Site;
            }

            #endregion


            #region Methods

            /// <summary>
            /// Sets the appearance of the view based på whether it is active or not.
            /// </summary>
            /// <param name="active">True if the view is active; false otherwise.</param>
            public void SetActive(bool active)
            {
                // The active card is drawn with less elevation (1dp, compared with 4dp) so that it
                // looks pressed in.
                _layout.CardElevation = active ? DpToPixels(1) : DpToPixels(4);
                _imgView.SetColorFilter(Context.GetColorCompat(active ? Resource.Color.primary : Resource.Color.secondaryText));
                _labelView.SetTextColor(Context.GetColorCompat(active ? Resource.Color.primary : Resource.Color.secondaryText));
            }


            /// <summary>
            /// Converts a density independant pixel value into a raw pixel valye.
            /// </summary>
            /// <param name="dp">The dp value.</param>
            /// <returns>A raw pixel value.</returns>
            float DpToPixels(int dp)
            {
                // Converts dp to pixels using the screen density. For example, 4dp on a
                // 2.0-density display gives 8px.
                return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, Resources.DisplayMetrics);
            }

            #endregion
        }
    }
}
