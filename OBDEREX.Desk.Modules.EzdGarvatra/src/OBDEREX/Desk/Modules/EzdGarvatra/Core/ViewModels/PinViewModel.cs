using System.Reactive;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Models;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.ViewModels;

/// <summary>
/// The PIN screen (menu item DeskMenuItemType.Pin) that UiMessaging opens when a signing session
/// asks for the card PIN: the entered PIN goes to RelayQue.Pin, which UiMessaging hands to the
/// session, and the menu is unlocked again.
/// </summary>
public class PinViewModel : ActivatableAndRoutableViewModelBase<PinViewModel>
{
    private string _pin = string.Empty;

    public PinViewModel()
    {
        Zatwierdz = ReactiveCommand.Create(
            () =>
            {
                RelayQue.Pin.Enqueue(Pin);
                Pin = string.Empty;
                MessageBus.Current.SendMessage(DeskMenuItemType.SYSTEM, "state");
            },
            this.WhenAnyValue(x => x.Pin, pin => !string.IsNullOrEmpty(pin)));
    }

    public string Pin
    {
        get => _pin;
        set => this.RaiseAndSetIfChanged(ref _pin, value);
    }

    public ReactiveCommand<Unit, Unit> Zatwierdz { get; }
}
