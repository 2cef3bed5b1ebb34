/*
 * Reads and adds intervention teams and leaves out rows flagged IsDeleted. Both team availability
 * for a building and the default team for an action type are matched through the Guid of the
 * building's Structure row, not through its integer Id. Callers therefore pass a structure Id,
 * which is first resolved to that Guid. Teams flagged IsLinkedToAllBuildings count as available
 * for every building, whether or not they have link rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
    internal class InterventionTeamService : BaseService, IInterventionTeamService
    {
        public InterventionTeamService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {

        }

        /// <summary>
        /// Collects the team ids linked to the root structure's Guid through non-deleted link rows,
        /// then filters all non-deleted teams in memory. For example, a team linked only to another
        /// building is still included when IsLinkedToAllBuildings is true.
        /// </summary>
        public List<InterventionTeam> GetAvailableInterventionTeams(int rootStructureId)
        {
            try
            {
                var rootStructure = Database.Get<Structure>(rootStructureId, false);

                var interventionTeamIds = Database.Table<InterventionTeamBuilding>().Where(e =>
                        e.IsDeleted == false && e.BuildingGuid != null && e.BuildingGuid == rootStructure.Guid)
                    .Select(i => i.InterventionTeamId).ToList();

                var interventionTeams = Database.Table<InterventionTeam>().Where(e => e.IsDeleted == false).ToList();

                interventionTeams = interventionTeams.Where(e =>
                    interventionTeamIds.Contains(e.Id.Value) || e.IsLinkedToAllBuildings).ToList();

                return interventionTeams;
            }
            catch (Exception e)
            {
                throw HandleException(e, "Error during getting all available InterventionTeams");
            }
        }

        /// <summary>
        /// Returns null when no team has that Id or the matching team is flagged deleted.
        /// </summary>
        public InterventionTeam Get(Guid interventionTeamId)
        {
            try
            {
                return Database.Table<InterventionTeam>().FirstOrDefault(e => e.Id == interventionTeamId && e.IsDeleted == false);
            }
            catch (Exception e)
            {

                throw HandleException(e, $"Error getting interventionTeam with Id {interventionTeamId}");
            }
        }

        public InterventionTeam GetDefaultInterventionTeamForActionType(ActionType actionType, int buildingStructureId)
        {
            try
            {
                // Single throws when no non-deleted structure has this Id. That exception goes
                // through HandleException like any other failure here.
                var buildingStructure = Database.Table<Structure>().Single(s => s.Id == buildingStructureId && !s.IsDeleted);

                // Action types are compared as integers. FirstOrDefault takes the first matching
                // default without any ordering being applied.
                var interventionTeamId = Database.Table<DefaultInterventionTeam>().FirstOrDefault(e => (int) e.ActionType == (int) actionType && e.BuildingGuid != null && e.BuildingGuid == buildingStructure.Guid && e.IsDeleted == false)?.InterventionTeamId;
                // Gives null when no default is configured, and also when the configured team is
                // deleted, because Get filters deleted teams.
                return interventionTeamId.HasValue ? Get(interventionTeamId.Value) : null;
            }
            catch (Exception e)
            {

                throw HandleException(e, $"Error getting default interventionTeam for ActionType {actionType}");
            }
        }

        /// <summary>
        /// The error message reads interventionTeam?.Id, so building the message does not itself
        /// fail on a null team.
        /// </summary>
        public async Task Add(InterventionTeam interventionTeam)
        {
            try
            {
                await Database.InsertAsync<InterventionTeam>(interventionTeam, false);
            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Error adding interventionTeam with Id '{interventionTeam?.Id}'");
            }
        }

    }
}
