using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.Serialization;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using System;
using System.IO;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Reads a template (this editor's model) from a file or from text through the serializer; the
/// registration in this part's module names it (as 019 has one for its own model).
/// </summary>
public class PrintTemplateDataReaderProvider : IAsyncTemplateReaderProvider
{
    private IPrintTemplateSerializer Serializer { get; }

    public PrintTemplateDataReaderProvider(IPrintTemplateSerializer serializer)
    {
        Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    public async Task<IPrintTemplate> ReadDataFromFileAsync(string path)
    {
        return await ReadDataFromRawDataAsync(await File.ReadAllTextAsync(path));
    }

    public Task<IPrintTemplate> ReadDataFromRawDataAsync(string rawData)
    {
        return Task.FromResult(Serializer.Deserialize(rawData));
    }
}

/// <summary>
/// Writes a template (this editor's model) through the serializer, only into a folder that exists.
/// </summary>
public class PrintTemplateDataWriterProvider : IAsyncTemplateWriterProvider
{
    private IPrintTemplateSerializer Serializer { get; }

    public PrintTemplateDataWriterProvider(IPrintTemplateSerializer serializer)
    {
        Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    public Task WriteFileAsync(string directory, string fileName, IPrintTemplate data)
    {
        return WriteFileAsync(Path.Combine(directory, fileName), data);
    }

    public Task WriteFileAsync(string path, IPrintTemplate data)
    {
        var directory = Path.GetDirectoryName(Path.GetFullPath(path));
        if (!Directory.Exists(directory))
        {
            throw new DirectoryNotFoundException(directory);
        }

        Serializer.SerializeToFile(data, path);
        return Task.CompletedTask;
    }
}
