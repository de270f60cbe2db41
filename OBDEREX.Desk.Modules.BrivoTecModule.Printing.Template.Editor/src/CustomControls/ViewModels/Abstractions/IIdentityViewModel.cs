/*
 * Contract for a template element view model: a print template object with change notification, a
 * read-only Id, and settable copy and remove commands that take a string parameter.
 */
using System.Reactive;

using QUADARIO.Module.Common.Models;

using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

using ReactiveUI;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions
{
    public interface IIdentityViewModel : IPrintTemplateObject, System.ComponentModel.INotifyPropertyChanged
    {
        ReactiveCommand<string, Unit> CopyTemplateElementCommand { get; set; }
        string Id { get; }
        ReactiveCommand<string, Unit> RemoveTemplateElementCommand { get; set; }
    }
}
