/*
 * Computes whole days until a business product expires, measured from the current UTC time.
 */
using System;

namespace Milanor.Building.Common.Model
{
    public static class BusinessProductExtensions
    {
        public static int? DaysRemaining(this IBusinessProduct businessProduct)
        {
            // Null without an expiration date. Days truncates, so 36 hours gives 1, and past dates
            // give negative values.
            return businessProduct.ExpirationDate?
                                  .Subtract(DateTime.UtcNow)
                                  .Days;
        }
    }
}
