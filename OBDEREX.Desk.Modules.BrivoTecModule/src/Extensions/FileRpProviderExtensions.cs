/*
 * Adds a download shortcut that checks its inputs, wraps the token in a download request and
 * delegates to the provider's PobierzPlikAsync. It returns the response and the file stream as a
 * named tuple.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Extensions;

public static class FileRpProviderExtensions
{
    public static async Task<(
        ZadaniePobieraniaPlikuResponse response,
        Stream plik
        )> PobierzPlikRp(this IApiFileProvider api, string token, string url, string proxy
    )
    {
        if (api == null)
        {
            throw new ArgumentNullException(nameof(api));
        }

        if (string.IsNullOrEmpty(token))
        {
            throw new ArgumentException("Value cannot be null or empty.", nameof(token));
        }

        if (string.IsNullOrEmpty(url))
        {
            throw new ArgumentException("Value cannot be null or empty.", nameof(url));
        }

        // The proxy is not validated and may be null or empty; only api, token and url are
        // required.
        var request = new ZadaniePobieraniaPlikuRequest(token);
        return await api.PobierzPlikAsync(request, url, proxy);
    }
}
