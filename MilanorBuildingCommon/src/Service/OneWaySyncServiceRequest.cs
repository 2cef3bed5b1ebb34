/*
 * Carries an optional last-sync timestamp, which stays null unless assigned.
 */
using System;
using Newtonsoft.Json;
using Milanor.Building.Common.Model;

namespace Milanor.Building.Common.Service
{
    public class OneWaySyncServiceRequest
    {
        public DateTime? LastSync { get; set; }
    }
}
