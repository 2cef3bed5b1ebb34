/*
 * Maintenance entity with a nullable Guid id instead of IEntity's integer id, plus a deleted flag.
 */
using System;

namespace Milanor.Building.App.Model.Table.Maintenance
{
    public interface IMaintenanceEntity
    {
        Guid? Id { get; set; }
        bool IsDeleted { get; set; }
    }
}
