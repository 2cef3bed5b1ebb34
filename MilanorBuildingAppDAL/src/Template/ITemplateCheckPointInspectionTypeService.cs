/*
 * Contract for template checkpoint inspection-type records: insert and update take a record,
 * delete takes its id, and listing filters by checkpoint id.
 */
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.Template
{
    public interface ITemplateCheckPointInspectionTypeService
    {
        void Insert(CheckPointInspectionType templateCheckPointInspectionType);
        void Update(CheckPointInspectionType templateCheckPointInspectionType);
        void Delete(int templateCheckPointInspectionTypeId);
        List<CheckPointInspectionType> ListForCheckPoint(int templateCheckPointId);
    }
}
