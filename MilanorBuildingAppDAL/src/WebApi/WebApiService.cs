/*
 * Sends authenticated JSON requests to a web API and deserializes the replies. Every call builds a
 * fresh HttpClient through CreateAuthenticatedHttpClient, which adds Basic authentication from the
 * stored credentials, an optional AppInfo header and a timeout over the given handler. Post can
 * spool a gzip reply to temporary files before parsing it, and JsonHttpContent streams a value as
 * optionally gzipped JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL.WebApi
{
	using Milanor.Building.Common.Helpers;
	using Milanor.Building.Common.Model;
	using Milanor.Building.Common.Service;
	using Milanor.Building.App.Model;
	using System.IO;
	using System.IO.Compression;
	using Milanor.Common.Enums;
	using Newtonsoft.Json;

	public class WebApiService
	{
		public class PostFileParameter
		{
			public byte[] FileBytes { get; set; }
			public string FileName { get; set; }
			public string Name { get; set; }
			public string ContentType { get; set; }
		}

		/// <summary>
		/// Serializes its value straight into the request stream, so no JSON string is built; the
		/// gzip Content-Encoding header is set only when the body really is compressed.
		/// </summary>
		public class JsonHttpContent : HttpContent
		{
			private readonly object _value;
			private readonly bool _useGzip;

			public JsonHttpContent(object value, bool useGzip = true)
			{
				_value = value;
				Headers.ContentType = new MediaTypeHeaderValue("application/json");
				if (useGzip) Headers.ContentEncoding.Add("gzip");
				_useGzip = useGzip;
			}

			/// <summary>
			/// The length is only known after serializing, so it is reported as unknown and the
			/// content goes out without a precomputed Content-Length.
			/// </summary>
			protected override bool TryComputeLength(out long length)
			{
				length = -1;
				return false;
			}

			protected override Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
			{
				return Task.Factory.StartNew(() =>
				{
					var serializer = JsonSerializer.Create(JsonNetOptionsHelper.CreateJsonSerializerSettings());

					if (_useGzip)
					{
						// leaveOpen keeps the transport stream usable after the GZipStream is
						// disposed, and that disposal is what writes the final gzip block.
						using (var gz = new GZipStream(stream, CompressionMode.Compress, leaveOpen: true))
						using (var sw = new StreamWriter(gz))
						{
							serializer.Serialize(sw, _value);
						}

					}
					else
					{
						// The writer is flushed rather than disposed, because disposing it would
						// also close the transport stream.
						var sw = new StreamWriter(stream);
						serializer.Serialize(sw, _value);
						sw.Flush();
					}
				});

			}
		}

		private readonly Newtonsoft.Json.JsonSerializerSettings _serializerSettings;
		public HttpMessageHandler HttpClientHandler { get; }

		private readonly AppInfo _appInfo;
		private const int DefaultTimeOutMinutes = 2;

		private string _username;
		private string _passwordHash;
		private readonly bool _disposeHandler;

		/// <summary>
		/// With null credentials no Authorization header is sent until SetCredentials is called;
		/// disposeHandler is passed to every HttpClient built over the handler.
		/// </summary>
		public WebApiService(AppInfo appInfo, ICredentials credentials, HttpMessageHandler httpClientHandler, bool disposeHandler = true)
		{
			_appInfo = appInfo;
			if (credentials != null)
			{
				SetCredentials(credentials.Username, credentials.PasswordHash);
			}
			_serializerSettings = JsonNetOptionsHelper.CreateJsonSerializerSettings();
			HttpClientHandler = httpClientHandler;
			_disposeHandler = disposeHandler;
		}

		public void SetCredentials(string username, string passwordHashHash)
		{
			_username = username;
			_passwordHash = passwordHashHash;
		}

		/// <summary>
		/// Only a gzip-encoded response with a cacheOnFileSystemPath takes the file route: body to
		/// a compressed temp file, inflated into a second file, then deserialized from disk; any
		/// other response is deserialized straight from the stream and returned inside the using
		/// block.
		/// </summary>
		public async Task<T> Post<T>(string url, object postParams = null, bool gzip = false, string cacheOnFileSystemPath = null, Action onReadingResponse = null, TimeSpan? timeout = null)
			where T : ServiceResponse, new()
		{
			string tempCompressedFilePath = null;
			string tempUncompressedFilePath = null;

			if (cacheOnFileSystemPath != null)
			{
				// One GUID names both temp files so concurrent calls never share a file; the files
				// are deleted once the response has been read from them.
				var randomGuid = Guid.NewGuid();
				tempCompressedFilePath = Path.Combine(cacheOnFileSystemPath, $"tempCompressed{randomGuid}.json");
				tempUncompressedFilePath = Path.Combine(cacheOnFileSystemPath, $"tempUncompressed{randomGuid}.json");
			}

			using (var httpClient = CreateAuthenticatedHttpClient(gzip, timeout))
			{
				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

				var argsAsJson = JsonConvert.SerializeObject(postParams, _serializerSettings);

				using (HttpContent contentPost = new StringContent(argsAsJson, Encoding.UTF8, "application/json"))
				using (var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = contentPost })
				using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead))
				{
					// A non-success status throws before onReadingResponse or any deserialization
					// runs.
					if (!response.IsSuccessStatusCode)
						throw new Exception($"Error while sending web request for type {typeof(T)}. Response status code: {response.StatusCode}");

					onReadingResponse?.Invoke();

					var gzippedResponse = response.Content.Headers.ContentEncoding.Contains("gzip");

					if (gzippedResponse && cacheOnFileSystemPath != null)
					{
						using (var fs = File.OpenWrite(tempCompressedFilePath))
						{
							await response.Content.CopyToAsync(fs);
						}
					}
					else
					{
						using (var responseStream = await response.Content.ReadAsStreamAsync())
						{
							return DeserializeFromStream<T>(responseStream);
						}
					}
				}
			}

			using (var fileReadStream = System.IO.File.OpenRead(tempCompressedFilePath))
			using (var fileWriteStream = System.IO.File.OpenWrite(tempUncompressedFilePath))
			using (var sr = new GZipStream(fileReadStream, CompressionMode.Decompress))
			{
				// Reaching here means the compressed file was written; it is inflated into the
				// second temp file before parsing.
				sr.CopyTo(fileWriteStream);
			}

			T responseObject;

			using (System.IO.FileStream fileReadStream = System.IO.File.OpenRead(tempUncompressedFilePath))
			using (System.IO.StreamReader textFileReadStream = new System.IO.StreamReader(fileReadStream))
			using (JsonTextReader jsonReader = new JsonTextReader(textFileReadStream))
			{
				JsonSerializer serializer = JsonSerializer.Create(_serializerSettings);
				responseObject = serializer.Deserialize<T>(jsonReader);
			}

			File.Delete(tempCompressedFilePath);
			File.Delete(tempUncompressedFilePath);

			return responseObject;
		}

		/// <summary>
		/// Streams the JSON through a JsonTextReader instead of reading the body into a string
		/// first; disposing the reader also disposes the passed stream.
		/// </summary>
		private T DeserializeFromStream<T>(Stream stream) where T : ServiceResponse, new()
		{
			using (var sr = new StreamReader(stream))
			using (var reader = new JsonTextReader(sr))
			{
				var serializer = JsonSerializer.Create(_serializerSettings);

				var result = serializer.Deserialize<T>(reader);
				return result;
			}
		}

		/// <summary>
		/// The HTTP status is not checked here; success is judged only by the Code in the
		/// deserialized body, and anything but NoError throws.
		/// </summary>
		public async Task<T> Delete<T>(string url)
			where T : ServiceResponse, new()
		{
			using (var httpClient = CreateAuthenticatedHttpClient())
			{
				var response = await httpClient.DeleteAsync(url);
				var contents = await response.Content.ReadAsStringAsync();

				var resultObject = JsonConvert.DeserializeObject<T>(contents, _serializerSettings);

				if (resultObject.Code != ErrorType.NoError)
					throw new Exception($"Error during webrequest. Error code: {resultObject.Code}");

				return resultObject;
			}
		}

		public async Task<T> Get<T>(string url, bool throwExceptionOnServerError = true) where T : BaseResponse, new()
		{
			using (var httpClient = CreateAuthenticatedHttpClient())
			{
				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

				// GetStringAsync throws on a non-success status, so a server error status never
				// reaches the Code check.
				var contentsTask = httpClient.GetStringAsync(url);

				var contents = await contentsTask;

				var resultObject = JsonConvert.DeserializeObject<T>(contents, _serializerSettings);

				// The Code check runs only when T is exactly ServiceResponse and
				// throwExceptionOnServerError is true; for any other T the result is returned
				// unchecked.
				if (typeof(T).Equals(typeof(ServiceResponse)) && throwExceptionOnServerError && (resultObject as ServiceResponse).Code != ErrorType.NoError)
				{
					throw new Exception($"Error during webrequest. Error code: {(resultObject as ServiceResponse).Code}");
				}

				return resultObject;
			}
		}

		public async Task<T> PostFiles<T>(string url, List<PostFileParameter> files, List<KeyValuePair<string, string>> additionalInformation = null) where T : ServiceResponse, new()
		{
			using (var client = CreateAuthenticatedHttpClient())
			using (var content = new MultipartFormDataContent())
			{
				// Each key/value pair becomes a plain string part named by its key, added ahead of
				// the file parts.
				if (additionalInformation != null)
				{
					foreach (var kvp in additionalInformation)
						content.Add(new StringContent(kvp.Value), kvp.Key);
				}

				foreach (var file in files)
				{
					var fileContent = new ByteArrayContent(file.FileBytes);
					// Parse throws if ContentType is not a valid media type, so every file needs
					// one.
					fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType);
					// The part is named by Name; its file name falls back to Name when FileName is
					// null.
					content.Add(fileContent, file.Name, file.FileName ?? file.Name);
				}

				using (var httpResponseMessage = await client.PostAsync(url, content))
				{
					var responseMessage = await httpResponseMessage.Content.ReadAsStringAsync();

					if (!httpResponseMessage.IsSuccessStatusCode)
						throw new MilanorBuildingException($"Failed to post files to url:'{url}', statuscode:'{httpResponseMessage.StatusCode}'");

					var responseObject = JsonConvert.DeserializeObject<T>(responseMessage, _serializerSettings);

					return responseObject;
				}
			}
		}

		public async Task<byte[]> GetFile(string url)
		{
			using (var httpClient = CreateAuthenticatedHttpClient())
			{
				return await httpClient.GetByteArrayAsync(url);
			}
		}

		private HttpClient CreateAuthenticatedHttpClient(bool gzip = false, TimeSpan? timeout = null)
		{
			var httpClient = CreateHttpClient(gzip, timeout);

			// Both values must be non-blank for the header; for username a and hash b, the text
			// a:b is encoded as ISO-8859-1 bytes and Base64 gives Basic YTpi.
			if (!string.IsNullOrWhiteSpace(_username) && !string.IsNullOrWhiteSpace(_passwordHash))
			{
				string creds = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(_username + ":" + _passwordHash));
				httpClient.DefaultRequestHeaders.Add("Authorization", "Basic " + creds);
			}

			return httpClient;
		}

		private HttpClient CreateHttpClient(bool gzip = false, TimeSpan? timeout = null)
		{
			// With a handler given, every client shares it; when _disposeHandler is true,
			// disposing a client also disposes that handler.
			var httpClient = HttpClientHandler !=
							 null ? new HttpClient(HttpClientHandler, _disposeHandler) : new HttpClient();

			if (gzip)
			{
				// These headers only ask the server for compressed responses; this method does not
				// configure any decompression itself.
				httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
				httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
			}

			httpClient.Timeout = timeout ?? TimeSpan.FromMinutes(DefaultTimeOutMinutes);

			if (_appInfo != null)
			{
				// The AppInfo object is serialized to JSON and URI-escaped so quotes, spaces and
				// other characters become a header-safe value.
				httpClient.DefaultRequestHeaders.Add("AppInfo", Uri.EscapeDataString(JsonConvert.SerializeObject(_appInfo, JsonNetOptionsHelper.CreateJsonSerializerSettings())));
			}

			return httpClient;
		}
	}
}
