/*
 * Asynchronously produces an IPrintTemplate, either from a file path or from raw template text
 * already held in memory.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;

public interface IAsyncTemplateReaderProvider
{
    Task<IPrintTemplate> ReadDataFromFileAsync(string path);

    Task<IPrintTemplate> ReadDataFromRawDataAsync(string rawData);
}
