/*
 * Holds mutable proxy settings: an on/off switch, an address, and either default authorization or
 * an explicit user name, password and domain.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

public interface IProxyConfiguration
{
    bool UseProxyServer { get; set; }

    string Address { get; set; }

    bool UseDefaultAuthorization { get; set; }

    string UserName { get; set; }

    string Password { get; set; }

    string Domain { get; set; }
}
