/*
 * Language binding models: an empty abstract base shared with language groups, and a binding with
 * a name, count, checked flag and group collection. Ilosc is a plain settable property and is not
 * derived from Grupa.
 */
using DynamicData.Binding;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive.WiazaniaJezykowe;

public abstract class WiazanieJezykoweReaktywneBase : ReactiveObject
{
}

public class WiazanieJezykoweReaktywne : WiazanieJezykoweReaktywneBase
{
    private string _nazwa = string.Empty;
    private int _ilosc;
    private bool _isCheked;


    public string Nazwa
    {
        get => _nazwa;
        set => this.RaiseAndSetIfChanged(ref _nazwa, value);
    }

    public int Ilosc
    {
        get => _ilosc;
        set => this.RaiseAndSetIfChanged(ref _ilosc, value);
    }

    public bool IsCheked
    {
        get => _isCheked;
        set => this.RaiseAndSetIfChanged(ref _isCheked, value);
    }

    public ObservableCollectionExtended<GrupaJezykowaReaktywne> Grupa { get; set; } = new();
}
