/*
 * Each default member here only forwards to the overload with the same arguments plus an
 * EzdSystemType. Implementing those overloads therefore supplies the whole set.
 */
using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Models.Enums;

namespace QUADARIO.Module.Common.Models;

/// <summary>
/// The client that fans a message out to every <see cref="IMessageClient"/>; the overloads
/// without a system type send it as <see cref="EzdSystemType.None"/>.
/// </summary>
public interface IMessageGroupClient : IMessageClient
{
    /// <summary>
    /// Default interface members are reachable only through an IMessageGroupClient reference,
    /// unless the implementing class declares its own version.
    /// </summary>
    void SendError(string message) => SendError(message, EzdSystemType.None);

    void SendError(string title, string message) => SendError(title, message, EzdSystemType.None);

    Task SendErrorAsync(string message) => SendErrorAsync(message, EzdSystemType.None);

    Task SendErrorAsync(string title, string message) => SendErrorAsync(title, message, EzdSystemType.None);

    /// <summary>
    /// Exception overloads pass their exception argument through unchanged and add only the system
    /// type.
    /// </summary>
    Task SendErrorAsync(Exception e) => SendErrorAsync(e, EzdSystemType.None);

    Task SendErrorAsync(Exception e, string message) => SendErrorAsync(e, message, EzdSystemType.None);

    Task SendErrorAsync(Exception e, string title, string message) => SendErrorAsync(e, title, message, EzdSystemType.None);

    void SendInformation(string title, string message) => SendInformation(title, message, EzdSystemType.None);

    Task SendInformationAsync(string title, string message) => SendInformationAsync(title, message, EzdSystemType.None);

    void SendWarning(string message) => SendWarning(message, EzdSystemType.None);

    void SendWarning(string title, string message) => SendWarning(title, message, EzdSystemType.None);

    Task SendWarningAsync(string title, string message) => SendWarningAsync(title, message, EzdSystemType.None);
}
