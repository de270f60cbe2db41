/*
 * Runs a read-only file session: it downloads a file through the API provider using the start
 * arguments' token, URL and proxy, saves it to local storage, opens it with the process manager
 * and reports the outcome to the message group. Exceptions are caught, logged and sent as an error
 * message instead of reaching the caller. The downloaded stream belongs to Run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Extensions;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using Serilog;
using Newtonsoft.Json;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    /// <summary>
    /// Postać sesji wyświetlająca plik w aplikacji
    /// </summary>
    /// <seealso cref="OBDEREX.Desk.Modules.BrivoTecModule.Common.Session.ISessionMode" />
    public class OdczytPlikuSessionMode : ISessionMode
    {
        private readonly ILogger _logger;
        private readonly IRecentDocs _recentDocs;
        private readonly IStorageProvider _storageProvider;
        private readonly IProcessesManager _processesManager;
        /// <summary>
        /// Used as the source name in the error and information messages that are sent. It can be
        /// set, so callers may replace the default.
        /// </summary>
        public string Name { get; set; } = "Plik tylko do odczytu Pliku";

        public OdczytPlikuSessionMode(IApiFileProvider apiFileProvider, IMessageGroupClient messageGroupClient, IProcessesManager processesManager, ILogger logger, IRecentDocs recentDocs, IStorageProvider storageProvider)
        {
            _processesManager = processesManager ?? throw new ArgumentNullException(nameof(processesManager));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _recentDocs = recentDocs ?? throw new ArgumentNullException(nameof(recentDocs));
            _storageProvider = storageProvider ?? throw new ArgumentNullException(nameof(storageProvider));
            ApiFileProvider = apiFileProvider ?? throw new ArgumentNullException(nameof(apiFileProvider));
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        }

        private IApiFileProvider ApiFileProvider { get; }
        private IMessageGroupClient MessageGroupClient { get; }

        public async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {
            try
            {
                // The tuple holds the task descriptor, whose Name becomes the saved file name, and
                // the content stream that the inner finally disposes.
                var (zadanie, streamContent) = await ApiFileProvider.PobierzPlikRp(startArgs.Token, startArgs.Url, startArgs.Proxy);
                // A null descriptor means there is nothing to save. Cancellation noticed at this
                // point also ends the run, with an error message and no exception.
                if (zadanie == null || cancellationToken.IsCancellationRequested)
                {
                    _logger.Verbose("Run Wystąpił problem z pobraniem {Arguments}", startArgs);
                    await MessageGroupClient.SendError(Name, "Wystąpił problem", $"Wystąpił problem z pobraniem pliku {startArgs.Token}");
                    return;
                }
                try
                {
                    // Saves under the start arguments' monitor instance id with the descriptor's
                    // name. The returned path is both launched and later removed from recent
                    // documents.
                    var file = await _storageProvider.WriteFileToPath(streamContent, startArgs.FileMonitorIdInstancji, zadanie.Name);

                    _processesManager.LaunchFile(file);
                    _logger.Information("Plik został pobrany i otwarty {File}", file);
                    // If cancellation arrives here, the delay throws, the outer catch reports it
                    // as a download error and the information message is never sent.
                    await Task.Delay(100, cancellationToken);
                    await MessageGroupClient.SendInformationAsync("Plik został pobrany i otwarty", Name, EzdSystemType.BrivoTec);

                    // Reached only after launching and notifying succeed.
                    await _recentDocs.RemoveFile(file);
                }
                finally
                {
                    // Disposal runs whether saving or launching succeeds or throws. The null check
                    // covers a provider that returns no stream.
                    if (streamContent != null)
                    {
                        await streamContent.DisposeAsync();
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Błąd podczas pobierania pliku");
                // The exception's message is forwarded as the error detail.
                await MessageGroupClient.SendError(Name, "Błąd podczas pobierania pliku", e.Message);
            }
        }

        public void Dispose()
        {

        }
    }
}
