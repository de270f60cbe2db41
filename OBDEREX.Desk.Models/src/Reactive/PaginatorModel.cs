/*
 * Pagination state for a list view: Page, PageSize, TotalItems and TotalPages raise change
 * notifications, and commands move the page. A subscription on TotalItems and PageSize recomputes
 * TotalPages and clamps Page whenever either changes. Callers set TotalItems and PageSize and read
 * Page back.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;

using Avalonia.Controls;

using ReactiveUI;

namespace OBDEREX.Desk.Models.Reactive;

public class PaginatorModel : ReactiveObject
{
    private int _Page = 1;
    private int _PageSize = 100;
    private int _TotalPages = 0;
    private int _TotalItems = 0;
    private List<int> _PageSizes = new() { 5, 10, 20, 50, 100 };

    public PaginatorModel()
    {
        // Reset runs before the subscription is attached. WhenAnyValue then emits the current
        // values on subscribe, which computes TotalPages once from the defaults.
        Reset();

        IncrementPage = ReactiveCommand.Create(() =>
        {
            // Steps forward, then clamps so Page never passes TotalPages.
            Page++;
            if (Page > TotalPages)
            {
                Page = TotalPages;
            }
        });

        SelectPageSize = ReactiveCommand.Create<int>(x => { PageSize = x; });
        DecrementPage = ReactiveCommand.Create(() =>
        {
            Page--;
            if (Page < 1)
            {
                Page = 1;
            }
        });

        FirstPage = ReactiveCommand.Create(() => { Page = 1; });
        LastPage = ReactiveCommand.Create(() => { Page = TotalPages; });

        this.WhenAnyValue(x => x.TotalItems, x => x.PageSize).Subscribe(x =>
        {
            // Ceiling division: 999 items at 100 per page give 10 pages. With 0 items, TotalPages
            // is 0, so Page is first clamped to 0 and then raised back to 1. The lower-bound check
            // has to come after the upper one.
            TotalPages = (int)Math.Ceiling((double)TotalItems / PageSize);
            if (Page > TotalPages)
            {
                Page = TotalPages;
            }

            if (Page < 1)
            {
                Page = 1;
            }
        });


        // The designer previewer gets 999 items, which gives 10 pages at the default size.
        if (Design.IsDesignMode)
        {
            TotalItems = 999;
        }
    }

    public ReactiveCommand<int, Unit> SelectPageSize { get; set; }
    public ReactiveCommand<Unit, Unit> DecrementPage { get; set; }
    public ReactiveCommand<Unit, Unit> IncrementPage { get; set; }
    public ReactiveCommand<Unit, Unit> FirstPage { get; set; }
    public ReactiveCommand<Unit, Unit> LastPage { get; set; }

    public int Page
    {
        get => _Page;
        set => this.RaiseAndSetIfChanged(ref _Page, value);
    }

    public int PageSize
    {
        get => _PageSize;
        set => this.RaiseAndSetIfChanged(ref _PageSize, value);
    }

    public int TotalPages
    {
        get => _TotalPages;
        set => this.RaiseAndSetIfChanged(ref _TotalPages, value);
    }

    public int TotalItems
    {
        get => _TotalItems;
        set => this.RaiseAndSetIfChanged(ref _TotalItems, value);
    }

    public List<int> PageSizes
    {
        get => _PageSizes;
        set => this.RaiseAndSetIfChanged(ref _PageSizes, value);
    }

    public void Reset()
    {
        Page = 1;
        PageSize = 100;
        TotalPages = 0;
        TotalItems = 0;
    }
}
