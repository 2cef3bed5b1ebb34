/*
 * Pins down the shared business rules as pure function checks. It covers which permissions a list
 * of bought products yields, and which states, paper type, EAN flag and unit system follow from a
 * country. It also checks the order of the language list. Each test calls a static rule method
 * directly and compares its output with fixed values, so the tests need no setup and share no
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Rules.Business;
using Milanor.Common.Enums;
using Xunit;

namespace MilanorBuilding.Tests
{
    public class RulesTests
    {
        [Fact]
        public void UnpaidBusinessGetsOnlyTheDefaultPermission()
        {
            // An empty product list means nothing was bought. Assert.Equal on sequences compares
            // element by element, so the result must hold Inspect alone, with no extra entries.
            Assert.Equal(new[] { Permission.Inspect }, PermissionBusinessRules.AvailablePermissionsByProducts(new List<BuildingProductType>()));
        }

        /// <summary>
        /// Each row gives a product, one permission it must grant and one it must not. A row fails
        /// if the tier grants too little or leaks a higher permission. DemoSubscription is expected
        /// to behave like Subscription.
        /// </summary>
        [Theory]
        [InlineData(BuildingProductType.LiteSubscription, Permission.InspectionsExecuteQuickAuditLite, Permission.InspectionsExecuteQuickAudit)]
        [InlineData(BuildingProductType.Subscription, Permission.InspectionsExecuteQuickAudit, Permission.InspectionsExecuteInspect)]
        [InlineData(BuildingProductType.DemoSubscription, Permission.InspectionsExecuteQuickAudit, Permission.InspectionsExecuteInspect)]
        [InlineData(BuildingProductType.ProSubscription, Permission.InspectionsExecuteInspect, Permission.InspectionsExecuteCheckUp)]
        [InlineData(BuildingProductType.PremiumSubscription, Permission.InspectionsExecuteCheckUp, Permission.Payment)]
        public void SubscriptionGrantsItsTier(BuildingProductType product, Permission granted, Permission notGranted)
        {
            var permissions = PermissionBusinessRules.AvailablePermissionsByProduct(product);

            Assert.Contains(granted, permissions);
            Assert.DoesNotContain(notGranted, permissions);
        }

        [Fact]
        public void OnlyTheHighestTierCounts()
        {
            // Lite and Premium together must give exactly the Premium set. The lower tier adds
            // nothing, so this is not a union of the two.
            var permissions = PermissionBusinessRules.AvailablePermissionsByProducts(new List<BuildingProductType> { BuildingProductType.LiteSubscription, BuildingProductType.PremiumSubscription });

            Assert.Equal(PermissionBusinessRules.AvailablePermissionsByProduct(BuildingProductType.PremiumSubscription), permissions);
        }

        [Fact]
        public void IntakeAddsToTheTierWithoutChangingLaterCalls()
        {
            var products = new List<BuildingProductType> { BuildingProductType.Intake };

            // The result is thrown away on purpose. If this call changed shared state, the
            // assertions below would catch it in the second call or in DefaultPermissions.
            PermissionBusinessRules.AvailablePermissionsByProducts(products);

            // Intake is not a tier of its own. It adds its permission after the default set rather
            // than replacing it, and the order is checked too.
            Assert.Equal(new[] { Permission.Inspect, Permission.InspectionsExecuteIntake }, PermissionBusinessRules.AvailablePermissionsByProducts(products));
            // DefaultPermissions must not have been extended in place by the Intake calls above.
            Assert.Equal(new[] { Permission.Inspect }, PermissionBusinessRules.DefaultPermissions);
        }

        [Fact]
        public void CountryWithStatesGetsItsOwnStatesSortedByLabel()
        {
            var states = CountryRules.GetStatesForCountry(CountryType.CA);

            // For CA, 13 entries are expected. Each value's name must start with CA_, so no other
            // country's states slip in.
            Assert.Equal(13, states.Count);
            Assert.All(states, s => Assert.StartsWith("CA_", s.Value.ToString()));
            // Labels must already be in ordinal order, which compares by char code and ignores
            // culture.
            Assert.Equal(states.Select(s => s.Label).OrderBy(l => l, System.StringComparer.Ordinal), states.Select(s => s.Label));
        }

        [Fact]
        public void CountryWithoutStatesGetsNone()
        {
            Assert.Empty(CountryRules.GetStatesForCountry(CountryType.Netherlands));
        }

        [Theory]
        [InlineData(CountryType.UnitedStates, PaperType.Letter)]
        [InlineData(CountryType.Netherlands, PaperType.A4)]
        public void DefaultPaperTypeIsLetterOnlyForAmericanCountries(CountryType country, PaperType expected)
        {
            // Only these two countries are sampled.
            Assert.Equal(expected, CountryRules.GetDefaultPaperType(country));
        }

        [Theory]
        [InlineData(CountryType.Netherlands, true)]
        [InlineData(CountryType.UnitedStates, false)]
        public void EanCountries(CountryType country, bool expected)
        {
            Assert.Equal(expected, CountryRules.IsEANCountry(country));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData(CountryType.NL, false)]
        [InlineData(CountryType.UnitedStates, true)]
        public void ImperialUnitSystem(CountryType? country, bool expected)
        {
            // A null country is expected to count as imperial. CountryType.NL and
            // CountryType.Netherlands are both used as stand-alone values here.
            Assert.Equal(expected, CountryRules.IsCountryWithImperialUnitSystem(country));
        }

        [Fact]
        public void AvailableLanguagesStartWithEnglish()
        {
            Assert.Equal(LanguageType.English, LanguageRules.GetAvailableLanguages().First());
        }
    }
}
