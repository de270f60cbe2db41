/*
 * Edits a set of language tabs, each holding input controls. On activation an empty tab collection
 * is assigned, and the reactive chain loads the tabs from the languages provider. If the provider
 * returns none, the language initializer builds default tabs instead. The loaded tabs are then
 * copied into the collection on the main thread. IsLoadingAsync is mirrored into IsLoading for the
 * view. Commands add a named tab, remove a tab, or hand every tab to the provider to be saved.
 * Deactivation clears the tabs and drops the cached provider.
 */
using OBDEREX.Desk.Models;
using ReactiveUI;
using System.Reactive;
using Splat;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using QUADARIO.Module.Common.Base;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using System.Linq;
using OBDEREX.Desk.Common.Settings;
using System.Collections.Generic;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;

public class EditorViewModel : ActivatableAndRoutableViewModelBase<EditorViewModel>
{
    #region Private class fields
    private ILanguagesProvider ? _languagesProvider;
    bool _isLoadingAsync;
    bool _isLoading;
    ILanguageInitializer? _languageInit;
    #endregion
    #region Public class properties
    /// <summary>
    /// Resolved lazily from the Splat locator and cached. HandleDeactivation resets the cache, so
    /// the next access resolves the provider again.
    /// </summary>
    private ILanguagesProvider LanguagesProvider => _languagesProvider ?? (_languagesProvider = Locator.Current?.GetService<ILanguagesProvider>());
    public ObservableCollectionExtended<TabViewModel> LanguagesTab { get; set; } = [];
    public string TabName
    {
        get => _tabName;
        private set => this.RaiseAndSetIfChanged(ref _tabName, value);
    }
    string _tabName = string.Empty;
    public bool IsLoading
    {
        get => _isLoading;
        private set => this.RaiseAndSetIfChanged(ref _isLoading, value);
    }
    public bool IsLoadingAsync
    {
        get => _isLoadingAsync;
        set => this.RaiseAndSetIfChanged(ref _isLoadingAsync, value);
    }
    /// <summary>
    /// Resolved lazily like the provider, unless a value was assigned first.
    /// </summary>
    public ILanguageInitializer LanguageInit { get => _languageInit ?? (_languageInit = Locator.Current.GetService<ILanguageInitializer>()); set => _languageInit = value; }
    public ReactiveCommand<Unit, Unit> AddTabCommand { get; set; }
    public ReactiveCommand<Unit, Unit> SaveAll { get; set; }
    public ReactiveCommand<TabViewModel, Unit> RemoveTabCommand { get; set; }
    #endregion
    
    protected override void HandleDeactivation()
    {
        base.HandleDeactivation();
        // Emptying the collection here means the next activation starts from no tabs.
        LanguagesTab?.Clear();
        _languagesProvider = null;
    }

    #region override HandleBeforeActivatedInDebug, HandleActivationInDebug
    /// <summary>
    /// Registers the views of this assembly for their view models so debug runs can display them.
    /// </summary>
    protected override void HandleBeforeActivatedInDebug()
    {
        Locator.CurrentMutable.RegisterViewsForViewModels(System.Reflection.Assembly.GetExecutingAssembly());
        LanguagesTab = new ObservableCollectionExtended<TabViewModel>();
    }

    protected override void HandleActivationInDebug(CompositeDisposable disposables)
    {
        // Builds one sample tab with a single filled input aggregate for debugging.
        var toDbg = new TabViewModel() { Header = "Polski" };
        var toDbgInputsInTab = new InputAggregateViewModel()
        {
            Nazwa = "Nazwa",
            PrefixStart = "PrefixStart",
            PrefixStop = "PrefixStop",
            SeparatorTag = "SeparatorTag"
        };
        toDbg.SourceOfControls.Add(toDbgInputsInTab);
        LanguagesTab?.Add(toDbg);
    }
    #endregion
    protected override void HandleActivation(CompositeDisposable disposables)
    {
        LanguagesTab = new ObservableCollectionExtended<TabViewModel>();
        // WhenPropertyChanged emits the current value first, so the empty collection just assigned
        // passes the filter and starts a load. Concat runs each provider call only after the
        // previous one completes. A null or empty result is replaced by LanguageInit.InitTabs().
        this.WhenPropertyChanged(x => x.LanguagesTab)
            .Where(x => x.Value != null && !x.Value.Any())
            .Do(x => IsLoadingAsync = true)
            .Select(x => LanguagesProvider.ReturnLanguagesAsync().ToObservable())
            .Concat()
            .Log(this, nameof(LanguagesTab))
            .Select(x => (x == null || x.Count <= 0) ? LanguageInit.InitTabs() : x)
            .Do(x => IsLoadingAsync = true)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(OnTabsLoaded)
            .DisposeWith(disposables);
        // Copies the flag into IsLoading on the main thread, so the view reads it from the UI
        // thread.
        this.WhenPropertyChanged(x => x.IsLoadingAsync)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x => IsLoading = x.Value)
            .DisposeWith(disposables);
    }

    /// <summary>
    /// Clears the loading flag and replaces the collection's contents with the loaded tabs. It then
    /// sends a notification and logs the count.
    /// </summary>
    private void OnTabsLoaded(List<TabViewModel> tabs)
    {
        IsLoadingAsync = false;
        if (LanguagesTab?.Any() == true)
            LanguagesTab?.Clear();
        foreach (var item in tabs)
            LanguagesTab?.Add(item);
        MessageClient?.SendInformation("Zakładki", "Wczytano zakładki", Models.Enums.EzdSystemType.Desk);
        Logger.Debug("Wczytano zakładki {Count}", tabs.Count);
        // Expands the first control of the first tab, when there is one, so the editor opens on
        // it.
        if (LanguagesTab?.Any() == true)
        {
            var sec = LanguagesTab?.FirstOrDefault()?.SourceOfControls?.FirstOrDefault();
            if (sec != null)
                sec.IsExpanded = true;
        }
            
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // The tab name must be longer than two characters. "EN" keeps AddTab disabled, while
        // "Deutsch" enables it.
        var tabNameIsFilled = this.WhenAnyValue(x => x.TabName, tabName => !string.IsNullOrEmpty(tabName) && tabName.Length > 2);
        AddTabCommand = ReactiveCommand.Create(AddTab, tabNameIsFilled).DisposeWith(disposables);
        SaveAll = ReactiveCommand.Create(SaveAllTabs).DisposeWith(disposables);
        // The close button of a tab header passes its tab.
        RemoveTabCommand = ReactiveCommand.Create<TabViewModel>(tab => LanguagesTab.Remove(tab)).DisposeWith(disposables);
        Logger.Verbose("LanguagesProvider := {Lpg}", LanguagesProvider != null ? "LanguagesProvider != null" : "LanguagesProvider == null");
    }

    private void SaveAllTabs()
    {
        // Without a provider, saving does nothing.
        var prov = LanguagesProvider;
        if (prov == null)
            return;
        // Passes a snapshot list rather than the live collection.
        var tabs = LanguagesTab?.ToList() ?? [];
        prov.SaveLanguages(tabs);
    }

    private void AddTab()
    {
        var newTab = Locator.Current.GetService<TabViewModel>();
        newTab.Header = TabName;
        // The first input gets the tab name plus "1", so "Deutsch" gives "Deutsch1".
        var inputsInTab = new InputAggregateViewModel()
        {
            Nazwa = TabName + "1"
        };
        newTab.SourceOfControls.Add(inputsInTab);
        LanguagesTab.Add(newTab);
        // Emptying the name disables AddTabCommand until a new name is typed.
        TabName = string.Empty;
    }
}
