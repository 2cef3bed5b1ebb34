/*
 * Declares a single read of the business's report settings.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.DAL
{
    public interface IBusinessService
    {
        BusinessReportSettings GetBusinessReportSettings();
    }
}
