/*
 * Contract for the view model that builds a print template. It holds the element and content
 * replacement collections and the commands that add, copy, remove, read and save elements, plus
 * visibility and replacement-source commands.
 */
using System.Reactive;
using System.Threading.Tasks;
using DynamicData.Binding;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions
{
    public interface ITemplateCreatorViewModel : IPrintTemplateBase
    {
        ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ActivateVisibilityCommand { get; set; }
        ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> AddTemplateElementCommand { get; set; }
        /// <summary>
        /// Uses the same string-parameter shape as the element commands on IIdentityViewModel.
        /// </summary>
        ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }
        DynamicData.Binding.ObservableCollectionExtended<IContentReplacementViewModel> ContentReplacements { get; set; }
        IMessageGroupClient MessageClient { get; set; }
        string ElementName { get; set; }
        ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }
        /// <summary>
        /// The output is a Task, so the command finishes once the Task is produced; callers must
        /// await the Task to see completion or errors.
        /// </summary>
        ReactiveCommand<System.Reactive.Unit, Task> ReadTemplateCommand { get; set; }
        ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ReplacementSourceChangeCommand { get; set; }
        ReactiveCommand<System.Reactive.Unit, Task> SaveTemplateCommand { get; set; }
        DynamicData.Binding.ObservableCollectionExtended<IIdentityViewModel> TemplateElements { get; set; }
    }
}
