/*
 * Static table of the desk's views: each MenuNode links a DeskMenuItemType to the
 * assembly-qualified name of its view model, its menu title, its header title and its icons.
 * MainWindowViewModel orders the visible entries by Index to build the menu. When navigating, it
 * resolves the view model type by name and falls back to the first entry for an id that is not
 * listed.
 */
using System.Collections.Generic;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.ViewModels;

/// <summary>
/// One menu or navigation target; unset properties default to visible, searchable and the Lupa
/// icon.
/// </summary>
public class MenuNode
{
    public int Index { get; set; }
    /// <summary>
    /// Written as "Namespace.Type, Assembly" so Type.GetType can load the type from another
    /// assembly.
    /// </summary>
    public string ViewModelType { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public DeskMenuItemType Id { get; set; }
    /// <summary>
    /// False keeps the entry out of the menu, while navigation by id still finds it.
    /// </summary>
    public bool IsVisibleMenu { get; set; } = true;
    public bool IsSearchable { get; set; } = true;
    public string ViewTitle { get; set; } = string.Empty;
    /// <summary>
    /// Ico is the icon shown; ActivateMenuItem switches the menu item's copy between IcoStandard
    /// and IcoActive, so when all three match the icon does not change on selection.
    /// </summary>
    public string Ico { get; set; } = @"Assets/Lupa.svg";
    public string IcoStandard { get; set; } = @"Assets/Lupa.svg";
    public string IcoActive { get; set; } = @"Assets/Lupa.svg";
}

/// <summary>
/// An entry's Index sets its menu position, and the first entry in the list is the navigation
/// fallback.
/// </summary>
public static class MenuList
{
    /// <summary>
    /// Settable, so the table can be replaced; navigation takes the first entry whose Id matches.
    /// </summary>
    public static IList<MenuNode> MenuItems { get; set; } =
    [
        new()
        {
            // Indexes 1 to 9 are unique here, so the menu keeps list order; entries 6 to 8 keep
            // the default Lupa icon.
            Index = 1,
            ViewModelType = @"OBDEREX.Desk.Modules.MessageModule.ViewModels.MessagesViewModel, OBDEREX.Desk.Modules.MessageModule",
            Title = "Powiadomienia",
            ViewTitle = "Lista powiadomień",
            Id = DeskMenuItemType.Messages,
            Ico = @"Assets/Powiadomienia.svg",
            IcoActive = @"Assets/Powiadomienia_active.svg",
            IcoStandard = @"Assets/Powiadomienia.svg",
            IsSearchable = true
        },
        new()
        {
            Index = 2,
            ViewModelType = @"OBDEREX.Desk.Modules.LogModule.ViewModels.LogViewModel, OBDEREX.Desk.Modules.LogModule",
            ViewTitle = "Logi systemu",
            Title = "Logi",
            Id = DeskMenuItemType.Logi,
            Ico = @"Assets/Logi.svg",
            IcoActive = @"Assets/Logi_active.svg",
            IcoStandard = @"Assets/Logi.svg",
            IsSearchable = true
        },
        new()
        {
            Index = 3,
            ViewModelType = @"OBDEREX.Desk.ViewModels.UstawieniaWindowViewModel, OBDEREX.Desk.ViewModels",
            Title = "Ustawienia",
            ViewTitle = "Ustawienia",
            Id = DeskMenuItemType.Settings,
            Ico = @"Assets/Ustawienia.svg",
            IcoActive = @"Assets/Ustawienia.svg",
            IcoStandard = @"Assets/Ustawienia.svg",
            IsSearchable = false
        },
        new()
        {
            Index = 4,
            ViewModelType = @"OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels.EditorViewModel, OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor",
            ViewTitle = "Edytor języków",
            Title = "Edytor języków",
            Id = DeskMenuItemType.DeskEditor,
            Ico = @"Assets/barcode.svg",
            IcoActive = @"Assets/barcode.svg",
            IcoStandard = @"Assets/barcode.svg",
            IsSearchable = false
        },
        new()
        {
            Index = 5,
            ViewModelType = @"EdytorSzablonow.ViewModels.EdytorSzablonowMainViewModel, EdytorSzablonow.ViewModels",
            ViewTitle = "Edytor szablonów",
            Title = "Edytor szablonów",
            Id = DeskMenuItemType.KreatorEtykiet,
            Ico = @"Assets/Lupa.svg",
            IcoActive = @"Assets/Lupa.svg",
            IcoStandard = @"Assets/Lupa.svg",
            IsSearchable = false
        },
        new()
        {
            Index = 6,
            ViewModelType = @"OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.EdytorSzablonuMainViewModel, OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views",
            ViewTitle = "Kreator szablonów",
            Title = "Kreator szablonów",
            Id = DeskMenuItemType.EDYTOR_SZABLONOW_New,
            IsSearchable = false
        },
        new()
        {
            Index = 7,
            ViewModelType = @"OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels.TemplateCreatorViewModel, OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor",
            ViewTitle = "Projektant szablonów XML",
            Title = "Projektant XML",
            Id = DeskMenuItemType.XML_PREVIEW,
            IsSearchable = false
        },
        new()
        {
            Index = 8,
            ViewModelType = @"EdytorSzablonow.Views.NewEdytorSzablonowViewModel, EdytorSzablonow.Views",
            ViewTitle = "Szablony",
            Title = "Szablony",
            Id = DeskMenuItemType.EDYTOR_SZABLONOW_NEWONE,
            IsSearchable = false
        },
        new()
        {
            // Not in the menu: the "state" message of a PIN request opens it and locks the menu.
            Index = 9,
            ViewModelType = @"OBDEREX.Desk.Modules.EzdGarvatra.Core.ViewModels.PinViewModel, OBDEREX.Desk.Modules.EzdGarvatra",
            ViewTitle = "Wprowadź PIN",
            Title = "PIN",
            Id = DeskMenuItemType.Pin,
            IsVisibleMenu = false,
            IsSearchable = false
        },
    ];
}
