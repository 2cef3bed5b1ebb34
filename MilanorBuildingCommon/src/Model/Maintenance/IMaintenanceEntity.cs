/*
 * Base for maintenance records: a nullable Guid Id plus nullable creation and modification
 * timestamps that carry offsets.
 */
using System;

namespace Milanor.Building.Common.Model.Maintenance {
	public interface IMaintenanceEntity : IClientServerBaseEntity {
		Guid? Id { get; set; }
		DateTimeOffset? CreatedOn { get; set; }
		DateTimeOffset? ModifiedOn { get; set; }
	}
}
