/*
 * Asks for id reservations per table. Each nested entry names a table and may give nullable
 * remaining and requested counts.
 */
using System.Collections.Generic;

namespace Milanor.Building.Common.Service
{
    public class ReservedIdServiceRequest
    {
        public List<ReservedIdTableRequest> TableRequests { get; set; }

        public class ReservedIdTableRequest
        {
            public string TableName { get; set; }
            public int? RemainingIds { get; set; }
            public int? RequestedIds { get; set; }
        }
    }
}
