/*
 * Declares one comment per inspection and structure: updating it, reading it and listing an
 * inspection's comments.
 */
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IStructureInspectionCommentService
    {
        Task Update(int inspectionId, int structureId, string comment);
        string GetComment(int inspectionId, int structureId);
        List<StructureInspectionComment> ListByInspection(int inspectionId);
    }
}
