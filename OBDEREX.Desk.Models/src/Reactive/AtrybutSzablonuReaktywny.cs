/*
 * Template attribute node whose inherited PodWiazania holds meta-tag children. Parent is a
 * change-notifying back-reference to the owning template binding, and the constructor sets the
 * icon.
 */
using Material.Icons;

using OBDEREX.Desk.Abstraction.Interfaces;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive;

public class AtrybutSzablonuReaktywny : WiazanieRekatywneSzablonuBase<MetaTagAtrybutuSzablonuReaktywny>
{
    private WiazaniaSzablonuReaktywne _parent;

    public WiazaniaSzablonuReaktywne Parent
    {
        get => _parent;
        set => this.RaiseAndSetIfChanged(ref _parent, value);
    }

    public AtrybutSzablonuReaktywny() => Ico = MaterialIconKind.PageNextOutline;
}
