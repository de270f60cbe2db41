/*
 * Reactive holder pairing a GrupaJezykowa with a display name, both raising change notifications
 * when set; its command, built in the constructor, prints the name of the container passed to it.
 */
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using ReactiveUI;
using System;
using System.Reactive;

public class GrupaJezykowaContainer : ReactiveObject
{
    private GrupaJezykowa _grupaJezykowa;

    public string Nazwa
    {
        get => _Nazwa;
        set => this.RaiseAndSetIfChanged(ref _Nazwa, value);
    }

    public GrupaJezykowa GrupaJezykowa
    {
        get => _grupaJezykowa; set => this.RaiseAndSetIfChanged(ref _grupaJezykowa, value);
    }

    public GrupaJezykowaContainer()
    {
        UtworzObiekt = ReactiveCommand.Create<GrupaJezykowaContainer>(
            (a) => Console.WriteLine("Utworzono obiekt "+ a.Nazwa));
        UtworzObiekt.Log(this, "Utworzono obiekt");
    }
    public ReactiveCommand<GrupaJezykowaContainer, Unit> UtworzObiekt { get; set; }

    /// <summary>
    /// Nazwa reads "Brak Nazwy" until a name is assigned.
    /// </summary>
    private string _Nazwa = "Brak Nazwy";
}
