/*
 * Returns two-way sync results on top of ServiceResponse's error fields: the server time, plus
 * created and modified entities in a typed list. Deleted entity ids are grouped under string keys.
 * Unlike the one-way response, it has no Guid-keyed deletions.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Helpers;

namespace Milanor.Building.Common.Service
{
    public class TwoWaySyncServiceResponse<TTwoWaySyncList> : ServiceResponse where TTwoWaySyncList : ITwoWaySyncList
    {
        public TwoWaySyncServiceResponse(Exception exception, string additionalInfo = null) : base(exception, additionalInfo)
        {
        }

        public TwoWaySyncServiceResponse() : base()
        {
        }

        public DateTime ServerDateTime { get; set; }
        public TTwoWaySyncList ModifiedEntities { get; set; }
        public TTwoWaySyncList CreatedEntities { get; set; }
        public Dictionary<string, List<int>> DeletedEntites { get; set; }
    }
}
