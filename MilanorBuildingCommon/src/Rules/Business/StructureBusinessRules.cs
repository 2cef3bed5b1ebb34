/*
 * Sorts building StructureType values into fixed categories for business checks: types that can
 * have issues, element groups and their elements, fixed labels, private units, locations, building
 * layers and types allowing duplicates. Each list method builds and returns a new List on every
 * call, and no state is shared, so a caller may change what it gets without affecting later
 * callers. IsElementGroup and GetStructureElementTypeByGroupType cover the same three group types.
 * Call IsElementGroup first to avoid the exception for other types. IsPrivateUnit works by calling
 * GetPrivateUnitStructureTypes.
 */
using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;

namespace Milanor.Building.Common.Rules.Business
{
    public static class StructureBusinessRules
    {
        /// <summary>
        /// Can have a default issuetype
        /// </summary>
        public static List<StructureType> GetStructureTypesThatCanHaveIssues()
        {
            // SubLivingUnit is in this list but not among the private unit types, so it can carry
            // issues without counting as a private unit.
            return new List<StructureType>
            {
                StructureType.Space,
                StructureType.LivingUnit,
                StructureType.SubLivingUnit,
                StructureType.CommercialUnit,
                StructureType.ExteriorElement,
                StructureType.Building,
                StructureType.Site,
                StructureType.Floor,
                StructureType.Utilities,
                StructureType.BuildingEnvelope
            };
        }

        public static bool IsElementGroup(StructureType structureType)
        {
            // Only the three group types return true; the element types themselves, such as
            // BasicElement, return false.
            switch (structureType)
            {
                case StructureType.BasicElementGroup:
                case StructureType.SpecificElementGroup:
                case StructureType.ConformityElementGroup:
                    return true;

                default:
                    return false;
            }
        }

        public static List<StructureType> GetStructureElementTypes()
        {
            // Each group type is followed by the element type that
            // GetStructureElementTypeByGroupType maps it to.
            return new List<StructureType>
            {
                StructureType.BasicElementGroup,
                StructureType.BasicElement,
                StructureType.SpecificElementGroup,
                StructureType.SpecificElement,
                StructureType.ConformityElementGroup,
                StructureType.ConformityElement
            };
        }

        public static StructureType GetStructureElementTypeByGroupType(StructureType elementGroupStructureType)
        {
            // The cases match IsElementGroup exactly, so any value for which that returns true
            // maps without throwing.
            switch (elementGroupStructureType)
            {
                case StructureType.BasicElementGroup:
                    return StructureType.BasicElement;
                case StructureType.SpecificElementGroup:
                    return StructureType.SpecificElement;
                case StructureType.ConformityElementGroup:
                    return StructureType.ConformityElement;
                default:
                    // For example, passing BasicElement (an element, not a group) ends here with
                    // its enum name in the message.
                    throw new ArgumentException(string.Format("Structure type {0} is not a valid element group type", elementGroupStructureType));
            }
        }

        /// <summary>
        /// Types with a Grouppath as label cannot by changed by the user since it's used as grouping value
        /// </summary>
        /// <returns>Types with a grouppath as label</returns>
        public static List<StructureType> GetStructureTypesWithFixedLabels()
        {
            return new List<StructureType>
            {
                StructureType.BasicElementGroup,
                StructureType.SpecificElementGroup,
                StructureType.ConformityElementGroup,
                StructureType.PrivateUnits,
                StructureType.Meters,
                StructureType.Utilities,
                StructureType.BuildingEnvelope,
            };
        }

        public static bool IsPrivateUnit(StructureType structureType)
        {
            // Builds a two-item list and searches it on every call, so this is true only for
            // LivingUnit and CommercialUnit; SubLivingUnit gives false.
            return GetPrivateUnitStructureTypes().Contains(structureType);
        }

        public static List<StructureType> GetPrivateUnitStructureTypes()
        {
            return new List<StructureType> { StructureType.LivingUnit,
                                            StructureType.CommercialUnit };
        }

        public static List<StructureType> GetAllowedStructureTypesForPrivateUnit()
        {
            // Holds the same members as GetPrivateUnitStructureTypes but is a separate list, so
            // changing one method does not change the other.
            return new List<StructureType> { StructureType.LivingUnit,
                                            StructureType.CommercialUnit };
        }

        public static List<StructureType> GetAllowedStructureTypesForLocation()
        {
            // Space is accepted as a location while SubLivingUnit is not.
            return new List<StructureType> { StructureType.Space,
                                             StructureType.LivingUnit,
                                             StructureType.CommercialUnit };
        }

        public static List<StructureType> GetBuildingLayerStructureTypes()
        {
            // This lists Exterior, which is a different value from the ExteriorElement in the
            // issue list.
            return new List<StructureType> { StructureType.BuildingEnvelope,
                                             StructureType.Exterior,
                                             StructureType.Utilities,
                                             StructureType.Floor
            };
        }

        public static List<StructureType> GetStructureTypesThatAllowDuplicates()
        {
            // All six entries also appear in GetStructureTypesThatCanHaveIssues; no element or
            // element group type allows duplicates.
            return new List<StructureType>() {
                StructureType.Building,
                StructureType.Floor,
                StructureType.LivingUnit,
                StructureType.CommercialUnit,
                StructureType.SubLivingUnit,
                StructureType.Space
            };
        }
    }
}
