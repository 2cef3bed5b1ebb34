/*
 * Logs a timed span of an inspection, optionally for one structure, with a log type, start and
 * stop times, and the coordinates at each end.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionLog : AClientServerEntity, IInspectionLog
    {
        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? StructureId { get; set; }
        
        public InspectionLogType Type { get; set; }

        public DateTime? Start { get; set; }

        public DateTime? Stop { get; set; }

        /// <summary>
        /// Coordinates are kept as plain strings; no format is enforced here.
        /// </summary>
        public string StartCoordinates { get; set; }
        public string StopCoordinates { get; set; }
    }
}
