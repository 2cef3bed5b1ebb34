/*
 * Answers questions about the business's active products, meaning those not deleted and not yet
 * expired by UTC time. Each query reloads and filters the product table, then looks for a single
 * product type or for the first matching subscription type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;

namespace Milanor.Building.App.DAL
{
    internal class ProductsService : BaseService, IProductsService
    {
        public ProductsService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
        }

        public bool HasAccessToPixometer()
        {
            try
            {
                var pixometerProduct = GetBusinessProduct(BuildingProductType.Pixometer);
                return pixometerProduct != null;
            }
            catch (Exception ex)
            {
                // The result of HandleException is thrown, so a failure still reaches the caller
                // after it has been reported.
                throw HandleException(ex, "Error during getting pixometer product.");
            }
        }

        public bool HasIntakeProduct()
        {
            try
            {
                var intakeProduct = GetBusinessProduct(BuildingProductType.Intake);
                return intakeProduct != null;
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "Error during getting Intake product.");
            }
        }

        public List<BusinessProduct> GetBusinessProducts()
        {
            return Database.Table<BusinessProduct>().Where(e => e.IsDeleted == false && (e.ExpirationDate == null || e.ExpirationDate > DateTime.UtcNow)).ToList();
        }

        private BusinessProduct GetBusinessProduct(BuildingProductType type)
        {
            // SingleOrDefault throws when two active products share the type, and the callers turn
            // that into a reported exception.
            return GetBusinessProducts().SingleOrDefault(e => e.ProductType == type);
        }

        public BuildingProductType GetCurrentSubscription()
        {
            var businessProducts = GetBusinessProducts();
            // The order comes from ProductBusinessRules, so when several subscription products are
            // active the earliest type in that sequence wins. With none active the result is
            // Unknown.
            foreach (var subscriptionType in ProductBusinessRules.GetSubscriptionProductTypes())
            {
                if (businessProducts.Any(x => x.ProductType == subscriptionType))
                    return subscriptionType;
            }
            return BuildingProductType.Unknown;
        }
    }
}
