/*
 * Reads a print template asynchronously, either from a file at a path or from raw template text.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

public interface IAsyncTemplateReaderProvider
{
    Task<IPrintTemplate> ReadDataFromFileAsync(string path);

    Task<IPrintTemplate> ReadDataFromRawDataAsync(string rawData);
}
