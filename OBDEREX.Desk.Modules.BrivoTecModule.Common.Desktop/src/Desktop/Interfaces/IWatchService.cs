/*
 * Starts and ends watching of a file by path, with the API token, url and proxy supplied at start.
 * It also lists the watched paths.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

public interface IWatchService
{
    Task ObserwujPlik(string sciezkaDoPliku, string apiToken, string apiUrl, string proxyUrl);

    Task ZakonczObserwacje(string sciezkaDoPliku);

    Task<List<string>> PobierzListeObserwowanychPlikow();
}
