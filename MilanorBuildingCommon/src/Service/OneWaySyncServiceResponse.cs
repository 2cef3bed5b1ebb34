/*
 * Returns one-way sync results on top of ServiceResponse's error fields: the server time, plus
 * created and modified entities in a typed list. Deleted entities are given as id lists grouped
 * under string keys, with integer ids and Guid ids kept in separate dictionaries.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Helpers;

namespace Milanor.Building.Common.Service
{
    public class OneWaySyncServiceResponse<TOneWaySyncList> : ServiceResponse where TOneWaySyncList : IOneWaySyncList
    {
        public OneWaySyncServiceResponse(Exception exception, string additionalInfo = null) : base(exception, additionalInfo)
        {

        }
        public OneWaySyncServiceResponse() : base()
        {
        }

        /// <summary>
        /// Neither constructor sets this, so it stays DateTime.MinValue unless assigned.
        /// </summary>
        public DateTime ServerDateTime { get; set; }
        public TOneWaySyncList CreatedEntities { get; set; }
        public TOneWaySyncList ModifiedEntities { get; set; }
        public Dictionary<string, List<int>> DeletedEntities { get; set; }
		public Dictionary<string, List<Guid>> DeletedMaintenanceEntities { get; set; }

	}
}
