using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.Validators;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers
{
    /// <summary>
    /// Async reader of the designer (registered by the 030 module): reads through 019's
    /// ITemplateReaderProvider and tells the user the outcome through IMessageGroupClient; a
    /// failed read is reported and gives null. Written from its registration and TemplateIOProvider.
    /// </summary>
    public class PrintTemplateDataReaderProviderMessageAdapter : IAsyncTemplateReaderProvider
    {
        private const string Module = "Edytor szablonów - Odczyt szablonu";
        private readonly ITemplateReaderProvider _reader;
        private readonly IMessageGroupClient _messageClient;

        public PrintTemplateDataReaderProviderMessageAdapter(ITemplateReaderProvider reader, IMessageGroupClient messageClient = null)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _messageClient = messageClient;
        }

        public async Task<IPrintTemplate> ReadDataFromFileAsync(string path)
        {
            try
            {
                var template = await _reader.ReadDataFromFile(path);
                _messageClient?.SendInformation(Module, $"Odczytano szablon {path}", EzdSystemType.Desk);
                return template;
            }
            catch (Exception e)
            {
                _messageClient?.SendError(Module, $"Nie udało się odczytać szablonu {path}: {e.Message}", EzdSystemType.Desk);
                return null;
            }
        }

        public Task<IPrintTemplate> ReadDataFromRawDataAsync(string rawData)
        {
            try
            {
                return Task.FromResult(_reader.ReadDataFromRawData(rawData));
            }
            catch (Exception e)
            {
                _messageClient?.SendError(Module, $"Nie udało się odczytać szablonu: {e.Message}", EzdSystemType.Desk);
                return Task.FromResult<IPrintTemplate>(null);
            }
        }
    }

    /// <summary>
    /// Async writer of the designer (registered by the 030 module): checks the template with the
    /// IPrintTemplateValidator (name, type, size, elements), writes it through 019's
    /// ITemplateWriterProvider and tells the user the outcome; a refused or failed write is
    /// reported and rethrown. Written from its registration and TemplateIOProvider.
    /// </summary>
    public class PrintTemplateDataWriterProviderMessageAdapter : IAsyncTemplateWriterProvider
    {
        private const string Module = "Edytor szablonów - Zapis szablonu";
        private readonly ITemplateWriterProvider _writer;
        private readonly IMessageGroupClient _messageClient;
        private readonly IPrintTemplateValidator _validator;

        public PrintTemplateDataWriterProviderMessageAdapter(ITemplateWriterProvider writer, IMessageGroupClient messageClient = null, IPrintTemplateValidator validator = null)
        {
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
            _messageClient = messageClient;
            _validator = validator;
        }

        public Task WriteFileAsync(string directory, string fileName, IPrintTemplate data) =>
            Report(() => _writer.WriteFile(directory, fileName, data), data, fileName);

        public Task WriteFileAsync(string path, IPrintTemplate data) =>
            Report(() => _writer.WriteFile(path, data), data, path);

        private async Task Report(Func<Task> write, IPrintTemplate data, string name)
        {
            try
            {
                _validator?.ValidateAndThrow(data);
                await write();
                _messageClient?.SendInformation(Module, $"Zapisano szablon {name}", EzdSystemType.Desk);
            }
            catch (Exception e)
            {
                _messageClient?.SendError(Module, $"Nie udało się zapisać szablonu {name}: {e.Message}", EzdSystemType.Desk);
                throw;
            }
        }
    }
}
