/*
 * Contract for sending error, information and warning notices, each tagged with an EzdSystemType,
 * in both synchronous and Task-returning overloads.
 */
using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Models.Enums;

namespace QUADARIO.Module.Common.Models;

public interface IMessageClient
{
    Task SendErrorAsync(string title, string message, EzdSystemType systemType);
    Task SendErrorAsync(string message, EzdSystemType systemType);
    void SendError(string message, EzdSystemType systemType);
    void SendError(string title, string message, EzdSystemType systemType);
    /// <summary>
    /// Because of params, a call with only title, message and system type also fits this overload.
    /// C# prefers the non-expanded form, so such a call binds to the three-argument overload
    /// instead.
    /// </summary>
    Task SendErrorAsync(string title, string message, EzdSystemType systemType, params string[] multipleMessages);
    Task SendErrorAsync(Exception e, EzdSystemType systemType);
    /// <summary>
    /// Despite lacking the Async suffix, this overload returns a Task, so callers must await it to
    /// observe completion or failure.
    /// </summary>
    Task SendError(Exception e, EzdSystemType systemType);
    Task SendErrorAsync(Exception e, string message, EzdSystemType systemType);
    Task SendErrorAsync(Exception e, string title, string message, EzdSystemType systemType);
        
    Task SendInformationAsync(string title, string message, EzdSystemType systemType);
    void SendInformation(string title, string message, EzdSystemType systemType);
    /// <summary>
    /// A call without extra messages binds to the three-argument SendInformation, not this expanded
    /// params form.
    /// </summary>
    void SendInformation(string title, string message, EzdSystemType systemType, params string[] messages);
    Task SendInformationAsync(string title, string message, EzdSystemType systemType, IcoType icoType);
    Task SendInformationAsync(string title, string message, EzdSystemType systemType, params string[] messages);
    Task SendInformationAsync(string message, EzdSystemType systemType);
    Task SendInformationAsync(Exception e, EzdSystemType systemType);
        
    Task SendWarningAsync(string title, string message, EzdSystemType systemType);
        
    void SendWarning(string title, string message, EzdSystemType systemType);
    void SendWarning(string message, EzdSystemType systemType);
        
    Task SendWarningAsync(string title, string message, EzdSystemType systemType, IcoType icoType);
    Task SendWarningAsync(string message, EzdSystemType systemType);
    Task SendWarningAsync(Exception e, EzdSystemType systemType);
}
