/*
 * Parses strings into values of enum type T, throwing a MilanorBuildingException of ErrorType.Cast
 * when the text is not a valid enum name or number. ToNullableEnum returns null for a null or
 * empty string, and ToEnum throws in that case too.
 */
using System;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Extensions;

public static class EnumExtensions
{
    public static T ToEnum<T>(this string s) where T : struct
    {
        var value = s.ToNullableEnum<T>();
        if (!value.HasValue)
            throw new MilanorBuildingException($"Could not map '{s}' to enum type '{typeof(T)}'.",
                errorType: ErrorType.Cast);
        return value.Value;
    }
    
    public static T? ToNullableEnum<T>(this string s) where T : struct
    {
        if (string.IsNullOrEmpty(s)) return null;
        if (!Enum.TryParse(s, out T enumValue))
        {
            throw new MilanorBuildingException($"Error while casting string '{s}' to enum type '{typeof(T)}'.",
                errorType: ErrorType.Cast);
        }

        return enumValue;
    }
}
