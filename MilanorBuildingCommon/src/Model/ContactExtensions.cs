namespace Milanor.Building.Common.Model
{
    public static class ContactExtensions
    {
        /// <summary>
        /// Company is returned only when both names are empty, and may itself be null. Otherwise
        /// Trim removes the space left by a single name.
        /// </summary>
        public static string FullName(this IContact contact)
        {
            if (string.IsNullOrEmpty(contact.FirstName)
                && string.IsNullOrEmpty(contact.LastName))
            {
                //Contact has no name, see if we have company name
                return contact.Company;
            }
            var displayName = contact.FirstName + " " + contact.LastName;
            return displayName.Trim();
        }
    }
}
