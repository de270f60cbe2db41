/*
 * Node whose children are template bindings; it has no Parent and uses a file icon.
 */
using DynamicData.Binding;

using Material.Icons;

using OBDEREX.Desk.Abstraction.Interfaces;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive;

public class WiazaniaReaktywne : WiazanieRekatywneSzablonuBase<WiazaniaSzablonuReaktywne>
{
    public WiazaniaReaktywne() => Ico = MaterialIconKind.File;
}
