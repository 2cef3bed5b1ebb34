// Stand-in for the app maker's web service: its stored data, kept in memory and written to data/store.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    /// <summary>One stored row: the entity as JSON plus what the server keeps about it.</summary>
    public class Row
    {
        public JObject Data { get; set; }
        public int BusinessId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string DeviceToken { get; set; }

        public bool IsDeleted => (bool?)Data["IsDeleted"] ?? false;
        public string Key => Data["Id"]?.ToString();
    }

    /// <summary>
    /// Every table the service keeps, by name, each a map of id to row. One lock guards it all;
    /// after each change the whole store is written to its file.
    /// </summary>
    public class Store
    {
        public Dictionary<string, Dictionary<string, Row>> Tables { get; set; } = new Dictionary<string, Dictionary<string, Row>>();

        /// <summary>The next free id per table; ids handed out are never handed out again.</summary>
        public Dictionary<string, int> NextIds { get; set; } = new Dictionary<string, int>();

        public DateTime LastTime { get; set; }

        [JsonIgnore] public string DataFolder { get; private set; }
        [JsonIgnore] public readonly object Lock = new object();

        public static Store Open(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Directory.CreateDirectory(Path.Combine(dataFolder, "files"));
            var file = Path.Combine(dataFolder, "store.json");
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
            var store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file), settings) : new Store();
            store.DataFolder = dataFolder;
            return store;
        }

        public void Save()
        {
            var file = Path.Combine(DataFolder, "store.json");
            File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(this));
            File.Move(file + ".tmp", file, true);
        }

        /// <summary>The server clock (UTC), strictly increasing so no two changes share a time.</summary>
        public DateTime Now()
        {
            var now = DateTime.UtcNow;
            if (now <= LastTime) now = LastTime.AddTicks(1);
            LastTime = now;
            return now;
        }

        public Dictionary<string, Row> Table(string name)
        {
            if (!Tables.TryGetValue(name, out var table))
                Tables[name] = table = new Dictionary<string, Row>();
            return table;
        }

        /// <summary>Hands out count consecutive ids of a table, as [start, start + count).</summary>
        public int TakeIds(string table, int count)
        {
            if (!NextIds.TryGetValue(table, out var start)) start = 1;
            NextIds[table] = start + count;
            return start;
        }

        public int NewId(string table) => TakeIds(table, 1);

        /// <summary>Adds a row made by the server itself, with an id of its own.</summary>
        public Row Add(string table, string idTable, int businessId, JObject data)
        {
            DropNulls(data);
            data["Id"] = NewId(idTable);
            var now = Now();
            var row = new Row { Data = data, BusinessId = businessId, CreatedOn = now, ModifiedOn = now };
            Table(table)[row.Key] = row;
            return row;
        }

        /// <summary>Nulls are left out, as the app writes them.</summary>
        public static void DropNulls(JObject data)
        {
            foreach (var property in data.Properties().Where(p => p.Value.Type == JTokenType.Null).ToList())
                property.Remove();
        }

        public void Touch(Row row)
        {
            row.ModifiedOn = Now();
        }

        public IEnumerable<Row> Rows(string table) => Tables.TryGetValue(table, out var t) ? t.Values : Enumerable.Empty<Row>();

        public Row Find(string table, object id) => id != null && Tables.TryGetValue(table, out var t) && t.TryGetValue(id.ToString(), out var row) ? row : null;
    }
}
