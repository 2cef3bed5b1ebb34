using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.Common.Helpers;

public static class FloorLevelLabelHelper
{
    private const int NumberOfNamedFloorLabels = 20;
    private const int NumberOfNamedBasementLabels = 3;

    /// <summary>
    /// Retrieves the lowest floor label, starting from the 1st floor, that is not in use
    /// </summary>
    public static string GetNextFLoorLabel(List<string> currentFloorLabels)
    {
        // Labels are compared in upper case, so "1st floor" and "1ST FLOOR" count as the same
        // label.
        var floorNumber = 1;
        
        while (currentFloorLabels.Select(l => l?.ToUpper()).Contains(GetFloorLabel(floorNumber)?.ToUpper()))
        {
            floorNumber++;
        }

        return GetFloorLabel(floorNumber);
    }

    /// <summary>
    /// Retrieves the highest basement label, starting from -1, that is not in use
    /// </summary>
    public static string GetNextBasementLabel(List<string> currentFloorLabels)
    {
        // Goes down from -1. Beyond the named basements, labels come from BasementFormat.
        var floorNumber = -1;
        
        while (currentFloorLabels.Select(l => l?.ToUpper()).Contains(GetFloorLabel(floorNumber)?.ToUpper()))
        {
            floorNumber--;
        }

        return GetFloorLabel(floorNumber);
    }
    
    /// <summary>
    /// Retrieves the next floor or basement label for the given building:
    /// - If the start label is not a known floor level, the floor label is returned
    /// - For a floor, the next unused label going up; for a basement, the next unused label going down
    /// </summary>
    public static string GetNextFloorOrBasementLabel(List<string> currentFloorLabels, string? startLabel)
    {
        var currentFloorLevel = GetFloorLevelFromLabel(startLabel);
        // An unknown or null start label yields the translated floor type name instead of a level
        // label.
        if(!currentFloorLevel.HasValue) return EnumTranslations.GetTranslation(StructureType.Floor);
        
        var currentLabels = currentFloorLabels.Select(l => l?.ToUpper()).ToList();
        // Basements search downward and floors search upward, and both skip the start level
        // itself. The ground floor (0) counts as a floor, so the search starts at 1.
        if (currentFloorLevel < 0)
        {
            currentFloorLevel--;
            while (currentLabels.Contains(GetFloorLabel(currentFloorLevel.Value)?.ToUpper()))
            {
                currentFloorLevel--;
            }
            return GetFloorLabel(currentFloorLevel.Value);
        }
        else
        {
            currentFloorLevel++;
            while (currentLabels.Contains(GetFloorLabel(currentFloorLevel.Value)?.ToUpper()))
            {
                currentFloorLevel++;
            }
            return GetFloorLabel(currentFloorLevel.Value);
        }
    }

    /// <summary>
    /// Returns false only for USA and CAN; every other country gets zero-based numbering.
    /// </summary>
    public static bool IsZeroNumbering(CountryType country)
    {
        var countriesWithFirstFloorNumbering = new List<CountryType>
        {
            CountryType.USA, CountryType.CAN
        };

        return !countriesWithFirstFloorNumbering.Contains(country);
    }
    
    /// <summary>
    /// Levels 1 to 20 and -1 to -3 use named resources, 0 is the ground floor, and the rest use
    /// format strings with the absolute level. Example: level -5 gives BasementFormat with 5.
    /// </summary>
    private static string? GetFloorLabel(int level)
    {
        if (level == 0)
        {
            return FloorLevel.GroundFloor;
        }
        else if (level < -NumberOfNamedBasementLabels)
        {
            return string.Format(FloorLevel.BasementFormat, -level);
        }
        else if (level < 0)
        {
            return FloorLevel.ResourceManager.GetString(string.Format("Basement{0}", -level));
        }
        else if (level <= NumberOfNamedFloorLabels)
        {
            return FloorLevel.ResourceManager.GetString(string.Format("Floor{0}", level));
        }
        else
        {
            return string.Format(FloorLevel.FloorFormat, level);
        }
    }

    /// <summary>
    /// Only named labels and the ground floor can be matched (levels -3 to 20); formatted labels
    /// such as a 25th floor return null.
    /// </summary>
    public static int? GetFloorLevelFromLabel(string? floorLabel)
    {
        for (int index = -NumberOfNamedBasementLabels; index <= NumberOfNamedFloorLabels; index++)
        {
            if (floorLabel?.Equals(GetFloorLabel(index), StringComparison.OrdinalIgnoreCase) == true)
            {
                return index;
            }
        }

        return null;
    }
}
