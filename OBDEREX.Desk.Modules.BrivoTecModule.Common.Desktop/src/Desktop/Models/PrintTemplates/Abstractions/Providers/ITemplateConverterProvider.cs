/*
 * Converts between IPrintTemplate and a view model. ImportAsync fills an existing receiver in
 * place, while ExportAsync builds a new template from a view model.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
public interface ITemplateConverterProvider<TViewModel>
        where TViewModel : class, new()
{
    Task ImportAsync(IPrintTemplate templateElement, TViewModel receiver);

    Task<IPrintTemplate> ExportAsync(TViewModel viewModel);
}
