/*
 * Downloads two files named by a two-part start token, saves them into the session directory and
 * opens them in an external program for comparison. Run splits the token, fetches each part
 * through the API file provider, and reports to the message group and stops if the token or either
 * download is bad. Both download streams are written to disk inside a scope that disposes them. On
 * Linux both paths go to one libreoffice process, on macOS each file is opened separately, and on
 * other platforms the files are only saved.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common.Helpers;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Extensions;
using QUADARIO.Module.Common.Models;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions
{
    public class PorownaniePlikowSessionMode : ISessionMode
    {
        public string Name { get; set; } = "Porównywanie plików";
        private readonly IStorageProvider _storageProvider;

        private IApiFileProvider ApiFileProvider { get; }

        public IMessageGroupClient MessageGroupClient { get; }

        public ILogger Logger { get; }


        public PorownaniePlikowSessionMode(IApiFileProvider apiFileProvider, IMessageGroupClient messageGroupClient, ILogger logger, IStorageProvider storageProvider)
        {
            // Every dependency is checked for null here, so Run uses them without further checks.
            _storageProvider = storageProvider ?? throw new ArgumentNullException(nameof(storageProvider));
            ApiFileProvider = apiFileProvider ?? throw new ArgumentNullException(nameof(apiFileProvider));
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
        {
            // For example "abc-def" yields two parts, while "abc" or "a-b-c" fails the length
            // check below, so a token must contain exactly one dash.
            var tokens = startArgs.Token.Split('-');
            if (tokens.Length != 2)
            {
                Logger.Error("Tokens are invalid.");
                await MessageGroupClient.SendError(Name, "Tokens are invalid.", "Tokens are invalid.");
                return;
            }
            Logger.Verbose("Pobieranie plików do porównania");
            (var responseFileOne, var sFirstFile) = await ApiFileProvider.PobierzPlikRp(tokens.First(), startArgs.Url, startArgs.Proxy);
            (var responseFileTwo, var sSecondFile) = await ApiFileProvider.PobierzPlikRp(tokens.Last(), startArgs.Url, startArgs.Proxy);
            // A null response for either file stops the run before anything is written, and the
            // error message carries the whole token.
            if (responseFileOne == null || responseFileTwo == null)
            {
                Logger.Verbose("Run Wystąpił problem z pobraniem pliku {Arguments}, {responseFileOne},{responseSecondFile}", startArgs, responseFileOne, responseFileTwo);
                await MessageGroupClient.SendError(Name, "Wystąpił problem", $"Wystąpił problem z pobraniem pliku {startArgs.Token}");
                return;
            }

            Logger.Verbose("Zapisywanie plików do porównania do katalogu sesji {SessionDirectory}", startArgs.FileMonitorIdInstancji);
            // Both streams are disposed when the block ends, which is after the writes and after
            // any launched program has been awaited.
            await using (sFirstFile)
            await using (sSecondFile)
            {
                // The file names come from the download responses, and the returned paths are the
                // ones handed to the launched programs.
                var file1 = await _storageProvider.WriteFileToPath(sFirstFile, startArgs.FileMonitorIdInstancji, responseFileOne.Name);
                var file2 = await _storageProvider.WriteFileToPath(sSecondFile, startArgs.FileMonitorIdInstancji, responseFileTwo.Name);
                Logger.Verbose("zapisywanie plików do katalogu sesji {File1} {File2}", file1, file2);
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    Logger.Verbose("Uruchamianie komendy diff {file1} {file2} w libreoffice", file1, file2);
                    // If the launch returns no process, the null-conditional yields null and the
                    // fallback completed task keeps the await from throwing; otherwise the run
                    // waits until libreoffice exits or the token is cancelled.
                    await (LazyBase<ProcessesManager, ProcessesManager>.Instance
                        .LaunchFileNoValidation("libreoffice", true, file1, file2)
                        ?.WaitForExitAsync(cancellationToken) ?? Task.CompletedTask);
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    // Only the first launch passes true; the two waits run concurrently and
                    // WhenAll finishes once both processes have exited or been cancelled.
                    var t1 = LazyBase<ProcessesManager, ProcessesManager>.Instance.LaunchFileNoValidation(file1, true)
                        ?.WaitForExitAsync(cancellationToken) ?? Task.CompletedTask;
                    var t2 = LazyBase<ProcessesManager, ProcessesManager>.Instance
                                 .LaunchFileNoValidation(file2)
                                 ?.WaitForExitAsync(cancellationToken) ?? Task.CompletedTask;
                    await Task.WhenAll(t1, t2);
                }
            }
        }

        /// <summary>
        /// Dispose releases nothing, and the injected dependencies are left to their owner.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
