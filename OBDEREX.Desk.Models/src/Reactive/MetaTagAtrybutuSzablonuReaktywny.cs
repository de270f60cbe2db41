/*
 * Meta-tag node under a template attribute, with a notifying Parent back-reference and a Powiazany
 * flag. Its inherited child collection is typed to its own class.
 */
using Material.Icons;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive;

public class MetaTagAtrybutuSzablonuReaktywny : WiazanieRekatywneSzablonuBase<MetaTagAtrybutuSzablonuReaktywny>
{
    private AtrybutSzablonuReaktywny _parent;
    private bool _powiazany;

    public AtrybutSzablonuReaktywny Parent
    {
        get => _parent;
        set => this.RaiseAndSetIfChanged(ref _parent, value);
    }

    public bool Powiazany
    {
        get => _powiazany;
        set => this.RaiseAndSetIfChanged(ref _powiazany, value);
    }

    public MetaTagAtrybutuSzablonuReaktywny() => Ico = MaterialIconKind.CodeTagsCheck;
}
