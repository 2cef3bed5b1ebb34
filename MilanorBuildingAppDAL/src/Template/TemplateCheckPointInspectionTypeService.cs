/*
 * Stores, updates and deletes the rows that tie a template check point to inspection types. It
 * also lists the non-deleted rows for one check point, and each row says whether that inspection
 * type is mandatory there.
 */
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.DAL.Template
{
    class TemplateCheckPointInspectionTypeService : BaseService, ITemplateCheckPointInspectionTypeService
    {
        public TemplateCheckPointInspectionTypeService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public void Insert(CheckPointInspectionType templateCheckPointInspectionType)
        {
            Database.Insert(templateCheckPointInspectionType);
        }

        public void Update(CheckPointInspectionType templateCheckPointInspectionType)
        {
            Database.Update<CheckPointInspectionType>(templateCheckPointInspectionType);
        }

        public void Delete(int templateCheckPointInspectionTypeId)
        {
            Database.Delete<CheckPointInspectionType>(templateCheckPointInspectionTypeId);
        }

        /// <summary>
        /// Rows whose IsDeleted flag is set are left out. The result is an empty list when the
        /// check point has no live rows.
        /// </summary>
        public List<CheckPointInspectionType> ListForCheckPoint(int templateCheckPointId)
        {
            return Database.Table<CheckPointInspectionType>().Where(c => c.IsDeleted == false
                                                                           && c.TemplateCheckPointId == templateCheckPointId).ToList();
        }
    }
}
