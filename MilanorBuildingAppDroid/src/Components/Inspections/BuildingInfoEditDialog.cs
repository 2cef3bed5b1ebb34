/*
 * A dialog builder whose content is a BuildingIdentificationView inside a padded FrameLayout. The
 * setters hand values straight to that view and return the builder, so they can be chained before
 * Show. Reading BuildingAddress first has the view map itself, and only then takes its address.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Widget;
using AndroidX.AppCompat.App;
using Milanor.Building.App.Droid.Components.Buildings;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    public class BuildingInfoEditDialog : AlertDialog.Builder
    {
        BuildingIdentificationView _identificationView;

        /// <summary>
        /// Each read calls MapView on the identification view before returning the address, so a
        /// read has a side effect on that view.
        /// </summary>
        public Model.Table.Address BuildingAddress 
        {
            get {
                MapBuildingAddresss();
                return _identificationView.BuildingAddress; 
            }
        }

        public string BuildingReference => (_identificationView.BuildingReference);

        public BuildingInfoEditDialog(Context context) : base(context)
        {
            Initialize();
        }

        void Initialize()
        {
            var inflatingLayout = new FrameLayout(Context);
            // The field is assigned inside the AddView call, so the setters below can use it as
            // soon as the constructor returns.
            inflatingLayout.AddView(_identificationView = new BuildingIdentificationView(Context));

            var padding = Context.Resources.PaddingLarge();
            // Large padding on the top and both sides, and none at the bottom.
            inflatingLayout.SetPadding(padding, Context.Resources.PaddingLarge(),padding,0);

          
            SetView(inflatingLayout);
        }

        public BuildingInfoEditDialog SetBuildingAddress(Model.Table.Address address)
        {
            _identificationView.BuildingAddress = address;
            return this;
        }
  
        public BuildingInfoEditDialog SetStructureType(StructureType structureType)
        {
            _identificationView.StructureType = structureType;
            return this;
        }

        public BuildingInfoEditDialog SetBuildingReference(string reference)
        {
            _identificationView.BuildingReference = reference;
            return this;
        }

        /// <summary>
        /// The same mapping step the BuildingAddress getter runs, exposed so callers can trigger it
        /// without reading the address.
        /// </summary>
        public void MapBuildingAddresss()
        {
            _identificationView.MapView();
        }
    }
}
