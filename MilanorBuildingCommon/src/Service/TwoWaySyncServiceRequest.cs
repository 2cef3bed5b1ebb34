/*
 * Holds a device's changes as two lists of one caller-chosen type, which must implement
 * ITwoWaySyncList.
 */
using System;
using Milanor.Building.Common.Model;
using Newtonsoft.Json;
namespace Milanor.Building.Common.Service
{
    /// <summary>
    /// Device-to-server sync of local changes since LastSync.
    /// </summary>
    public class TwoWaySyncServiceRequest<TTwoWaySyncList> where TTwoWaySyncList : ITwoWaySyncList
    {
        public DateTime? LastSync { get; set; }
        /// <summary>
        /// Edited and newly created entities travel in separate lists.
        /// </summary>
        public TTwoWaySyncList ModifiedEntities { get; set; }
        public TTwoWaySyncList CreatedEntities { get; set; }
    }
}
