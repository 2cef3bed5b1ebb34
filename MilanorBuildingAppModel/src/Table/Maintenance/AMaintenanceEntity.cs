/*
 * Base class for the maintenance tables, giving each row a nullable Guid primary key, creation and
 * modification times and user ids, a Version counter, and the IsDeleted, IsModified and
 * ExistsOnServer flags.
 */
using Milanor.Building.Common.Model.Maintenance;
using SQLite;
using System;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    public abstract class AMaintenanceEntity : IMaintenanceEntity
    {
        [PrimaryKey] 
        public Guid? Id { get; set; }

        public DateTimeOffset? CreatedOn { get; set; }
        public DateTimeOffset? ModifiedOn { get; set; }
        public int Version { get; set; }

        public int? CreatedBy { get; set; }
        public int? ModifiedBy { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsModified { get; set; }
        public bool ExistsOnServer { get; set; }
    }
}
