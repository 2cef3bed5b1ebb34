/*
 * Declares the app's local SQLite store: the current login, setup and clearing, and synchronous
 * and asynchronous get, insert, update, delete and raw query calls. Entities are keyed by int ids,
 * while maintenance entities use Guid ids through their own overloads. Several writes take a
 * fromServer flag telling whether the item came from the server. Transactions are opened through
 * CreateTransactionScope.
 */
using Milanor.Building.App.Model.Table;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IBuildingDatabase
    {
        /// <summary>
        /// Both the login object and its id are exposed; the id is nullable.
        /// </summary>
        IAppLogin CurrentLogin { get; }
        int? CurrentLoginId { get; }

        void Init();
        /// <summary>
        /// Locking is on by default and can be turned off through withLock.
        /// </summary>
        void ClearDatabase(bool withLock = true);
        void SetCurrentLogin(Login login);
        /// <summary>
        /// Returns a sqlite-net TableQuery, which runs only when it is enumerated or materialised.
        /// </summary>
        TableQuery<T> Table<T>() where T : new();
        /// <summary>
        /// Get accepts allowDeleted, while Find takes only the id.
        /// </summary>
        T Get<T>(int id, bool allowDeleted = false) where T : new();
        T Find<T>(int id) where T : new();
        void InsertFromServer<T>(T item) where T : AClientServerEntity, new();
        Task InsertAsync<T>(T item, bool fromServer = false) where T : AClientServerEntity, new();
        void Update<T>(T item, bool fromServer = false) where T : AClientServerEntity;
        Task InsertAllAsync<T>(List<T> items, bool fromServer = false) where T : AClientServerEntity, new();
        void Insert<T>(T item) where T : IEntity;
        /// <summary>
        /// T must be given explicitly, because the item is typed as IEntity and T cannot be
        /// inferred from it.
        /// </summary>
        void Update<T>(IEntity item) where T : IEntity;
        void Delete<T>(int id) where T : IEntity, new();
        List<T> Query<T>(string query, params object[] args) where T : new();
        int Execute(string query, params object[] args);
        T ExecuteScalar<T>(string query, params object[] args);
        Task<T> GetAsync<T>(int id) where T : new();
        Task<T> FindAsync<T>(int id) where T : new();
        Task UpdateAsync<T>(T item, bool fromServer = false) where T : AClientServerEntity;
        /// <summary>
        /// As with the synchronous overload, T has to be stated at the call.
        /// </summary>
        Task UpdateAsync<T>(IEntity item) where T : IEntity;
        Task DeleteAsync<T>(int id) where T : IEntity, new();
        Task<List<T>> QueryAsync<T>(string query, params object[] args) where T : new();
        Task<int> ExecuteAsync(string query, params object[] args);
        Task<T> ExecuteScalarAsync<T>(string query, params object[] args);
        /// <summary>
        /// The maintenance overloads also take the item through the interface, so T is given
        /// explicitly.
        /// </summary>
        Task InsertAsync<T>(Model.Table.Maintenance.IMaintenanceEntity item, bool fromServer = false) where T : Model.Table.Maintenance.IMaintenanceEntity;
        Task UpdateAsync<T>(Model.Table.Maintenance.IMaintenanceEntity item, bool fromServer = false) where T : Model.Table.Maintenance.IMaintenanceEntity;
        /// <summary>
        /// Guid-keyed reads require T to be a class implementing IMaintenanceEntity.
        /// </summary>
        Task<T> GetAsync<T>(Guid id, bool allowDeleted = false) where T : class, Model.Table.Maintenance.IMaintenanceEntity, new();
        Task<T> FindAsync<T>(Guid id) where T : class, Model.Table.Maintenance.IMaintenanceEntity, new();
        Task DeleteAsync<T>(Guid id) where T : class, Model.Table.Maintenance.IMaintenanceEntity, new();
        /// <summary>
        /// Transactions come as a scope object rather than as begin and commit calls on this
        /// interface.
        /// </summary>
        ITransactionScope CreateTransactionScope();
    }
}
