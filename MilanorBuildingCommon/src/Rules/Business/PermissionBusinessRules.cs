/*
 * Decides which permissions a customer gets from the products it holds, and lists permission sets
 * used elsewhere: the default set, crucial manager permissions, inspection execute permissions and
 * a grouping by area. AvailablePermissionsByProducts picks one subscription tier's list by a fixed
 * priority, falling back to DefaultPermissions, and then adds the Intake list when that product is
 * present. The per-tier lists live in private methods reached through the parameterless
 * AvailablePermissionsByProduct. That method builds a fresh dictionary of fresh lists on each
 * call, so adding to a returned list never changes what a later call sees.
 */
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.Common.Rules.Business
{
	public static class PermissionBusinessRules
	{
		/// <summary>
		/// A read-only array holding only Permission.Inspect. It is copied with ToList before use
		/// in AvailablePermissionsByProducts, so the added Intake entry never reaches this array.
		/// </summary>
		public static IReadOnlyList<Permission> DefaultPermissions { get; } = new[]
		{
			Permission.Inspect
		};

		public static List<Permission> GetCrucialManagerPermissions() => new List<Permission>
		{
			Permission.Manager,
			Permission.UserManagement,
			Permission.Payment
		};

		/// <summary>
		/// These are the same nine execute permissions that
		/// InspectionBusinessRules.GetRequiredPermissionForInspectionType returns, one per
		/// schedulable inspection type.
		/// </summary>
		public static List<Permission> GetExecuteInspectionPermissions() => new List<Permission>
		{
			Permission.InspectionsExecuteInspect,
			Permission.InspectionsExecuteCheckUp,
			Permission.InspectionsExecuteChecklist,
			Permission.InspectionsExecuteMeterReading,
			Permission.InspectionsExecuteQuickAudit,
			Permission.InspectionsExecuteQuickAuditLite,
			Permission.InspectionsExecuteSystems,
			Permission.InspectionsExecuteJanitor,
			Permission.InspectionsExecuteIntake
		};

		/// <summary>
		/// Each listed permission sits in exactly one group. Some permissions used by the tier
		/// lists, such as ManagerBuildingDashboardView and BuildingIssueMultipleJobs, belong to no
		/// group, and so does the default Permission.Inspect.
		/// </summary>
		public static Dictionary<PermissionGroup, List<Permission>> GetGroupedPermissions() => new Dictionary<PermissionGroup, List<Permission>>()
		{
			{
				PermissionGroup.BuildingManager,
				new List<Permission>(){
					Permission.Manager,
					Permission.UserManagement,
					 Permission.RolesEdit,
					 Permission.DevicesView,
					Permission.Payment,
					Permission.Upgrade,
					Permission.ManagerCompanyInfoLogoUploadView,
					Permission.ReportSettingsView,
					Permission.PartnerManagement
				}
			},
			{
				PermissionGroup.Buildings,
				new List<Permission>(){
					Permission.BuildingsAdd,
					 Permission.BuildingsView,
					 Permission.BuildingsEdit,
					Permission.EditOnTheGo,
					Permission.ManagerBuildingStructureView,
					Permission.ManagerBuildingIssuesView,
					Permission.ManagerBuildingMetersView,
					Permission.ManagerBuildingChecklistsView
				}
			},
			{
				PermissionGroup.Inspections,
				new List<Permission>(){
					Permission.InspectionsView,
					 Permission.InspectionsEdit,
					 Permission.InspectionAssignExecutor,
					 Permission.InspectionsExecuteCheckUp,
					 Permission.InspectionsExecuteInspect,
					 Permission.InspectionsExecuteChecklist,
					 Permission.InspectionsExecuteMeterReading,
					 Permission.InspectionsExecuteQuickAudit,
					 Permission.InspectionsExecuteQuickAuditLite,
					 Permission.InspectionsExecuteSystems,
					 Permission.InspectionsExecuteJanitor,
					 Permission.InspectionsExecuteIntake,
					Permission.EditJobs
				}
			},
			{
				PermissionGroup.Issues,
				new List<Permission>(){
					Permission.IssueResolve
				}
			},
			{
				PermissionGroup.Contacts,
				new List<Permission>()
				{
					Permission.ContactsView,
					Permission.ContactsEdit
				}
			},
			{
				PermissionGroup.Documents,
				new List<Permission>()
				{
					Permission.DocumentsView,
					Permission.DocumentsEdit
				}
			}
		};

		/// <summary>
		/// DemoSubscription and Subscription both map to the Go list, so they grant the same
		/// permissions. Intake maps only to its execute permission, and
		/// AvailablePermissionsByProducts only ever adds it on top of the chosen tier.
		/// </summary>
		public static Dictionary<BuildingProductType, List<Permission>> AvailablePermissionsByProduct() => new Dictionary<BuildingProductType, List<Permission>>
			{
				{ BuildingProductType.DemoSubscription, GetPermissionsForGoSubscription() },
				{ BuildingProductType.LiteSubscription, GetPermissionsForLiteSubscription() },
				{ BuildingProductType.Subscription, GetPermissionsForGoSubscription() },
				{ BuildingProductType.ProSubscription, GetPermissionsForProSubscription() },
				{ BuildingProductType.PremiumSubscription, GetPermissionsForPremiumSubscription() },
				{ BuildingProductType.Intake, new List<Permission>
				{
					Permission.InspectionsExecuteIntake
				}}
			};

		/// <summary>
		/// Lite can execute only meter reading and QuickAuditLite inspections. It is the only tier
		/// that includes QuickAuditLite, ManagerBuildingExecutorsView, ManagerBuildingHistoryView
		/// and ManagerCompanyInfoLogoUploadView.
		/// </summary>
		private static List<Permission> GetPermissionsForLiteSubscription() => new List<Permission>
		{
			Permission.Manager,
			Permission.UserManagement,
			Permission.PartnerManagement,
			Permission.Payment,
			Permission.BuildingsAdd,
			Permission.BuildingsView,
			Permission.BuildingsEdit,
			Permission.EditOnTheGo,
			Permission.InspectionsView,
			Permission.InspectionsEdit,
			Permission.InspectionsExecuteMeterReading,
			Permission.InspectionsExecuteQuickAuditLite,
			Permission.IssueResolve,
			Permission.EditJobs,
			Permission.Upgrade,
			Permission.ManagerBuildingExecutorsView,
			Permission.ManagerCompanyInfoLogoUploadView,
			Permission.ManagerBuildingHistoryView,
			Permission.ManagerBuildingChecklistsView
		};

		/// <summary>
		/// Shared by Subscription and DemoSubscription. Compared with Lite, it adds role, device,
		/// document, report-settings and dashboard permissions, QuickAudit execution and executor
		/// assignment, and it leaves out QuickAuditLite.
		/// </summary>
		private static List<Permission> GetPermissionsForGoSubscription() => new List<Permission>
		{
			Permission.Manager,
			Permission.UserManagement,
			Permission.PartnerManagement,
			Permission.RolesEdit,
			Permission.DevicesView,
			Permission.Payment,
			Permission.BuildingsAdd,
			Permission.BuildingsView,
			Permission.BuildingsEdit,
			Permission.EditOnTheGo,
			Permission.InspectionsView,
			Permission.InspectionsEdit,
			Permission.InspectionAssignExecutor,
			Permission.InspectionsExecuteMeterReading,
			Permission.InspectionsExecuteQuickAudit,
			Permission.IssueResolve,
			Permission.DocumentsEdit,
			Permission.DocumentsView,
			Permission.EditJobs,
			Permission.Upgrade,
			Permission.ReportSettingsView,
			Permission.ManagerBuildingDashboardView,
			Permission.ManagerBuildingStructureView,
			Permission.ManagerBuildingIssuesView,
			Permission.ManagerBuildingMetersView,
			Permission.ManagerBuildingChecklistsView,
			Permission.BuildingIssueMultipleJobs
		};

		/// <summary>
		/// Adds to the Go list the Inspect, Systems and Janitor execute permissions and both
		/// contacts permissions.
		/// </summary>
		private static List<Permission> GetPermissionsForProSubscription() => new List<Permission>
		{
			Permission.Manager,
			Permission.UserManagement,
			Permission.PartnerManagement,
			Permission.RolesEdit,
			Permission.DevicesView,
			Permission.Payment,
			Permission.BuildingsAdd,
			Permission.BuildingsView,
			Permission.BuildingsEdit,
			Permission.EditOnTheGo,
			Permission.InspectionsView,
			Permission.InspectionsEdit,
			Permission.InspectionAssignExecutor,
			Permission.InspectionsExecuteInspect,
			Permission.InspectionsExecuteMeterReading,
			Permission.InspectionsExecuteQuickAudit,
			Permission.InspectionsExecuteSystems,
			Permission.InspectionsExecuteJanitor,
			Permission.IssueResolve,
			Permission.ContactsView,
			Permission.ContactsEdit,
			Permission.DocumentsEdit,
			Permission.DocumentsView,
			Permission.EditJobs,
			Permission.Upgrade,
			Permission.ReportSettingsView,
			Permission.ReportSettingsView,
			Permission.ManagerBuildingDashboardView,
			Permission.ManagerBuildingStructureView,
			Permission.ManagerBuildingIssuesView,
			Permission.ManagerBuildingMetersView,
			Permission.ManagerBuildingChecklistsView,
			Permission.BuildingIssueMultipleJobs
		};

		/// <summary>
		/// Premium is the only tier that grants CheckUp and Checklist execution; unlike Pro, it has
		/// no Payment or Upgrade entry.
		/// </summary>
		private static List<Permission> GetPermissionsForPremiumSubscription() => new List<Permission>
		{
			Permission.Manager,
			Permission.UserManagement,
			Permission.PartnerManagement,
			Permission.RolesEdit,
			Permission.DevicesView,
			Permission.BuildingsAdd,
			Permission.BuildingsView,
			Permission.BuildingsEdit,
			Permission.EditOnTheGo,
			Permission.InspectionsView,
			Permission.InspectionsEdit,
			Permission.InspectionAssignExecutor,
			Permission.InspectionsExecuteCheckUp,
			Permission.InspectionsExecuteInspect,
			Permission.InspectionsExecuteChecklist,
			Permission.InspectionsExecuteMeterReading,
			Permission.InspectionsExecuteQuickAudit,
			Permission.InspectionsExecuteSystems,
			Permission.InspectionsExecuteJanitor,
			Permission.IssueResolve,
			Permission.ContactsView,
			Permission.ContactsEdit,
			Permission.DocumentsEdit,
			Permission.DocumentsView,
			Permission.EditJobs,
			Permission.ReportSettingsView,
			Permission.ReportSettingsView,
			Permission.ManagerBuildingDashboardView,
			Permission.ManagerBuildingStructureView,
			Permission.ManagerBuildingIssuesView,
			Permission.ManagerBuildingMetersView,
			Permission.ManagerBuildingChecklistsView,
			Permission.BuildingIssueMultipleJobs
		};

		/// <summary>
		/// Wraps the single product in a list so the same priority and Intake rules apply. For
		/// Intake alone, the result is Permission.Inspect plus InspectionsExecuteIntake.
		/// </summary>
		public static List<Permission> AvailablePermissionsByProduct(BuildingProductType businessProduct)
		{
			return AvailablePermissionsByProducts(new List<BuildingProductType>() { businessProduct });
		}

		/// <summary>
		/// Only the highest-priority tier present is used, never a union of tiers. With Lite and
		/// Pro together the result is the Pro list, which lacks QuickAuditLite. An empty list
		/// yields just Permission.Inspect, and a null list throws at the first Contains call.
		/// </summary>
		public static List<Permission> AvailablePermissionsByProducts(List<BuildingProductType> businessProducts)
		{
			List<Permission> permissions;

			// Priority runs Premium, Pro, Demo, Subscription, Lite. Demo and Subscription resolve
			// to the same Go list, so their relative order does not change the result.
			if (businessProducts.Contains(BuildingProductType.PremiumSubscription))
				permissions = AvailablePermissionsByProduct()[BuildingProductType.PremiumSubscription];
			else if (businessProducts.Contains(BuildingProductType.ProSubscription))
				permissions = AvailablePermissionsByProduct()[BuildingProductType.ProSubscription];
			else if (businessProducts.Contains(BuildingProductType.DemoSubscription))
				permissions = AvailablePermissionsByProduct()[BuildingProductType.DemoSubscription];
			else if (businessProducts.Contains(BuildingProductType.Subscription))
				permissions = AvailablePermissionsByProduct()[BuildingProductType.Subscription];
			else if (businessProducts.Contains(BuildingProductType.LiteSubscription))
				permissions = AvailablePermissionsByProduct()[BuildingProductType.LiteSubscription];
			else
				permissions = DefaultPermissions.ToList();

			// Intake is added after a tier is chosen, whichever tier that is. No tier list already
			// holds InspectionsExecuteIntake, so it is never duplicated. Example: Lite plus Intake
			// gives the 19 Lite permissions plus InspectionsExecuteIntake, 20 in total.
			if (businessProducts.Contains(BuildingProductType.Intake))
				permissions.AddRange(AvailablePermissionsByProduct()[BuildingProductType.Intake]);

			return permissions;
		}
	}
}
