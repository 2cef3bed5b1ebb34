/*
 * Wraps a meter with its location path and private unit label.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    public class MeterDetail
    {
        public Meter Meter { get; set; }

        public string LocationPath { get; set; }

        public string PrivateUnitLabel { get; set; }
    }
}
