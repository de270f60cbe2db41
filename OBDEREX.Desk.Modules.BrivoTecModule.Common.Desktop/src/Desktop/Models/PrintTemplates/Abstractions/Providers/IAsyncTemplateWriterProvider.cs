/*
 * Asynchronously writes an IPrintTemplate, addressed either by directory plus file name or by a
 * full path.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
public interface IAsyncTemplateWriterProvider
{
    Task WriteFileAsync(string directory, string fileName, IPrintTemplate data);

    Task WriteFileAsync(string path, IPrintTemplate data);
}
