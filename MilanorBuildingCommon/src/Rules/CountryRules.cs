/*
 * Country-related lookups: states grouped by country, countries that have states, unit system, EAN
 * membership and default paper size. States are linked to countries through their enum names.
 * GetStateTypesForCountryType matches states by the full country name as a prefix, while
 * GetCountriesWithStates parses the first two characters of each state name. Two lists are built
 * on first use and cached in static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Culture;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Rules
{
    public static class CountryRules
    {
        #region Variables

        /// <summary>
        /// Filled once by GetCountriesWithStates and returned as that same list on later calls.
        /// </summary>
        private static List<CountryType> _countriesWithStates;
        /// <summary>
        /// Filled by InitEANCountries on the first IsEANCountry call.
        /// </summary>
        private static List<CountryType> _EANCountries;

        #endregion

        #region Methods

        /// <summary>
        /// Returns the states as label/value pairs, with translated labels, sorted by label.
        /// </summary>
        public static List<ListItem<StateType>> GetStatesForCountry(CountryType country)
        {
            var states = GetStateTypesForCountryType(country);
            var statesForCountry = new List<ListItem<StateType>>();
            foreach (var state in states)
            {
                statesForCountry.Add(new ListItem<StateType>
                {
                    Label = EnumTranslations.GetTranslation(state),
                    Value = state
                });
            }
            // Ordinal comparison sorts by character code, so an accented label sorts after every
            // unaccented A–Z label.
            statesForCountry.Sort((listItem1, listItem2) => string.CompareOrdinal(listItem1.Label, listItem2.Label));
            return statesForCountry;
        }

        public static Dictionary<CountryType, List<StateType>> GetCountriesAndStatesDict()
        {
            var countryStates = new Dictionary<CountryType, List<StateType>>();

            // Every CountryType gets a key, and a country that has no states gets an empty list.
            var countries = ((CountryType[]) Enum.GetValues(typeof(CountryType))).ToList();
            foreach (var country in countries)
            {
                countryStates.Add(country, GetStateTypesForCountryType(country));
            }

            return countryStates;
        }

        public static List<CountryType> GetCountriesWithStates()
        {
            if (_countriesWithStates == null)
            {
                _countriesWithStates = new List<CountryType>();

                // Takes the first two characters of each state name, removes duplicates, and keeps
                // the prefixes that parse as a CountryType name, ignoring case. A prefix with no
                // matching country name is dropped.
                var stateList = ((StateType[]) Enum.GetValues(typeof(StateType))).Select(s => s.ToString().Substring(0, 2)).ToList();
                stateList = stateList.Distinct().ToList();
                foreach (var stateCountry in stateList)
                {
                    if (Enum.TryParse(stateCountry, true, out CountryType result))
                    {
                        _countriesWithStates.Add(result);
                    }
                }
            }

            return _countriesWithStates;
        }

        /// <summary>
        /// A null country counts as imperial. The region is found by the country's code or name;
        /// a country without a known region counts as metric.
        /// </summary>
        public static bool IsCountryWithImperialUnitSystem(CountryType? country)
        {
            // If the region lookup throws, the country is treated as metric.
            try
            {
                return country == null || CultureParser.GetRegion(country.Value)?.IsMetric == false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsEANCountry(CountryType countryType)
        {
            // Builds the list on the first call. InitEANCountries repeats the null check, so
            // calling it again is harmless.
            if (_EANCountries == null)
                InitEANCountries();

            // A country that is not in the fixed list returns false.
            return _EANCountries.Any(x => x == countryType);
        }

	    private static void InitEANCountries()
        {
	        if (_EANCountries != null) return;
            _EANCountries = new List<CountryType>
		    {
			    CountryType.Denmark,
			    CountryType.Albania,
			    CountryType.Hungary,
			    CountryType.Romania,
			    CountryType.Sweden,
			    CountryType.Croatia,
			    CountryType.Italy,
			    CountryType.Paraguay,
			    CountryType.Armenia,
			    CountryType.Panama,
			    CountryType.NewZealand,
			    CountryType.Nicaragua,
			    CountryType.Guatemala,
			    CountryType.Uruguay,
			    CountryType.Poland,
			    CountryType.Bangladesh,
			    CountryType.FrenchPolynesia,
			    CountryType.Jordan,
			    CountryType.KazakhStan,
			    CountryType.Lebanon,
			    CountryType.Luxembourg,
			    CountryType.Malta,
			    CountryType.Morocco,
			    CountryType.Australia,
			    CountryType.Norway,
			    CountryType.Germany,
			    CountryType.Guyana,
			    CountryType.IsleOfMan,
			    CountryType.Mauritius,
			    CountryType.Switzerland,
			    CountryType.UnitedArabEmirates,
			    CountryType.Belarus,
			    CountryType.Nigeria,
			    CountryType.Aruba,
			    CountryType.UkraineNew,
			    CountryType.UnitedKingdom,
			    CountryType.Moldova,
			    CountryType.Austria,
			    CountryType.Azerbaijan,
			    CountryType.Finland,
			    CountryType.Lithuania,
			    CountryType.NewCaledonia,
			    CountryType.DominicanRepublic,
			    CountryType.Netherlands,
			    CountryType.Portugal,
			    CountryType.RussianFederation,
			    CountryType.Tunisia,
			    CountryType.Honduras,
			    CountryType.Venezuela,
			    CountryType.Mexico,
			    CountryType.Samoa,
			    CountryType.Serbia,
			    CountryType.Slovakia,
			    CountryType.Sri_Lanka,
			    CountryType.Jamaica,
			    CountryType.Greece,
			    CountryType.Turkey,
			    CountryType.France,
			    CountryType.Makedonien,
			    CountryType.Iceland,
			    CountryType.Ireland,
			    CountryType.Kyrgyzstan,
			    CountryType.SaudiArabia,
			    CountryType.Slovenia,
			    CountryType.Chile,
			    CountryType.Cyprus,
			    CountryType.FrenchGuiana,
			    CountryType.MongoliaNew,
			    CountryType.Qatar,
			    CountryType.Tonga,
			    CountryType.Belgium,
			    CountryType.Spain,
			    CountryType.Estonia,
			    CountryType.Latvia,
			    CountryType.Bulgaria,
			    CountryType.Georgia,
			    CountryType.Israel,
			    CountryType.Peru
		    };
		}

		public static PaperType GetDefaultPaperType(CountryType country)
		{
			// Five listed countries use Letter, and every other country, including ones not named
			// here, falls back to A4.
			switch (country)
			{
				case CountryType.Canada:
				case CountryType.Mexico:
				case CountryType.Panama:
				case CountryType.UnitedStates:
				case CountryType.Venezuela:
					return PaperType.Letter;

				default:
					return PaperType.A4;
			}
		}

		private static List<StateType> GetStateTypesForCountryType(CountryType country)
		{
		    // Keeps every state whose enum name begins with the country's enum name, keeping the
		    // enum's own order.
		    return ((StateType[]) Enum.GetValues(typeof(StateType))).ToList().FindAll(s => s.ToString().StartsWith(country.ToString()));
		}

        #endregion
    }
}
