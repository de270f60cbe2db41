/*
 * Builds and configures RestSharp clients as fluent extensions. A client gets a base URL, with
 * https added when needed, and optionally a WebProxy built through WebProxyBuilderHelper with
 * either default or explicit credentials. ConfigureProxy reads a ProxyConfigurationModel to choose
 * which UseProxy overload applies, if any.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using RestSharp;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers
{
    internal static class RestClientBuilderHelper
    {
        [ExcludeFromCodeCoverage]
        internal static RestClient CreateClient(this RestClient client, string apiLocation)
        {
            return client.CreateClient().UseBaseUrl(apiLocation);
        }

        [ExcludeFromCodeCoverage]
        internal static RestClient ConfigureProxy(this RestClient client, ProxyConfigurationModel model)
        {
            // No proxy is set unless UseProxyServer is true and an address is present; the
            // credential fields are then not looked at.
            if (!model.UseProxyServer || string.IsNullOrEmpty(model.Address))
                return client;

            // Default credentials are used when requested, or when the user name or password is
            // missing. For example, UseDefaultAuthorization false with a user name but no password
            // still gets default credentials.
            if (model.UseDefaultAuthorization || string.IsNullOrEmpty(model.UserName) || string.IsNullOrEmpty(model.Password))
                return client.UseProxy(model.Address);

            return client.UseProxy(model.Address, model.UserName, model.Password);
        }

        [ExcludeFromCodeCoverage]
        internal static RestClient UseProxy(this RestClient client, string proxyLocation)
        {
            if (string.IsNullOrEmpty(proxyLocation))
                throw new ArgumentException("Proxy location is empty");

            client.CreateClient();

            client.Proxy = WebProxyBuilderHelper
                .SetLocation(new System.Net.WebProxy(), proxyLocation)
                .UseDefaultCredentials();

            return client;
        }

        [ExcludeFromCodeCoverage]
        internal static RestClient UseProxy(this RestClient client, string proxyLocation, string userName, string password, string domain = null)
        {
            // The domain decides which NetworkCredential constructor is used.
            // WebProxyBuilderHelper.UseCredentials throws when the user name or password is empty.
            return client.UseProxy(
                proxyLocation,
                string.IsNullOrEmpty(domain)
                    ? new System.Net.NetworkCredential(userName, password)
                    : new System.Net.NetworkCredential(userName, password, domain));
        }

        [ExcludeFromCodeCoverage]
        internal static RestClient UseProxy(this RestClient client, string proxyLocation, System.Net.NetworkCredential credential)
        {
            client.CreateClient();

            client.Proxy = WebProxyBuilderHelper
                .SetLocation(new System.Net.WebProxy(), proxyLocation)
                .UseCredentials(credential);

            return client;
        }

        [ExcludeFromCodeCoverage]
        private static RestClient CreateClient(this RestClient client)
        {
            client = client ?? new RestClient();
            return client;
        }

        [ExcludeFromCodeCoverage]
        private static RestClient UseBaseUrl(this RestClient client, string apiLocation)
        {
            client.CreateClient();

            apiLocation = DaneAplikacji.URL_PROTOCOL_VARIANTS.Split(",").Any(t => apiLocation.Contains(t))
                ? apiLocation
                : string.Concat("https://", apiLocation);

            client.BaseUrl = new Uri(apiLocation);

            return client;
        }
    }
}
