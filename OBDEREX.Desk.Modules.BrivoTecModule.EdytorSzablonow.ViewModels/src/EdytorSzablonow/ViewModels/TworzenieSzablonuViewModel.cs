/*
 * View model for the form that creates a new template. At activation it fetches template types
 * from IMetaTagDataBase into DostepneTypSzablonow and selects the first type when none is chosen.
 * When a type is chosen, it copies that type's size into any label dimension still at 0. It also
 * keeps IsValid and a name validation rule current. All form values live in the shared Com
 * container, which every subscription reads.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using QUADARIO.Module.Common.Base;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using QUADARIO.Module.Common.Models;
using Newtonsoft.Json;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using OBDEREX.Desk.Models.Enums;
using DynamicData;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions;
using ReactiveUI.Validation.Extensions;
using System.Reactive.Disposables;
using ReactiveUI.Validation.Abstractions;
using Serilog.Core;
using System.Reflection;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Extensions;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Metatags;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

public class TworzenieSzablonuViewModel : ActivatableViewModelBase<TworzenieSzablonuViewModel>, IViewModelValidation
{
    /// <summary>
    /// Form state shared with the view: template name, label width and height, and the chosen
    /// template type.
    /// </summary>
    private ComContainer _com;
    private bool typySzablonyObecne;
    
    
    public ComContainer Com
    {
        get => _com;
        set => this.RaiseAndSetIfChanged(ref _com, value);
    }
    /// <summary>
    /// IsValid is a plain property without notification; the subscription in
    /// WeryfikujeCzySzablonJestPrawidlowy rewrites it on every change of width, height, type or
    /// name.
    /// </summary>
    public bool IsValid { get; set; }
    public ObservableCollectionExtended<DostepneTypSzablonow> DostepneTypSzablonow { get; set; }
    public bool TypySzablonyObecne
    {
        get => typySzablonyObecne;
        set => this.RaiseAndSetIfChanged(ref typySzablonyObecne, value);
    }

    protected override void HandleBeforeActivatedCommon()
    {
        base.HandleBeforeActivatedCommon();
        TypySzablonyObecne = false;
        // The list starts empty, so at activation the loader sees Count 0 and fetches the types.
        DostepneTypSzablonow = [];
    }

    private IMetaTagDataBase? _database = null;

    /// <summary>
    /// The database service is resolved from Splat on first use and then cached. In debug,
    /// HandleBeforeActivatedInDebug registers a MetaTagDataBase before this runs.
    /// </summary>
    private IMetaTagDataBase Database => _database ??= Locator.Current.GetService<IMetaTagDataBase>();
    
    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        base.HandleActivationCommon(disposables);
        ZaladowanieTypowSzablonowZSerwisu(disposables);
        ObserwacjaDomyslnegoTypuSzablonuPoZaladowaniuSzablonow(disposables);
        ZmainaNazwyWysokosciSzerokowciPodWplywemZmianyTypuSzablonu(disposables);
        WeryfikujeCzySzablonJestPrawidlowyCzyWartosciSpelniajaWarunkiPrzewidziane(disposables);

        
        // The name must be 1 to 255 characters long; a null Com or a null name also fails this
        // rule, which is checked again on each change of the name.
        this.ValidationRule<TworzenieSzablonuViewModel, string>(viewModel => viewModel.Com.NazwaSzablonu,
            s => s != null && s.Length > 0 && s.Length < 256,
            "Nazwa Szablonu musi mieć więcej niż 0 znaków i mniej niż 256 znaków")
            .DisposeWith(disposables);
        

    }

    

    /// <summary>
    /// Width may be 0, but height must be above 0, a type must be chosen and the name must not be
    /// empty. For example, width 0, height 50, a chosen type and name "A" give true, while height 0
    /// gives false.
    /// </summary>
    private void WeryfikujeCzySzablonJestPrawidlowyCzyWartosciSpelniajaWarunkiPrzewidziane(CompositeDisposable disposables)
    {
        this.WhenAnyValue(x => x.Com.SzerokoscEtykiety, x => x.Com.WysokoscEtykiety, x => x.Com.WybranyTypSzablonu,
                x => x.Com.NazwaSzablonu)
            .Subscribe(x => IsValid = x.Item1 >= 0 && x.Item2 > 0 && x.Item3 != null && !string.IsNullOrEmpty(x.Item4) && x.Item4.Length > 0)
            .DisposeWith(disposables);
    }

    /// <summary>
    /// The type's size is copied only into a dimension that is still 0, so a size already typed in
    /// is kept. For example, width 0 and height 40 with a 100 x 60 type give 100 x 40.
    /// </summary>
    private void ZmainaNazwyWysokosciSzerokowciPodWplywemZmianyTypuSzablonu(CompositeDisposable disposables)
    {
        this.WhenAnyValue(x => x.Com.WybranyTypSzablonu)
            .Where(x => x != null)
            .Subscribe(typSzablonu =>
            {
                if(Com.SzerokoscEtykiety == 0) {Com.SzerokoscEtykiety = typSzablonu.Szerokosc;}
                if(Com.WysokoscEtykiety == 0) {Com.WysokoscEtykiety = typSzablonu.Wysokosc;}

            }).DisposeWith(disposables);
    }

    private void ZaladowanieTypowSzablonowZSerwisu(CompositeDisposable disposables)
    {
        
        // Whenever Count is 0, the types are fetched from the database task, and Concat runs these
        // fetches one after another. An empty result adds nothing and leaves TypySzablonyObecne
        // false; otherwise the mapped types are added on the main thread.
        this.WhenAnyValue(x=> x.DostepneTypSzablonow.Count)
            .Where(x=>x==0)
            .Select(x => Database.GetTemplateTypes().ToObservable())
            .Concat()
            .Where(x=>x.Count > 0)
            .Select(x => x.Select(a=>a.Map()))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
        {
            DostepneTypSzablonow.AddRange(x);
            TypySzablonyObecne = true;
        },onError: TypySzablonowOnError).DisposeWith(disposables);
    }

    private void ObserwacjaDomyslnegoTypuSzablonuPoZaladowaniuSzablonow(CompositeDisposable disposables)
    {
        // Watches the collection's Count, so filling the list in place re-runs this check.
        this.WhenAnyValue(x => x.DostepneTypSzablonow.Count, x => x.Com.WybranyTypSzablonu)
            .Where(x=> x.Item1 > 0 && x.Item2 == null)
            .Select(x=>DostepneTypSzablonow.FirstOrDefault())
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(szablon =>
        {
            // Setting the type here also triggers the size-filling and validity subscriptions.
            Com.WybranyTypSzablonu = szablon;
        },onError: DomyslnyTypSzablonuOnError).DisposeWith(disposables);
    }

    /// <summary>
    /// Logger and MessageClient are null-checked, so either step is skipped when its service is
    /// absent. An Rx error ends the default-selection pipeline until the view model is activated
    /// again.
    /// </summary>
    private void DomyslnyTypSzablonuOnError(Exception exception)
    {
        Logger?.Error(exception, "Błąd podczas wybierania domyślnego typu szablonu");
        MessageClient?.SendError("Błąd podczas wybierania domyślnego typu szablonu",EzdSystemType.Unknown);
    }

    /// <summary>
    /// A failed fetch ends the loading pipeline, so the list stays empty and TypySzablonyObecne
    /// stays false.
    /// </summary>
    private void TypySzablonowOnError(Exception exception)
    {
        Logger?.Error(exception, "Błąd podczas pobierania typów szablonów");
        MessageClient?.SendError("Błąd podczas pobierania typów szablonów",EzdSystemType.Unknown);
    }
    protected override void HandleBeforeActivatedInDebug()
    {
        Logger?.Debug("rejestracja serwisu db");
        // Registers a single MetaTagDataBase as IMetaTagDataBase before activation, so the
        // Database property resolves in debug runs.
        Locator.CurrentMutable.RegisterConstant<IMetaTagDataBase>(new MetaTagDataBase());
        Logger?.Debug("rejestracja skojarzen vm => widok");
        Locator.CurrentMutable.RegisterViewsForViewModels(Assembly.GetExecutingAssembly());
    }
}
