/*
 * Declares the main window's contract. It covers asynchronous initialization, a VisibilityChange
 * event alongside SetWindowVisibility, application exit, and error and balloon messages. It also
 * includes asynchronous updates of the active printer, log and printing mode, plus immediate or
 * enqueued message windows built from ShowMessageRequestModel.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.FormWarpers.EventArgs;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface IMainFormDesign
{
    Task<object> Initialize();

    event EventHandler<VisibilityChangeEventArgs> VisibilityChange;

    void SetWindowVisibility(bool visibility);

    void AppExit();

    void ShowError(string content);

    void ShowBalloon(string content);

    void ShowBalloon(string content, string title);

    /// <summary>
    /// The optional icoPath defaults to "FM.png". Because a two-argument overload also exists, C#
    /// binds a call with only content and title to that overload rather than to this one.
    /// </summary>
    void ShowBalloon(string content, string title, string icoPath = "FM.png");

    Task ChangeActivePrinter(string printer);

    Task ChangeActiveLog(string log);

    Task ChangeActivePrintingMode(string mode);

    Task ShowMessageWindow(ShowMessageRequestModel model);

    Task ShowEnqueuedMessageWindow(ShowMessageRequestModel request);
}
