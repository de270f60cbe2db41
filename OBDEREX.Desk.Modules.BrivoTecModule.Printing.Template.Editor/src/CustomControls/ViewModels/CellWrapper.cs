/*
 * A cell view model that is in label mode, list mode or neither. When its view activates, it
 * builds context-menu entries from the first language tab's controls, one for each range-typed
 * input, and each entry switches the cell to list mode. Two subscriptions keep IsLabel and IsList
 * from both being true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Templates;
using ReactiveUI;
using Splat;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;

public class CellWrapper : ReactiveObject,
    IActivatableViewModel
{
    /// <summary>
    /// The cell starts in label mode, and IsList starts false.
    /// </summary>
    bool _isLabel = true;

    private readonly List<TabViewModel>? _languages;

    public CellWrapper(List<TabViewModel>? languages = null)
    {
        _languages = languages;
        // Menu building and the mode subscriptions run only when the view activates through
        // Activator, not at construction.
        this.WhenActivated(HandleActivation);
    }

    public bool IsLabel
    {
        get => _isLabel;
        set => this.RaiseAndSetIfChanged(ref _isLabel, value);
    }

    private ObservableCollection<MenuItemSource>? ItemSources { get; set; } = new();

    public bool IsList
    {
        get => _isList;
        set => this.RaiseAndSetIfChanged(ref _isList, value);
    }

    public ViewModelActivator Activator { get; } = new();
    private bool _isList;

    private void HandleActivation(CompositeDisposable disposables)
    {
        // Only the first tab's controls are read, so a null or empty language list yields no range
        // entries.
        foreach (var input in _languages?.FirstOrDefault()?.SourceOfControls ?? Enumerable.Empty<InputAggregateViewModel>())
        {
            // An unknown icon name leaves iconKind at the enum default rather than failing.
            Enum.TryParse(input.Icon, out Material.Icons.MaterialIconKind iconKind);
            foreach (IInput inputType in input.SourceOfTypes)
            {
                // Each range-typed entry in SourceOfTypes adds its own menu item, so one input can
                // add several.
                if (inputType is InputRangePropertyViewModel)
                {
                    var header = "Zakresowa wartość";
                    // The entry comes from the Splat locator, while the item added after the loop
                    // is built with new.
                    var menu = Locator.Current.GetService<MenuItemSource>();
                    menu.Header = input.Nazwa + " - " + header;
                    // Setting IsList first fires its subscription, which already clears IsLabel,
                    // so the next assignment raises no change.
                    menu.Command = ReactiveCommand.Create(() =>
                    {
                        IsList = true;
                        IsLabel = false;
                    });
                    menu.Ico = iconKind;
                    ItemSources.Add(menu);
                }
            }
        }
        ItemSources.Add(new MenuItemSource
        {
            Header = "test", Command = ReactiveCommand.Create(() => { })
        });
        // WhenAnyValue emits the current value at once, so on activation IsLabel being true sets
        // IsList false. Setting either flag false leaves the other one alone, so both can end up
        // false.
        this.WhenAnyValue(x => x.IsLabel)
            .Subscribe(x =>
            {
                if (x)
                {
                    IsList = false;
                }
            });
        this.WhenAnyValue(x => x.IsList)
            .Subscribe(x =>
            {
                if (x)
                {
                    IsLabel = false;
                }
            });
    }
}
