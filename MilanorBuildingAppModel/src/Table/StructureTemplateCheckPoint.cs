/*
 * Ties a structure to a template check point, per inspection type, with a mandatory flag; these
 * are the same fields that CheckPointInspectionType records for the template itself.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.App.Model.Table.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public class StructureTemplateCheckPoint : AClientServerEntity, IStructureTemplateCheckPoint
    {
        public StructureTemplateCheckPoint() : base() { }

        [ForeignKey(typeof(Structure))]
        public int StructureId { get; set; }

        [ForeignKey(typeof(Template.CheckPoint))]
        public int TemplateCheckPointId { get; set; }

        public InspectionType InspectionType { get; set; }

        public bool Mandatory { get; set; }
    }
}
