/*
 * Holds the template's name, type and label size in one shared, observable object. Tabs that
 * receive the same instance see each other's changes through property notifications, which fire
 * only when a value actually changes.
 */
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

/// <summary>
/// What the wizard's tabs share: the template's name, type and label size (written from its callers).
/// </summary>
public class ComContainer : ReactiveObject
{
    private string _nazwaSzablonu;
    private DostepneTypSzablonow _wybranyTypSzablonu;
    /// <summary>
    /// The label sizes are decimal values; the description tab shows them as text in the current
    /// culture.
    /// </summary>
    private decimal _szerokoscEtykiety;
    private decimal _wysokoscEtykiety;

    public string NazwaSzablonu
    {
        get => _nazwaSzablonu;
        set => this.RaiseAndSetIfChanged(ref _nazwaSzablonu, value);
    }

    public DostepneTypSzablonow WybranyTypSzablonu
    {
        get => _wybranyTypSzablonu;
        set => this.RaiseAndSetIfChanged(ref _wybranyTypSzablonu, value);
    }

    public decimal SzerokoscEtykiety
    {
        get => _szerokoscEtykiety;
        set => this.RaiseAndSetIfChanged(ref _szerokoscEtykiety, value);
    }

    public decimal WysokoscEtykiety
    {
        get => _wysokoscEtykiety;
        set => this.RaiseAndSetIfChanged(ref _wysokoscEtykiety, value);
    }
}
