/*
 * Holds one template field whose value must be one of the options in Wartosci, plus a name and a
 * description. The constructor registers HandleActivation, so its reactive rules run only while a
 * view keeps the object activated and are disposed on deactivation. While active, a blank value
 * falls back to the first option, a value outside the options is reset to the first option and
 * reported through the message group client, and an empty description takes the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using AutoMapper;
using EdytorSzablonow.ViewModels.Interfaces;
using OBDEREX.Desk.Common.Providers;
using Avalonia.Controls;
using DynamicData.Binding;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using ReactiveUI.Validation.Abstractions;
using Serilog;
using Splat;
using EdytorSzablonow.ViewModels.Models;
using ReactiveUI.Validation.Contexts;
using ReactiveUI.Validation.Extensions;
using ReactiveUI.Validation.Helpers;
using ReactiveUI.Validation.Extensions;
using ReactiveUI.Validation.Helpers;
using System.ComponentModel;
using DynamicData.Binding;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Proste.WiazaniaJezykowe;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using ReactiveUI.Validation.Abstractions;
using ReactiveUI.Validation.Contexts;
using ReactiveUI.Validation.Extensions;
using ReactiveUI.Validation.Helpers;
using Serilog;
using Splat;
using EdytorSzablonow.ViewModels.Models;

namespace EdytorSzablonow.ViewModels.Components;

[DataContract]
public class ListComponentViewModel : ReactiveObject, EdytorSzablonow.ViewModels.Interfaces.IComponent, ICloneable, IActivatableViewModel
{
    [IgnoreDataMember] private ILogger _logger = LoggerProvider.Instance.ForContext<ListComponentViewModel>();


    private string _id;

    [DataMember]
    public string Id
    {
        // Lazy: the first read of an unset Id creates and keeps a GUID, while the setter (for
        // example during deserialization) can replace it.
        get => _id ??= Guid.NewGuid().ToString();
        set => _id = value;
    }


    private IMessageGroupClient _messageGroupClient;

    public string _wartosc = string.Empty;
    private string _nazwa = string.Empty;
    private string _opis = string.Empty;

    /// <summary>
    /// The allowed options; unlike the other properties it carries no DataMember attribute.
    /// </summary>
    public ObservableCollectionExtended<string> Wartosci { get; set; } = new ObservableCollectionExtended<string>();

    [DataMember]
    public string Wartosc
    {
        get => _wartosc;
        set
        {
            this.RaiseAndSetIfChanged(ref _wartosc, value);
            // Logs every assignment, including ones where RaiseAndSetIfChanged finds no change.
            _logger.Information("Wartosc: {Wartosc}", _wartosc);
        }
    }

    [DataMember]
    public string Nazwa
    {
        get => _nazwa;
        set => this.RaiseAndSetIfChanged(ref _nazwa, value);
    }

    [DataMember]
    public string Opis
    {
        get => _opis;
        set => this.RaiseAndSetIfChanged(ref _opis, value);
    }

    /// <summary>
    /// Resolved from the Splat locator on first use, then cached.
    /// </summary>
    public IMessageGroupClient MessageGroupClient =>
        _messageGroupClient ??= Locator.Current.GetService<IMessageGroupClient>();


    public object Clone()
    {
        var vm = new ListComponentViewModel()
        {
            Nazwa = this.Nazwa,
            Opis = this.Opis,
            Wartosc = this.Wartosc,
        };
        vm.Wartosci ??= new ObservableCollectionExtended<string>();
        vm.Wartosci.AddRange(this.Wartosci);
        // The options are copied item by item into the clone's own collection, and a new GUID
        // keeps the copy from sharing the source's identity.
        vm.Id = Guid.NewGuid().ToString();
        return vm;
    }

    public ListComponentViewModel()
    {
        Activator = new ViewModelActivator();
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // An object restored with options but no value starts on the first option at each
        // activation.
        if (Wartosci.Any()&& string.IsNullOrWhiteSpace(Wartosc))
        {
            Wartosc = Wartosci?.FirstOrDefault() ?? "Brak wartości";
        }
        
        // WhenAnyValue emits the current value at once, so an empty description is filled at
        // activation too; if the name is also empty the assignment changes nothing and does not
        // loop.
        this.WhenAnyValue(x => x.Opis)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                if (string.IsNullOrEmpty(x))
                {
                    Opis = Nazwa;
                }
            })
            .DisposeWith(disposables);
        // Throttle emits off the UI thread, hence ObserveOn before setting bound properties; with
        // no options a blank value stays blank.
        this.WhenAnyValue(x => x.Wartosc)
            .Throttle(TimeSpan.FromMilliseconds(1000))
            .Where(string.IsNullOrWhiteSpace)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                if (Wartosci.Any())
                {
                    Wartosc = Wartosci?.FirstOrDefault() ?? "Brak wartości";
                }
            })
            .DisposeWith(disposables);

        // Only non-empty values are checked here. With options A and B, typing C keeps C until 1.1
        // s pass without changes, then Wartosc becomes A and an error naming the field is sent.
        // Adding items to Wartosci does not start this check by itself.
        this.WhenAnyValue(x => x.Wartosc, y => y.Wartosci)
            .Throttle(TimeSpan.FromMilliseconds(1100))
            .Where(x => x.Item2.Any() && !string.IsNullOrEmpty(x.Item1))
            .Where(x => !x.Item2.Contains(x.Item1))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
                {
                    if (Wartosci.Any())
                    {
                        Wartosc = Wartosci?.FirstOrDefault() ?? "Brak wartości";
                        MessageGroupClient.SendError("Warość z poza zakresu w polu " + Nazwa);
                    }
                }
            )
            .DisposeWith(disposables);


        //Bierz pierwszy jako wartość
        if (Avalonia.Controls.Design.IsDesignMode)
        {
            // Sample data for the designer only: three options, a random name and the first option
            // selected.
            Wartosci.Add("Wartosc1");
            Wartosci.Add("Wartosc2");
            Wartosci.Add("Wartosc3");
            Nazwa = Guid.NewGuid().ToString();
            Wartosc = Wartosci.FirstOrDefault();
        }
    }

    public ViewModelActivator Activator { get; }
}
