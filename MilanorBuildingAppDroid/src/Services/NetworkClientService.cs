/*
 * Builds the HTTP handler for the shared client: Android's native handler with GZip decompression.
 * A given timeout limits both connecting and each read; null keeps the handler's default timeouts.
 */
#nullable enable
using System;
using System.Net.Http;
using Milanor.Building.Common.Service;
using Xamarin.Android.Net;

namespace Milanor.Building.App.Droid.Services
{
    public class NetworkClientService : INetworkClientService
    {
        public HttpMessageHandler GetHttpClientHandler(TimeSpan? timeout)
        {
            var httpHandler = new AndroidClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip
            };

            if (timeout.HasValue)
            {
                httpHandler.ConnectTimeout = timeout.Value;
                httpHandler.ReadTimeout = timeout.Value;
            }

            return httpHandler;
        }
    }
}
