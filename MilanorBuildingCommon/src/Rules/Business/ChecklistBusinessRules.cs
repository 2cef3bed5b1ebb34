/*
 * Links inspection types to checklist template types and collects the permissions needed for a
 * checklist type. One mapping is rebuilt on each access, and all three methods read from it.
 * Inspection types that have no mapping are not checklist inspections.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Rules.Business
{
    public static class ChecklistBusinessRules
    {
        /// <summary>
        /// Two inspection types, QuickAudit and QuickAuditLite, share the QuickAudit template.
        /// </summary>
        private static IReadOnlyDictionary<InspectionType, TemplateChecklistNodeType?> TemplateChecklistTypeByInspection
        {
            get =>
                new Dictionary<InspectionType, TemplateChecklistNodeType?>
                {
                    {InspectionType.Checklist, TemplateChecklistNodeType.CheckUp },
                    {InspectionType.Janitor, TemplateChecklistNodeType.Janitor },
                    {InspectionType.Systems, TemplateChecklistNodeType.Systems },
                    {InspectionType.QuickAudit, TemplateChecklistNodeType.QuickAudit },
                    {InspectionType.QuickAuditLite, TemplateChecklistNodeType.QuickAudit }
                };
        }

        public static TemplateChecklistNodeType? GetTemplateChecklistTypeForInspectionType(InspectionType inspectionType)
        {
            // Throws KeyNotFoundException for an inspection type that is not in the mapping, so
            // callers should check IsChecklistInspection first.
            return TemplateChecklistTypeByInspection[inspectionType];
        }

        public static bool IsChecklistInspection(InspectionType inspectionType)
        {
            return TemplateChecklistTypeByInspection.ContainsKey(inspectionType);
        }

        public static IReadOnlyList<Permission> GetRequiredPermissionsForChecklistType(TemplateChecklistNodeType? type)
        {
            if(type == TemplateChecklistNodeType.CheckUp) type=null;
            // Checks every InspectionType value, keeps those that map to the given type, and
            // returns one permission for each. The IsChecklistInspection test runs first, so the
            // lookup never throws. For example, QuickAudit yields the permissions for both
            // QuickAudit and QuickAuditLite.
            var inspectionTypes = ((InspectionType[]) (System.Enum.GetValues(typeof(InspectionType)))).ToList();
            var relevantInspectionTypes = inspectionTypes.Where(i => IsChecklistInspection(i) && GetTemplateChecklistTypeForInspectionType(i) == type);
            var reqPermissions = relevantInspectionTypes.Select(i => InspectionBusinessRules.GetRequiredPermissionForInspectionType(i));
            return reqPermissions.ToList();
        }
    }
}
