/*
 * Declares fetching reserved ids into a given database, with an asynchronous and a blocking
 * variant; the progress reporter and the per-table request are optional.
 */
using Milanor.Building.App.Model;
using System;
using System.Threading.Tasks;
using Milanor.Building.Common.Service;

namespace Milanor.Building.App.DAL
{
    public interface IReservedIdService
    {
        Task GetReservedIds(IBuildingDatabase buildingDatabase, IProgress<SyncProgress> syncProgress = null, ReservedIdServiceRequest.ReservedIdTableRequest reservedIdTableRequest = null);
        /// <summary>
        /// The blocking variant takes the same arguments as the asynchronous one.
        /// </summary>
        void GetReservedIdsSync(IBuildingDatabase buildingDatabase, IProgress<SyncProgress> syncProgress = null, ReservedIdServiceRequest.ReservedIdTableRequest reservedIdTableRequest = null);
    }
}
