/*
 * Stores one inspection of a root structure, with its type, flow status, scheduled, started and
 * executed times, the executing login, a device token, weather and free-text notes. Two equality
 * paths exist. The object override matches only the same instance, while the typed overload
 * compares stored values.
 */
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class Inspection : AClientServerEntity, IInspection
    {        
        /// <summary>
        /// Required root of the inspected structure tree, unlike the optional StructureId below.
        /// </summary>
        [ForeignKey(typeof(Structure))]
        public int RootStructureId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? StructureId { get; set; }

        [ForeignKey(typeof(App.Model.Table.Login))]
        public int? ExecutorLoginId { get; set; }

        [ForeignKey(typeof(ChecklistNode))]
        public int? TemplateChecklistNodeId { get; set; }
        public InspectionType Type { get; set; }
        public InspectionFlowStatus FlowStatus { get; set; }
        public string DeviceToken { get; set; }
        public DateTime? ScheduledOn { get; set; }
        public DateTime? ExecutedOn { get; set; }
        public string Comment { get; set; }

        public string Conditions { get; set; }
        public string Instructions { get; set; }

        public DateTime? StartedOn { get; set; }
        public string Weather { get; set; }
        public string Temperature { get; set; }
        /// <summary>
        /// True only for the same instance, so hash-based collections and default equality never
        /// match two distinct inspections; compare field values with Equals(Inspection)
        /// instead.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        /// <summary>
        /// The id, StructureId and TemplateChecklistNodeId are not compared, so two inspections
        /// differing only in StructureId, say 3 and 8, still count as equal; a null argument
        /// returns false.
        /// </summary>
        public bool Equals(Inspection i)
        {
            if (i == null)
                return false;

            // Nullable dates and ints match when both are null, and every string field is compared
            // ordinally and case-sensitively whether written with == or CompareOrdinal, so "Rain"
            // and "rain" differ.
            return
                FlowStatus == i.FlowStatus &&
                RootStructureId == i.RootStructureId &&
                ExecutorLoginId == i.ExecutorLoginId &&
                Type == i.Type &&
                DeviceToken == i.DeviceToken &&
                ScheduledOn == i.ScheduledOn &&
                ExecutedOn == i.ExecutedOn &&
                StartedOn == i.StartedOn &&
                Temperature == i.Temperature &&
                Weather == i.Weather &&
                string.CompareOrdinal(Comment, i.Comment) == 0 &&
                string.CompareOrdinal(Conditions, i.Conditions) == 0 &&
                string.CompareOrdinal(Instructions, i.Instructions) == 0 &&
                IsDeleted == i.IsDeleted;
        }
    }
}
