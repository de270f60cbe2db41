/*
 * View model for a barcode element on a print template. Before activation it fills in default
 * position, names, Scale and a fresh Id, and loads the rotation options. On activation two
 * subscriptions link those options to the selection: the first picks an option that matches the
 * stored Rotation string, and the second writes the picked option's Value back into Rotation.
 * Because the options are loaded before activation, the first subscription finds a list as soon as
 * it starts.
 */
using System;
using System.Linq;
using System.Reactive;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Common.Consts;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using Splat;
using System.Reactive.Disposables;
using System.Reflection;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.TemplateElements;

/// <summary>
/// The class passes itself as the generic argument, so the base CompareTo only matches other
/// barcode elements.
/// </summary>
public sealed class KodKreskowyElementViewModel(
    ) : ElementSzablonuViewModel<KodKreskowyElementViewModel>,
    IBarCodeTemplateObject
{
    /// <summary>
    /// Holds the option picked in the view; Rotation keeps only that option's Value string.
    /// </summary>
    private ValueObject wybranaRotacja;
    private bool rotacjeObecne;
    private double narrowBarWidth;
    private double barHeight;
    private string content;
    private string rotation;
    private double scale;
    
    /// <summary>
    /// This property has no change notification, so the WhenAnyValue subscription sees the list
    /// present at activation but not a later reassignment.
    /// </summary>
    public ObservableCollectionExtended<ValueObject> DostepneRotacje { get; set; }

    public ValueObject WybranaRotacja
    {
        get => wybranaRotacja;
        set => this.RaiseAndSetIfChanged(ref wybranaRotacja, value);
    }

    public bool RotacjeObecne
    {
        get => rotacjeObecne;
        set => this.RaiseAndSetIfChanged(ref rotacjeObecne, value);
    }

    public double NarrowBarWidth
    {
        get => narrowBarWidth;
        set => this.RaiseAndSetIfChanged(ref narrowBarWidth, value);
    }

    public double BarHeight
    {
        get => barHeight;
        set => this.RaiseAndSetIfChanged(ref barHeight, value);
    }

    public string Content
    {
        get => content;
        set => this.RaiseAndSetIfChanged(ref content, value);
    }
    

    public string Rotation
    {
        get => rotation;
        set => this.RaiseAndSetIfChanged(ref rotation, value);
    }

    public double Scale
    {
        get => scale;
        set => this.RaiseAndSetIfChanged(ref scale, value);
    }

    /// <summary>
    /// Runs once, when the element is made; a loaded element's values are set after these defaults.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        base.HandleBeforeActivatedCommon();
        RotacjeObecne = false;
        // A new Guid for each element, so a copy gets a different Id and CompareTo does not match
        // it with the original.
        Id = Guid.NewGuid().ToString();
        
        StartPositionX = 0;
        StartPositionY = 0;
        FragmentName = "Kod kreskowy";
        FragmentType = "Kod kreskowy";
        Description = "Kod kreskowy";
        // Scale starts at 0, while NarrowBarWidth, BarHeight and Content keep their type defaults
        // until loaded values replace them.
        Scale = 0d;
        // The shared Rotations.RotationOptions are converted into ValueObject entries here, before
        // activation, so that the activation subscription has a list to select from.
        DostepneRotacje = ValueObject.KonwertujKolekcje(Rotations.RotationOptions);
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);
        this.WhenAnyValue(x=> x.DostepneRotacje)
            .Subscribe(x =>
            {
                // A null list is logged and left without a selection.
                if (x == null)
                {
                    Logger.Debug("Wychodzę z rotacji ");
                    return;
                }
                Logger.Debug("aktywacja danych");
                // Selects the loaded or else the first rotation only when none is set yet, so an
                // earlier selection is kept.
                if (WybranaRotacja == null && x.Any())
                {
                    Logger.Debug("Zaznaczam");
                    // If Rotation holds a value that is in the list, that entry is picked. If
                    // Rotation is null or not among the options, the first entry is taken, and the
                    // subscription below then overwrites Rotation with that entry's Value.
                    WybranaRotacja = x.FirstOrDefault(r => r.Value == Rotation) ?? x.FirstOrDefault();
                    Logger.Debug(WybranaRotacja?.Value ?? "Nie ma");
                    Logger.Debug("Zaznaczone {WybranaRotacja}", WybranaRotacja);
                }
            })
            .DisposeWith(disposables);
        
        // A null selection leaves the last Rotation string unchanged.
        this.WhenAnyValue(x => x.WybranaRotacja)
            .Subscribe(
                x =>
                {
                    if (x == null)
                    {
                        Logger.Debug("Wychodzę z wskazania ");
                        return;
                    }

                    Rotation = x.Value;
                })
            .DisposeWith(disposables);
    }
    
    protected override void HandleBeforeActivatedInDebug()
    {
        Logger.Debug("rejestracja skojarzen vm => widok");
        // This runs in debug only and registers this assembly's views with Splat, so each view
        // model here can resolve its view.
        Locator.CurrentMutable.RegisterViewsForViewModels(Assembly.GetExecutingAssembly());
    }
}
