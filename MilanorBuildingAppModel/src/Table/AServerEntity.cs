/*
 * Base for server-side rows: a nullable SQLite primary key, creator and modifier ids and a deleted
 * flag, without client timestamps, version or sync flags.
 */
using Milanor.Building.Common.Model;
using SQLite;

namespace Milanor.Building.App.Model.Table
{
    public abstract class AServerEntity : IServerEntity, IEntity
    {
        #region Public properties

        [PrimaryKey]
        public int? Id { get; set; }

        public int? CreatedBy { get; set; }

        public int? ModifiedBy { get; set; }

        public bool IsDeleted { get; set; }

        #endregion
    }
}
