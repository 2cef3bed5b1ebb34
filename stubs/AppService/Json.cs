// Stand-in for the app maker's web service: JSON as the app writes and reads it (PascalCase, enums as names, nulls omitted).
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Milanor.Building.AppServiceStandIn
{
    public static class Json
    {
        private static readonly JsonSerializerSettings WriteSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        /// <summary>Reads JSON keeping dates as the strings sent and numbers exact.</summary>
        public static JToken ParseToken(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                return JToken.ReadFrom(reader);
        }

        public static JObject Parse(string text) => ParseToken(text) as JObject ?? new JObject();

        public static async Task<JToken> ReadBody(HttpContext context)
        {
            using (var reader = new StreamReader(context.Request.Body))
            {
                var text = await reader.ReadToEndAsync();
                return string.IsNullOrWhiteSpace(text) ? JValue.CreateNull() : ParseToken(text);
            }
        }

        public static Task Write(HttpContext context, object body)
        {
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(body, WriteSettings));
        }

        /// <summary>A property by name, ignoring case, as the app's reader does.</summary>
        public static JToken Get(this JObject row, string name) => row?.GetValue(name, StringComparison.OrdinalIgnoreCase);

        public static string GetString(this JObject row, string name)
        {
            var token = row.Get(name);
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        public static bool GetBool(this JObject row, string name)
        {
            var token = row.Get(name);
            return token != null && token.Type == JTokenType.Boolean && (bool)token;
        }

        public static int? GetInt(this JObject row, string name)
        {
            var token = row.Get(name);
            return token == null || token.Type == JTokenType.Null ? (int?)null : (int)token;
        }

        /// <summary>
        /// A time sent back by the app: its own copy of a ServerDateTime, without offset, read in
        /// the server's clock (UTC).
        /// </summary>
        public static DateTime? GetTime(this JObject row, string name)
        {
            var text = row.GetString(name);
            if (text == null) return null;
            var time = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
        }
    }
}
