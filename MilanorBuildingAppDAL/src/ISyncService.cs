/*
 * Contract for syncing with optional progress reporting, error syncing, document generation, and
 * an app update check that yields an UpdateType.
 */
using Milanor.Building.App.Model;
using Milanor.Building.Common.Service;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface ISyncService
    {
        Task Sync(IProgress<SyncProgress> syncProgress = null);
        void GenerateDocuments();
        Task ErrorSync();
        Task<UpdateType> CheckAppUpdate(string appIdentifier, string currentVersion);
    }
}
