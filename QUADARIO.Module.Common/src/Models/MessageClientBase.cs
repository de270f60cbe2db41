/*
 * A base class for message clients. Subclasses supply only SendMessage and SendMessageAsync, and
 * every other method builds one ClientMessage from its arguments and hands it to one of those two.
 * The variants differ in icon type (error, information, warning, or one the caller passes in), in
 * whether a fixed default title is filled in, and in whether an exception's Message is used alone
 * or appended after the caller's text. Overloads that return Task go through SendMessageAsync, and
 * void ones go through SendMessage.
 */
using OBDEREX.Desk.Models;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;
using System;
using System.Threading.Tasks;

namespace QUADARIO.Module.Common.Models;

public abstract class MessageClientBase : IMessageClient
{
    /// <summary>
    /// Both senders take params, so one call can carry several messages, but every helper below
    /// passes exactly one.
    /// </summary>
    public abstract Task SendMessageAsync(params ClientMessage[] clientMessage);
    public abstract void SendMessage(params ClientMessage[] clientMessage);
    /// <summary>
    /// This overload takes the caller's title; overloads without a title fall back to a fixed title
    /// for each kind.
    /// </summary>
    public Task SendErrorAsync(string title, string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = title, Message = message });

    public Task SendErrorAsync(string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = "Błąd", Message = message });

    public void SendError(string message, EzdSystemType systemType) =>
        SendMessage(new ClientMessage(systemType, IcoType.Error) { Title = "Błąd", Message = message });

    public void SendError(string title, string message, EzdSystemType systemType) =>
        SendMessage(new ClientMessage(systemType, IcoType.Error) { Title = title, Message = message });

    /// <summary>
    /// Messages carries extra lines beside the main Message. Passing none gives an empty array
    /// through params.
    /// </summary>
    public Task SendErrorAsync(string title, string message, EzdSystemType systemType, params string[] multipleMessages) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = title, Message = message, Messages = multipleMessages });

    /// <summary>
    /// A null exception throws NullReferenceException when e.Message is read, before anything is
    /// sent.
    /// </summary>
    public Task SendErrorAsync(Exception e, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = "Błąd", Message = e.Message });

    /// <summary>
    /// This overload returns the Task from SendMessageAsync, unlike the void SendError overloads,
    /// so the send completes asynchronously.
    /// </summary>
    public Task SendError(Exception e, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = "Błąd", Message = e.Message });

    /// <summary>
    /// Example: message "Save failed" with e.Message "Disk full" gives Message "Save failed", a
    /// newline, then "Disk full".
    /// </summary>
    public Task SendErrorAsync(Exception e, string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = "Błąd", Message = message + Environment.NewLine + e.Message });

    public Task SendErrorAsync(Exception e, string title, string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Error) { Title = title, Message = message + Environment.NewLine + e.Message });

    public Task SendInformationAsync(string title, string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Information) { Title = title, Message = message });


    public void SendInformation(string title, string message, EzdSystemType systemType) =>
        SendMessage(new ClientMessage(systemType, IcoType.Information) { Title = title, Message = message });

    public void SendInformation(string title, string message, EzdSystemType systemType, params string[] messages) =>
        SendMessage(new ClientMessage(systemType, IcoType.Information) { Title = title, Message = message, Messages = messages });

    /// <summary>
    /// The icon type comes from the caller, so this information overload can send any IcoType. The
    /// same holds for the matching warning overload.
    /// </summary>
    public Task SendInformationAsync(string title, string message, EzdSystemType systemType, IcoType icoType) =>
        SendMessageAsync(new ClientMessage(systemType, icoType) { Title = title, Message = message });

    public Task SendInformationAsync(string title, string message, EzdSystemType systemType, params string[] messages) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Information) { Title = title, Message = message, Messages = messages });

    /// <summary>
    /// Information messages without a title get a fixed title that differs from the error and
    /// warning defaults.
    /// </summary>
    public Task SendInformationAsync(string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Information) { Title = "Obderex Desk", Message = message });

    /// <summary>
    /// An exception sent through this overload is shown with the information icon, not the error
    /// one.
    /// </summary>
    public Task SendInformationAsync(Exception e, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Information) { Title = "Obderex Desk", Message = e.Message });

    public Task SendWarningAsync(string title, string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Warning) { Title = title, Message = message });

    public void SendWarning(string title, string message, EzdSystemType systemType) =>
        SendMessage(new ClientMessage(systemType, IcoType.Warning) { Title = title, Message = message });

    public void SendWarning(string message, EzdSystemType systemType) =>
        SendMessage(new ClientMessage(systemType, IcoType.Warning) { Title = "Ostrzeżenie", Message = message });

    public Task SendWarningAsync(string title, string message, EzdSystemType systemType, IcoType icoType) =>
        SendMessageAsync(new ClientMessage(systemType, icoType) { Title = title, Message = message });

    public Task SendWarningAsync(string message, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Warning) { Title = "Ostrzeżenie", Message = message });

    public Task SendWarningAsync(Exception e, EzdSystemType systemType) =>
        SendMessageAsync(new ClientMessage(systemType, IcoType.Warning) { Title = "Ostrzeżenie", Message = e.Message });

}
