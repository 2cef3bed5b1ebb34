using Milanor.Building.Common.Enums;
using Milanor.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.Common.Rules.Business
{
    /// <summary>
    /// The resident roles are Tenant, Owner and Janitor; no other contact type counts as a
    /// resident.
    /// </summary>
    public static class StructureContactBusinessRules
    {
        //Only one of the following structurecontacttypes is allowed at a certain level (building, tower, privateUnit) at the same time
        public static List<StructureContactType> GetResidentStructureContactTypes()
        {
            return new List<StructureContactType>(){
                StructureContactType.Tenant,
                StructureContactType.Owner,
                StructureContactType.Janitor
            };
        }
    }

    /// <summary>
    /// Only living, sub-living and commercial units are returned; Space and Building are not
    /// included.
    /// </summary>
    public class StructureTypesForContactFunctionLocation
    {
        public static List<StructureType> GetAllowedStructureTypesForContactFunctionLocation()
        {
            return new List<StructureType>() {
                StructureType.LivingUnit,
                StructureType.SubLivingUnit,
                StructureType.CommercialUnit
            };
        }
    }
}
