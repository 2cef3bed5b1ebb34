/*
 * Counts, for one meter type, how many meters exist and how many already have a reading.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.Model
{
    public class InspectionMeterReadingSummary
    {
        #region Public properties

        public MeterType MeterType { get; set; }

        public int AllMetersOfTypeCount { get; set; }
        public int MetersOfTypeWithReadingCount { get; set; }

        #endregion
    }
}
