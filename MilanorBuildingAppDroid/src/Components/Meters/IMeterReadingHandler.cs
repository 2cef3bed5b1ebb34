/*
 * Declares meter-reading callbacks keyed by an integer reading id: a nullable date, a raw string
 * value and a photo, plus photo-refresh and icon-click notifications.
 */
using System;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Meters
{
    public interface IMeterReadingHandler
    {

        void OnUpdateMeterReadingDate(int meterReadingId, DateTime? value);

        void OnUpdateMeterReadingValue(int meterReadingId, string value);

        void OnUpdateMeterReadingPhoto(int meterReadingId, PictureData pictureData);

        void OnMeterReadingPhotoUpdated();
        void OnMeterReadingIconClick(int meterReadingId);
    }
   
}
