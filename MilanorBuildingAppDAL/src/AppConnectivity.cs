/*
 * Decides whether a server is reachable: the platform subclass reports the network status, then
 * the server's host name must resolve through DNS.
 */
using System;
using System.Net;

namespace Milanor.Building.App.DAL
{
	public abstract class AppConnectivity : IAppConnectivity
	{
		public abstract NetworkStatus InternetConnectionStatus();

		/// <summary>
		/// Returns false when there is no network, or when any exception occurs, instead of
		/// throwing.
		/// </summary>
		public bool TestConnection(string serverUrl)
		{
			try
			{
				return (InternetConnectionStatus() != NetworkStatus.NotReachable) && IsHostReachable(serverUrl);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool IsHostReachable(string host)
		{
			if (string.IsNullOrEmpty(host)) return false;
			try
			{
				var uri = new Uri(host);
				host = uri.Host;
			}
			catch (Exception)
			{
				Console.WriteLine("cannot parse " + host + " into Uri");
				//No change or maybe it was fine the first time
			}

			try
			{
				var addresses = Dns.GetHostAddresses(host);
				// Reachable here means DNS returned at least one address; no connection to the
				// host is opened.
				return addresses.Length > 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return false;
			}
		}
	}
}
