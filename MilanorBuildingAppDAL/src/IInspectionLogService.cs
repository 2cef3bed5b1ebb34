/*
 * Declares recording the user's location for an inspection, optionally at a structure, with a log
 * type and action type, plus reading, updating and deleting log entries.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IInspectionLogService
    {
        Task SaveUserLocation(int inspectionId, int? structureId, InspectionLogType inspectionLogType, InspectionLogActionType inspectionLogActionType);
        /// <summary>
        /// Deleted entries are only returned when allowDeleted is set.
        /// </summary>
        InspectionLog Get(int inspectionLogId, bool allowDeleted = false);
        void Update(InspectionLog inspectionLog);
        void DeleteInspectionLogsForInspection(int inspectionId);
    }
}
