/*
 * Holds one free-text template field with a value, a name and a description. The rules set up in
 * HandleActivation run only while a view keeps the object activated and are disposed on
 * deactivation. 500 ms after the description settles empty, it takes the name. 1000 ms after the
 * value settles blank, it becomes the placeholder "Brak wartości".
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using AutoMapper;
using DynamicData.Binding;
using EdytorSzablonow.ViewModels.Interfaces;
using OBDEREX.Desk.Common.Providers;
using Avalonia.Controls;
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
public class TextComponentViewModel : ReactiveObject, EdytorSzablonow.ViewModels.Interfaces.IComponent, ICloneable, IActivatableViewModel
{
    private string _id;

    [DataMember]
    public string Id
    {
        // Created lazily as a GUID on first read unless it was assigned first.
        get => _id ??= System.Guid.NewGuid().ToString();
        set => _id = value;
    }

    private string _wartosc = string.Empty;
    private string _nazwa = string.Empty;
    private string _opis = string.Empty;

    [DataMember]
    public string Wartosc
    {
        get => _wartosc;
        set => this.RaiseAndSetIfChanged(ref _wartosc, value);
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


    public object Clone()
    {
        // The copy gets a new GUID rather than the source's Id.
        return new TextComponentViewModel
        {
            Id = System.Guid.NewGuid().ToString(),
            Nazwa = this.Nazwa,
            Opis = this.Opis,
            Wartosc = this.Wartosc,
        };
    }

    public TextComponentViewModel()
    {
        Activator = new ViewModelActivator();
        this.WhenActivated(HandleActivation);
    }

    private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
    {
        // The throttle also delays the initial emission, so an empty description is filled about
        // half a second after activation.
        this.WhenAnyValue(x => x.Opis)
            .Throttle(TimeSpan.FromMilliseconds(500))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                if (string.IsNullOrEmpty(x))
                {
                    Opis = Nazwa;
                }
            })
            .DisposeWith(disposables);
        // Whitespace-only input counts as blank; the placeholder is not blank, so setting it does
        // not fire this rule again.
        this.WhenAnyValue(x => x.Wartosc)
            .Throttle(TimeSpan.FromMilliseconds(1000))
            .Where(string.IsNullOrWhiteSpace)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                Wartosc = "Brak wartości";
            })
            .DisposeWith(disposables);
        
        
        // Sample values for the designer only.
        if (Avalonia.Controls.Design.IsDesignMode)
        {
            Nazwa = "Nazwa";
            Wartosc = "Wartość";
        }
    }

    public ViewModelActivator Activator { get; }
}
