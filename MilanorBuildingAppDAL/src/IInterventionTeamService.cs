/*
 * Declares listing intervention teams available for a building, reading one by Guid, finding the
 * default team for an action type in a building, and adding one.
 */
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IInterventionTeamService
    {
        List<InterventionTeam> GetAvailableInterventionTeams(int rootStructureId);
        InterventionTeam Get(Guid interventionTeamId);
        InterventionTeam GetDefaultInterventionTeamForActionType(ActionType actionType, int buildingStructureId);
        Task Add(InterventionTeam interventionTeam);
    }
}
