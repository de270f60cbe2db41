/*
 * Lists stored messages one page at a time. Each activation resets the paginator and builds a
 * fresh Load command. Load first counts the messages that match the search phrase, then fetches
 * the current page and replaces the list with it. The search phrase comes from the "filter.view"
 * message bus contract. Any change of the phrase, the page or the page size runs Load again.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData.Binding;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite;
using QUADARIO.Module.Common.Base;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using Splat;

namespace OBDEREX.Desk.Modules.MessageModule.ViewModels;

/// <summary>
/// The "Powiadomienia" screen: the stored messages, a page at a time, filtered by the search box.
/// </summary>
public class MessagesViewModel : ActivatableAndRoutableViewModelBase<MessagesViewModel>, IMessagesViewModel
{
    private DeskMenuItem _deskMenuPosition;
    private string _searchFraze = string.Empty;

    public DeskMenuItem DeskMenuPosition
    {
        get => _deskMenuPosition;
        set => this.RaiseAndSetIfChanged(ref _deskMenuPosition, value);
    }

    public string SearchFraze
    {
        get => _searchFraze;
        set => this.RaiseAndSetIfChanged(ref _searchFraze, value);
    }

    public ObservableCollectionExtended<ClientMessageModel> Messages { get; } = new();

    public PaginatorModel Paginator { get; } = Locator.Current.GetService<PaginatorModel>() ?? new PaginatorModel();

    public ReactiveCommand<Unit, Unit> Load { get; private set; }

    protected override void HandleActivation(CompositeDisposable disposables)
    {
        // Each return to the screen starts again from the paginator's reset state.
        Paginator.Reset();
        // The command is rebuilt on each activation and disposed with it, so the Load property
        // changes between activations.
        Load = ReactiveCommand.CreateFromTask(async () =>
        {
            using var repository = Locator.Current.GetService<IClientMessageModelRepository>();
            if (repository == null)
            {
                return;
            }

            // The total uses the same phrase as the page query, so the paginator counts only the
            // filtered messages.
            Paginator.TotalItems = await repository.CountAsync(SearchFraze ?? string.Empty, OBDEREX.Desk.Models.Enums.EzdSystemType.All);
            // A page below 1 is raised to 1, so page 0 fetches the first page.
            var page = await repository.GetMessages(Math.Max(Paginator.Page, 1), Paginator.PageSize, SearchFraze ?? string.Empty, null);
            // Load replaces the whole collection with the fetched page; it does not append.
            Messages.Load(page);
        }).DisposeWith(disposables);
        Load.ThrownExceptions.Subscribe(e => Logger.Error(e, "Load messages")).DisposeWith(disposables);

        // Each string published under "filter.view" becomes the search phrase and so triggers a
        // reload.
        MessageBus.Current.Listen<string>("filter.view").BindTo(this, x => x.SearchFraze).DisposeWith(disposables);
        // WhenAnyValue emits once at once, which gives the first load on activation. Changes
        // within 100 ms of each other collapse into one load. The throttle runs on the task pool,
        // so the result moves back to the main thread before Load is invoked.
        this.WhenAnyValue(x => x.SearchFraze, x => x.Paginator.Page, x => x.Paginator.PageSize)
            .Throttle(TimeSpan.FromMilliseconds(100), RxApp.TaskpoolScheduler)
            .Select(_ => Unit.Default)
            .ObserveOn(RxApp.MainThreadScheduler)
            .InvokeCommand(Load)
            .DisposeWith(disposables);
    }
}
