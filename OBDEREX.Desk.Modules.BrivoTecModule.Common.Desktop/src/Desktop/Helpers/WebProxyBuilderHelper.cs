/*
 * Fluent helpers that give a System.Net.WebProxy its address and its credentials for
 * RestClientBuilderHelper. Missing locations or credentials are rejected with exceptions before
 * anything is set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers
{
    internal static class WebProxyBuilderHelper
    {
        [ExcludeFromCodeCoverage]
        internal static WebProxy SetLocation(this WebProxy proxy, string proxyLocation)
        {
            // Trimming comes first. A null location throws ArgumentNullException here, while "  "
            // passes this check, becomes empty and is rejected below with ArgumentException.
            proxyLocation = proxyLocation?.Trim()
                ?? throw new ArgumentNullException(nameof(proxyLocation), "Proxy location is empty");

            proxy = proxy ?? throw new ArgumentNullException(nameof(proxy), "Proxy is empty");

            proxy.CreateProxy();

            if (string.IsNullOrEmpty(proxyLocation) || string.IsNullOrWhiteSpace(proxyLocation))
                throw new ArgumentException($"Proxy location is empty or invalid {proxyLocation}", nameof(proxyLocation));

            // The string Uri constructor throws UriFormatException for text it cannot parse as an
            // absolute URI.
            proxy.Address = new Uri(proxyLocation);

            return proxy;
        }

        [ExcludeFromCodeCoverage]
        internal static WebProxy UseDefaultCredentials(this WebProxy proxy)
        {
            proxy.CreateProxy();
            proxy.UseDefaultCredentials = true;
            return proxy;
        }

        [ExcludeFromCodeCoverage]
        internal static WebProxy UseCredentials(this WebProxy proxy, NetworkCredential credentials)
        {
            proxy.CreateProxy();

            // A non-null credential with an empty user name or password also throws
            // ArgumentNullException, not ArgumentException.
            if (credentials == null || string.IsNullOrEmpty(credentials.UserName) || string.IsNullOrEmpty(credentials.Password))
                throw new ArgumentNullException(nameof(credentials), "Brak nazwy użytkownika lub hasła");

            proxy.Credentials = credentials;

            return proxy;
        }

        private static WebProxy CreateProxy(this WebProxy proxy)
        {
            proxy = proxy ?? new WebProxy();
            return proxy;
        }
    }
}
