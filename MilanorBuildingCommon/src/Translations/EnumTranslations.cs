/*
 * Maps enum values to localized display strings. It does this by pairing each enum in the
 * Milanor.Building.Common.Enums namespace with a same-named resource class in
 * Milanor.Building.Common.Translations.Enums, both found by reflection over this assembly. The
 * pairing is built lazily in ResourceManagers. GetResourceManager looks a type up there and then
 * in CommonEnumTranslations. The public methods fall back to the enum's own name when no manager
 * is found, and GetEnumAsListItems turns GetTranslations output into labelled ListItem entries.
 */
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace Milanor.Building.Common.Translations
{
    public static class EnumTranslations
    {
        /// <summary>
        /// Guards the one-time build of _resourceManagers; the getter takes this lock on every
        /// access, not only the first.
        /// </summary>
        private static object thisLock = new object();
        private static Dictionary<Type, ResourceManager> _resourceManagers;
        /// <summary>
        /// Built on first read and returned as the same instance afterwards. An entry is added only
        /// when a resource class has a property named ResourceManager and an enum of the same
        /// simple name exists. The stored value is null if that property holds something other than
        /// a ResourceManager.
        /// </summary>
        public static Dictionary<Type, ResourceManager> ResourceManagers
        {
            get
            {
                lock (thisLock)
                {
                    if (_resourceManagers == null)
                    {
                        _resourceManagers = new Dictionary<Type, ResourceManager>();
                        var enumTranslationTypes = typeof(EnumTranslations).GetTypeInfo().Assembly.GetTypes().ToList().Where(t => t.Namespace == "Milanor.Building.Common.Translations.Enums").ToList();
                        var enumTypes = typeof(EnumTranslations).GetTypeInfo().Assembly.GetTypes().Where(t => t.Namespace == "Milanor.Building.Common.Enums").ToList();
                        foreach (var enumTranslationType in enumTranslationTypes)
                        {
                            // Matching is by simple name only, so a resource class named Color
                            // pairs with the enum Color; a resource class with no matching enum is
                            // skipped.
                            var type = enumTypes.FirstOrDefault(t => t.GetTypeInfo().IsEnum && t.Name == enumTranslationType.Name);
                            var prop = enumTranslationType.GetRuntimeProperty("ResourceManager");
                            if (prop != null && type != null)
                            {
                                // A null target because the property is read as a static one.
                                var obj = prop.GetValue(null);
                                var resourceManager = obj as ResourceManager;
                                _resourceManagers.Add(type, resourceManager);
                            }
                        }
                    }
                    return _resourceManagers;
                }
            }
        }

        private static ResourceManager GetResourceManager(Type type)
        {
            // Types found in this assembly's map take precedence over those in
            // CommonEnumTranslations.
            if (ResourceManagers.ContainsKey(type))
            {
                return ResourceManagers[type];
            }
            else if(CommonEnumTranslations.ResourceManagers.ContainsKey(type))
            {
                return CommonEnumTranslations.ResourceManagers[type];
            }
            else throw new Exception("Did not find a resource manager for type: " + type.Name + ", Fix it by adding the type to EnumTranslations.ResourceManagers");
        }

        /// <summary>
        /// Gets the translated mappings for an enumType into a dictionary.
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="orderAlphabetically">Optional parameter. Bool for ordering alphabetically.</param>
        /// <returns></returns>
        public static Dictionary<T, string> GetTranslations<T>(bool orderAlphabetically = false) where T : struct
        {
            // Distinct, as an alias (a second name of a value) would otherwise add its value twice.
            var values = ((T[])Enum.GetValues(typeof(T))).Distinct().ToArray();
            ResourceManager resourceManger = null;
            // Any failure to find a manager is swallowed, leaving resourceManger null so every
            // value falls back to its enum name.
            try
            {
                resourceManger = GetResourceManager(typeof(T));
            }
            catch
            {

            }
            // A lazy query. For a value whose name is not a resource key, GetString returns null,
            // so that value's mapping is null.
            var translations = values.Select(ev => new { EnumMapping = resourceManger != null ? GetTranslation(ev, resourceManger) : ev.ToString(), EnumValue = ev });


            if (orderAlphabetically)
            {
                translations = translations.OrderBy(e => e.EnumMapping);
            }

            // Keys are unique because of the Distinct above, so ToDictionary does not meet
            // duplicate keys.
            var res = translations.ToDictionary(value => value.EnumValue, value => value.EnumMapping);
            return res;
        }

        /// <summary>
        /// Looks up the resource whose key is the enum name, in the current UI culture.
        /// </summary>
        private static string GetTranslation<T>(T enumValue, ResourceManager resourceManager) where T : struct
        {
            return resourceManager.GetString(enumValue.ToString(), System.Globalization.CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Extension form for a single value. Any exception, such as no manager or a null one
        /// stored in the map, yields the enum name instead; a missing key still returns null from
        /// GetString.
        /// </summary>
        public static string GetTranslation<T>(this T enumValue) where T : struct
        {
            try
            {
                var resourceManager = GetResourceManager(typeof(T));
                return resourceManager.GetString(enumValue.ToString(), CultureInfo.CurrentUICulture);
            }
            catch
            {
                return enumValue.ToString();
            }
        }

        /// <summary>
        /// Get Enum and optional a list to exclude as listitems
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="excludeList"></param>
        /// <returns></returns>
        public static List<ListItem<T>> GetEnumAsListItems<T>(List<T> excludeList = null, List<T> includeList = null, bool orderAlphabetically =  true) where T : struct
        {
            // The value-to-label map from GetTranslations. Its own ordering does not shape the
            // list built below, whose order follows values.
            var resourceManagers = GetTranslations<T>(orderAlphabetically);
            List<ListItem<T>> items = new List<ListItem<T>>();

            var values = new List<T>((T[])Enum.GetValues(typeof(T)));

            // includeList replaces the enum's values entirely, and excludeList is then ignored. An
            // included value that is not a defined enum value has no key in the map, so the lookup
            // below throws KeyNotFoundException; duplicates in includeList give duplicate items.
            if (includeList != null)
            {
                values = includeList;
            }
            else if (excludeList != null)
            {
                values = values.Where(v => !excludeList.Contains(v)).ToList();
            }

            foreach (T value in values)
            {
                items.Add(new ListItem<T>() { Value = value, Label = resourceManagers[value] });
            }

            // Sorts with the default string comparer; a null label from a missing resource sorts
            // first.
            if (orderAlphabetically) 
            { 
                items = items.OrderBy(e => e.Label).ToList();
            }

            return items;
        }
    }
}
