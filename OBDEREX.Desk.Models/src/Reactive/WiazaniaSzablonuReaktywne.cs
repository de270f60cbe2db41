/*
 * Template binding node holding attribute children, with a change-notifying back-reference to its
 * owning WiazaniaReaktywne and a file icon set at construction.
 */
using Material.Icons;

using OBDEREX.Desk.Abstraction.Interfaces;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive;

public class WiazaniaSzablonuReaktywne : WiazanieRekatywneSzablonuBase<AtrybutSzablonuReaktywny>
{
    private WiazaniaReaktywne _parent;

    public WiazaniaReaktywne Parent
    {
        get => _parent;
        set => this.RaiseAndSetIfChanged(ref _parent, value);
    }

    public WiazaniaSzablonuReaktywne() => Ico = MaterialIconKind.File;
}
