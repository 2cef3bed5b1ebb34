/*
 * Describes one meter in a building, optionally at a location and an apartment structure. It holds
 * a type, reference, code, provider, comment and an Index order.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class Meter : AClientServerEntity, IMeter
    {
        [ForeignKey(typeof(Structure))]
        public int? LocationStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? ApartmentStructureId { get; set; }

        /// <summary>
        /// Required, unlike the location and apartment links, so every meter belongs to a building.
        /// </summary>
        [ForeignKey(typeof(Structure))]
        public int BuildingStructureId { get; set; }

        public string Label { get; set; }

        public int Index { get; set; }

        public MeterType Type { get; set; }

        public string Reference { get; set; }

        public string Code { get; set; }

        public string Provider { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Falls back to the translated MeterType name when Label is null or empty; a
        /// whitespace-only label is still returned as is.
        /// </summary>
        public string GetDisplayLabel()
        {
            return string.IsNullOrEmpty(Label) ? EnumTranslations.GetTranslation(Type) : Label;
        }
    }
}
