/*
 * One page of results plus a total count, with Content serialized under the JSON name Items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Milanor.Building.Common.Model
{
    public class PagedList<T>
    {
        public int Total { get; set; }
        public int Page { get; set; }

        [JsonProperty("Items")]
        public List<T> Content { get; set; }
    }
}
