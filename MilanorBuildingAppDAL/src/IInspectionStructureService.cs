/*
 * Declares reading and setting, per inspection and structure, whether a structure is marked
 * finished.
 */
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface IInspectionStructureService
    {
        bool IsMarkedAsFinished(int inspectionId, int structureId);
        List<int> GetMarkedAsFinishedStructureIds(int inspectionId);
        void UpdateMarkedAsFinished(bool finished, int inspectionId, int structureId);
    }
}
