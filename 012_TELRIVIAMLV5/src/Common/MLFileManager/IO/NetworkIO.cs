/*
 * Builds web clients that use the configured proxy, and uses one of them to check whether the
 * configured server answers. CanConnectToServer reads the saved server connection settings, builds
 * a client from their proxy settings and downloads the server address once. Any failure along the
 * way returns false instead of throwing.
 */
using System;
using System.Net;

namespace TELRIVIA.MLV5.Common.MLFileManager.IO
{
	public static class NetworkIO
    {
        public static WebClient GetWebClient(App.Data.ProxyInfoSettings proxyInfoSettings)
        {
            if (proxyInfoSettings == null)
            {
                throw new ArgumentNullException("proxyInfoSettings");
            }

            // The value starts as None, so an unrecognised proxy type falls to the default branch
            // and the client gets no proxy.
            var selectedType = App.ProxyTypes.None;
            if (proxyInfoSettings != null)
            {
                selectedType = proxyInfoSettings.ProxyType;
            }

            IWebProxy proxy;
            switch (selectedType)
            {
                case App.ProxyTypes.System:
                    proxy = WebRequest.GetSystemWebProxy();
                    break;
                case App.ProxyTypes.Manual:
                    proxy = new WebProxy(proxyInfoSettings.ProxyAddress, proxyInfoSettings.ProxyPortNumber);
                    break;
                default:
                    proxy = null;
                    break;
            }
            // Credentials are attached only when a proxy exists; if authentication is enabled but
            // no proxy is set, they are ignored.
            if (proxyInfoSettings.ProxyAuthenticationEnabled && proxy != null)
            {
                proxy.Credentials = new NetworkCredential(proxyInfoSettings.ProxyUser, proxyInfoSettings.ProxyPassword);
            }

            return new WebClient { Proxy = proxy };
        }

        /// <summary>
        /// This function will check the connect to the server
        /// </summary>
        /// <returns>Return a boolean (true: network connected, false: network disconnected)</returns>
        public static bool CanConnectToServer()
        {
            bool canConnect = false;
            try
            {
                // Without a saved settings file the check is skipped and reports no connection.
                if (App.Data.ServerConnectionSettings.IsFileExists() == false)
				{
					return false;
				}
                var serverConnectionSettings = App.Data.ServerConnectionSettings.Load();
                var webClient = GetWebClient(serverConnectionSettings.ProxyInfoSettings);
                // Only SAS servers are checked; for any other server type canConnect stays false.
                if (serverConnectionSettings.ServerType == App.EnumServerType.SAS)
                {
                    var sasConnectionSettings = serverConnectionSettings.ConnectionSettings as App.Data.SASConnectionSettings;

                    try
                    {
                        // The response body is thrown away; finishing the download without an
                        // exception is what counts as connected.
                        webClient.DownloadData(sasConnectionSettings.Address);
                        canConnect = true;
                    }
                    catch (Exception)
                    {
                        canConnect = false;
                    }
                }
            }
            catch
            {
                canConnect = false;
            }
            return canConnect;
        }

	}
}
