/*
 * One reading of a meter, optionally taken during an inspection. Value is a free string, so no
 * numeric check applies here.
 */
using System;
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class MeterReading : AClientServerEntity, IMeterReading
    {
        [ForeignKey(typeof(Meter))]
        public int MeterId { get; set; }

        [ForeignKey(typeof(Inspection))]
        public int? InspectionId { get; set; }

        public DateTime? DateTime { get; set; }

        public string Value { get; set; }
    }
}
