/*
 * Reports the current country and language as enum values.
 */
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Service {
	public interface ILocaleService {
		CountryType GetCountryType();
		LanguageType GetLanguageType();
	}
}
