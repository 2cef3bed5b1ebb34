/*
 * Posts an object serialized as indented JSON with the shared serializer settings to a URL,
 * sending the culture name as Accept-Language, and returns the response body as text.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Milanor.Building.Common.Model;
using Milanor.Common.Enums;
using Newtonsoft.Json;

namespace Milanor.Building.Common.Helpers;

public class HttpClientHelper
{
    public static async Task<string?> GetRazorViewBody(string url, string cultureName, object objectToSerialize)
    {
        var jsonOptions = JsonNetOptionsHelper.CreateJsonSerializerSettings();
        var stringPayload = JsonConvert.SerializeObject(objectToSerialize, jsonOptions);
        var httpContent = new StringContent(stringPayload, Encoding.UTF8, "application/json");

        using var httpClient = new HttpClient();
        httpClient.DefaultRequestHeaders.Add("Accept-Language", cultureName);
        var response = await httpClient.PostAsync(url, httpContent);
        // Only status 200 counts as success; any other code, including other 2xx codes, throws
        // with the URL, status and JSON payload in the message.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            throw new MilanorBuildingException($"Failed to retrieve mail body for url:'{url}', responseStatusCode:'{response.StatusCode}' and data:'{stringPayload}'");
        }

        var responseString = await response.Content.ReadAsStringAsync();
        return responseString;
    }
}
