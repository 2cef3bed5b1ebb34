/*
 * Extension methods that turn an IShortAddress into display text. Line1 builds the street line
 * from street, house number, extension and mailbox. Line2 builds the postal line from zip code and
 * city. Both choose word order by the address's country. Format joins the two lines with
 * caller-given delimiters and can append a country. The single-line, multi-line and parameterless
 * variants only fix those delimiters, and ResidenceOrAddress prefers the label over the formatted
 * text.
 */
using Milanor.Common.Enums;
using System.Text;

namespace Milanor.Building.Common.Model
{
    public static class AddressExtensions
    {
        /// <summary>
        /// Falls back to the formatted text when Label is null or empty, and that text may itself
        /// be empty.
        /// </summary>
        public static string ResidenceOrAddress(this IShortAddress address)
        {
            return string.IsNullOrEmpty(address.Label) ? address.Format() : address.Label;
        }

        public static string Format(this IShortAddress address)
        {
            return address.Format(", ", false, ", ");
        }

        public static string Format(
            this IShortAddress address,
            string firstAddressLineDelimiter,
            bool includeCountry,
            string secondAddressLineDelimiter = null,
            string country = null)
        {
            // With no house number, street, zip code or city, the result is empty even when a
            // country was requested.
            if (!address.HouseNumber.HasValue
                && string.IsNullOrWhiteSpace(address.Street)
                && string.IsNullOrWhiteSpace(address.ZipCode)
                && string.IsNullOrWhiteSpace(address.City))
                return "";

            var line1 = address.Line1();
            var line2 = address.Line2();

            var stringBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(line1))
            {
                stringBuilder.Append(line1);
                // The first delimiter is added only when both lines have text, so a single line
                // has no stray separator. For example, "Main 5" and "1000 Town" give "Main 5, 1000
                // Town".
                if (!string.IsNullOrEmpty(line2))
                    stringBuilder.Append(firstAddressLineDelimiter);
            }
            if (!string.IsNullOrEmpty(line2))
                stringBuilder.Append(line2);

            if (includeCountry)
            {
                // A null second delimiter appends nothing, so the country then follows the last
                // line directly. A non-empty country argument replaces the address's own Country
                // value.
                stringBuilder.Append(secondAddressLineDelimiter);
                if (string.IsNullOrEmpty(country))
                {
                    stringBuilder.Append(address.Country);
                }
                else
                {
                    stringBuilder.Append(country);
                }
            }

            return stringBuilder.ToString();
        }

        public static string FormatToSingleline(this IShortAddress address, bool includeCountry = false)
        {
            return address.Format(", ", includeCountry, ", ");
        }

        public static string FormatToMultiline(this IShortAddress address, bool includeCountry = false)
        {
            return address.Format("\r\n", includeCountry, "\r\n");
        }

        public static string Line1(this IShortAddress address)
        {
            if (!address.HouseNumber.HasValue && string.IsNullOrWhiteSpace(address.Street))
                return "";

            var houseNumberLine = new StringBuilder();
            // Parts are joined with slashes: number 12, extension A and mailbox 3 give "12/A/3".
            // An extension without a number starts with a slash.
            if (address.HouseNumber.HasValue)
                houseNumberLine.Append(address.HouseNumber);

            if (!string.IsNullOrWhiteSpace(address.HouseNumberExtension))
                houseNumberLine.Append("/").Append(address.HouseNumberExtension);

            if (!string.IsNullOrWhiteSpace(address.MailBox))
                houseNumberLine.Append("/").Append(address.MailBox);

            var stringBuilder = new StringBuilder();
            // These four countries put the number before the street ("12 Main"), and all others
            // put it after ("Main 12").
            switch (address.Country)
            {
                case CountryType.France:
                case CountryType.Germany:
                case CountryType.Ireland:
                case CountryType.Switzerland:
                    stringBuilder.Append(houseNumberLine).Append(" ").Append(address.Street);
                    break;
                default:
                    stringBuilder.Append(address.Street).Append(" ").Append(houseNumberLine);
                    break;
            }
            // Trim drops the separating space when either the street or the number part is empty.
            return stringBuilder.ToString().Trim();
        }

        public static string Line2(this IShortAddress address)
        {
            if (string.IsNullOrWhiteSpace(address.ZipCode) && string.IsNullOrWhiteSpace(address.City))
                return "";
            var stringBuilder = new StringBuilder();

            // France, Ireland and Switzerland put the city first, and every other country, Germany
            // included, puts the zip code first. Trim removes the space when one part is missing.
            switch (address.Country)
            {
                case CountryType.France:
                case CountryType.Ireland:
                case CountryType.Switzerland:
                    stringBuilder.Append(address.City).Append(" ").Append(address.ZipCode);
                    break;
                default:
                    stringBuilder.Append(address.ZipCode).Append(" ").Append(address.City);
                    break;
            }
            return stringBuilder.ToString().Trim();
        }
    }
}
