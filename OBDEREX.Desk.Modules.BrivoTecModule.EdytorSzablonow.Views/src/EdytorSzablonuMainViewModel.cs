/*
 * Main view model of a template editor that builds two tabs, a description tab and a design tab,
 * each backed by its own child view model. Before activation it resolves the meta-tag database and
 * creates the shared Com container, and each activation rebuilds the tabs around that container.
 * The name, type, width and height typed into the description tab are copied into properties here
 * and then pushed into the design tab. Loading a template file overwrites the design tab's size,
 * name, type and elements from the file's data. Subscriptions made on activation are tied to the
 * activation's disposables.
 */
using ReactiveUI.Avalonia;
using Avalonia.Collections;
using DynamicData.Binding;
using Material.Icons;
using OBDEREX.Desk.Common.Controls;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Base;
using OBDEREX.Desk.Abstraction.Interfaces;
using ReactiveUI;
using Splat;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.MetaTags;
using OBDEREX.Desk.ViewModels.Controls;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;


public class EdytorSzablonuMainViewModel : ActivatableAndRoutableViewModelBase<EdytorSzablonuMainViewModel>, IRoutableViewModel
{
    private ComContainer _Com;
    public ComContainer Com { get => _Com; set => this.RaiseAndSetIfChanged(ref _Com , value); }

    private IAsyncTemplateReaderProvider _templateReader;
    /// <summary>
    /// Resolved through Splat on first use and then kept, so later loads reuse the same reader.
    /// </summary>
    private IAsyncTemplateReaderProvider TemplateReader => _templateReader ?? (_templateReader = Locator.Current.GetService<IAsyncTemplateReaderProvider>());


    public ObservableCollectionExtended<TabContainer> Tabs { get; set; } = new ObservableCollectionExtended<TabContainer>();
    private string _nazwaSzablonu;
    public string NazwaSzablonu
    {
        get => _nazwaSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _nazwaSzablonu, value);
    }
    private string _typSzablonu;
    public string TypSzablonu
    {
        get => _typSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _typSzablonu, value);
    }
    private string _szerokoscSzablonu;
    public string SzerokoscSzablonu
    {
        get => _szerokoscSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _szerokoscSzablonu, value);
    }
    private string _wysokoscSzablonu;
    public string WysokoscSzablonu
    {
        get => _wysokoscSzablonu;
        private set => this.RaiseAndSetIfChanged(ref _wysokoscSzablonu, value);
    }

    private KreowanieSzablonuViewModel KreowanieSzablonu;
    private ProjektowanieSzablonuViewModel ProjektowanieSzablonu;
    private IMetaTagDataBase metaTagDataBase;

    public EdytorSzablonuMainViewModel()
    {
    }


    /// <summary>
    /// Runs before activation, so Com already exists when HandleActivationCommon gives it to the
    /// child view models.
    /// </summary>
    protected override void HandleBeforeActivatedCommon()
    {
        metaTagDataBase = Locator.Current.GetService<IMetaTagDataBase>();
        _ = metaTagDataBase.GetTemplateTypes().Result;
        Com = new ComContainer();
    }
    public ObservableCollectionExtended<MetaTagViewModel> MetaTagi { 
        get; 
        set; }


    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // Clearing first keeps a repeated activation from adding a second pair of tabs next to the
        // old ones.
        Tabs?.Clear();
        // Both child view models get this view model's Com container, so writes through
        // ProjektowanieSzablonu.Com below change the same container this view model exposes.
        KreowanieSzablonu = new KreowanieSzablonuViewModel() { Com = Com };
        // Hooks the file picker's load command to WczytajPlik, which is the only path here that
        // reads a template file.
        KreowanieSzablonu.WybieraczPlikuViewModel.WczytajPlik = ReactiveCommand.Create(WczytajPlik);
        ProjektowanieSzablonu = new ProjektowanieSzablonuViewModel() { Com = Com };


        TabContainer Kreowanie = new TabContainer() { Header = "Opis szablonu", Content = new KreowanieSzablonu() { ViewModel = KreowanieSzablonu } };
        TabContainer Projektowanie = new TabContainer() { Header = "Projekt szablonu", Content = new ProjektowanieSzablonu() { ViewModel = ProjektowanieSzablonu } };


        Tabs?.Add(Kreowanie);
        Tabs?.Add(Projektowanie);


        // Tabs[1] is the design tab just added. The observable emits when subscribed, so MetaTagi
        // takes the design view model's collection as soon as the tabs exist.
        this.WhenAnyValue(x => x.Tabs[1])
            .Subscribe(x =>
            {
                MetaTagi = ProjektowanieSzablonu?.MetaTagi;

            }).DisposeWith(disposables);


        // These four subscriptions mirror the description view model's fields into this view
        // model's properties. The subscriptions further down push those properties onward into the
        // design tab.
        this.WhenAnyValue(x => x.KreowanieSzablonu.NazwaSzablonu)
            .Subscribe(x =>
            {
                NazwaSzablonu = x;

            }).DisposeWith(disposables);

        this.WhenAnyValue(x => x.KreowanieSzablonu.TypSzablonu)
            .Subscribe(x =>
            {
                TypSzablonu = x;
            }).DisposeWith(disposables);
        this.WhenAnyValue(x => x.KreowanieSzablonu.SzerokoscSzablonu)
            .Subscribe(x =>
            {
                SzerokoscSzablonu = x;

            }).DisposeWith(disposables);
        this.WhenAnyValue(x => x.KreowanieSzablonu.WysokoscSzablonu)
            .Subscribe(x =>
            {
                WysokoscSzablonu = x;

            }).DisposeWith(disposables);


        this.WhenAnyValue(x => x.NazwaSzablonu)
            .Subscribe(x =>
            {
                if (ProjektowanieSzablonu != null)
                {
                    ProjektowanieSzablonu.Com.NazwaSzablonu = x;
                }
            }).DisposeWith(disposables);

        this.WhenAnyValue(x => x.SzerokoscSzablonu)
            .Subscribe(x =>
            {
                // Width and height arrive as text and are parsed with the current culture. For
                // example, "50" sets 50, while "abc" or an empty string fails to parse and leaves
                // the previous size unchanged.
                if (ProjektowanieSzablonu != null && decimal.TryParse(x, out var v))
                {
                    ProjektowanieSzablonu.Com.SzerokoscEtykiety = v;
                }
            }).DisposeWith(disposables);

        this.WhenAnyValue(x => x.WysokoscSzablonu)
           .Subscribe(x =>
           {
               if (ProjektowanieSzablonu != null && decimal.TryParse(x, out var v))
               {
                   ProjektowanieSzablonu.Com.WysokoscEtykiety = v;
               }
           }).DisposeWith(disposables);

        this.WhenAnyValue(x => x.TypSzablonu)
           .Subscribe(x =>
           {
               if (ProjektowanieSzablonu != null)
               {
                   ProjektowanieSzablonu.Typ = x;
               }
           }).DisposeWith(disposables);




    }

    private TViewModel? GetViewModel<TViewModel>() where TViewModel : class
        => GetControl<TViewModel>()?.ViewModel;

    /// <summary>
    /// Returns the content of the first tab whose control is a ReactiveUserControl for the
    /// requested view model type, or null when no tab matches.
    /// </summary>
    private ReactiveUserControl<TViewModel>? GetControl<TViewModel>() where TViewModel : class
    => Tabs?.FirstOrDefault(x => x.Content is ReactiveUserControl<TViewModel>)
                ?.Content as ReactiveUserControl<TViewModel>;



    /// <summary>
    /// Loads the file chosen in the description tab's file picker and overwrites the design tab
    /// with its contents.
    /// </summary>
    private async Task WczytajPlik()
    {
        var path = GetViewModel<KreowanieSzablonuViewModel>().WybieraczPlikuViewModel.SciezkaDoPliku;
        var data = await TemplateReader.ReadDataFromFileAsync(path);

        var projektowanieModel = GetViewModel<ProjektowanieSzablonuViewModel>();
        if (projektowanieModel != null)
        {
            // These writes go straight to the design tab, so the description tab's fields keep
            // their old text until they are edited again.
            projektowanieModel.Com.NazwaSzablonu = data.TemplateName;
            projektowanieModel.Com.SzerokoscEtykiety = data.DesignWidth;
            projektowanieModel.Com.WysokoscEtykiety = data.DesignHeight;
            projektowanieModel.Typ = data.TemplateType;

            // The old elements are cleared even when no converter call follows. With no
            // MessageClient, the design therefore ends up with no elements.
            projektowanieModel.Elementy.Clear();

            if (MessageClient != null)
            {
                // Converts the template data into design elements, passing MessageClient to the
                // converter, then appends them to the cleared list.
                var elements = await PrintTemplateConverter.ConvertToListElements(data, MessageClient);
                projektowanieModel.Elementy.AddRange(elements);
            }
        }

    }
}
