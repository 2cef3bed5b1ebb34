/*
 * Checks that the localized text in two assemblies is filled in. One test uses reflection to find
 * every resource class and requires each of its public static string properties to be non-empty.
 * The other tests pin one stored message and check that three enum types translate without null
 * values.
 */
using System;
using System.Linq;
using System.Reflection;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Xunit;

namespace MilanorBuilding.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void EveryTranslationPropertyReturnsText()
        {
            // A type counts as a resource class when it exposes a public static ResourceManager
            // property, so new resource classes are covered automatically.
            var classes = new[] { typeof(Localization).Assembly, typeof(CommonEnumTranslations).Assembly }
                .SelectMany(a => a.GetTypes())
                .Where(t => t.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.Static) != null);
            // Each empty entry is reported as Type.Property, so a failing Assert.Empty names
            // exactly what lacks text.
            var empty = classes.SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Static)
                    .Where(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)p.GetValue(null)))
                    .Select(p => t.Name + "." + p.Name));
            Assert.Empty(empty);
        }

        [Fact]
        public void DocumentedValueReadsBack()
        {
            Assert.Equal("Checkpoints are empty.\nPlease add one or more checkpoints to inspect.", Localization.EmptyCheckPoints);
        }

        [Fact]
        public void EnumTranslationsCoverEveryMember()
        {
            Assert.Equal("Requires repairs", EnumTranslations.GetTranslation(CheckPointValue.RequiresRepairs));
            Assert.DoesNotContain(null, EnumTranslations.GetTranslations<CheckPointValue>().Values);
            Assert.DoesNotContain(null, EnumTranslations.GetTranslations<StructureType>().Values);
            Assert.DoesNotContain(null, EnumTranslations.GetTranslations<UrgencyType>().Values);
        }
    }
}
