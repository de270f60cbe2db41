/*
 * Loads a print template by reading a whole file as text and handing that text to the injected
 * serializer; ReadDataFromRawData can also be called directly with text obtained elsewhere.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers;

public class PrintTemplateDataReaderProvider : ITemplateReaderProvider
{
    private IPrintTemplateSerializer Serializer { get; set; }

    public PrintTemplateDataReaderProvider(IPrintTemplateSerializer serializer)
    {
        // A serializer is required at construction, so later reads do not meet a null one.
        Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    public async Task<IPrintTemplate> ReadDataFromFile(string path)
    {
        var rawData = await ReadFile(path);
        return ReadDataFromRawData(rawData);
    }

    public IPrintTemplate ReadDataFromRawData(string rawData)
    {
        return Serializer.Deserialize(rawData);
    }

    public async Task<string> ReadFile(string path)
    {
        return await File.ReadAllTextAsync(path);
    }
}
