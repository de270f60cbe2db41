/*
 * Wraps the add-in web service proxy for one session so that every call carries a token and a
 * client address. The constructor builds the proxy from the session's URL and transfer mode only
 * when that URL is an absolute http or https address. Otherwise, or when creation throws, it logs
 * and leaves the proxy unset, which IsValid reports. Each request method fills the token from the
 * session and the address from the machine, but only where the caller left them empty. It then
 * forwards the same request object to the matching proxy call.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using garvatra.proxy.service;
using Serilog;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;

/// <summary>
/// The EZD add-in service as the sessions call it: a SOAP MTOM client for the link's proxy URL
/// (ClientMtomEncodingClient), with each request's AuthToken and IPAddress filled from the session
/// where the caller left them empty.
/// </summary>
public class ProxyClient
{
    private readonly IAddInProxy _proxy;

    public ProxyClient(SessionConfig config, ILogger logger)
    {
        Config = config ?? throw new ArgumentNullException(nameof(config));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));

        // Creation failures are logged rather than thrown, so a bad link never stops the
        // constructor; only null arguments do.
        try
        {
            if (Uri.TryCreate(Config.ProxyUrl, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                _proxy = ClientMtomEncodingClient.Create(Config, string.Empty, Config.WsTransferMode);
            }
            else
            {
                Logger.Warning("proxy url invalid {ProxyUrl}", Config.ProxyUrl);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "proxy client {ProxyUrl}", Config.ProxyUrl);
        }
    }

    private SessionConfig Config { get; }
    private ILogger Logger { get; }

    /// <summary>
    /// The request methods call the proxy directly, so callers need this to be true before calling
    /// any of them.
    /// </summary>
    public bool IsValid => _proxy != null;

    /// <summary>
    /// A null or empty token falls back to the session's Auth, read from the link by Init; a
    /// non-empty token from the caller is kept.
    /// </summary>
    private string Token(string token) => string.IsNullOrEmpty(token) ? Config.Auth : token;

    private static string Ip(string ip) => string.IsNullOrEmpty(ip) ? LocalAddress.Value : ip;

    private static readonly Lazy<string> LocalAddress = new Lazy<string>(() =>
    {
        try
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString()
                ?? IPAddress.Loopback.ToString();
        }
        catch (Exception)
        {
            return IPAddress.Loopback.ToString();
        }
    });

    public Task<AddInSprawdzDaneResponse> AddInSprawdzDaneAsync(AddInSprawdzDaneRequest request)
    {
        // The caller's request object is changed in place, so after the call it holds the filled
        // token and address.
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInSprawdzDaneAsync(request);
    }

    public Task<AddInDownloadFileResponse> AddInDownloadFileAsync(AddInDownloadFileRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInDownloadFileAsync(request);
    }

    public Task<AddInUploadFileResponse> AddInUploadFile(AddInUploadFileRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInUploadFileAsync(request);
    }

    public Task<AddInPodpisDaneResponse> AddInPodpisDane(AddInPodpisDaneRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInPodpisDaneAsync(request);
    }

    public Task<AddInUploadFileResponse> AddInPodpisUpload(AddInUploadFileRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInPodpisUploadAsync(request);
    }

    public Task<AddinIloscDokumentowRes> AddInIloscPodpisow(AddInPodpisDaneRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.IloscPodpisowHurtowychAsync(request);
    }

    public Task<AddInPodpisDaneResponse> AddInPodpisHDane(AddInPodpisHDaneRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInPodpisHDaneAsync(request);
    }

    public Task<AddInUploadFileResponse> AddInPodpisHUpload(AddInUploadFileHRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInPodpisHUploadAsync(request);
    }

    public Task<GenerujKodyKreskoweRes> AddInGenerujKody(GenerujKodyKreskoweReq request)
    {
        // This request names its fields Token and AdresIP, but they are filled by the same rules.
        request.Token = Token(request.Token);
        request.AdresIP = Ip(request.AdresIP);
        return _proxy.GenerujKodyKreskoweAsync(request);
    }

    public Task<AddInProfilUstawieniaResponse> AddInProfilUstawienia(AddInProfilUstawieniaRequest request)
    {
        request.AuthToken = Token(request.AuthToken);
        request.IPAddress = Ip(request.IPAddress);
        return _proxy.AddInProfilUstawieniaAsync(request);
    }
}
