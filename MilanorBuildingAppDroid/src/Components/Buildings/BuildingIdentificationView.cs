/*
 * Inflates the building identification layout and exposes the address sub-view, a residence name
 * field and a reference field as properties. The residence field and the address label are kept in
 * step both ways. Setting BuildingAddress copies its label into the field. MapView writes the
 * field back into the label and then hands mapping to the address view.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using Milanor.Building.App.Droid.Components.Multimedia;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using System;
using Milanor.Building.Common.Extensions;

namespace Milanor.Building.App.Droid.Components.Buildings
{
    public class BuildingIdentificationView : Android.Widget.FrameLayout
    {
        private MultimediumView _photoView;
        private AddressView _addressView;
        private TextInputLayout _residenceLayout;
        public EditText ResidenceInput { get; private set; }
        public EditText ReferenceInput { get; private set; }
        public Address BuildingAddress { get => _addressView.Address; set { _addressView.Address = value; ResidenceInput.Text = value.Label; } }
        /// <summary>
        /// Write-only. Site sets the residence field's hint to Localization.Site and any other
        /// value to Localization.Building, replacing the Residence hint set in Initialize.
        /// </summary>
        public StructureType StructureType { set => _residenceLayout.Hint = value == StructureType.Site ? Localization.Site : Localization.Building; }
        public string BuildingReference { get => ReferenceInput.Text; set => ReferenceInput.Text = value; }
        public Multimedium MultiMedium { set { } }
        public WeakReference<IMultimediumHandler> ImageHandler { set { } }

        public BuildingIdentificationView(Context context) : base(context) => Initialize();

        private void Initialize()
        {
            // Inflate attaches the layout to this view, so every FindViewById below must run after
            // it; until then the fields stay null.
            Inflate(Context, Resource.Layout.layout_building_identification, this);
            _photoView = FindViewById<MultimediumView>(Resource.Id.main_image);
            ResidenceInput = FindViewById<EditText>(Resource.Id.residence_input);
            ReferenceInput = FindViewById<EditText>(Resource.Id.reference_input);
            _addressView = FindViewById<AddressView>(Resource.Id.address_view);
            _residenceLayout = FindViewById<TextInputLayout>(Resource.Id.residence_layout);
            var referenceLayout = FindViewById<TextInputLayout>(Resource.Id.reference_layout);
            
            _residenceLayout.Hint = Localization.Residence;
            referenceLayout.Hint = Localization.Reference;
        }

        public void MapView()
        {
            // Copies the typed residence name into the address label first, so the mapped address
            // carries the current text rather than the last one set through BuildingAddress.
            _addressView.Address.Label = ResidenceInput.Text;
            _addressView.MapView();
        }
    }
}
