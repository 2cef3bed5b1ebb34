using System;
using System.Globalization;
using System.Linq;
using Milanor.Common.Enums;

namespace Milanor.Common.Culture
{
    /// <summary>
    /// Builds cultures from the app's language and country and makes them the app's culture.
    /// </summary>
    public static class CultureParser
    {
        /// <summary>
        /// The language's two-letter code with the country's region; without a known region, the
        /// neutral culture of the language. Unknown (a login stored with its credentials only) is the default
        /// language; a language without a two-letter code throws CultureNotFoundException.
        /// </summary>
        public static CultureInfo GetCulture(LanguageType language, CountryType country)
        {
            var languageCode = language == LanguageType.Unknown || language == LanguageType.Default || language == LanguageType.English ? "en"
                : language == LanguageType.German ? "de"
                : language.ToString().ToLowerInvariant();
            if (languageCode.Length != 2)
                throw new CultureNotFoundException(nameof(language), language.ToString(), "No culture for this language");
            var region = GetRegion(country);
            return region == null ? new CultureInfo(languageCode) : new CultureInfo(languageCode + "-" + region.TwoLetterISORegionName);
        }

        /// <summary>
        /// A culture name wins; a neutral one gets the country's region.
        /// </summary>
        public static CultureInfo GetCulture(string culture, CountryType country)
        {
            var cultureInfo = new CultureInfo(culture);
            var region = cultureInfo.IsNeutralCulture ? GetRegion(country) : null;
            return region == null ? cultureInfo : new CultureInfo(cultureInfo.Name + "-" + region.TwoLetterISORegionName);
        }

        public static void SetDefaultCulture(CultureInfo culture)
        {
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        public static void SetDefaultCulture(LanguageType language, CountryType country) =>
            SetDefaultCulture(GetCulture(language, country));

        public static void SetDefaultCulture(string culture, CountryType country) =>
            SetDefaultCulture(GetCulture(culture, country));

        /// <summary>
        /// Sets the culture and calls cultureChanged only when it differs from the current one.
        /// </summary>
        public static void SetCurrentCultureIfNeeded(CultureInfo culture, Action cultureChanged)
        {
            if (CultureInfo.CurrentUICulture.Name == culture.Name)
                return;
            SetDefaultCulture(culture);
            cultureChanged?.Invoke();
        }

        /// <summary>
        /// The country's name is a two- or three-letter ISO code or the region's English name
        /// (spaces and underscores left out).
        /// </summary>
        public static RegionInfo GetRegion(CountryType country)
        {
            var name = country.ToString().Replace("_", "");
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => { try { return new RegionInfo(c.Name); } catch (ArgumentException) { return null; } })
                .FirstOrDefault(r => r != null && (string.Equals(r.TwoLetterISORegionName, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(r.ThreeLetterISORegionName, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(r.EnglishName.Replace(" ", ""), name, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
