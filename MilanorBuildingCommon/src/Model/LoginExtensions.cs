/*
 * Builds a login's display name, trimmed so a missing first or last name leaves no stray space.
 */
namespace Milanor.Building.Common.Model
{
    public static class LoginExtensions
    {
        public static string FullName(this ILogin login)
        {
            var displayName = login.FirstName + " " + login.LastName;
            return displayName.Trim();
        }
    }
}
