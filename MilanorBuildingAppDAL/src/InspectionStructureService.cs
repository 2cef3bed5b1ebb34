/*
 * Tracks which structures are marked finished within an inspection, stored as InspectionStructure
 * rows keyed by the pair of inspection and structure. A row exists only while the structure is
 * marked: marking inserts or updates it, unmarking deletes it, and a structure with no row reads
 * as not finished. Lookups by the pair use SingleOrDefault, so two rows for the same pair make
 * those lookups throw.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    internal class InspectionStructureService : BaseService, IInspectionStructureService
    {
        public InspectionStructureService(IBuildingDatabase database, IErrorService errorService) : base(database,
            errorService)
        {
        }

        public bool IsMarkedAsFinished(int inspectionId, int structureId)
        {
            // When no row exists, the null-conditional chain falls back to false.
            return GetInspectionStructure(inspectionId, structureId)?.IsMarkedAsChecked ?? false;
        }

        public List<int> GetMarkedAsFinishedStructureIds(int inspectionId)
        {
            return Database.Table<InspectionStructure>()
                .Where(s => s.InspectionId == inspectionId && s.IsMarkedAsChecked == true)
                .Select(s => s.StructureId).ToList();
        }

        public void UpdateMarkedAsFinished(bool finished, int inspectionId, int structureId)
        {
            var inspectionStructure = GetInspectionStructure(inspectionId, structureId);
            // If a stored row exists, it is updated or deleted. If not, a row is inserted only
            // when marking finished. For example, UpdateMarkedAsFinished(false, 5, 9) with no row
            // for inspection 5 and structure 9 does nothing.
            if (inspectionStructure?.Id.HasValue == true)
            {
                if (finished)
                {
                    inspectionStructure.IsMarkedAsChecked = finished;
                    Database.Update<InspectionStructure>(inspectionStructure);
                }
                else
                {
                    Database.Delete<InspectionStructure>(inspectionStructure.Id.Value);
                }
            }
            else
            {
                if (finished)
                {
                    Database.Insert(new InspectionStructure
                    {
                        InspectionId = inspectionId,
                        StructureId = structureId,
                        IsMarkedAsChecked = finished
                    });
                }
            }
        }

        /// <summary>
        /// Returns null when the pair has no row.
        /// </summary>
        private InspectionStructure GetInspectionStructure(int inspectionId, int structureId)
        {
            return Database.Table<InspectionStructure>()
                .SingleOrDefault(s => s.InspectionId == inspectionId && s.StructureId == structureId);
        }
    }
}
