/*
 * Reads device-dependent sizes from dimension resources as whole pixels, reads a tablet flag from
 * a boolean resource, and maps an inspection type to a drawable id, each through an extension
 * method. Nothing is cached: every call reads its resource again from the Resources instance
 * passed in, so results follow that instance's configuration. The inspection mapping is one
 * switch; its listed cases return generated drawable ids, and every other value is handed to
 * GetIconResource.
 */
using Android.Content.Res;
using Milanor.Building.Common.Enums;
using System;

namespace Milanor.Building.App.Droid.Extensions
{
    /// <summary>
    /// Extension helpers that read dimension, boolean and drawable resources, so callers need not
    /// repeat resource ids.
    /// </summary>
    public static class ResourceExtensions
    {
        /// <summary>
        /// GetDimensionPixelSize rounds the dimension to whole pixels for the current screen
        /// density, so these values differ between devices.
        /// </summary>
        public static int PaddingSmall(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.padding_small);
        /// <summary>
        /// Each padding step is its own resource, so the code does not ensure that small stays
        /// below medium and so on; that order holds only as far as the dimension files keep it.
        /// </summary>
        public static int PaddingMedium(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.padding_medium);
        public static int PaddingLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.padding_large);
        public static int PaddingXLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.padding_xlarge);
        public static int PaddingXXLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.padding_xxlarge);

        /// <summary>
        /// Margins come from separate resources from the paddings of the same size name, so
        /// changing padding_small leaves MarginSmall unchanged.
        /// </summary>
        public static int MarginSmall(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.margin_small);
        public static int MarginMedium(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.margin_medium);
        public static int MarginLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.margin_large);
        public static int MarginXLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.margin_xlarge);
        public static int MarginXXLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.margin_xxlarge);

        /// <summary>
        /// Worked case of the rounding: a 48dp row height on a screen of density 1.5 gives 72 px.
        /// </summary>
        public static int ClickableRowHeight(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.clickable_row_height);

        /// <summary>
        /// Text sizes come back in pixels, not sp, so a caller setting a TextView size from them
        /// should pass the pixel unit explicitly rather than the default sp.
        /// </summary>
        public static int TextSmall(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.text_small);
        public static int TextMedium(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.text_medium);
        public static int TextLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.text_large);
        public static int TextXLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.text_xlarge);

        /// <summary>
        /// Icon sizes are whole pixels, usable directly as layout widths and heights.
        /// </summary>
        public static int IconXSmall(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.icon_xsmall);
        public static int IconSmall(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.icon_small);
        public static int IconMedium(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.icon_medium);
        public static int IconLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.icon_large);
        public static int IconXLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.icon_xlarge);

        /// <summary>
        /// Elevations are rounded to whole pixels too, although view elevation takes a float, so
        /// fractional pixel values are lost.
        /// </summary>
        public static int ElevationSmall(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.elevation_small);
        public static int ElevationMedium(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.elevation_medium);
        public static int ElevationLarge(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.elevation_large);

        /// <summary>
        /// Reads a boolean resource, so the answer follows whichever resource qualifier set the
        /// Android resource system picks for the device.
        /// </summary>
        public static bool IsTabletMode(this Resources resources) => resources.GetBoolean(Resource.Boolean.isTablet);

        /// <summary>
        /// Read like the paddings above, but from its own resource, so it does not follow
        /// PaddingMedium or any other step.
        /// </summary>
        public static int FabVerticalPadding(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.fabVerticalPadding);

        /// <summary>
        /// A single dialog margin in pixels.
        /// </summary>
        public static int DialogMargin(this Resources resources) => resources.GetDimensionPixelSize(Resource.Dimension.dialogMargin);

        /// <summary>
        /// Maps an inspection type to a drawable id; several types share an icon, and any type not
        /// listed throws rather than falling back to a default.
        /// </summary>
        public static int GetDrawableResource(this InspectionType inspectionType)
        {
            // Cases match by enum value, so a new InspectionType with its own icon needs a case
            // here, or it goes to GetIconResource.
            switch (inspectionType)
            {
                // Drawable ids here are generated constants, so a renamed drawable file breaks the
                // build rather than failing at run time.
                case InspectionType.PractitionerTesting:
                    return Resource.Drawable.Enum_InspectionType_PractitionerTesting;
                case InspectionType.WaterTesting:
                    return Resource.Drawable.Enum_InspectionType_WaterTesting;
                case InspectionType.Pleadings:
                    return Resource.Drawable.Enum_InspectionType_Pleadings;
                case InspectionType.OwnerSearch:
                    return Resource.Drawable.Enum_InspectionType_OwnerSearch;
                case InspectionType.Meeting:
                    return Resource.Drawable.Enum_InspectionType_Meeting;
                case InspectionType.Compliance:
                    return Resource.Drawable.Enum_InspectionType_Compliance;
                // MeterO and Construction return the same drawable id.
                case InspectionType.MeterO:
                    return Resource.Drawable.Enum_InspectionType_MeterO;
                // Design and Insurance return the same drawable id.
                case InspectionType.Design:
                    return Resource.Drawable.Enum_InspectionType_Design;
                // Construction returns the MeterO id, so changing the MeterO drawable changes both
                // types.
                case InspectionType.Construction:
                    return Resource.Drawable.Enum_InspectionType_MeterO;
                // Insurance returns the Design id, so a separate Insurance icon needs its own
                // drawable and this line changed.
                case InspectionType.Insurance:
                    return Resource.Drawable.Enum_InspectionType_Design;
                case InspectionType.Complaint:
                    return Resource.Drawable.Enum_InspectionType_Complaint;
                case InspectionType.Notification:
                    return Resource.Drawable.Enum_InspectionType_Notification;
                case InspectionType.PersonalActions:
                    return Resource.Drawable.Enum_InspectionType_PersonalActions;
                default:
                    // The other types take their icon by name, as every enum icon (none: 0).
                    return inspectionType.GetIconResource();
            }
        }
    }
}
