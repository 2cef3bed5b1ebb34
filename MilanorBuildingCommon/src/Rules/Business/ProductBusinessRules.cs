/*
 * Lists which product types count as subscriptions and which as paid subscriptions, returning a
 * new list on every call.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Rules.Business
{
	public static class ProductBusinessRules
	{
        /// <summary>
        /// Demo and Premium are not in this list, although both are in GetSubscriptionProductTypes.
        /// </summary>
        public static IReadOnlyList<BuildingProductType> GetPaidSubscriptionProductTypes()
        {
            return new List<BuildingProductType>
            {
                BuildingProductType.LiteSubscription,
                BuildingProductType.Subscription,
                BuildingProductType.ProSubscription
            };
        }

		public static IReadOnlyList<BuildingProductType> GetSubscriptionProductTypes()
		{
			return new List<BuildingProductType>
			{
				BuildingProductType.DemoSubscription,
				BuildingProductType.LiteSubscription,
				BuildingProductType.Subscription,
				BuildingProductType.ProSubscription,
				BuildingProductType.PremiumSubscription
			};
		}

        /// <summary>
        /// Example: ProSubscription gives true, while Intake gives false because it is not one of
        /// the five subscription types.
        /// </summary>
        public static bool IsSubscriptionProduct(BuildingProductType productType)
        {
            return GetSubscriptionProductTypes().Contains(productType);
        }
	}
}
