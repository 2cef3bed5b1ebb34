/*
 * Lists the interface languages that have localized resources by checking each known culture
 * against the Localization resource manager. A culture counts when it has its own resource set and
 * its two-letter ISO code, in upper case, names a LanguageType. English is always included as the
 * default, and duplicates are removed at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Rules
{
	public class LanguageRules
	{
        public static List<LanguageType> GetAvailableLanguages()
        {
            // English is added up front because it may have no culture-specific resource set.
            var languages = new List<LanguageType>{LanguageType.English};

            var rm = new ResourceManager(typeof(Localization));

            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            foreach (var culture in cultures)
            {
                try
                {
                    if (!culture.Equals(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        // tryParents is false, so a culture only counts when it has its own
                        // resources and not those inherited from a parent culture.
                        var rs = rm.GetResourceSet(culture, true, false);
                        if (rs != null)
                        {
                            // For example, "de" becomes "DE", and both "de" and "de-DE" give the
                            // same value, which Distinct later merges.
                            if (Enum.TryParse(culture?.TwoLetterISOLanguageName?.ToUpper(), out LanguageType languageType))
                            {
                                languages.Add(languageType);
                            }
                        }
                    }
                }
                catch (CultureNotFoundException)
                {
                    // platform specific culture
                    // do not include them in language list
                }
            }
            return languages.Distinct().ToList();
        }
	}
}
