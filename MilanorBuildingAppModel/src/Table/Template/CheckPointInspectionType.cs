/*
 * Records, per template check point, an inspection type and whether the check point is mandatory
 * for it; unlike its neighbours it declares no constructor.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCheckPointInspectionType")]
    public class CheckPointInspectionType : AServerEntity, ICheckPointInspectionType
    {
        public InspectionType InspectionType { get; set; }

        public bool Mandatory { get; set; }

        [ForeignKey(typeof(CheckPoint))]
        public int TemplateCheckPointId { get; set; }
    }
}
