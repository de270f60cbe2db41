/*
 * Shared base for the template binding tree nodes. Each node carries identifying and display text,
 * a required flag, an icon and a PodWiazania collection of TType children. Count mirrors the child
 * count through a subscription made in the constructor.
 */
using DynamicData.Binding;

using Material.Icons;

using OBDEREX.Desk.Abstraction.Interfaces;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive;

public abstract class WiazanieRekatywneSzablonuBase<TType> : ReactiveObject, IWiazaniaReaktywne
{
    private string _type;
    private string _wiazanieId;
    private string _nazwaWyswietlana;
    private string _opis;
    private int _count;
    private bool _wymagane;
    private MaterialIconKind _Ico;

    /// <summary>
    /// The watched chain is PodWiazania.Count, and the PodWiazania setter raises no notification.
    /// Count therefore tracks only the collection present at construction, so add and remove items
    /// instead of replacing the collection. The first emission sets Count to 0.
    /// </summary>
    public WiazanieRekatywneSzablonuBase() => this
        .WhenAnyValue(x => x.PodWiazania.Count)
        .Subscribe(x => { Count = x; });

    public ObservableCollectionExtended<TType> PodWiazania { get; set; } = new();

    public string Type
    {
        get => _type;
        set => this.RaiseAndSetIfChanged(ref _type, value);
    }

    public string WiazanieId
    {
        get => _wiazanieId;
        set => this.RaiseAndSetIfChanged(ref _wiazanieId, value);
    }

    public string NazwaWyswietlana
    {
        get => _nazwaWyswietlana;
        set => this.RaiseAndSetIfChanged(ref _nazwaWyswietlana, value);
    }

    public string Opis
    {
        get => _opis;
        set => this.RaiseAndSetIfChanged(ref _opis, value);
    }

    public int Count
    {
        get => _count;
        set => this.RaiseAndSetIfChanged(ref _count, value);
    }

    public bool Wymagane
    {
        get => _wymagane;
        set => this.RaiseAndSetIfChanged(ref _wymagane, value);
    }

    public MaterialIconKind Ico
    {
        get => _Ico;
        set => this.RaiseAndSetIfChanged(ref _Ico, value);
    }
}
