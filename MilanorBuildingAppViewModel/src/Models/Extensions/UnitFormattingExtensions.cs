/*
 * Builds display text for an address: a street line and a postal line, each ordered by country,
 * joined by a chosen delimiter and optionally followed by the country. GetFormattedAddress picks
 * either the single-line form with comma separators or the multiline form with CRLF breaks and no
 * country.
 */
using System.Text;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.Models.API;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel.Models.Extensions
{
	public static class UnitFormattingExtensions
	{
		public static string GetFormattedAddress(this IUnit unit, bool multiline = true)
		{
			var address = unit.AdressInfo;

			if (!multiline)
			{
				return Format(address);
			}

			return FormatToMultiline(address);
		}

		public static string Format(Address address)
		{
			return Format(address, ", ", false);
		}

		/// <summary>
		/// Returns empty when house number, street, zip and city are all blank, even if a country
		/// would be included. The first delimiter is written only between two non-empty lines. The
		/// country follows the second delimiter, which adds nothing when null, and comes from the
		/// country argument unless that argument is empty.
		/// </summary>
		public static string Format(Address address, string firstAddressLineDelimiter, bool includeCountry,
			string secondAddressLineDelimiter = null, string country = null)
		{
			if (!address.HouseNumber.HasValue && string.IsNullOrWhiteSpace(address.Street) && string.IsNullOrWhiteSpace(address.ZipCode) && string.IsNullOrWhiteSpace(address.City))
			{
				return string.Empty;
			}


			var address1 = Line1(address);
			var address2 = Line2(address);
			var builder = new StringBuilder();
			if (!string.IsNullOrEmpty(address1))
			{
				builder.Append(address1);

				if (!string.IsNullOrEmpty(address2))
				{
					builder.Append(firstAddressLineDelimiter);
				}
			}

			if (!string.IsNullOrEmpty(address2))
			{
				builder.Append(address2);
			}

			if (includeCountry)
			{
				builder.Append(secondAddressLineDelimiter);

				if (string.IsNullOrEmpty(country))
				{
					builder.Append(address.Country);
				}
				else
				{
					builder.Append(country);
				}
			}

			return builder.ToString();
		}

		public static string FormatToSingleline(Address address, bool includeCountry = false)
		{
			return Format(address, ", ", includeCountry);
		}

		public static string FormatToMultiline(Address address, bool includeCountry = false)
		{
			return Format(address, "\r\n", includeCountry, "\r\n");
		}

		/// <summary>
		/// House number, extension and mailbox are joined with slashes, so 12, A and 3 give 12/A/3.
		/// The listed countries put that before the street and all others put it after. Trim drops
		/// the joining space when one side is empty.
		/// </summary>
		public static string Line1(Address address)
		{
			if (!address.HouseNumber.HasValue && string.IsNullOrWhiteSpace(address.Street))
			{
				return string.Empty;
			}

			var part1 = new StringBuilder();
			if (address.HouseNumber.HasValue)
			{
				part1.Append(address.HouseNumber);
			}

			if (!string.IsNullOrWhiteSpace(address.HouseNumberExtension))
			{
				part1.Append("/").Append(address.HouseNumberExtension);
			}

			if (!string.IsNullOrWhiteSpace(address.MailBox))
			{
				part1.Append("/").Append(address.MailBox);
			}

			var addressLine = new StringBuilder();
			switch (address.Country)
			{
				case CountryType.Netherlands:
				case CountryType.Netherlands_Antilles:
				case CountryType.France:
				case CountryType.United_States:
					addressLine.Append(part1).Append(" ").Append(address.Street);
					break;
				default:
					addressLine.Append(address.Street).Append(" ").Append(part1);
					break;
			}

			return addressLine.ToString().Trim();
		}

		public static string Line2(Address address)
		{
			if (string.IsNullOrWhiteSpace(address.ZipCode) && string.IsNullOrWhiteSpace(address.City))
			{
				return string.Empty;
			}

			var addressline = new StringBuilder();
			// City comes before the zip code for the listed countries and after it elsewhere.
			// Netherlands_Antilles falls to the default here, unlike in Line1.
			switch (address.Country)
			{
				case CountryType.Netherlands:
				case CountryType.United_States:
				case CountryType.France:
					addressline.Append(address.City).Append(" ").Append(address.ZipCode);
					break;
				default:
					addressline.Append(address.ZipCode).Append(" ").Append(address.City);
					break;
			}

			return addressline.ToString().Trim();
		}
	}
}
