/*
 * Declares product and subscription checks: access to particular products, the business's product
 * list and the current subscription type.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface IProductsService
    {
        bool HasAccessToPixometer();
        bool HasIntakeProduct();
        List<BusinessProduct> GetBusinessProducts();
        BuildingProductType GetCurrentSubscription();
    }
}
