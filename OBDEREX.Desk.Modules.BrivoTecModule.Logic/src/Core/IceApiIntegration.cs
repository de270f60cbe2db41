/*
 * Sends requests to the ICE service over RestSharp and turns the replies into typed responses. The
 * public download, print and signature-data methods each pass an endpoint constant to the shared
 * GetResponse. GetResponse sets the patch number, picks a proxy, builds a POST, adds the RX and CX
 * headers through EnritchRequestWithRxCx, and deserializes a 200 reply; any other status is logged
 * and thrown as InvalidDataException. The two upload methods build their own POST and return the
 * HTTP status instead of throwing on a non-200 reply. TokenCounter is per-instance state shared by
 * every call, so RX values for a token rise across all methods of one instance.
 */
#nullable enable
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Autofac;
using BRIVOTEC.Desktop.Common;
using BRIVOTEC.Desktop.Common.Base;
using BRIVOTEC.Desktop.Common.Models;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using RestSharp;
using Serilog;
using ZapisPlikuRequest = BRIVOTEC.Desktop.Common.ZapisPlikuRequest;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Core;

/// <summary>
/// Stream-based upload and download are left abstract for subclasses; everything else here goes
/// through RestSharpHelper.
/// </summary>
[ExcludeFromCodeCoverage]
[Obsolete("Zastąpione przez IceApiIntegrationHttpClient")]
public abstract class IceApiIntegration : IIceApiIntegration
{
    /// <summary>
    /// Timeout in milliseconds passed to every request built here; it is set once, in the static
    /// constructor.
    /// </summary>
    private static readonly int RequestTimeout;
    private readonly IJsonSerializer serializer;
    private static readonly ILogger _logger = LoggerProvider.Instance.ForContext(typeof(IceApiIntegration));
    /// <summary>
    /// Maps each endpoint string given to GetResponse to the description used in its logs.
    /// GetResponse indexes it directly, so an endpoint missing here throws KeyNotFoundException
    /// before any request is built.
    /// </summary>
    private static Dictionary<string, string> descriptionDictionary;

    /// <summary>
    /// Per-instance count of calls for each token, feeding the RX header. It is never cleared, so
    /// counts keep rising for the life of the instance.
    /// </summary>
    private IDictionary<string, int> TokenCounter { get; set; } = new Dictionary<string, int>();

    static IceApiIntegration()
    {
        // The plain and "/true" download endpoints share one description, and the common print
        // endpoint reuses the code print description.
        descriptionDictionary = new Dictionary<string, string>
        {
            { Endpointy.ICE_PLIK_POBIERZ, DaneAplikacji.ICE_PLIK_POBIERZ },
            { Endpointy.ICE_PLIK_POBIERZ + "/true", DaneAplikacji.ICE_PLIK_POBIERZ },
            { Endpointy.ICE_KODY_WYDRUK, DaneAplikacji.ICE_KODY_WYDRUK },
            { Endpointy.ICE_PLIK_EDYTUJ, DaneAplikacji.ICE_PLIK_EDYTUJ },
            { Endpointy.ICE_PODPIS_DANE_HURTOWE, DaneAplikacji.ICE_PODPIS_DANE_HURTOWE },
            { Endpointy.ICE_ETYKIETY_KK_WYDRUK, DaneAplikacji.ICE_ETYKIETA_KK_WYDRUK },
            { Endpointy.ICE_WYDRUK_COMMON, DaneAplikacji.ICE_KODY_WYDRUK }
        };

        // The default is 3 minutes, i.e. 180000 ms. A configured value replaces it only when it is
        // read successfully and is greater than zero, so a setting of 0 or -5 keeps 180000.
        RequestTimeout = (int) TimeSpan.FromMinutes(3).TotalMilliseconds;
        if (SettingsContainer.Instance.GetSettingInt(SettingsKeys.HttpRequestTimeoutBrivoTec, out int timeout) && timeout > 0)
        {
            RequestTimeout = timeout;
        }
    }

    public IceApiIntegration(IJsonSerializer serializer)
    {
        // A null serializer fails at construction rather than on the first request.
        this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    /// <summary>
    /// Pobranie pliku z repozytorium
    /// </summary>
    /// <param name="edycjaPlikuRequest">dane żądania</param>
    /// <param name="url">url serwisu</param>
    /// <param name="proxy">ew adres proxy</param>
    /// <returns></returns>
    public async Task<ZadaniePobieraniaPlikuResponse> PobraniePlikuZRepozytorum(ZadaniePobieraniaPlikuRequest edycjaPlikuRequest, string url, string? proxy = null)
    {
        return await GetResponse<ZadaniePobieraniaPlikuRequest, ZadaniePobieraniaPlikuResponse>(edycjaPlikuRequest, url, Endpointy.ICE_PLIK_POBIERZ, proxy);
    }

    /// <summary>
    /// Pobranie pliku SAEI CAEI strumieniem
    /// </summary>
    /// <param name="edycjaPlikuRequest">dane żądania</param>
    /// <param name="url">urlserwisu</param>
    /// <param name="proxy">ew adres proxy</param>
    /// <returns></returns>
    public async Task<ZadaniePobieraniaPlikuResponse> PobraniePlikuZRepozytorumStrumieniem(ZadaniePobieraniaPlikuRequest edycjaPlikuRequest, string url, string? proxy = null)
    {
        // Uses the same request and response types as the plain download; only the endpoint gains
        // the "/true" suffix, which has its own entry in descriptionDictionary.
        return await GetResponse<ZadaniePobieraniaPlikuRequest, ZadaniePobieraniaPlikuResponse>(edycjaPlikuRequest, url, Endpointy.ICE_PLIK_POBIERZ + "/true", proxy);
    }

    /// <summary>
    /// Zwraca odpowiedź na zapytanie o pobranie danych hurtowych do podpisu
    /// </summary>
    /// <param name="daneHurtowePodpisuRequest"></param>
    /// <param name="url"></param>
    /// <param name="proxy"></param>
    /// <returns></returns>
    public Task<DaneHurtowePodpisuResponse> PobieranieDanychHurtowychPodpisu(DaneHurtowePodpisuRequest daneHurtowePodpisuRequest, string url, string? proxy = null)
    {
        // Returns the task without awaiting it, so errors surface when the caller awaits the
        // result.
        return GetResponse<DaneHurtowePodpisuRequest, DaneHurtowePodpisuResponse>(daneHurtowePodpisuRequest, url, Endpointy.ICE_PODPIS_DANE_HURTOWE, proxy);
    }

    public async Task<WydrukDaneResponse> PobierzDaneWydrukow(WydrukDaneRequest request, string url, string? proxy = null)
    {
        // ICE_WYDRUK_COMMON is logged under the code print description, as mapped in the static
        // constructor.
        return await GetResponse<WydrukDaneRequest, WydrukDaneResponse>(request, url, Endpointy.ICE_WYDRUK_COMMON, proxy);
    }

    public async Task<WydrukKorespondencjiPrzychodzacejResponse> WydrukEtykietyKK(WydrukKorespondencjiPrzychodzacejRequest wydrukKorespondencjiPrzychodzacejRequest, string url, string? proxy = null)
    {
        // Shares request and response types with WydrukKorespondencjiPrzychodzacej; only the label
        // print endpoint differs.
        return await GetResponse<WydrukKorespondencjiPrzychodzacejRequest, WydrukKorespondencjiPrzychodzacejResponse>(wydrukKorespondencjiPrzychodzacejRequest, url, Endpointy.ICE_ETYKIETY_KK_WYDRUK, proxy);
    }

    public async Task<WydrukKorespondencjiPrzychodzacejResponse> WydrukKorespondencjiPrzychodzacej(WydrukKorespondencjiPrzychodzacejRequest wydrukKorespondencjiPrzychodzacejRequest, string url, string? proxy = null)
    {
        return await GetResponse<WydrukKorespondencjiPrzychodzacejRequest, WydrukKorespondencjiPrzychodzacejResponse>(wydrukKorespondencjiPrzychodzacejRequest, url, Endpointy.ICE_KODY_WYDRUK, proxy);
    }

    /// <summary>
    /// Zapisanie pliku na serwisie po nazwie strumieniowo
    /// </summary>
    [Obsolete("Zastąpione przez ZapisPlikuStrumieniem")]
    public async Task<HttpStatusCode> ZapisPliku(ZapisPlikuRequest zapisPlikuRequest, string url, string? proxy = null)
    {
        // Declared outside the try so that the catch for a non-200 reply can log it and return its
        // status.
        IRestResponse? response = null;
        // Serialized only for the verbose log; the body that is sent is built by CreateRequest
        // from the request object.
        string requestBodyObject = serializer.GetSerializedContent(zapisPlikuRequest);

        _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_INFO, DaneAplikacji.ICE_PLIK_EDYTUJ, url);

        try
        {
            // The forced proxy replaces the caller's proxy argument only when the flag reads true
            // and its URL reads non-empty.
            if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.FORCE_PROXY, out var forceProxy) && forceProxy && SettingsContainer.Instance.GetSetting(SettingsKeys.FORCE_PROXY_URL, out string forceProxyUrl) && !string.IsNullOrEmpty(forceProxyUrl))
            {
                proxy = forceProxyUrl;
                _logger.Information("Setting proxy {Proxy}", proxy);
            }

            _logger.Verbose(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_TWORZENIE, DaneAplikacji.ICE_PLIK_EDYTUJ, url, requestBodyObject);

            IRestRequest request = RestSharpHelper.CreateRequest(url, Endpointy.ICE_PLIK_EDYTUJ, zapisPlikuRequest, Method.POST, RequestTimeout);

            // Adds the RX and CX headers and increments this token's counter, so each send carries
            // a new RX value.
            await EnritchRequestWithRxCx<ZapisPlikuRequest, HttpStatusCode>(zapisPlikuRequest, request);

            _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_WYSYLKA, DaneAplikacji.ICE_PLIK_EDYTUJ, url);

            response = await RestSharpHelper.GetResponse(request, _logger, proxyUrl: proxy);

            _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_RESPONSE_INFO, response.StatusCode, DaneAplikacji.ICE_PLIK_EDYTUJ);

            // A non-200 status becomes InvalidDataException only to reach the catch below, which
            // logs it and returns the status instead of propagating it.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new InvalidDataException(response.ErrorMessage, response.ErrorException);
            }

            return response.StatusCode;
        }
        catch (InvalidDataException)
        {
            string responseBodyValue = response.GetSerializedContent();

            // Logs the request, the response body and the error details at Fatal, then hands the
            // non-200 status back for the caller to act on.
            LogOnInvalidResponse(response, zapisPlikuRequest, DaneAplikacji.ICE_PLIK_EDYTUJ, url);

            return response.StatusCode;
        }
        catch (Exception e) when (e is not InvalidDataException)
        {
            // Any other failure, such as a transport or serialization error, is logged and
            // rethrown with its original stack.
            _logger.Fatal(e, OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_BLAD_NIEOCZEKIWANY_E, DaneAplikacji.ICE_PLIK_EDYTUJ);
            throw;
        }
    }

    /// <summary>
    /// Zapisanie pliku strumieniem
    /// </summary>
    /// <param name="zapisPlikuRequest"></param>
    /// <param name="plik"></param>
    /// <param name="url"></param>
    /// <param name="proxy"></param>
    /// <returns></returns>
    public async Task<HttpStatusCode> ZapisPlikuStrumieniem(ZapisPlikuRequest zapisPlikuRequest, byte[] plik, string url, string? proxy = null)
    {
        IRestResponse? response = null;
        // The file bytes travel as a separate multipart part, so File is cleared before the JSON
        // part is serialized; this changes the caller's request object.
        zapisPlikuRequest.File = null;

        string requestBodyObject = serializer.GetSerializedContent(zapisPlikuRequest);

        _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_INFO, DaneAplikacji.ICE_PLIK_EDYTUJ, url);

        try
        {
            if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.FORCE_PROXY, out var forceProxy) && forceProxy && SettingsContainer.Instance.GetSetting(SettingsKeys.FORCE_PROXY_URL, out string forceProxyUrl) && !string.IsNullOrEmpty(forceProxyUrl))
            {
                proxy = forceProxyUrl;
                _logger.Information("Setting proxy {Proxy}", proxy);
            }

            _logger.Verbose(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_TWORZENIE, DaneAplikacji.ICE_PLIK_EDYTUJ, url, requestBodyObject);

            // This overload of CreateRequest takes no body object; the content is added below as
            // two file parts.
            IRestRequest request = RestSharpHelper.CreateRequest(url, Endpointy.ICE_PLIK_EDYTUJ_STRUMIENIEM, Method.POST, RequestTimeout);

            // upload file
            request.AddFile("json", Encoding.UTF8.GetBytes(serializer.Serialize(zapisPlikuRequest)), "json", "application/octet-stream");
            // The JSON metadata and the raw bytes go as parts named "json" and "file", both typed
            // application/octet-stream.
            request.AddFile("file", plik, "file", "application/octet-stream");
            // if true - Content-type header of "multipart/form-data" will always be used, even if there are no files to upload (which is useful sometimes)
            request.AlwaysMultipartFormData = true;

            // The headers are computed from the request's token, which clearing File leaves
            // untouched.
            await EnritchRequestWithRxCx<ZapisPlikuRequest, HttpStatusCode>(zapisPlikuRequest, request);

            response = await RestSharpHelper.GetResponse(request, _logger, proxyUrl: proxy);

            _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_RESPONSE_INFO, response.StatusCode, DaneAplikacji.ICE_PLIK_EDYTUJ);

            // Same non-200 handling as ZapisPliku: the status is returned, not thrown.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new InvalidDataException(response.ErrorMessage, response.ErrorException);
            }

            return response.StatusCode;
        }
        catch (InvalidDataException)
        {
            string responseBodyValue = response.GetSerializedContent();

            LogOnInvalidResponse(response, zapisPlikuRequest, DaneAplikacji.ICE_PLIK_EDYTUJ, url);

            return response.StatusCode;
        }
        catch (Exception e) when (e is not InvalidDataException)
        {
            _logger.Fatal(e, OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_BLAD_NIEOCZEKIWANY_E, DaneAplikacji.ICE_PLIK_EDYTUJ);
            throw;
        }
    }

    public abstract Task<HttpStatusCode> ZapisPlikuStrumieniemAsync(ZapisPlikuRequest zapisPlikuRequest, Stream plik, string url, string? proxy = null);

    /// <summary>
    /// Returns the parsed response together with the file content stream as a tuple.
    /// </summary>
    public abstract Task<(ZadaniePobieraniaPlikuResponse, Stream)> PobraniePlikuZRepozytorumStrumieniemAsync(ZadaniePobieraniaPlikuRequest odczytPlikuRequest, string url, string? proxy = null);

    /// <summary>
    /// Shared pipeline for every typed call: description lookup, patch, proxy, POST with RX/CX
    /// headers, status check and deserialization.
    /// </summary>
    private async Task<TResponse> GetResponse<TRequest, TResponse>(TRequest operationRequest, string url, string endpoint, string? proxy = null)
        where TRequest : RequestBase
    {
        // Runs outside the try, so an unmapped endpoint's KeyNotFoundException is not logged as
        // Fatal here.
        string requestDescription = descriptionDictionary[endpoint];

        _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_INFO, requestDescription, url);

        try
        {
            // The patch comes from settings when present and otherwise falls back to
            // FileMonitorVersion.Patch.
            if (!SettingsContainer.Instance.GetSettingInt(SettingsKeys.File_Monitor_Patch, out int patch))
            {
                patch = FileMonitorVersion.Patch;
            }

            // Unlike the upload methods, this check has no empty-URL test, so any value read for
            // the forced URL replaces the proxy argument.
            if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.FORCE_PROXY, out var forceProxy) && forceProxy && SettingsContainer.Instance.GetSetting(SettingsKeys.FORCE_PROXY_URL, out string forceProxyUrl))
            {
                proxy = forceProxyUrl;
            }

            // Set on the caller's object before serialization and CreateRequest, so both the sent
            // body and the logged body carry it.
            operationRequest.Patch = patch;

            string requestBodyObject = serializer.Serialize(operationRequest);
            _logger.Verbose(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_TWORZENIE, requestDescription, url, requestBodyObject);

            IRestRequest request = RestSharpHelper.CreateRequest(url, endpoint, operationRequest, Method.POST, RequestTimeout);

            await EnritchRequestWithRxCx<TRequest, TResponse>(operationRequest, request);

            _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_WYSYLKA, requestDescription, url);

            IRestResponse response = await RestSharpHelper.GetResponse(request, _logger, proxyUrl: proxy);

            _logger.Information(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_RESPONSE_INFO, response.StatusCode, requestDescription);

            // Read before the status check so that both the error message and the verbose log
            // include the body.
            var responseBodyValue = response.GetSerializedContent();

            // Non-200 is logged and then thrown; the catch filter lets this InvalidDataException
            // pass without a second Fatal log.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                LogOnInvalidResponse(response, operationRequest, requestDescription, url);
                throw new InvalidDataException(string.Format(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_RESPONSE_DANE_E, response.StatusCode.ToString(), requestDescription, requestBodyObject, url, responseBodyValue));
            }

            _logger.Verbose(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_RESPONSE_DANE, response.StatusCode.ToString(), requestDescription, requestBodyObject, url, responseBodyValue);

            // Deserializes the raw Content; what an empty body yields depends on the serializer.
            return serializer.Deserialize<TResponse>(response.Content);
        }

        catch (Exception e) when (e is not InvalidDataException)
        {
            // Any other exception, including a deserialization failure, is logged at Fatal and
            // rethrown unchanged.
            _logger.Fatal(e, OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_BLAD_NIEOCZEKIWANY_E, requestDescription);
            throw;
        }
    }

    /// <summary>
    /// Wzbogacanie RestRequest o klucze rx i Cx. 
    /// Celem tego wzogacania requestu jest zwiększenie bezpieczeństwa przesyłania token w requestcie do ICE.
    /// 
    /// Klucz cx to klucz tokena po zamienieniu na sha1
    /// 
    /// Klucz rx to klucz wzbogacający token
    /// Wartość wzbogacenia jest pozyskiwana ze słownika, w którym dla danego tokena przy każdym wywołaniu zwiększany jest licznik
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    /// <typeparam name="TResponse"></typeparam>
    /// <param name="operationRequest"></param>
    /// <param name="request"></param>
    /// <returns></returns>
    private async Task EnritchRequestWithRxCx<TRequest, TResponse>(TRequest operationRequest, IRestRequest request)
        where TRequest : RequestBase
    {
        // block calculate sha1 of token
        var tokenToSha1Task = TokenToSha1Converter(operationRequest);
        // block calculate rx

        var rx = CounterOfToken(operationRequest);

        // add rx header
        request.AddHeader("RX", rx);

        // calculate sha1 of token
        var cx = await tokenToSha1Task;

        // add cx header
        request.AddHeader("CX", cx);
    }

    /// <summary>
    /// Licznik wywołań dla danego tokena - przy pierwszym wywołaniu 1, przy kolejnych wartość rośnie o jeden
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    /// <param name="operationRequest"></param>
    /// <returns></returns>
    private string CounterOfToken<TRequest>(TRequest operationRequest) where TRequest : RequestBase
    {
        // The first call for a token yields "1", the second "2", and so on. A null Token makes the
        // dictionary lookup throw ArgumentNullException.
        if (TokenCounter.ContainsKey(operationRequest.Token))
        {
            TokenCounter[operationRequest.Token]++;
        }
        else
        {
            TokenCounter.Add(operationRequest.Token, 1);
        }

        // The value is returned as a decimal string for use as the RX header.
        return TokenCounter[operationRequest.Token].ToString();
    }

    /// <summary>
    /// zamienienie tokena na sha1
    ///
    /// sposób:
    /// 1. tworzenie streamu,
    /// 2. zapisanie do streamu bajtów tokena w kodowaniu utf8
    /// 3. obliczenie sha1 ze streamu
    /// 4. dla kazdego bajtu wyniku dopisanie jego wartości jako string
    /// </summary>
    /// <param name="operationRequest"></param>
    /// <returns></returns>
    private async Task<string> TokenToSha1Converter<TRequest>(TRequest operationRequest) where TRequest : RequestBase
    {
        // The hash is computed over a MemoryStream holding the token's UTF-8 bytes.
        using var sha1 = SHA1.Create();

        using var stream = new MemoryStream();

        var tokenBytes = Encoding.UTF8.GetBytes(operationRequest.Token);

        await stream.WriteAsync(tokenBytes);
        // Without rewinding, ComputeHashAsync would read from the end of the stream and hash empty
        // input.
        stream.Position = 0;
        var hash = await sha1.ComputeHashAsync(stream);

        StringBuilder sb = new();
        foreach (var item in hash)
        {
            // Each hash byte is appended as a decimal number with no padding or separator. For
            // example, bytes 7, 42 and 255 give "742255", so the 20-byte SHA1 becomes a string of
            // 20 to 60 digits.
            sb.Append(item.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Serializes the request and response again and logs them at Fatal with the status and URL; a
    /// null error message or exception is logged as an empty string.
    /// </summary>
    private void LogOnInvalidResponse<TRequest>(IRestResponse response, TRequest request, string requestDescription, string url)
        where TRequest : RequestBase
    {
        string requestBodyObject = serializer.GetSerializedContent(request);
        string responseBodyValue = response.GetSerializedContent();

        _logger.Fatal(OpisyLogow.ICE_INTEGRATION_WYSYLANIE_REQUEST_RESPONSE_DANE_BLAD, response.StatusCode, requestDescription, requestBodyObject, url, responseBodyValue, response.ErrorMessage ?? string.Empty, response.ErrorException?.ToString() ?? string.Empty);
    }
}
