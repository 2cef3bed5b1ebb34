/*
 * Base for database rows that are created on the client and synced with the server. It has a
 * nullable SQLite primary key, audit fields, a version, a deleted flag, and flags for local
 * changes and presence on the server.
 */
using Milanor.Building.Common.Model;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table
{
    public abstract class AClientServerEntity : IClientServerEntity, IEntity
    {
        #region Public properties

        [PrimaryKey]
        public int? Id { get; set; }

        public DateTime? ClientCreatedOn { get; set; }

        public DateTime? ClientModifiedOn { get; set; }

        public int Version { get; set; }

        public int? CreatedBy { get; set; }

        public int? ModifiedBy { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsModified { get; set; }

        public bool ExistsOnServer { get; set; }

        #endregion
    }
}
