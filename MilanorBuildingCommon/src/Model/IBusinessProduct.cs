/*
 * Server-side record of a business product with its type, optional quantity and expiration date.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Model
{
  public interface IBusinessProduct : IServerEntity
  {
    BuildingProductType ProductType { get; set; }
    int? Quantity { get; set; }
    DateTime? ExpirationDate { get; set; }
  }
}
