/*
 * Holds one answer to a template check point within an inspection: the chosen value, an optional
 * date, a comment, whether it is mandatory, and its Index order.
 */
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class InspectionCheckPoint : AClientServerEntity, IInspectionCheckPoint
    {        
        [ForeignKey(typeof(Inspection))]
        public int InspectionId { get; set; }

        [ForeignKey(typeof(Structure))]
        public int? StructureId { get; set; }

        [ForeignKey(typeof(ChecklistNode))]
        public int? TemplateChecklistNodeId { get; set; }

        /// <summary>
        /// Non-nullable, unlike the structure and checklist-node links, so every row must name its
        /// template check point.
        /// </summary>
        [ForeignKey(typeof(CheckPoint))]
        public int TemplateCheckPointId { get; set; }
        /// <summary>
        /// Nullable, so null means no CheckPointValue is set.
        /// </summary>
        public CheckPointValue? Value { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public string Comment { get; set; }
        public bool Mandatory { get; set; }
        public int Index { get; set; }
    }
}
