using BRIVOTEC.Desktop.Common;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

/// <summary>
/// Arguments of one module session, parsed from a brivotec:// link by FileMonitorProxy.
/// </summary>
public class ArgumentyStartuResponse
{
    public string Token { get; set; }

    public string Url { get; set; }

    public string Proxy { get; set; }

    public TypOperacji RodzajOperacji { get; set; }

    public string FileMonitorIdInstancji { get; set; }
}
