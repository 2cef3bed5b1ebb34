// Stand-in for the app maker's web service: one-way and two-way sync, answered from the stored rows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    public partial class Api
    {
        /// <summary>
        /// Sorts a row for a device that last synced at lastSync: without lastSync every live row
        /// is new to it; otherwise rows changed since go out as created when they are younger
        /// than lastSync, else as modified (a soft delete included). Null: the device has it.
        /// </summary>
        private static string Classify(Row row, DateTime? lastSync)
        {
            if (lastSync == null) return row.IsDeleted ? null : "Created";
            if (row.ModifiedOn <= lastSync) return null;
            if (row.CreatedOn > lastSync) return row.IsDeleted ? null : "Created";
            return row.IsDeleted ? "Deleted" : "Modified";
        }

        /// <summary>The rows of a one-way list that the business may see.</summary>
        private IEnumerable<Row> OneWayRows(string list, int businessId)
        {
            return list.StartsWith("Template") ? _templates.Rows(list) : _store.Rows(list).Where(r => r.BusinessId == businessId);
        }

        private static JObject OneWayRowForApp(string list, Row row) => list == "Logins" ? LoginForApp(row) : (JObject)row.Data.DeepClone();

        /// <summary>
        /// E8 POST sync/oneway: templates, the business's logins, roles, role permissions, login
        /// devices, products and report settings changed since LastSync; soft-deleted ones by id
        /// in DeletedEntities.
        /// </summary>
        public async Task OneWay(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            JObject response;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out var code);
                if (login == null)
                    response = Response(code);
                else
                {
                    var lastSync = body.GetTime("LastSync");
                    var created = new JObject();
                    var modified = new JObject();
                    var deleted = new JObject();
                    foreach (var (list, table) in Names.OneWayLists)
                    {
                        var createdRows = new JArray();
                        var modifiedRows = new JArray();
                        var deletedIds = new JArray();
                        foreach (var row in OneWayRows(list, login.BusinessId))
                        {
                            switch (Classify(row, lastSync))
                            {
                                case "Created": createdRows.Add(OneWayRowForApp(list, row)); break;
                                case "Modified": modifiedRows.Add(OneWayRowForApp(list, row)); break;
                                case "Deleted": deletedIds.Add(row.Data["Id"]); break;
                            }
                        }
                        created[list] = createdRows;
                        modified[list] = modifiedRows;
                        if (deletedIds.Count > 0) deleted[table] = deletedIds;
                    }
                    response = new JObject
                    {
                        ["Code"] = Codes.LoggedIn,
                        ["ServerDateTime"] = _store.Now(),
                        ["CreatedEntities"] = created,
                        ["ModifiedEntities"] = modified,
                        ["DeletedEntities"] = deleted,
                        ["DeletedMaintenanceEntities"] = new JObject()
                    };
                    _store.Save();
                }
            }
            await Write(context, response);
        }

        /// <summary>
        /// E9 POST sync/twoway: stores every row the device sends (created or modified, soft
        /// deletes included) under the id the device gave it, echoes each back as modified so the
        /// device counts it as synced, and adds what others changed since LastSync.
        /// </summary>
        public async Task TwoWay(HttpContext context)
        {
            var body = await Json.ReadBody(context) as JObject;
            JObject response;
            lock (_store.Lock)
            {
                var login = Authenticate(context, out var code);
                if (login == null)
                    response = Response(code);
                else
                {
                    var lastSync = body.GetTime("LastSync");
                    var deviceToken = DeviceToken(context);
                    var created = new JObject();
                    var modified = new JObject();
                    foreach (var (list, _) in Names.TwoWayLists)
                    {
                        created[list] = new JArray();
                        modified[list] = new JArray();
                    }

                    var echoed = new HashSet<string>();
                    foreach (var sent in new[] { body.Get("CreatedEntities") as JObject, body.Get("ModifiedEntities") as JObject })
                    {
                        foreach (var (list, entity) in Names.TwoWayLists)
                        {
                            foreach (var item in (sent.Get(list) as JArray ?? new JArray()).Children<JObject>())
                            {
                                var row = StoreFromDevice(list, entity, item, login, deviceToken);
                                if (row != null && echoed.Add(list + "/" + row.Key))
                                    ((JArray)modified[list]).Add(row.Data.DeepClone());
                            }
                        }
                    }

                    foreach (var (list, _) in Names.TwoWayLists)
                    {
                        foreach (var row in _store.Rows(list).Where(r => r.BusinessId == login.BusinessId && !echoed.Contains(list + "/" + r.Key)))
                        {
                            var kind = Classify(row, lastSync);
                            if (kind == "Created") ((JArray)created[list]).Add(row.Data.DeepClone());
                            else if (kind != null) ((JArray)modified[list]).Add(row.Data.DeepClone());
                        }
                    }

                    response = new JObject
                    {
                        ["Code"] = Codes.LoggedIn,
                        ["ServerDateTime"] = _store.Now(),
                        ["CreatedEntities"] = created,
                        ["ModifiedEntities"] = modified,
                        ["DeletedEntites"] = new JObject()
                    };
                    _store.Save();
                }
            }
            await Write(context, response);
        }

        /// <summary>
        /// Keeps a row sent by a device, as sent, with the server's own fields: the version goes
        /// up, and a multimedium keeps the file store fields the server filled in and tells no
        /// device it has the file. A row id held by another business is refused.
        /// </summary>
        private Row StoreFromDevice(string list, string entity, JObject item, Row login, string deviceToken)
        {
            var id = item.Get("Id");
            if (id == null || id.Type == JTokenType.Null) return null;
            var key = id.ToString();
            var table = _store.Table(list);
            table.TryGetValue(key, out var existing);
            if (existing != null && existing.BusinessId != login.BusinessId)
            {
                Console.WriteLine($"Refused {list} {key} from login {login.Data["Id"]}: the id belongs to another business.");
                return null;
            }

            // An id the server never granted is taken out of the table's counter all the same,
            // so the server never grants it later.
            if (id.Type == JTokenType.Integer && (!_store.NextIds.TryGetValue(entity, out var next) || (int)id >= next))
                _store.NextIds[entity] = (int)id + 1;

            var data = (JObject)item.DeepClone();
            data["ExistsOnServer"] = true;
            data["IsModified"] = false;
            data["Version"] = Math.Max(existing?.Data.GetInt("Version") ?? 0, item.GetInt("Version") ?? 0) + 1;
            if (list == "Multimedia")
            {
                data["HasFile"] = false;
                data["HasEditedFile"] = false;
                foreach (var field in new[] { "FileStoreId", "FileStoreReference", "EditedFileStoreId", "EditedFileStoreReference", "VideoSnapshotFileStoreId", "VideoSnapshotFileStoreReference" })
                {
                    if (data.GetString(field) == null && existing?.Data.GetString(field) != null)
                        data[field] = existing.Data[field];
                }
            }

            var now = _store.Now();
            if (existing == null)
            {
                existing = new Row { CreatedOn = now, BusinessId = login.BusinessId };
                table[key] = existing;
            }
            existing.Data = data;
            existing.ModifiedOn = now;
            existing.DeviceToken = deviceToken;
            return existing;
        }
    }
}
