/*
 * Holds the e-mail pattern; its letter classes are uppercase-only, so lowercase addresses match
 * only under RegexOptions.IgnoreCase.
 */
namespace Milanor.Building.Common.Validation
{
    public class Constants
    {
        public Constants()
        {
        }

        public static string EmailFormat = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$";
    }
}
