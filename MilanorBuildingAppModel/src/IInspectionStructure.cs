/*
 * Entity linking an inspection to a structure, with a marked-as-checked flag.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    public interface IInspectionStructure : IEntity
    {
        int InspectionId { get; set; }
        int StructureId { get; set; }
        bool IsMarkedAsChecked { get; set; }
    }
}
