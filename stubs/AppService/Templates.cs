// Stand-in for the app maker's web service: the templates it hands out, read from templates.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    /// <summary>
    /// The template rows of templates.json, one array per one-way list name (TemplateStructures,
    /// TemplateCheckPoints, ...). They are the same for every business and count as created and
    /// last changed when the file was.
    /// </summary>
    public class Templates
    {
        public Dictionary<string, List<Row>> Lists { get; } = new Dictionary<string, List<Row>>();

        public static Templates Load(string file)
        {
            var templates = new Templates();
            var changedOn = File.GetLastWriteTimeUtc(file);
            var json = Json.Parse(File.ReadAllText(file));
            foreach (var property in json.Properties())
            {
                templates.Lists[property.Name] = property.Value.Children<JObject>()
                    .Select(row => new Row { Data = row, CreatedOn = changedOn, ModifiedOn = changedOn })
                    .ToList();
            }
            return templates;
        }

        public IEnumerable<Row> Rows(string list) => Lists.TryGetValue(list, out var rows) ? rows : Enumerable.Empty<Row>();
    }
}
