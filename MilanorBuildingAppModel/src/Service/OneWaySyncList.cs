/*
 * Holds one snapshot of template, login, role, business and maintenance tables as lists typed by
 * shared model interfaces, and converts them back to the app's concrete table classes. When
 * Newtonsoft.Json rebuilds an instance, it calls the constructor marked JsonConstructor. That
 * constructor receives concrete table lists and copies each into its interface-typed property.
 * Code that needs concrete rows calls the Get methods, which filter a property's items down to the
 * matching table class. The Get methods read the properties as they are at call time, so any list
 * assigned later through a setter is what they convert.
 */
namespace Milanor.Building.App.Model.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Milanor.Building.Common.Model;
    using Milanor.Building.Common.Model.Maintenance;
    using Milanor.Building.Common.Model.Template;
    using IStructure = Milanor.Building.Common.Model.Template.IStructure;
    using Milanor.Building.Common.Service;

    using Newtonsoft.Json;

    using MaintenanceTables = Milanor.Building.App.Model.Table.Maintenance;
    using TemplateTables = Milanor.Building.App.Model.Table.Template;
    using Tables = Milanor.Building.App.Model.Table;

    /// <inheritdoc />
    public class OneWaySyncList : IOneWaySyncList
    {
        /// <summary>
        /// Newtonsoft.Json matches each parameter to a JSON property by name and builds it as a
        /// list of concrete table objects, which it could not do for the interface-typed properties
        /// alone because interfaces can't be instantiated. Each argument is then copied into a new
        /// interface-typed list by ToList. Adding or removing items in the caller's list afterwards
        /// doesn't change the property, though the row objects themselves are shared.
        /// </summary>
        [JsonConstructor]
        public OneWaySyncList(
            List<TemplateTables.CheckPoint> templateCheckPoints,
            List<TemplateTables.CheckPointInspectionType> templateCheckPointInspectionTypes,
            List<TemplateTables.CheckPointStructure> templateCheckPointStructures,
            List<TemplateTables.Structure> templateStructures,
            List<TemplateTables.StructureLink> templateStructureLinks,
            List<TemplateTables.IssueObservation> templateIssueObservations,
            List<TemplateTables.ChecklistNode> templateChecklistNodes,
            List<TemplateTables.ChecklistNodeCheckPoint> templateChecklistNodeCheckPoints,
            List<Tables.Login> logins,
            List<Tables.LoginRole> loginRoles,
            List<Tables.Role> roles,
            List<Tables.RolePermission> rolePermissions,
            List<Tables.LoginDevice> loginDevices,
            List<Tables.BusinessProduct> businessProducts,
            List<Tables.BusinessReportSettings> businessReportSettings,
            List<MaintenanceTables.DefaultInterventionTeam> maintenanceDefaultInterventionTeams,
            List<MaintenanceTables.InterventionTeamBuilding> maintenanceInterventionTeamBuildings,
            List<TemplateTables.ChecklistNodeMultimedium> templateChecklistNodeMultimedia,
            List<TemplateTables.Characteristic> templateCharacteristics,
            List<TemplateTables.CharacteristicCategory> templateCharacteristicCategories,
            List<TemplateTables.CharacteristicValue> templateCharacteristicValues,
            List<TemplateTables.CharacteristicLink> templateCharacteristicLinks,
            List<TemplateTables.ChecklistVisibility> templateChecklistVisibilities)
        {
            // These seventeen tables are required: ToList on a null source throws
            // ArgumentNullException, so a payload without any one of them fails construction.
            TemplateCheckPoints = templateCheckPoints.ToList<ICheckPoint>();
            TemplateCheckPointInspectionTypes = templateCheckPointInspectionTypes.ToList<ICheckPointInspectionType>();
            TemplateCheckPointStructures = templateCheckPointStructures.ToList<ICheckPointStructure>();
            TemplateStructures = templateStructures.ToList<IStructure>();
            TemplateStructureLinks = templateStructureLinks.ToList<IStructureLink>();
            TemplateIssueObservations = templateIssueObservations.ToList<ITemplateIssueObservation>();
            TemplateChecklistNodes = templateChecklistNodes.ToList<IChecklistNode>();
            TemplateChecklistNodeCheckPoints = templateChecklistNodeCheckPoints.ToList<IChecklistNodeCheckPoint>();
            LoginRoles = loginRoles.ToList<ILoginRole>();
            Roles = roles.ToList<IRole>();
            RolePermissions = rolePermissions.ToList<IRolePermission>();
            LoginDevices = loginDevices.ToList<ILoginDevice>();
            Logins = logins.ToList<ILogin>();
            BusinessProducts = businessProducts.ToList<IBusinessProduct>();
            BusinessReportSettings = businessReportSettings.ToList<IBusinessReportSettings>();
            MaintenanceDefaultInterventionTeams = maintenanceDefaultInterventionTeams.ToList<IDefaultInterventionTeam>();
            MaintenanceInterventionTeamBuildings = maintenanceInterventionTeamBuildings.ToList<IInterventionTeamBuilding>();
            // The last six tables use the null-conditional operator, so a missing argument leaves
            // its property null instead of throwing. Their Get methods then throw
            // ArgumentNullException when called, because OfType rejects a null source.
            TemplateChecklistNodeMultimedia = templateChecklistNodeMultimedia?.ToList<IChecklistNodeMultimedium>();
            TemplateCharacteristics = templateCharacteristics?.ToList<ICharacteristic>();
            TemplateCharacteristicCategories = templateCharacteristicCategories?.ToList<ICharacteristicCategory>();
            TemplateCharacteristicValues = templateCharacteristicValues?.ToList<ICharacteristicValue>();
            TemplateCharacteristicLinks = templateCharacteristicLinks?.ToList<ICharacteristicLink>();
            TemplateChecklistVisibilities = templateChecklistVisibilities?.ToList<IChecklistVisibility>();

            //This tables aren't being used, marking as nulllable (this is gonna trim the serialized) to save some space
            InterventionTeams = null;
            InterventionTeamContacts = null;
        }

        /// <summary>
        /// Leaves every property null. A caller using this constructor must assign each list it
        /// later reads, since every Get method throws ArgumentNullException on a null property.
        /// </summary>
        public OneWaySyncList()
        {
        }

        /// <summary>
        /// The properties hold interface-typed items, so any implementation can be assigned through
        /// the setters. Only instances of the matching table class come back out of the Get
        /// methods.
        /// </summary>
        public List<ICheckPoint> TemplateCheckPoints { get; set; }

        public List<ICheckPointInspectionType> TemplateCheckPointInspectionTypes { get; set; }

        public List<ICheckPointStructure> TemplateCheckPointStructures { get; set; }

        public List<IStructure> TemplateStructures { get; set; }

        public List<IStructureLink> TemplateStructureLinks { get; set; }

        public List<ITemplateIssueObservation> TemplateIssueObservations { get; set; }

        public List<ILogin> Logins { get; set; }

        public List<ILoginRole> LoginRoles { get; set; }

        public List<IRole> Roles { get; set; }

        public List<IRolePermission> RolePermissions { get; set; }

        public List<ILoginDevice> LoginDevices { get; set; }

        public List<IBusinessProduct> BusinessProducts { get; set; }

        public List<IDefaultInterventionTeam> MaintenanceDefaultInterventionTeams { get; set; }

        public List<IInterventionTeamBuilding> MaintenanceInterventionTeamBuildings { get; set; }

        /// <summary>
        /// Marked Obsolete, so code that reads or writes it gets a compiler warning. The JSON
        /// constructor always sets it to null, and no Get method exposes it.
        /// </summary>
        [Obsolete]
        public List<object> InterventionTeams { get; set; }

        [Obsolete]
        public List<object> InterventionTeamContacts { get; set; }

        public List<IBusinessReportSettings> BusinessReportSettings { get; set; }

        public List<IChecklistNode> TemplateChecklistNodes { get; set; }

        public List<IChecklistVisibility> TemplateChecklistVisibilities { get; set; }

        public List<IChecklistNodeCheckPoint> TemplateChecklistNodeCheckPoints { get; set; }

        public List<IChecklistNodeMultimedium> TemplateChecklistNodeMultimedia { get; set; }

        public List<ICharacteristic> TemplateCharacteristics { get; set; }

        public List<ICharacteristicCategory> TemplateCharacteristicCategories { get; set; }

        public List<ICharacteristicValue> TemplateCharacteristicValues { get; set; }

        public List<ICharacteristicLink> TemplateCharacteristicLinks { get; set; }

        /// <summary>
        /// OfType keeps only items whose runtime type is TemplateTables.CheckPoint or derives from
        /// it, and it skips null entries. For example, a list holding a CheckPoint row, a null and
        /// some other ICheckPoint implementation returns a new list with one item. The result is a
        /// fresh list, so adding to it doesn't change TemplateCheckPoints.
        /// </summary>
        public List<TemplateTables.CheckPoint> GetTemplateCheckPoints()
        {
            return this.TemplateCheckPoints.OfType<TemplateTables.CheckPoint>().ToList();
        }

        public List<TemplateTables.CheckPointInspectionType> GetTemplateCheckPointInspectionTypes()
        {
            return this.TemplateCheckPointInspectionTypes.OfType<TemplateTables.CheckPointInspectionType>().ToList();
        }

        public List<TemplateTables.CheckPointStructure> GetTemplateCheckPointStructures()
        {
            return this.TemplateCheckPointStructures.OfType<TemplateTables.CheckPointStructure>().ToList();
        }

        public List<TemplateTables.Structure> GetTemplateStructures()
        {
            return this.TemplateStructures.OfType<TemplateTables.Structure>().ToList();
        }

        public List<TemplateTables.StructureLink> GetTemplateStructureLinks()
        {
            return this.TemplateStructureLinks.OfType<TemplateTables.StructureLink>().ToList();
        }

        public List<TemplateTables.IssueObservation> GetTemplateIssueObservations()
        {
            return this.TemplateIssueObservations.OfType<TemplateTables.IssueObservation>().ToList();
        }

        /// <summary>
        /// Uses the same filter as the other Get methods. TemplateChecklistVisibilities may be null
        /// after JSON construction, and in that case this throws ArgumentNullException.
        /// </summary>
        public List<TemplateTables.ChecklistVisibility> GetTemplateChecklistVisibility()
        {
            var result = this.TemplateChecklistVisibilities.OfType<TemplateTables.ChecklistVisibility>().ToList();
            return result;
        }

        public List<TemplateTables.ChecklistNode> GetTemplateChecklistNodes()
        {
            var result = this.TemplateChecklistNodes.OfType<TemplateTables.ChecklistNode>().ToList();
            return result;
        }

        public List<TemplateTables.ChecklistNodeCheckPoint> GetTemplateChecklistNodeCheckPoints()
        {
            return this.TemplateChecklistNodeCheckPoints.OfType<TemplateTables.ChecklistNodeCheckPoint>().ToList();
        }

        /// <summary>
        /// Logins, like the other required tables, is non-null after the JSON constructor. After
        /// the parameterless constructor it stays null until it is assigned.
        /// </summary>
        public List<Tables.Login> GetLogins()
        {
            return this.Logins.OfType<Tables.Login>().ToList();
        }

        public List<Tables.LoginRole> GetLoginRoles()
        {
            return this.LoginRoles.OfType<Tables.LoginRole>().ToList();
        }

        public List<Tables.Role> GetRoles()
        {
            return this.Roles.OfType<Tables.Role>().ToList();
        }

        public List<Tables.RolePermission> GetRolePermissions()
        {
            return this.RolePermissions.OfType<Tables.RolePermission>().ToList();
        }

        public List<Tables.LoginDevice> GetLoginDevices()
        {
            return this.LoginDevices.OfType<Tables.LoginDevice>().ToList();
        }

        public List<Tables.BusinessProduct> GetBusinessProducts()
        {
            return this.BusinessProducts.OfType<Tables.BusinessProduct>().ToList();
        }

        public List<Tables.BusinessReportSettings> GetBusinessReportSettings()
        {
            return this.BusinessReportSettings.OfType<Tables.BusinessReportSettings>().ToList();
        }

        /// <summary>
        /// Reads MaintenanceDefaultInterventionTeams; the method name drops the Maintenance prefix
        /// that the property and constructor parameter carry.
        /// </summary>
        public List<MaintenanceTables.DefaultInterventionTeam> GetDefaultInterventionTeams()
        {
            return this.MaintenanceDefaultInterventionTeams.OfType<MaintenanceTables.DefaultInterventionTeam>().ToList();
        }

        public List<MaintenanceTables.InterventionTeamBuilding> GetInterventionTeamBuildings()
        {
            return this.MaintenanceInterventionTeamBuildings.OfType<MaintenanceTables.InterventionTeamBuilding>().ToList();
        }

        /// <summary>
        /// This is one of the six optional tables. It returns the concrete rows, or throws if the
        /// JSON constructor received null for templateChecklistNodeMultimedia.
        /// </summary>
        public List<TemplateTables.ChecklistNodeMultimedium> GetTemplateChecklistNodeMultimedia()
        {
            return this.TemplateChecklistNodeMultimedia.OfType<TemplateTables.ChecklistNodeMultimedium>().ToList();
        }

        public List<TemplateTables.Characteristic> GetTemplateCharacteristics()
        {
            return this.TemplateCharacteristics.OfType<TemplateTables.Characteristic>().ToList();
        }

        public List<TemplateTables.CharacteristicCategory> GetTemplateCharacteristicCategories()
        {
            return this.TemplateCharacteristicCategories.OfType<TemplateTables.CharacteristicCategory>().ToList();
        }

        public List<TemplateTables.CharacteristicValue> GetTemplateCharacteristicValues()
        {
            return this.TemplateCharacteristicValues.OfType<TemplateTables.CharacteristicValue>().ToList();
        }

        public List<TemplateTables.CharacteristicLink> GetTemplateCharacteristicLinks()
        {
            // Items whose runtime type is not TemplateTables.CharacteristicLink are dropped
            // silently rather than reported. A count lower than TemplateCharacteristicLinks.Count
            // therefore means other implementations or nulls were present.
            return this.TemplateCharacteristicLinks.OfType<TemplateTables.CharacteristicLink>().ToList();
        }
    }
}
