/*
 * Describes a print template editor as bindable state. That state is an observable collection of
 * identity view models, another of content replacements and an element name. ReactiveUI commands a
 * view can invoke and a message group client complete the contract.
 */
using System.Reactive;
using System.Threading.Tasks;
using DynamicData.Binding;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.Metatags;
using QUADARIO.Module.Common.Models;
using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.ViewModels.TemplateObjects;

public interface ITemplateCreatorViewModel : IPrintTemplateBase
{
    ObservableCollectionExtended<IIdentityViewModel> TemplateElements { get; set; }
    ObservableCollectionExtended<IContentReplacementViewModel> ContentReplacements { get; set; }
    string ElementName { get; set; }
    ReactiveCommand<Unit, Unit> ReplacementSourceChangeCommand { get; set; }
    ReactiveCommand<Unit, Unit> AddTemplateElementCommand { get; set; }
    /// <summary>
    /// Takes a string argument at execution, while the add command takes none.
    /// </summary>
    ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }
    ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }
    /// <summary>
    /// The command's output is a Task rather than Unit, so a subscriber receives the inner task and
    /// must await it to see when the save finishes or fails.
    /// </summary>
    ReactiveCommand<Unit, Task> SaveTemplateCommand { get; set; }
    ReactiveCommand<Unit, Task> ReadTemplateCommand { get; set; }
    ReactiveCommand<Unit, Unit> ActivateVisibilityCommand { get; set; }
    IMessageGroupClient MessageClient { get; set; }
}
