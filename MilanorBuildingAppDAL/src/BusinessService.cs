/*
 * Reads the business report settings from the local database and sends any failure through the
 * base service's shared error handling.
 */
using System;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
    internal class BusinessService : BaseService, IBusinessService
    {
        public BusinessService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService) { }

        public BusinessReportSettings GetBusinessReportSettings()
        {
            try
            {
                // Takes the first row only, so an empty table gives null instead of an error.
                return Database.Table<BusinessReportSettings>().FirstOrDefault();
            }
            catch (Exception e)
            {
                throw HandleException(e, "Error during getting BusinessReportSettings for businessId: {businessId}");
            }
        }
    }
}
