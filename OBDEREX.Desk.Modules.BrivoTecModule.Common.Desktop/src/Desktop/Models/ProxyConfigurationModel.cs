using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

/// <summary>
/// Proxy settings kept in the registry (RegistryHelper) and applied to the REST client.
/// </summary>
public class ProxyConfigurationModel : IProxyConfiguration
{
    public bool UseProxyServer { get; set; }

    public string Address { get; set; }

    public bool UseDefaultAuthorization { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    public string Domain { get; set; }
}
