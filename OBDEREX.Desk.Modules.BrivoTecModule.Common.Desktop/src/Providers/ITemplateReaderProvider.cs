/*
 * Reads a template from a file asynchronously or from raw text synchronously, and reads a file
 * into a string.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
public interface ITemplateReaderProvider
{
    Task<IPrintTemplate> ReadDataFromFile(string path);

    IPrintTemplate ReadDataFromRawData(string rawData);

    Task<string> ReadFile(string path);
}
