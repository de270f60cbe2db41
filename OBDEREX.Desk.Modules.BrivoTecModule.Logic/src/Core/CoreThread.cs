/*
 * Starts operation sessions from start arguments. StartOperationSession validates the arguments,
 * queues GlownyWatekOperacjiWSesji on the thread pool and returns at once.
 * GlownyWatekOperacjiWSesji picks a handler by operation type. On Windows, download, compare, sign
 * and certificate operations run in this class; the other supported types run as a keyed
 * ISessionMode from a fresh child lifetime scope. On other platforms every supported type goes to
 * a keyed session. Downloads land in a per-day, per-instance folder, each in its own random
 * subfolder, and signing is limited to one run at a time across the process by a static semaphore.
 */
using Autofac;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.IO.Helpers;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.CustomExceptions;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Core
{
    /// <summary>
    /// Apart from the static signing semaphore, all state is set in the constructor and only read
    /// afterwards, so one instance can serve several queued sessions at once.
    /// </summary>
    public class CoreThread : Common.Desktop.Interfaces.ICoreThread
    {
        /// <summary>
        /// Written to the log in place of startArgs.Token in the entries that name the token, so
        /// the token value itself does not appear in them.
        /// </summary>
        private const string MaskedToken = "***";

        private readonly ICommonMethods _commonMethods;
        private readonly ICommonMethodsExtended _commonMethodsExtended;
        private readonly IWatchService _watchService;
        private readonly IFileComparerManager _fileComparerManager;
        private readonly ISignaturesManager _signaturesManager;
        private readonly ILogger _logger;

        private ILifetimeScope LifetimeScope { get; }
        private IApiFileProvider FileProvider { get; }

        /// <summary>
        /// Static, so it is shared by every CoreThread in the process. An initial count of 1 lets
        /// only one PodpiszPliki call sign at a time, even across sessions started by different
        /// instances.
        /// </summary>
        private static readonly SemaphoreSlim _semaphoreSign = new(1);

        /// <summary>
        /// Every dependency except the signatures manager is required and checked for null. The
        /// signatures manager is resolved only on Windows and stays null elsewhere, where
        /// Podpisywanie is routed to a keyed session instead of PodpiszPliki.
        /// </summary>
        public CoreThread(
            ICommonMethods pomocniczeMetody,
            IWatchService serwisObserwacji,
            IFileComparerManager fileComparerManager,
            ILogger logger,
            ILifetimeScope lifetimeScope,
            IApiFileProvider fileProvider)
        {
            LifetimeScope = lifetimeScope ?? throw new ArgumentNullException(nameof(lifetimeScope));
            FileProvider = fileProvider ?? throw new ArgumentNullException(nameof(fileProvider));
            _commonMethods = pomocniczeMetody ?? throw new ArgumentNullException(nameof(pomocniczeMetody));
            // Set only when the same common-methods object also implements the extended interface;
            // otherwise _commonMethodsExtended stays null.
            if (_commonMethods is ICommonMethodsExtended commonMethodsExtended)
            {
                _commonMethodsExtended = commonMethodsExtended;
            }

            _watchService = serwisObserwacji ?? throw new ArgumentNullException(nameof(serwisObserwacji));
            _fileComparerManager = fileComparerManager ??
                                   throw new ArgumentNullException(nameof(fileComparerManager));

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Resolved once from the scope passed in, not from a per-session scope, so all
                // signing runs of this instance use the same manager.
                _signaturesManager = lifetimeScope.Resolve<ISignaturesManager>();
            }

            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Returns true as soon as the work is queued, not when the session ends; the session's
        /// outcome is never reported back through this result.
        /// </summary>
        public async Task<bool> StartOperationSession(ArgumentyStartuResponse args)
        {
            if (ArgumentsAreValid(args))
            {
                _logger?.Verbose(OpisyLogow.CORE_THREAD_KOLEJKOWANIE_SESJI_INFO_T, args.RodzajOperacji);
                // ReSharper disable once AsyncApostle.AsyncWait
                // ReSharper disable once AsyncApostle.AsyncVoidLambda
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    try
                    {
                        _logger?.Information(OpisyLogow.CORE_THREAD_KOLEJKOWANIE_SESJI_INFO);
                        await GlownyWatekOperacjiWSesji(args);
                    }
                    catch (Exception e)
                    {
                        _logger?.Error(e, OpisyLogow.CORE_THREAD_KOLEJKOWANIE_SESJI_BLAD_KOLEJKA);
                    }
                });
                _logger?.Verbose(OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_OK);
                return true;
            }

            // Reached when any of the three checks in ArgumentsAreValid fails; nothing is queued.
            _logger.Fatal(OpisyLogow.CORE_THREAD_KOLEJKOWANIE_SESJI_BLAD_WALIDACJA);
            return false;
        }

        /// <summary>
        /// Runs one session to its end. Its Windows branch and its other-platform branch route the
        /// operation types differently.
        /// </summary>
        public async Task GlownyWatekOperacjiWSesji(ArgumentyStartuResponse startArgs)
        {
            _logger?.Information(OpisyLogow.CORE_THREAD_URUCHAMIANIE_WATKU_INFO);
            _logger?.Verbose(OpisyLogow.CORE_THREAD_URUCHAMIANIE_WATKU_INFO_T, startArgs.FileMonitorIdInstancji,
                MaskedToken, startArgs.Url, startArgs.RodzajOperacji);
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Disposed when the method returns, which is after the chosen branch has awaited
                // its work.
                using var cancellationTokenSource = new CancellationTokenSource();
                // Ten hours from here. In this branch only the EdytowanieMetaDanych session is
                // given this token; the other keyed sessions get CancellationToken.None.
                cancellationTokenSource.CancelAfter(TimeSpan.FromHours(10));
                switch (startArgs.RodzajOperacji)
                {
                    case TypOperacji.Pobieranie:
                        // The path that PobierzPlik returns is not used here.
                        await PobierzPlik(startArgs);
                        break;
                    case TypOperacji.EdytowanieMetaDanych:
                        // Each session is resolved from its own child lifetime scope, so its
                        // dependencies are separate from other sessions. The scope is disposed
                        // once the session has run to its end.
                        using (var sessionScope = LifetimeScope.BeginLifetimeScope())
                            await sessionScope?.ResolveKeyed<ISessionMode>(startArgs.RodzajOperacji)
                                ?.Run(startArgs, cancellationTokenSource.Token);
                        break;
                    case TypOperacji.Porownywanie:
                        await PorownajPliki(startArgs);
                        break;
                    case TypOperacji.Podpisywanie:
                        await PodpiszPliki(startArgs);
                        break;
                    case TypOperacji.Certyfikaty:
                        await ZapiszCertyfikaty(startArgs);
                        break;
                    case TypOperacji.Eksportowanie:
                    // Each of these types must have an ISessionMode registered under its key.
                    // Autofac's ResolveKeyed throws when none is registered, and that exception
                    // propagates to the caller.
                    case TypOperacji.Opcje:
                    case TypOperacji.Lokalna_wersja_pliku:
                    case TypOperacji.Lokalna_wersja_pliku_skorygowany:
                    case TypOperacji.EdytowanieNaSerwerze:
                    case TypOperacji.TworzenieWersjiSzkicuNaSerwerze:
                    case TypOperacji.UtworzenieSzkicuDokumentu:
                    case TypOperacji.EdycjaSzkicuDokumentu:
                    case TypOperacji.WycofanieFunkcjiEdycjiNaSerwerze:
                    case TypOperacji.Edytowanie_Metadanych_Szkicu_Dokumentu:
                    case TypOperacji.CertyfikatEzd:
                    // Label printing sessions, keyed like the other sessions.
                    case TypOperacji.WydrukEtykietRpwLegacy:
                    case TypOperacji.WydrukRPW_Updated:
                    case TypOperacji.WydrukEtykietKkLegacy:
                    case TypOperacji.WydrukSkladDokumentu:
                    case TypOperacji.WydrukSkladKartonu:
                    case TypOperacji.WydrukRKWEtykieta:
                    case TypOperacji.WydrukRKWKoperta:
                    case TypOperacji.WydrukRKWZwrotka:
                    case TypOperacji.WydrukRKWWkladka:
                    case TypOperacji.WydrukR:
                    case TypOperacji.WydrukRKWZwrotkaBlank:
                    case TypOperacji.WydrukWEW:
                        // The session's own scope is disposed once the session has run to its end.
                        using (var sessionScope = LifetimeScope.BeginLifetimeScope())
                            await sessionScope?.ResolveKeyed<ISessionMode>(startArgs.RodzajOperacji)
                                ?.Run(startArgs, CancellationToken.None);
                        break;
                    // Reached by values that pass Enum.IsDefined but have no case here. The
                    // failure is logged and sent to the user with an empty second argument, and
                    // nothing is thrown.
                    default:
                        _logger.Error(OpisyLogow.CORE_THREAD_OPERACJA_BLAD, startArgs.FileMonitorIdInstancji,
                            startArgs.RodzajOperacji);
                        await _commonMethodsExtended.WyslijError(
                            string.Format(OpisyLogow.CORE_THREAD_OPERACJA_BLAD_K, startArgs.FileMonitorIdInstancji,
                                startArgs.RodzajOperacji), "");
                        break;
                }
            }
            else
            {
                // The sessions get a cancellable token with the same 10-hour limit as on Windows:
                // the edit session's watcher refuses a token that can never be cancelled.
                using var cancellationTokenSource = new CancellationTokenSource();
                cancellationTokenSource.CancelAfter(TimeSpan.FromHours(10));
                // Here Lokalna_wersja_pliku, the server-editing types, draft types and
                // CertyfikatEzd fall through to default, unlike on Windows.
                switch (startArgs.RodzajOperacji)
                {
                    case TypOperacji.Pobieranie:
                    case TypOperacji.EdytowanieMetaDanych:
                    case TypOperacji.Eksportowanie:
                    case TypOperacji.Porownywanie:
                    case TypOperacji.Certyfikaty:
                    case TypOperacji.Opcje:
                    // Signing and label printing go to their keyed sessions here as well.
                    case TypOperacji.Podpisywanie:
                    case TypOperacji.WydrukEtykietRpwLegacy:
                    case TypOperacji.WydrukRPW_Updated:
                    case TypOperacji.WydrukEtykietKkLegacy:
                    case TypOperacji.WydrukSkladDokumentu:
                    case TypOperacji.WydrukSkladKartonu:
                    case TypOperacji.WydrukRKWEtykieta:
                    case TypOperacji.WydrukRKWKoperta:
                    case TypOperacji.WydrukRKWZwrotka:
                    case TypOperacji.WydrukRKWWkladka:
                    case TypOperacji.WydrukR:
                    case TypOperacji.WydrukRKWZwrotkaBlank:
                    case TypOperacji.WydrukWEW:
                        // The session's own scope is disposed once the session has run to its end.
                        using (var sessionScope = LifetimeScope.BeginLifetimeScope())
                        {
                            _logger?.Information(OpisyLogow.CORE_THREAD_URUCHAMIANIE_WATKU_INFO_T,
                                           startArgs.FileMonitorIdInstancji,
                                           MaskedToken, startArgs.Url, startArgs.RodzajOperacji);
                            // The explicit throw makes a missing session fail before Run is
                            // awaited; it is caught by the queue lambda when started through
                            // StartOperationSession.
                            var sessionMode = sessionScope?.ResolveKeyed<ISessionMode>(startArgs.RodzajOperacji) ??
                                                  throw new InvalidOperationException();
                            await sessionMode.Run(startArgs, cancellationTokenSource.Token); // Run the service
                        }
                        break;
                    default:
                        _logger.Error(OpisyLogow.CORE_THREAD_OPERACJA_BLAD, startArgs.FileMonitorIdInstancji,
                            startArgs.RodzajOperacji);
                        await _commonMethodsExtended.WyslijError(
                            string.Format(OpisyLogow.CORE_THREAD_OPERACJA_BLAD_K, startArgs.FileMonitorIdInstancji,
                                startArgs.RodzajOperacji), "");
                        break;
                }
            }
        }

        /// <summary>
        /// The certificates manager is resolved from the root scope on each call, not from a
        /// per-session scope.
        /// </summary>
        private async Task ZapiszCertyfikaty(ArgumentyStartuResponse startArgs)
        {
            await LifetimeScope.Resolve<ICertificatesManager>().UploadLocalCertificates(startArgs);
        }

        /// <summary>
        /// Downloads the file named by startArgs.Token and saves it to disk. Returns the saved
        /// path, or an empty string if the folders could not be created.
        /// </summary>
        internal async Task<string> PobierzPlik(ArgumentyStartuResponse startArgs)
        {
            _logger?.Verbose(OpisyLogow.CORE_THREAD_POBIERZ_PLIK_INFO, MaskedToken, startArgs.Url);
            await _commonMethods.WyslijPowiadomienieUzytkownikowi(startArgs.RodzajOperacji,
                OpisyLogow.CORE_THREAD_POBIERZ_PLIK_INFO);
            // The request carries only the token; the URL and proxy are passed to the provider
            // separately.
            var request = new ZadaniePobieraniaPlikuRequest(startArgs.Token);
            var response = await FileProvider
                .PobierzPlik<ZadaniePobieraniaPlikuResponse>(request, startArgs.Url, startArgs.Proxy);
            var appCfgFolder = PathsProvider.Instance.AppConfigurationPath();
            // The folder name is eight date digits followed directly by the instance id with no
            // separator, so every session of one instance on one day shares this folder.
            var folderInstancji = PathHelper.Instance.Combine(appCfgFolder,
                DateTime.Today.ToString("yyyyMMdd") + startArgs.FileMonitorIdInstancji);
            // A dashless GUID gives each download its own subfolder, so two files with the same
            // name, such as both sides of a comparison, do not overwrite each other.
            string folderPliku = PathHelper.Instance.Combine(folderInstancji, Guid.NewGuid().ToString().Replace("-", string.Empty));
            try
            {
                _commonMethods.UtworzKatalogNaDysku(folderInstancji);
                _commonMethods.UtworzKatalogNaDysku(folderPliku);
            }
            catch (Exception e)
            {
                _logger.Fatal(e, OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_BLAD_T, response?.Name, folderPliku);
                await _commonMethodsExtended.WyslijError(
                    OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_BLAD + " " + e.Message,
                    startArgs.RodzajOperacji.ToString());
                return string.Empty;
            }

            try
            {
                _logger?.Verbose(
                    OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_INFO, response?.Name, folderPliku);
                var sciezkaPliku = await _commonMethods.ZapisywaniePlikuNaDysku(response, folderPliku);
                _logger?.Verbose(
                    OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_OK_T, response?.Name, folderPliku);
                await _commonMethods.WyslijPowiadomienieUzytkownikowi(startArgs.RodzajOperacji,
                    string.Format(OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_OK, response?.Name, folderPliku),
                    DaneAplikacji.APP_ICON_V);
                return sciezkaPliku;
            }
            catch (IOException exc)
            {
                _logger.Fatal(exc, OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_BLAD_T, response?.Name, folderPliku);
                await _commonMethodsExtended.WyslijError(OpisyLogow.CORE_THREAD_POBIERZ_PLIK_ZAPISYWANIE_BLAD,
                    startArgs.RodzajOperacji.ToString());
                throw;
            }
        }

        /// <summary>
        /// Downloads and checks the file, then queues the watch on a pool thread and returns
        /// without waiting for it.
        /// </summary>
        internal async Task EdytujPlik(ArgumentyStartuResponse startArgs)
        {
            _logger?.Verbose(OpisyLogow.CORE_THREAD_EDYCJA_PLIKU_INFO);
            var path = await PobierzPlik(startArgs);
            _commonMethods.WalidujIstnieniePliku(path);
            _logger?.Information(OpisyLogow.CORE_THREAD_EDYCJA_PLIKU_REJESTR, path, startArgs.Url);
            try
            {
                // ReSharper disable once AsyncApostle.AsyncWait
                // ReSharper disable once AsyncApostle.AsyncVoidLambda
                ThreadPool.QueueUserWorkItem(x => _watchService.ObserwujPlik(path, startArgs.Token, startArgs.Url,
                    startArgs.Proxy));
            }
            catch (Exception e)
            {
                _logger.Error(e, OpisyLogow.CORE_THREAD_EDYCJA_PLIKU_BLAD, startArgs.Url, path, e);
                await _commonMethodsExtended.WyslijError(string.Format(OpisyLogow.CORE_THREAD_EDYCJA_PLIKU_BLAD, path),
                    startArgs.RodzajOperacji.ToString());
            }
        }

        /// <summary>
        /// Expects the token to hold two download tokens joined by '-'. For example "abc-def" gives
        /// ["abc", "def"]; "abc-def-ghi" gives three parts and throws; "abc-" passes the count
        /// check and then fails the empty check.
        /// </summary>
        internal async Task PorownajPliki(ArgumentyStartuResponse startArgs, DirectoryInfo info = null)
        {
            _logger?.Verbose(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_INFO);
            var tokeny = startArgs.Token.Split('-');
            if (tokeny.Length != 2)
            {
                _logger.Fatal(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_TOKENY_BLAD_2TOKENY);
                throw new
                    PorownywaniePlikowException(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_TOKENY_BLAD_2TOKENY);
            }

            if (tokeny.AnyStringNullOrEmpty())
            {
                _logger.Fatal(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_TOKENY_BLAD_PUSTE);
                throw new
                    PorownywaniePlikowException(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_TOKENY_BLAD_PUSTE);
            }

            _logger?.Verbose(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_TOKENY_INFO, MaskedToken);
            // The two downloads run one after the other: the first part is the original and the
            // second is the corrected file, and that order is kept when both are passed to the
            // comparison script.
            var pathDoPlikuOryginalnego =
                await PobierzPlik(UtworzObiektDoPobrania(startArgs, tokeny.First()));
            var pathDoPlikuSkorygowanego =
                await PobierzPlik(UtworzObiektDoPobrania(startArgs, tokeny.Last()));
            // Both paths are checked only after both downloads have run, so a failed first
            // download is detected only after the second one has also been attempted.
            _commonMethods.WalidujIstnieniePliku(pathDoPlikuOryginalnego);
            _commonMethods.WalidujIstnieniePliku(pathDoPlikuSkorygowanego);
            _logger?.Verbose(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_OK_T);
            await _commonMethods.WyslijPowiadomienieUzytkownikowi(startArgs.RodzajOperacji,
                OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_OK);
            // A failure of the comparison script is logged and reported but not rethrown, unlike
            // token errors and download IO errors, which propagate.
            try
            {
                _logger?.Verbose(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_SKRYPT_INFO, pathDoPlikuOryginalnego,
                    pathDoPlikuSkorygowanego);
                _fileComparerManager.UruchomSkryptPorownawczy(pathDoPlikuOryginalnego, pathDoPlikuSkorygowanego);
            }
            catch (Exception e)
            {
                _logger.Error(e, OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_SKRYPT_BLAD_T, pathDoPlikuOryginalnego,
                    pathDoPlikuSkorygowanego,
                    e.Message);
                await _commonMethodsExtended.WyslijError(
                    string.Format(OpisyLogow.CORE_THREAD_POROWNYWANIE_PLIKOW_SKRYPT_BLAD, pathDoPlikuOryginalnego,
                        pathDoPlikuSkorygowanego), startArgs.RodzajOperacji.ToString());
            }
        }

        /// <summary>
        /// Serializes signing through the static semaphore and reports progress through the
        /// notification manager.
        /// </summary>
        internal async Task PodpiszPliki(ArgumentyStartuResponse startArgs)
        {
            // This check only decides whether to warn the user; another caller can still take or
            // free the slot before WaitAsync runs.
            if (_semaphoreSign.CurrentCount == 0)
            {
                _logger.Warning("Trwa podpisywanie innego pliku proszę czekać {Args} automatyczne oczekiwanie 5 minut", startArgs);
                await _commonMethodsExtended.WyslijWarn("Trwa podpisywanie innego pliku proszę czekać automatyczne oczekiwanie 5 minut", startArgs.RodzajOperacji.ToString());
            }
            // Waits up to five minutes for the slot. On timeout nothing is signed and an error is
            // sent to the user.
            if (await _semaphoreSign.WaitAsync(TimeSpan.FromMinutes(5)))
            {
                try
                {
                    await _commonMethodsExtended.NotificationManager.SendInformationAsync(startArgs.RodzajOperacji.ToString(),
                        "Inicjalizacja podpisywania", EzdSystemType.Local);
                    // Progress is set to 10 before SignFilesAsync runs.
                    _commonMethodsExtended.NotificationManager.UpdateProgress(10);
                    _logger?.Information(OpisyLogow.CORE_THREAD_PODPISZ_PLIKI_INFO);
                    await _signaturesManager.SignFilesAsync(startArgs);
                }
                catch (Exception e)
                {
                    _logger?.Error(e, OpisyLogow.CORE_THREAD_PODPISZ_PLIKI_BLAD, e);
                    await _commonMethodsExtended.WyslijError(string.Format(OpisyLogow.CORE_THREAD_PODPISZ_PLIKI_BLAD,
                        e.Message), startArgs.RodzajOperacji.ToString());
                }
                finally
                {
                    _commonMethodsExtended.NotificationManager.Complete();
                    _logger?.Information("Ukończono podpis zwolniono semafor", startArgs);
                    _semaphoreSign.Release();
                }
            }
            else
            {
                await _commonMethodsExtended.WyslijError(
                    "Zbyt długo trwało podpisywanie lub wysyłanie do systemu ezd.", startArgs.RodzajOperacji.ToString());
            }


        }


        /// <summary>
        /// Each check yields either the shared OK status or its own failure status. If any of the
        /// three is not OK, all three are logged together and false is returned; Proxy is not
        /// checked.
        /// </summary>
        internal bool ArgumentsAreValid(ArgumentyStartuResponse argumentyStartu)
        {
            _logger?.Information(OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW, argumentyStartu.FileMonitorIdInstancji);
            var statusTokena = string.IsNullOrEmpty(argumentyStartu.Token)
                ? OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_TOKEN
                : OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_STATUS_OK;
            var statusUrl = string.IsNullOrEmpty(argumentyStartu.Url)
                ? OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_URL
                : OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_STATUS_OK;
            // Enum.IsDefined rejects integers cast to TypOperacji that match no member. Defined
            // members without a case in GlownyWatekOperacjiWSesji still pass and reach its default
            // branch.
            var statusRodzajuOperacji =
                !Enum.IsDefined(typeof(TypOperacji), argumentyStartu.RodzajOperacji)
                    ? OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_OPERACJA
                    : OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_STATUS_OK;
            // For example, with a token and a valid type but an empty Url, only statusUrl differs
            // from OK, so the method returns false.
            if (new[] { statusTokena, statusUrl, statusRodzajuOperacji }.Any(x =>
                    !x.Equals(OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_STATUS_OK)))
            {
                _logger.Error(OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_BLAD, statusTokena, statusUrl,
                    statusRodzajuOperacji);
                return false;
            }

            _logger?.Verbose(OpisyLogow.CORE_THREAD_WALIDOWANIE_ARGUMENTOW_OK);
            return true;
        }

        /// <summary>
        /// The copy carries the given token in place of the session's; Url, Proxy, RodzajOperacji
        /// and FileMonitorIdInstancji are kept, so PobierzPlik downloads through the session's
        /// proxy into the instance's folder.
        /// </summary>
        private ArgumentyStartuResponse UtworzObiektDoPobrania(ArgumentyStartuResponse startArgs, string token)
        {
            return new ArgumentyStartuResponse
            {
                Token = token,
                Url = startArgs.Url,
                Proxy = startArgs.Proxy,
                RodzajOperacji = startArgs.RodzajOperacji,
                FileMonitorIdInstancji = startArgs.FileMonitorIdInstancji
            };
        }
    }
}
