/*
 * Declares the client contract for a remote HTTP API. Each call takes a request model, a target
 * url and an optional proxy string that defaults to null. Each returns either a typed response
 * model or a raw HttpStatusCode. File upload and file download each come in several variants: with
 * the content inside the request, as a separate byte array, or as a Stream. Printing and
 * signature-data calls follow the same request, url and proxy pattern.
 */
using BRIVOTEC.Desktop.Common;
using BRIVOTEC.Desktop.Common.Models;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;

public interface IIceApiIntegration
{
    /// <summary>
    /// The label call and the incoming-correspondence call below share the same request and
    /// response types.
    /// </summary>
    Task<WydrukKorespondencjiPrzychodzacejResponse> WydrukEtykietyKK(
           WydrukKorespondencjiPrzychodzacejRequest wydrukKorespondencjiPrzychodzacejRequest, 
           string url, 
           string proxy = default);

    Task<WydrukKorespondencjiPrzychodzacejResponse> WydrukKorespondencjiPrzychodzacej(
           WydrukKorespondencjiPrzychodzacejRequest wydrukKorespondencjiPrzychodzacejRequest,
           string url,
           string proxy = default);

    /// <summary>
    /// This member is marked obsolete. Its attribute text points callers to ZapisPlikuStrumieniem,
    /// which takes the file content as a separate byte array.
    /// </summary>
    [Obsolete("Zastąpione przez ZapisPlikuStrumieniem")]
    Task<System.Net.HttpStatusCode> ZapisPliku(
        ZapisPlikuRequest zapisPlikuRequest,
        string url,
        string proxy = default);

    Task<System.Net.HttpStatusCode> ZapisPlikuStrumieniem(
        ZapisPlikuRequest zapisPlikuRequest,
        byte[] plik,
        string url,
        string proxy = default);

    /// <summary>
    /// This performs the same upload as ZapisPlikuStrumieniem, but it takes the content as a Stream
    /// instead of a byte array.
    /// </summary>
    Task<System.Net.HttpStatusCode> ZapisPlikuStrumieniemAsync(
        ZapisPlikuRequest zapisPlikuRequest,
        Stream plik,
        string url,
        string proxy = default);

    Task<ZadaniePobieraniaPlikuResponse> PobraniePlikuZRepozytorum(
        ZadaniePobieraniaPlikuRequest odczytPlikuRequest,
        string url,
        string proxy = default);

    Task<ZadaniePobieraniaPlikuResponse> PobraniePlikuZRepozytorumStrumieniem(
        ZadaniePobieraniaPlikuRequest odczytPlikuRequest,
        string url,
        string proxy = default);

    /// <summary>
    /// Unlike the two download calls above, this one returns the content as a Stream paired with
    /// the response model in a tuple, rather than inside the response model.
    /// </summary>
    Task<(ZadaniePobieraniaPlikuResponse, Stream)> PobraniePlikuZRepozytorumStrumieniemAsync(
        ZadaniePobieraniaPlikuRequest odczytPlikuRequest,
        string url,
        string proxy = default);

    Task<DaneHurtowePodpisuResponse> PobieranieDanychHurtowychPodpisu(DaneHurtowePodpisuRequest daneHurtowePodpisuRequest,
           string url,
           string proxy = default);

    Task<WydrukDaneResponse> PobierzDaneWydrukow(
           WydrukDaneRequest request,
           string url,
           string proxy = default);
}
