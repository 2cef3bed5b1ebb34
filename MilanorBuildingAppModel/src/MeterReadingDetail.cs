/*
 * Groups a meter's details, one reading with its picture, and the reading before it.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    public class MeterReadingDetail
    {
        public MeterDetail MeterDetail { get; set; }
        public MeterReading MeterReading { get; set; }
        public Multimedium MeterReadingMultimedium { get; set; }

        public MeterReading PreviousMeterReading { get; set; }

    }
}
