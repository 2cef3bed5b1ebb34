/*
 * Carries the summary shown for a building: structure ids and type, picture, address, latest
 * inspection details, label, reference and an optional linked-buildings value.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.Model
{
    public class BuildingSummary
    {
        public int StructureId { get; set; } 
        public int? SiteStructureId { get; set; }
        public StructureType Type { get; set; }

        public Table.Multimedium Multimedium { get; set; }
        public Table.Address Address { get; set; }
        public InspectionDetail LastInspectionDetail { get; set; }
        public String Label { get; set; }
        /// <summary>
        /// The explicit null initializer equals the default for int?.
        /// </summary>
        public int? LinkedBuildings { get; set; } = null;
        public string Reference { get; set; }
    }

}
