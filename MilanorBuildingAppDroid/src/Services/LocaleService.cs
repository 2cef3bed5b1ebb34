/*
 * Maps the default Java locale's country and language codes to the app's enums by case-insensitive
 * member name, giving Unknown when nothing matches.
 */
using Milanor.Building.Common.Service;
using System;
using Milanor.Common.Enums;

namespace Milanor.Building.App.Droid.Services
{
    public class LocaleService : ILocaleService
    {
        /// <summary>
        /// Enum.TryParse also accepts numeric text, so a numeric region code succeeds and becomes
        /// that number even if no member has it.
        /// </summary>
        public CountryType GetCountryType() =>
            Enum.TryParse(Java.Util.Locale.Default.Country, true, out CountryType type) ? type : CountryType.Unknown;

        public LanguageType GetLanguageType() =>
            Enum.TryParse(Java.Util.Locale.Default.Language, true, out LanguageType type) ? type : LanguageType.Unknown;
    }
}
