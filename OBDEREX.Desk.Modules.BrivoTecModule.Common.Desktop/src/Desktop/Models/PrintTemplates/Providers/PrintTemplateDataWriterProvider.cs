/*
 * Saves a print template to disk through the injected serializer, taking either a full path or a
 * directory and file name joined with Path.Combine.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Providers;

public class PrintTemplateDataWriterProvider : ITemplateWriterProvider
{
    private IPrintTemplateSerializer Serializer { get; set; }

    public PrintTemplateDataWriterProvider(IPrintTemplateSerializer serializer)
    {
        Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    public async Task WriteFile(string directory, string fileName, IPrintTemplate data)
    {
        var path = await CombinePath(directory, fileName);
        await WriteFile(path, data);
    }

    public async Task WriteFile(string path, IPrintTemplate data)
    {
        // The parent folder must already exist, since it is not created here; if it is missing, a
        // DirectoryNotFoundException naming it is thrown. For example, a path ending in out\a.xml
        // checks the out folder.
        var directory = Path.GetDirectoryName(path);
        if (new DirectoryInfo(directory).Exists)
        {
            Serializer.SerializeToFile(data, path);
        }
        else
        {
            throw new DirectoryNotFoundException(directory);
        }
    }

    public async Task<string> CombinePath(string directory, string fileName)
    {
        return Path.Combine(directory, fileName);
    }
}
