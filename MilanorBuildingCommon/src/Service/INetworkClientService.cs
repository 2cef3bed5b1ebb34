/*
 * Supplies an HttpMessageHandler, optionally built with a timeout, for HTTP clients to use.
 */
using System;
using System.Net.Http;

namespace Milanor.Building.Common.Service {
	public interface INetworkClientService {
		HttpMessageHandler GetHttpClientHandler(TimeSpan? timeout = null);
	}
}
