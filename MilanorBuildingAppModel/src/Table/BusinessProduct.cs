/*
 * Records one product held by a business, with an optional quantity and expiry date.
 * Login.CheckBusinessProduct tests only whether some row has the requested ProductType.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using System;

namespace Milanor.Building.App.Model.Table
{
    public class BusinessProduct : AServerEntity, IBusinessProduct
    {
        public BuildingProductType ProductType { get; set; }

        public int? Quantity {get;set;}

        public DateTime? ExpirationDate { get; set; }
    }
}
