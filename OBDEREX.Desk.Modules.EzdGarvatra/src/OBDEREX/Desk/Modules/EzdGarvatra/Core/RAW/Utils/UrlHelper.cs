using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

public static class UrlHelper
{
    /// <summary>
    /// Brings a link as a browser or the shell hands it over (percent-encoded, "ezd://" form,
    /// quoted, trailing slash) to the "ezd:\\" form the parameter parser reads.
    /// </summary>
    public static string UrlFilter(string url)
    {
        if (string.IsNullOrEmpty(url))
            return string.Empty;

        var res = Uri.UnescapeDataString(url.Trim().Trim('"'));

        if (res.StartsWith(Constants.EzdProtocolForward, StringComparison.OrdinalIgnoreCase))
        {
            res = Constants.EzdProtocol + res.Substring(Constants.EzdProtocolForward.Length);
        }
        else if (res.StartsWith(Constants.EzdProtocol, StringComparison.OrdinalIgnoreCase))
        {
            res = Constants.EzdProtocol + res.Substring(Constants.EzdProtocol.Length);
        }

        return res.TrimEnd('/');
    }
}
