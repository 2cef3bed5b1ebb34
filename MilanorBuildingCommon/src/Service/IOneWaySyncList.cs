/*
 * Bundles one settable List per record kind: template check points, structures, observations,
 * checklist nodes and characteristics, along with logins, roles, permissions, devices, business
 * products and intervention team data. Because every property has a setter, callers can swap a
 * whole list at once.
 */
using System.Collections.Generic;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Template;
using Milanor.Building.Common.Model.Maintenance;

namespace Milanor.Building.Common.Service {
	public interface IOneWaySyncList {
		List<ICheckPoint> TemplateCheckPoints { get; set; }
		List<ICheckPointInspectionType> TemplateCheckPointInspectionTypes { get; set; }
		List<ICheckPointStructure> TemplateCheckPointStructures { get; set; }
		/// <summary>
		/// The Model.Template qualifier is needed because both Model and Model.Template are
		/// imported and each declares an IStructure.
		/// </summary>
		List<Model.Template.IStructure> TemplateStructures { get; set; }
		List<IStructureLink> TemplateStructureLinks { get; set; }
		List<ITemplateIssueObservation> TemplateIssueObservations { get; set; }
		List<IChecklistNode> TemplateChecklistNodes { get; set; }
		List<IChecklistNodeCheckPoint> TemplateChecklistNodeCheckPoints { get; set; }
		List<IChecklistNodeMultimedium> TemplateChecklistNodeMultimedia { get; set; }
		List<ICharacteristic> TemplateCharacteristics { get; set; }
		List<ICharacteristicCategory> TemplateCharacteristicCategories { get; set; }
		List<ICharacteristicValue> TemplateCharacteristicValues { get; set; }
		List<ICharacteristicLink> TemplateCharacteristicLinks { get; set; }
		/// <summary>
		/// Login, role, permission, device and business product lists use interfaces from Model.
		/// </summary>
		List<ILogin> Logins { get; set; }
		List<ILoginRole> LoginRoles { get; set; }
		List<IRole> Roles { get; set; }
		List<IRolePermission> RolePermissions { get; set; }
		List<ILoginDevice> LoginDevices { get; set; }
		List<IBusinessProduct> BusinessProducts { get; set; }
		/// <summary>
		/// The default team and team-building lists use Maintenance interfaces keyed by nullable
		/// Guid Ids.
		/// </summary>
		List<IDefaultInterventionTeam> MaintenanceDefaultInterventionTeams { get; set; }
		List<IInterventionTeamBuilding> MaintenanceInterventionTeamBuildings { get; set; }
		/// <summary>
		/// InterventionTeams and InterventionTeamContacts are typed as object, so no interface
		/// shape is enforced and consumers must cast each element.
		/// </summary>
		List<object> InterventionTeams { get; set; }
		List<object> InterventionTeamContacts { get; set; }
	}
}
