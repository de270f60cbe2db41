/*
 * Groups shared helper operations behind one contract: decoding a Base64 string, sending
 * notifications to the user, resolving and creating directories, and writing a downloaded
 * ZadaniePobieraniaPlikuResponse to a path, which returns a string. It also covers listing
 * PrinterData and checking that a file exists. Most calls are synchronous; only the notification
 * and file-writing calls return tasks.
 */
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface ICommonMethods
{
    string DekodujBase64String(string url);

    Task WyslijPowiadomienieAsync(string tekstPowiadomienia);

    Task WyslijPowiadomienieUzytkownikowi(TypOperacji typOperacji, string tekstOperacji);

    /// <summary>
    /// This overload adds an icon argument to the TypOperacji-based notification. Callers that pass
    /// no icon use the two-argument overload above.
    /// </summary>
    Task WyslijPowiadomienieUzytkownikowi(TypOperacji typOperacji, string tekstOperacji, string ico);

    DirectoryInfo TymczasowyKatalogUzytkownika();

    Task<string> ZapisywaniePlikuNaDysku(ZadaniePobieraniaPlikuResponse response, string sciezkaDoPliku);

    string UtworzKatalogNaDysku(string katalog);

    IEnumerable<PrinterData> PobierzDaneDrukarek();

    void WalidujIstnieniePliku(string path);
}
