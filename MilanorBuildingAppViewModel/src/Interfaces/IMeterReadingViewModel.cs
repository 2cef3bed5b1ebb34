/*
 * Shows a list of meter readings and updates one reading's value, date/time or picture by its
 * reading id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.ViewModel.Interfaces
{
    public interface IMeterReadingViewModel
    {
        List<MeterReadingDetail> Meters { get; }
        Task SetMeterValue(int meterReadingId, string value);
        Task SetMeterDateTime(int meterReadingId, DateTime? dateTime);
        Task SetMeterReadingMultimedium(int meterReadingId, PictureData pictureData);
    }
}
