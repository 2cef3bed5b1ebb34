/*
 * Supplies Json.NET serializer settings that write no type names, indent the output, omit null
 * values, skip reference loops and write enums as their names. CreateJsonSerializerSettings
 * applies these to a fresh instance.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Milanor.Building.Common.Helpers;

public static class JsonNetOptionsHelper
{    
    public static void InitializeJsonSerializerSettings(JsonSerializerSettings settings)
    {
        settings.TypeNameHandling = TypeNameHandling.None;
        settings.Formatting = Formatting.Indented;
        settings.NullValueHandling = NullValueHandling.Ignore;
        settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        settings.Converters.Add(new StringEnumConverter());
    }

    public static JsonSerializerSettings CreateJsonSerializerSettings()
    {
        var settings = new JsonSerializerSettings();
        InitializeJsonSerializerSettings(settings);
        return settings;
    }

    /// <summary>
    /// Marks every property whose getter is virtual and overridable as never serialized, leaving
    /// other properties as the base resolver builds them.
    /// </summary>
    private class IgnoreVirtualPropertiesContractResolver : DefaultContractResolver
    {
#nullable disable
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            if (member is PropertyInfo pi)
            {
                // IsVirtual is also true for interface implementations, which are marked final, so
                // the IsFinal check keeps only getters that can really be overridden.
                if (pi.GetMethod.IsVirtual && !pi.GetMethod.IsFinal)
                {
                    property.ShouldSerialize = o => false;
                }
            }

            return property;
        }
#nullable enable
    }
}
