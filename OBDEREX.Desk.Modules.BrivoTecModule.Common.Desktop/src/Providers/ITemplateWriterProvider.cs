/*
 * Writes an IPrintTemplate by directory and file name or by full path. It also combines a
 * directory and a file name into a path asynchronously.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
public interface ITemplateWriterProvider
{
    Task WriteFile(string directory, string fileName, IPrintTemplate data);

    Task WriteFile(string path, IPrintTemplate data);

    Task<string> CombinePath(string directory, string fileName);
}
