using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

/// <summary>
/// A template type offered in the wizard (key, display name, default label size); as 001's TypSzablonu.
/// </summary>
public class DostepneTypSzablonow : ReactiveObject
{
    private string _key;
    private string _name;
    private decimal _szerokosc;
    private decimal _wysokosc;

    public string Key
    {
        get => _key;
        set => this.RaiseAndSetIfChanged(ref _key, value);
    }

    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public decimal Szerokosc
    {
        get => _szerokosc;
        set => this.RaiseAndSetIfChanged(ref _szerokosc, value);
    }

    public decimal Wysokosc
    {
        get => _wysokosc;
        set => this.RaiseAndSetIfChanged(ref _wysokosc, value);
    }

    public override string ToString() => Name;
}
