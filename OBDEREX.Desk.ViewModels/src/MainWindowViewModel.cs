/*
 * Drives the main desk window: it builds the side menu from MenuList on a background thread, opens
 * the view model of the selected tab in the router, and passes the search box text on to open
 * views. Selecting a tab, or a "state" message on the ReactiveUI message bus, runs
 * ZmienWidokCommand. That command resolves the target view model inside a new Autofac lifetime
 * scope, which replaces the previous scope. Search text is throttled and rebroadcast under the
 * "filter.view" contract. Subscriptions are made in HandleActivation and disposed when the view
 * deactivates; in the designer, sample menu items are loaded instead and no navigation is set up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Autofac;
using DynamicData;
using DynamicData.Binding;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Models.Reactive;
using QUADARIO.Module.Common;
using QUADARIO.Module.Common.Exceptions;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Splat;
using Serilog;

namespace OBDEREX.Desk.ViewModels;

public partial class MainWindowViewModel : ReactiveObject, IActivatableViewModel, IScreen
{
    #region Fields

    private static readonly ILogger Logger = LoggerProvider.Instance.ForContext<MainWindowViewModel>();

    /// <summary>
    /// Backing field for SettingsContainer, filled on first use.
    /// </summary>
    private ISettingsContainer _settingsContainer;

    /// <summary>
    /// The tab bound to the menu; setting it to an entry known to MenuList navigates to that view
    /// through the subscription in HandleActivation.
    /// </summary>
    [Reactive] private DeskMenuItem _selectedTabItem;

    /// <summary>
    /// Id of the view last navigated to; ZmianaStanuMenu compares against it so it does not reopen
    /// the PIN or hub screen.
    /// </summary>
    [Reactive] private DeskMenuItemType _currentViewId;
    [Reactive] private string _textFilter;
    [Reactive] private string _displayViewTitle;
    /// <summary>
    /// Starts empty so the first throttled search broadcast sends an empty filter rather than null.
    /// </summary>
    [Reactive] private string _searchText = string.Empty;
    
    [Reactive] private PaginatorModel _paginator; 

    [Reactive] private string _title;

    #endregion

    #region Constructors

    public MainWindowViewModel()
    {
        Title = @"OBDEREX Desk " + ObderexDeskVersion.Version;

        // In the designer only sample data is loaded, and HandleActivation is never registered.
        if (Avalonia.Controls.Design.IsDesignMode)
        {
            BeforeActivateCommon();
            BeforeActivateInDebug();

            return;
        }

        BeforeActivateCommon();
        BeforeActivate();

        this.WhenActivated(HandleActivation);
    }

    #endregion

    #region Private Methods

    private void HandleActivation(CompositeDisposable disposables)
    {

        // A new interaction is created on each activation, replacing any earlier instance.
        SendMessage = new Interaction<ClientMessage, Unit>();
        
        Logger?.Information("HandleActivation MainWindowViewModel");

        // Subscribing to ThrownExceptions keeps navigation errors away from ReactiveUI's default
        // handler, which would throw them; here they are only logged.
        ZmienWidokCommand.ThrownExceptions.Subscribe(exception =>
        {
            Logger?.Warning(exception, "ZmienWidokCommand");
        }).DisposeWith(disposables);

        SearchTextInApp(disposables);

        ActivateMenuItem(disposables);

        // State messages are moved to the synchronization context captured when activation runs,
        // before menu items are locked or navigation starts.
        MessageBus.Current
            .Listen<DeskMenuItemType>("state")
            .ObserveOn(SynchronizationContext.Current!)
            .Subscribe(ZmianaStanuMenu)
            .DisposeWith(disposables);

        // Menu building runs on the task pool, and an empty result leaves the current menu as it
        // is. Otherwise the menu is replaced on the UI thread and its first entry is selected,
        // which fires the selection subscription below and opens that view.
        Observable
            .Start(InicjalizujMenu, RxApp.TaskpoolScheduler)
            .Where(x => x.Count != 0)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(x =>
            {
                MenuItems.Clear();
                MenuItems.AddRange(x);
                SelectedTabItem = MenuItems.FirstOrDefault();
            })
            .DisposeWith(disposables);

        this
            .WhenAnyValue(x => x.SelectedTabItem)
            .Where(x => x is not null)
            .Subscribe(x =>
            {
                // Only ids listed in MenuList navigate; a selected item with any other Id is
                // ignored.
                if (MenuList.MenuItems.All(a => a.Id != x.Id))
                {
                    return;
                }

                // ReactiveUI's Execute is lazy, so this Subscribe is what actually runs the
                // navigation.
                ZmienWidokCommand.Execute(x.Id).Subscribe();
            })
            .DisposeWith(disposables);

        Disposable
            .Create(() => { })
            .DisposeWith(disposables);
    }

    [ReactiveCommand]
    private IObservable<IRoutableViewModel> ZmienWidok(DeskMenuItemType menuItem)
    {
        // Each navigation disposes the previous lifetime scope, releasing what was resolved for
        // the old view. It then opens a fresh child scope from the container registered in Splat;
        // a missing container throws.
        if (Scope is not null)
        {
            Scope.Dispose();
            Scope = null;
        }

        if (Scope is null)
        {
            Scope = Locator.Current.GetService<ILifetimeScope>()?.BeginLifetimeScope() ??
                    throw new NullReferenceException();
        }

        // An id not in MenuList falls back to the first entry's view model (Messages in the shown
        // list); for example, Pin maps to PinViewModel through its assembly-qualified name.
        var type = Type.GetType(MenuList.MenuItems.All(x => x.Id != menuItem)
            ? MenuList.MenuItems.FirstOrDefault()!.ViewModelType
            : MenuList.MenuItems.FirstOrDefault(x => x.Id == menuItem)!.ViewModelType)!;

        var viewModel = Scope.Resolve(type) as IRoutableViewModel ??
                        throw new ViewModelNotFoundException(type);
        // Message views get the menu entry they were opened from; this is null for ids absent from
        // MenuItems, such as the hidden Pin entry.
        if (viewModel is IMessagesViewModel messagesViewModel)
        {
            messagesViewModel.DeskMenuPosition =
                MenuItems?.FirstOrDefault(x => x.Id == menuItem);
        }

        CurrentViewId = menuItem;

        Logger?.Verbose("Zakladka {CurrentViewId}", CurrentViewId);

        // Clearing the search text resets the filter for the new view once the 400 ms throttle has
        // passed.
        SearchText = string.Empty;

        // The command's result is the router's navigation observable, which pushes the view model
        // onto the stack.
        return Router.Navigate.Execute(viewModel);
    }

    /// <summary>
    /// Entries are ordered by Index, with equal indexes kept in MenuList order, and then filtered
    /// through CzyMenuItemNieJestAktywne.
    /// </summary>
    private List<DeskMenuItem> InicjalizujMenu()
    {
        var menuzIndexami =
            MenuList.MenuItems.GroupBy(x => x.Index, (key, g) => new { key, nodes = g.ToList() })
                .OrderBy(x => x.key);
        List<DeskMenuItem> itemsMenu = [];

        foreach (MenuNode menuItem in menuzIndexami.SelectMany(x => x.nodes))
        {
            if (CzyMenuItemNieJestAktywne(menuItem))
            {
                continue;
            }

            DeskMenuItem item = new()
            {
                Name = menuItem.Title,
                Id = menuItem.Id,
                Locked = false,
                Ico = @"avares://OBDEREX.Desk.Assets/" + menuItem.Ico,
                IcoStandard = @"avares://OBDEREX.Desk.Assets/" + menuItem.IcoStandard,
                IcoActive = @"avares://OBDEREX.Desk.Assets/" + menuItem.IcoActive,
                IsSearchable = menuItem.IsSearchable,
                ViewTitle = menuItem.ViewTitle,
                IsVisible = menuItem.IsVisibleMenu
            };

            // The DeskHub tab takes its label from the OpisPinTab setting when that setting is
            // found, and otherwise keeps its Title.
            if (item.Id == DeskMenuItemType.DeskHub)
            {
                if(!SettingsContainer.GetSetting(SettingsKeys.OpisPinTab, out string opisPin)){
                    opisPin = item.Name;
                }

                item.Name = opisPin;
            }

            itemsMenu.Add(item);
        }

        return itemsMenu;
    }

    /// <summary>
    /// Returns true for entries that must be left out of the menu.
    /// </summary>
    private bool CzyMenuItemNieJestAktywne(MenuNode menuItem)
    {
        // Hidden entries, and ids already present in the bound MenuItems, are skipped.
        if (!menuItem.IsVisibleMenu || MenuItems?.Any(x => x.Id == menuItem.Id) is true)
        {
            return true;
        }

        // The editor and the label creator are dropped only when GetSettingBool finds their
        // setting and its value is false; a missing setting keeps them.
        if ((menuItem.Id == DeskMenuItemType.DeskEditor) &&
            SettingsContainer.GetSettingBool(SettingsKeys.CzyEdytorJezykowWlaczony, out var wlaczonyEdytor) &&
            wlaczonyEdytor is false)
        {
            return true;
        }

        if ((menuItem.Id == DeskMenuItemType.KreatorEtykiet) &&
            SettingsContainer.GetSettingBool(SettingsKeys.CzyKreatorEtykietWlaczony, out var wlaczonyKreatorEtykiet) &&
            wlaczonyKreatorEtykiet is false)
        {
            return true;
        }

        return false;
    }

    private void ZmianaStanuMenu(DeskMenuItemType state)
    {
        // DeskHub and Pin lock every menu item and jump straight to that screen. Any other value
        // unlocks the menu and does not navigate. A repeat while that screen is shown (UiMessaging
        // resends it while it waits for the PIN) only keeps the menu locked.
        List<DeskMenuItemType> items = [DeskMenuItemType.DeskHub, DeskMenuItemType.Pin];

        if (items.Contains(state))
        {
            foreach (DeskMenuItem menuItem in MenuItems)
            {
                menuItem.Locked = true;
            }

            if (CurrentViewId != state)
            {
                // As in HandleActivation, Subscribe is what triggers the lazy command.
                ZmienWidokCommand.Execute(state).Subscribe();
            }
        }
        else
        {
            foreach (DeskMenuItem menuItem in MenuItems)
            {
                menuItem.Locked = false;
            }
        }
    }

    #endregion

    #region Platform Methods

    private void BeforeActivateCommon()
    {

    }

    private void BeforeActivate()
    {
        // Requires a PaginatorModel registered in Splat; without one, construction throws.
        Paginator = Locator.Current.GetService<PaginatorModel>() ?? throw new NullReferenceException("PaginatorModel");
    }

    private void BeforeActivateInDebug()
    {
        // Designer data: a local paginator and four fixed tabs are used in place of the locator
        // and MenuList.
        Paginator = new PaginatorModel();

        List<DeskMenuItem> items =
        [
            new DeskMenuItem()
            {
                Name = "Powiadomienia",
                Id = DeskMenuItemType.Messages,
                Locked = false,
                Ico = "Assets/Powiadomienia.svg",
                IcoStandard = "Assets/Powiadomienia.svg",
                IcoActive = "Assets/Powiadomienia_active.svg",
                ViewTitle = "Lisa Powiadomień",
                IsSearchable = true,
            },

            new DeskMenuItem()
            {
                Name = "Logi",
                Id = DeskMenuItemType.Logi,
                Locked = false,
                Ico = "Assets/Logi.svg",
                IcoStandard = "Assets/Logi.svg",
                IcoActive = "Assets/Logi_active.svg",
                ViewTitle = "Logi systemu",
                IsSearchable = true,
            },

            new DeskMenuItem()
            {
                Name = "Certyfikat",
                Id = DeskMenuItemType.Pin,
                Locked = false,
                Ico = "Assets/Pin.svg",
                IcoStandard = "Assets/Pin.svg",
                IcoActive = "Assets/Pin_active.svg",
                ViewTitle = "PIN",
                IsSearchable = false,
                IsVisible = false
            },

            new DeskMenuItem()
            {
                Name = "Ustawienia",
                Id = DeskMenuItemType.Settings,
                Locked = false,
                Ico = "Assets/Ustawienia.svg",
                IcoStandard = "Assets/Ustawienia.svg",
                IcoActive = "Assets/Ustawienia_active.svg",
                IsSearchable = false,
            },
        ];

        MenuItems.Add(items);

        this.WhenActivated(disposables =>
        {
            var activateMenuItem = ActivateMenuItem(disposables);

            Disposable
                .Create(() => { activateMenuItem.DisposeWith(disposables); })
                .DisposeWith(disposables);
        });
    }

    #endregion

    #region Activate

    /// <summary>
    /// Fires only while no tab is selected and the menu has items. It gives the first menu item its
    /// active icon, restores the standard icon on any other item showing its active one, and sets
    /// the header title. It does not set SelectedTabItem.
    /// </summary>
    private IDisposable ActivateMenuItem(CompositeDisposable disposables)
    {
        return this
            .WhenAnyValue(x => x.SelectedTabItem)
            .Where(x => x == null && MenuItems.Count > 0)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(mi =>
            {
                mi = MenuItems?.FirstOrDefault();

                foreach (DeskMenuItem menuItem in MenuItems)
                {
                    if (menuItem.Ico == menuItem.IcoActive)
                    {
                        menuItem.Ico = menuItem.IcoStandard;
                    }
                }

                mi.Ico = mi.IcoActive;

                if (string.IsNullOrEmpty(mi.ViewTitle))
                {
                    // Without a view title, the header falls back to the name, then to the enum
                    // name of the Id.
                    DisplayViewTitle = mi.Name ?? mi.Id.ToString();
                }
                else
                {
                    DisplayViewTitle = mi.ViewTitle;
                }
            }).DisposeWith(disposables);
    }

    private void SearchTextInApp(CompositeDisposable disposables)
    {
        // Throttle waits for 400 ms without a change; for example, typing "abc" quickly broadcasts
        // "abc" only once.
        this
            .WhenAnyValue(x => x.SearchText)
            .Throttle(TimeSpan.FromMilliseconds(400))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(DoSearch).DisposeWith(disposables);
    }

    #endregion

    #region Subscribe

    private async void DoSearch(string searchText)
    {
        // Open views listen on the "filter.view" contract to apply the text.
        MessageBus.Current.SendMessage(searchText, "filter.view");
    }

    #endregion

    #region Implementacja MVVM

    /// <summary>
    /// Lifetime scope holding the current view's view model; each ZmienWidok call replaces it.
    /// </summary>
    private Autofac.ILifetimeScope Scope { get; set; }

    /// <summary>
    /// Resolved from Splat on first use and cached; throws if no settings container is registered.
    /// </summary>
    private ISettingsContainer SettingsContainer =>
        _settingsContainer ??=
            Locator.Current.GetService<ISettingsContainer>()
            ?? throw new NullReferenceException("SettingsContainer not found");

    #endregion

    #region Properties

    public Interaction<ClientMessage, Unit> SendMessage { get; set; }

    /// <summary>
    /// Bound menu tabs: InicjalizujMenu fills them, and ZmianaStanuMenu toggles their Locked flags.
    /// </summary>
    public ObservableCollectionExtended<DeskMenuItem> MenuItems { get; set; } = [];

    public ViewModelActivator Activator { get; } = new();
    /// <summary>
    /// Navigation stack of this IScreen; ZmienWidok pushes each new view model onto it.
    /// </summary>
    public RoutingState Router { get; } = new RoutingState();

    #endregion
}
