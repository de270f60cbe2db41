/*
 * Keeps a grid of rows and cells that views edit through four commands, which add or remove a row
 * or a column. HandleActivationCommon builds all four commands and a fresh one-row grid, so the
 * commands are null until activation and every activation starts the grid over. After each change,
 * a command finds the widest row and calls SyncColumns, which pads shorter rows with new cells so
 * that all rows end up the same width. RowCount follows the number of rows through a subscription,
 * while only the two column commands write ColumnCount.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

public class ControlGridViewModel : ActivatableViewModelBase<ControlGridViewModel>
{
    public ObservableCollectionExtended<RowWrapper> RowStack { get; set; }

    public ReactiveCommand<Unit, Unit> AddColumn { get; set; }

    public ReactiveCommand<Unit, Unit> AddRow { get; set; }

    public ReactiveCommand<Unit, Unit> RemoveRow { get; set; }

    public ReactiveCommand<Unit, Unit> RemoveColumn { get; set; }
    private int _rowCount;
    private int _columnCount;

    public int RowCount
    {
        get => this._rowCount;
        set => this.RaiseAndSetIfChanged(ref this._rowCount, value);
    }

    public int ColumnCount
    {
        get => this._columnCount;
        set => this.RaiseAndSetIfChanged(ref this._columnCount, value);
    }

    protected override void HandleBeforeActivatedCommon()
    {
    }

    protected override void HandleActivationCommon(CompositeDisposable disposables)
    {
        // Looked up on each activation and passed to every new cell; it is null when no
        // ILanguagesProvider is registered.
        var languages = global::Splat.Locator.Current.GetService<ILanguagesProvider>()?.ReturnLanguages();

        this.RowStack = new() { new RowWrapper() };

        this.AddRow = ReactiveCommand.Create(() =>
        {
            this.RowStack.Add(new RowWrapper());

            // Width of the widest row after the add; SyncColumns then pads the new row, and any
            // narrower row, up to this width.
            var stack = this.RowStack?.Select(x => x?.Columns?.Count ?? 0).Max() ?? 0;
            this.SyncColumns(stack, languages: languages, disposables: disposables);
        });

        this.AddColumn = ReactiveCommand.Create(() =>
        {
            var stack = this.RowStack?.Select(x => x?.Columns?.Count ?? 0).Max() ?? 0;

            // add: true puts one extra cell on rows already at the widest count; with every row
            // holding 2 cells, stack is 2, count becomes 0 and is raised to 1, so each row grows
            // to 3.
            this.SyncColumns(stack, add: true, languages: languages, disposables: disposables);

            this.ColumnCount = this.RowStack?.Select(x => x?.Columns?.Count ?? 0).Max() ?? 0;
        });

        this.RemoveRow = ReactiveCommand.Create(() =>
        {
            // Keeps at least one row, which the Max() calls rely on, since Max over an empty
            // sequence throws.
            if (this.RowStack.Count == 1)
            {
                return;
            }

            this.RowStack.Remove(this.RowStack.LastOrDefault());

            var stack = this.RowStack?.Select(x => x?.Columns?.Count ?? 0).Max() ?? 0;

            this.SyncColumns(stack, disposables: disposables);
        });

        this.RemoveColumn = ReactiveCommand.Create(() =>
        {
            var stack = this.RowStack?.Select(x => x?.Columns?.Count ?? 0).Max() ?? 0;

            // Keeps at least one column in the widest row.
            if (stack == 1)
            {
                return;
            }

            // Padding first makes every row as wide as the widest one, so removing each row's last
            // cell below leaves equal widths.
            this.SyncColumns(stack, disposables: disposables);

            foreach (var item in this.RowStack)
            {
                if (item.Columns.Count >= 1)
                {
                    item.Columns.Remove(item.Columns.LastOrDefault());
                }
            }

            this.ColumnCount = this.RowStack?.Select(x => x?.Columns?.Count ?? 0).Max() ?? 0;
        });

        // Fires when RowStack is replaced and when rows are added or removed.
        _ = this.WhenAnyValue(x => x.RowStack.Count).Subscribe(x => this.RowCount = x);
    }

    /// <summary>
    /// Only touches rows no wider than stack: a row with 2 cells and stack 4 gets 2 new cells, and
    /// rows wider than stack stay as they are.
    /// </summary>
    private void SyncColumns(int stack, bool add = false, List<TabViewModel> languages = null, CompositeDisposable disposables = null)
    {
        foreach (var item in this.RowStack)
        {
            if (stack >= item.Columns.Count || item.Columns.Count == 0)
            {
                var count = (stack - item.Columns.Count);

                if (count == 0 && add)
                {
                    count = 1;
                }

                for (int i = 0; i < count; i++)
                {
                    var cell = new CellWrapper(languages);
                    item.Columns.Add(cell);
                }
            }
        }
    }
}
