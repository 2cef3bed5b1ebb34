/*
 * Stores one node of the structure tree, with parent, building and site links, an address, a
 * template link, a label and type, and an optional room count and surface area. The room count and
 * area also accept text input. Unstored string properties keep what was typed and set the stored
 * numbers by parsing it.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class Structure : AClientServerEntity, IStructure, ISortedStructure
    {
        /// <summary>
        /// Sentinel that the constructor puts into Index, so a structure never given a position can
        /// be told apart from one at index 0.
        /// </summary>
        public const int DefaultNotSetIndex = -9876;
        
        private string _numberOfRoomsStringValue;
        private string _surfaceAreaStringValue;

        public string Label { get; set; }
        public StructureType Type { get; set; }
        public string IconReference { get; set; }
        public int Index { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? ParentStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? BuildingStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? SiteStructureId { get; set; }

        [ForeignKey(typeof(Address))]
        public int? AddressId { get; set; }

        [ForeignKey(typeof(Milanor.Building.App.Model.Table.Template.Structure))]
        public int? TemplateStructureId { get; set; }

        public Guid? Guid { get; set; }

        public string Description { get; set; }

        public string Reference { get; set; }
        
        public int? NumberOfRooms { get; set; }

        [Ignore]
        public string NumberOfRoomsStringValue
        {
            get
            {
                return _numberOfRoomsStringValue;
            }
            set
            {
                _numberOfRoomsStringValue = value;
                // Keeps the raw text and parses it with the current culture: "12" gives 12, while
                // "", "abc" or "12.5" give null, and the text itself is still kept.
                NumberOfRooms = int.TryParse(value, out var result) ? result : (int?)null;
            }
        }

        /// <summary>
        /// Obsolete, but still mapped as a column; SurfaceArea holds the numeric area.
        /// </summary>
        [Obsolete]
        public string Surface { get; set; }

        public decimal? SurfaceArea { get; set; }

        [Ignore]
        public string SurfaceAreaStringValue
        {
            get
            {
                return _surfaceAreaStringValue;
            }
            set
            {
                _surfaceAreaStringValue = value;
                // Parsed with the current culture's separators, so "12,5" becomes 12.5 where the
                // comma is the decimal separator; unparsable text leaves SurfaceArea null.
                SurfaceArea = decimal.TryParse(value, out var result) ? result : (decimal?)null;
            }
        }

        public Structure()
        {
            Index = DefaultNotSetIndex;
        }
    }
}
