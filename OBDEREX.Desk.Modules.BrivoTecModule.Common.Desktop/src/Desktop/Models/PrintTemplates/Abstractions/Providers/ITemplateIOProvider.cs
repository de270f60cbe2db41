/*
 * Ties a reader, a writer and a converter together for one view-model type. The three are
 * protected interface members, so only implementing types and derived interfaces can reach them,
 * not outside callers.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;

public interface ITemplateIOProvider<TViewModel>
    where TViewModel : class, new()
{
    protected IAsyncTemplateReaderProvider TemplateReader { get; }

    protected IAsyncTemplateWriterProvider TemplateWriter { get; }

    protected ITemplateConverterProvider<TViewModel> TemplateConverter { get; }

    Task WriteTemplateAsync(TViewModel destination);

    Task ReadTemplateAsync(TViewModel source);
}
