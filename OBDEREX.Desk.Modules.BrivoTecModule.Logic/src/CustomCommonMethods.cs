/*
 * Provides the shared helpers behind ICommonMethods: Base64 decoding, user notifications, a
 * per-instance configuration directory, writing a downloaded Base64 file to disk, creating
 * directories, listing printers and checking that a file exists. Notifications go through the
 * injected IEventMessagesClient, with a title prefix and the client call chosen by icon type. The
 * file writer rejects names that would land outside the target directory. Most methods log each
 * step and, on failure, log the exception and rethrow it unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.IO.Helpers;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using QUADARIO.Module.Common.Models;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic;

public class CustomCommonMethods : ICommonMethodsExtended, ICommonMethods
{
    #region Fields

    /// <summary>
    /// Cached on the first call to TymczasowyKatalogUzytkownika and reused by every later call on
    /// the same instance.
    /// </summary>
    private DirectoryInfo _katalogUzytkownika;

    #endregion

    #region Interface ICommonMethods
    /// <summary>
    /// Both dependencies are required; a null one throws ArgumentNullException at construction.
    /// </summary>
    public CustomCommonMethods(
        IEventMessagesClient notificationManager,
        ILogger logger
        )
    {
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        NotificationManager = notificationManager ?? throw new ArgumentNullException(nameof(notificationManager));
    }

    private ILogger Logger { get; }

    public IEventMessagesClient NotificationManager { get; }

    /// <summary>
    /// Metoda odpowiedzialna za dekodowanie parametru "url" w url protokolu
    /// </summary>
    /// <param name="url">Url do dekodowao bazujące na base64String</param>
    /// <returns>Zdekodowane url</returns>
    public string DekodujBase64String(string url)
    {
        // Any failure is logged and rethrown, such as a FormatException for text that is not valid
        // Base64, so the caller still sees the original exception.
        try
        {
            Logger?.Information(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_DEKODUJ_URL_INFO);
            var byteArray = Convert.FromBase64String(url);
            return System.Text.Encoding.UTF8.GetString(byteArray);
        }
        catch (Exception exception)
        {
            Logger?.Error(exception, Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_DEKODUJ_URL_BLAD, url, exception.Message);
            throw;
        }
    }

    public async Task WyslijPowiadomienieAsync(string tekstPowiadomienia)
    {
        // Unlike WyslijPowiadomienie, the title is the fixed text "EZD RP" without the desk
        // prefix, and the notification is always sent as information.
        await NotificationManager.SendInformationAsync("EZD RP", tekstPowiadomienia, EzdSystemType.ZarzadzanieKorespondencja);
    }

    /// <summary>
    /// Both shortcuts route through WyslijPowiadomienie with a fixed icon and the correspondence
    /// system type.
    /// </summary>
    public Task WyslijError(string body, string title = "") => WyslijPowiadomienie(body, title, IcoType.Error, EzdSystemType.ZarzadzanieKorespondencja);
    public Task WyslijWarn(string body, string title = "") => WyslijPowiadomienie(body, title, IcoType.Warning, EzdSystemType.ZarzadzanieKorespondencja);

    public async Task WyslijPowiadomienie(string body, string title = "", IcoType ico = IcoType.Information, EzdSystemType systemType = EzdSystemType.ZarzadzanieKorespondencja)
    {
        // Example: title "Wydruk" gives "OBDEREX Desk 'EZD RP' - Wydruk"; an empty title leaves
        // the prefix alone.
        var tytul = "OBDEREX Desk 'EZD RP'";
        if(!string.IsNullOrEmpty(title))
        {
            tytul = $"{tytul} - {title}";
        }

        // Only Error and Warning pick their own client call; every other icon value is sent as
        // information.
        if (ico == IcoType.Error)
        {
            await NotificationManager.SendErrorAsync(tytul, body, systemType);
        }
        else if (ico == IcoType.Warning)
        {
            await NotificationManager.SendWarningAsync(tytul, body, systemType);
        }
        else
        {
            await NotificationManager.SendInformationAsync(tytul, body, systemType);
        }
    }

    /// <summary>
    /// Private three-argument overload used by WyslijPowiadomienieUzytkownikowi; it keeps the desk
    /// title prefix, unlike the public one-argument version.
    /// </summary>
    private async Task WyslijPowiadomienieAsync(string body, string title = "", IcoType ico = IcoType.Information) => await WyslijPowiadomienie(body, title, ico);

    private string TitleSelector(TypOperacji operacji)
    {
        // Values outside the enum, such as a cast integer, fail here with
        // InvalidEnumArgumentException before the switch.
        if (!Enum.IsDefined(typeof(TypOperacji), operacji))
        {
            throw new InvalidEnumArgumentException(nameof(operacji), (int)operacji, typeof(TypOperacji));
        }

        switch (operacji)
        {
            case TypOperacji.Nieznana:
                return "Nieznana operacja";
            // TrybPracyModulu has no title: it falls out of the switch to the
            // ArgumentOutOfRangeException below.
            case TypOperacji.TrybPracyModulu:
                break;
            case TypOperacji.Podglad:
                return "Odczyt pliku";
            case TypOperacji.Edycja:
                return "Edycja pliku";
            case TypOperacji.Wydruk:
                return "Wydruk";
            case TypOperacji.Porownanie:
                return "Porównywanie plików";
            case TypOperacji.EPodpis:
                return "Podpisywanie plików";
            case TypOperacji.Certyfikaty:
                return "Zapisywanie certyfikatów";
            case TypOperacji.WydrukEtykietKK:
                return "Wydruk etykiet KK";
        }

        throw new ArgumentOutOfRangeException(nameof(operacji), operacji, null);
    }

    public Task WyslijPowiadomienieUzytkownikowi(TypOperacji typOperacji, string tekstOperacji)
    {
        // TitleSelector runs before any task is created, so a value without a title throws
        // straight to the caller instead of faulting the returned task.
        return WyslijPowiadomienieAsync(tekstOperacji, TitleSelector(typOperacji) ?? string.Empty, IcoType.Information);
    }

    public Task WyslijPowiadomienieUzytkownikowi(TypOperacji typOperacji, string tekstOperacji, string ico)
    {
        return WyslijPowiadomienieAsync(tekstOperacji, TitleSelector(typOperacji) ?? string.Empty, IcoType.Information);
    }

    /// <summary>
    /// Metoda odpowiedzialna za tworzenie katalogu użytkownika
    /// </summary>
    /// <returns>Informacja o utworzonym katalogu</returns>
    public DirectoryInfo TymczasowyKatalogUzytkownika()
    {
        try
        {
            Logger?.Information(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TYMCZASOWY_INFO);
            // Only wraps the configuration path in a DirectoryInfo; nothing is created on disk
            // here.
            if (_katalogUzytkownika == null)
            {
                _katalogUzytkownika = new DirectoryInfo(PathsProvider.Instance.AppConfigurationPath());
                Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TYMCZASOWY_NOWY, _katalogUzytkownika.FullName);
            }
            else
            {
                Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TYMCZASOWY_ISTNIEJE, _katalogUzytkownika.FullName);
            }

            return _katalogUzytkownika;
        }
        catch (Exception exception)
        {
            Logger?.Error(exception, Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TYMCZASOWY_BLAD, exception.Message);
            throw;
        }
    }

    /// <summary>
    /// Metoda odpowiedzialna za zapisywanie odpowiedzi z serwera na dysku użytkownika
    /// </summary>
    /// <param name="response">Dokument pobrany z serwera</param>
    /// <param name="sciezkaDoPliku">Lokalizacja gdzie plik ma zostać skopiowany</param>
    /// <returns>Lokalizacja skopiowanego pliku</returns>
    public async Task<string> ZapisywaniePlikuNaDysku(ZadaniePobieraniaPlikuResponse response, string sciezkaDoPliku)
    {
        try
        {
            // Checks run in order: target path, response, then name and extension. Each failure is
            // logged by the catch below and rethrown.
            if (string.IsNullOrEmpty(sciezkaDoPliku))
            {
                throw new ArgumentNullException(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_BLAD_SCIEZKA);
            }

            if (response is null)
            {
                throw new ArgumentNullException(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_BLAD_DANE_BRAK);
            }

            if (new[] { response.Name, response.Extension }.AnyStringNullOrEmpty())
            {
                throw new ArgumentException(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_BLAD_DANE_BLEDNE);
            }

            // Empty content only triggers a warning; decoding it yields zero bytes and an empty
            // file is still written.
            if (!response.Content.Any())
            {
                Logger?.Warning(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_PUSTY_PLIK);
            }

            Logger?.Information(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_INFO, response.Name);
            Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_INFO_T, response.Name, response.Size, response.Extension);
            Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_ODTWARZANIE_INFO, response.Name);
            var fileBytes = Convert.FromBase64String(response.Content);
            Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_ODTWARZANIE_OK, response.Name);
            // Path.Combine returns response.Name alone when it is rooted, and ".." parts are
            // resolved by the check below. A name that leaves the target directory is therefore
            // rejected before any file is opened.
            var fileName = Path.Combine(sciezkaDoPliku, response.Name);
            if (!CzyWewnatrzKatalogu(sciezkaDoPliku, fileName))
            {
                throw new ArgumentException(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_BLAD_DANE_BLEDNE);
            }

            Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_SCIEZKA, fileName);
            using var stream = new MemoryStream(fileBytes);
            // FileMode.Create overwrites an existing file of the same name.
            using (var fileStream = LazyBase<PathHelper, PathHelper>.Instance.CreateFileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                await stream.CopyToAsync(fileStream);
            }

            Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_OK, fileName);
            return fileName;
        }
        catch (Exception exception)
        {
            Logger?.Error(exception, Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_ZAPIS_NA_DYSKU_WYJATEK, exception.Message);
            throw;
        }
    }

    /// <summary>
    /// Compares full paths ignoring case. The added trailing separator keeps a sibling such as
    /// C:\Tmp2\x.txt from passing for base C:\Tmp. Example: base C:\Tmp and path C:\Tmp\..\x.txt
    /// resolve to C:\Tmp\ and C:\x.txt, so the result is false.
    /// </summary>
    private static bool CzyWewnatrzKatalogu(string katalog, string sciezka)
    {
        var baza = Path.GetFullPath(katalog);
        if (!Path.EndsInDirectorySeparator(baza))
        {
            baza += Path.DirectorySeparatorChar;
        }

        var pelnaSciezka = Path.GetFullPath(sciezka);
        return pelnaSciezka.StartsWith(baza, StringComparison.OrdinalIgnoreCase);
    }

    public string UtworzKatalogNaDysku(string katalog)
    {
        // Returns the given path whether the directory was just created or already existed; an
        // existing directory only logs a warning.
        Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TEST, katalog);
        if (!Directory.Exists(katalog))
        {
            try
            {
                Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TWORZENIE_INFO, katalog);
                Directory.CreateDirectory(katalog);
                Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TWORZENIE_OK, katalog);
            }
            catch (Exception ex)
            {
                // Creation errors are logged at Verbose level and rethrown unchanged.
                Logger?.Verbose(ex, Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TWORZENIE_BLAD, katalog);
                throw;
            }
        }
        else
        {
            Logger?.Warning(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_KATALOG_TWORZENIE_ISTNIEJE, katalog);
        }

        return katalog;
    }

    /// <summary>
    /// As an iterator, nothing runs until the result is enumerated, not even the first log line;
    /// each printer is logged as it is yielded.
    /// </summary>
    public IEnumerable<PrinterData> PobierzDaneDrukarek()
    {
        Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_DRUKARKI_POBIERANIE_DANYCH);
        foreach (var printer in RawPrinterHelper.GetPrinterList())
        {
            Logger?.Verbose(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_DRUKARKI_POBIERANIE_DANYCH_OK, printer.Name, printer.IsNetworkPrinter, printer.Status, printer.IsDefault);
            yield return printer;
        }
    }

    public void WalidujIstnieniePliku(string path)
    {
        Logger?.Information(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_WALIDACJA_PLIKU_INFO, path);
        // The missing path itself becomes the exception message; an existing file only logs and
        // returns.
        if (!File.Exists(path))
        {
            Logger?.Fatal(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_WALIDACJA_PLIKU_BLAD, path);
            throw new FileNotFoundException(path);
        }

        Logger?.Information(Common.Desktop.Resources.OpisyLogow.COMMON_METHODS_WALIDACJA_PLIKU_OK, path);
    }
    #endregion
}
