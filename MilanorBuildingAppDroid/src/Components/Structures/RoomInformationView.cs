/*
 * Inflates the room-information layout into this frame and keeps its surface-area field, unit
 * label, room-count field and room-count layout as properties that callers can read or fill. The
 * two input hints are set from localized strings while the view is being built.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Google.Android.Material.TextField;
using Android.Views;

namespace Milanor.Building.App.Droid.Components.Structures
{
    using Common = Milanor.Building.Common;
    public class RoomInformationView : FrameLayout
    {
        #region Properties

        public EditText SurfaceAreaView { get; private set; }
        public TextView SurfaceAreaUnitType { get; set; }
        public EditText RoomsNumberView { get; private set; }
        public TextInputLayout RoomsNumberLayout { get; private set; }

        #endregion

        #region Constructor

        public RoomInformationView(Context context) : base(context)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Passing this as the root attaches the inflated layout as children of this view. The
            // FindViewById calls below search this view's own subtree, so they only work after
            // this step.
            Inflate(Context, Resource.Layout.structure_room_information, this);
            var surfaceAreaLayout = FindViewById<TextInputLayout>(Resource.Id.structure_area);
            SurfaceAreaView = FindViewById<EditText>(Resource.Id.structure_area_value);
            SurfaceAreaUnitType = FindViewById<TextView>(Resource.Id.structure_area_unit_type);
            RoomsNumberView = FindViewById<EditText>(Resource.Id.structure_rooms_number_value);
            RoomsNumberLayout = FindViewById<TextInputLayout>(Resource.Id.structure_rooms_number);
            // The surface-area layout only needs its hint set, so it stays a local variable
            // instead of a property.
            surfaceAreaLayout.Hint = Common.Translations.Localization.Surface;
            RoomsNumberLayout.Hint = Common.Translations.Localization.RoomsNumber;
        }
        #endregion
    }
}
