/*
 * Contract for an application-level view model exposing UI show/hide flags, an exiting flag, a
 * tooltip name, and commands to hide, show and exit.
 */
using System.Reactive;
using ReactiveUI;

namespace QUADARIO.Module.Common.Interfaces;

public interface IApplicationViewModel
{
    bool Exiting { get; set; }
    bool UiStateShow { get; set; }
    bool UiStateHide { get; set; }
    string ToolTipName { get; set; }
    ReactiveCommand<Unit, Unit> HideUi { get; set; }
    ReactiveCommand<Unit, Unit> ShowUi { get; set; }
    ReactiveCommand<Unit, Unit> ExitCommand { get; set; }
}
