/*
 * Wraps another file-transfer provider and forwards each of its four calls unchanged. It logs the
 * call's arguments at Verbose level before forwarding, and logs any caught exception at Error
 * level before rethrowing it. Results and exceptions reach the caller as the wrapped provider
 * produces them, so this class can sit in front of any implementation of the same interface.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using QUADARIO.Module.Common;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Decorators;

public class ApiFileProviderLoggerDecorator : IApiFileProvider
{
    private IApiFileProvider ApiFileProvider { get; }
    private ILogger Logger { get; }

    public ApiFileProviderLoggerDecorator(IApiFileProvider apiFileProvider, ILogger logger)
    {
        ApiFileProvider = apiFileProvider ?? throw new ArgumentNullException(nameof(apiFileProvider));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Re-scopes the logger so every entry written here carries the wrapped provider's concrete
        // type as its source context, not this decorator's.
        Logger = Logger.ForContext(apiFileProvider.GetType());
    }

    public async Task<TAsType> PobierzPlik<TAsType>(object anonymousRequest, params string[] parametry)
        where TAsType : class
    {
        Logger.Verbose("PobierzPlik oczekiwana odpowiedź {AsType} parametry {Parametry}.",typeof(TAsType),parametry);
        try
        {
            // Awaiting here means a fault of the returned task is also caught and logged below,
            // and throw; rethrows that same exception with its stack trace intact.
            return await ApiFileProvider.PobierzPlik<TAsType>(anonymousRequest, parametry);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobierzPlik oczekiwana odpowiedź {AsType} parametry {Parametry}, :: {Base64}",typeof(TAsType),parametry, e.EncodeToBase64());
            throw;
        }
    }

    public async Task<HttpStatusCode> WyslijPlik(string argumentyToken, string argumentyUrl, string argumentyProxy,
        string file, object locker)
    {
        Logger.Verbose("Wyslij plik Url {argumentyUrl} Proxy {argumentyProxy} File {file}",argumentyUrl,argumentyProxy,file);
        try
        {
            return await ApiFileProvider.WyslijPlik(argumentyToken, argumentyUrl, argumentyProxy, file, locker);
        }
        catch (Exception e)
        {
            Logger.Error(e, "Wyslij plik Url {argumentyUrl} Proxy {argumentyProxy} File {file} , ::{e}", argumentyUrl,argumentyProxy,file,e.EncodeToBase64());
            throw;
        }
    }

    public Task<HttpStatusCode> WyslijPlik(string argumentyToken, string argumentyUrl, string argumentyProxy, Stream file,
        object locker)
    {
        Logger.Verbose("Wyslij plik Url {ArgumentyUrl} Proxy {ArgumentyProxy} File Stream",argumentyUrl,argumentyProxy);
        try
        {
            // The task is returned without await, so the catch only sees exceptions thrown
            // synchronously while starting the call; a task that faults later reaches the caller
            // without an Error entry from here.
            return ApiFileProvider.WyslijPlik(argumentyToken, argumentyUrl, argumentyProxy, file, locker);
        }
        catch (Exception e)
        {
            Logger.Error(e, "Wyslij plik Url {argumentyUrl} Proxy {argumentyProxy} File Stream , ::{e}",argumentyUrl,argumentyProxy,e.EncodeToBase64());
            throw;
        }

    }

    public Task<(ZadaniePobieraniaPlikuResponse, Stream)> PobierzPlikAsync(
        ZadaniePobieraniaPlikuRequest request, string url, string proxy)
    {
        Logger.Verbose("PobierzPlikAsync request {request} url {url} proxy {proxy}",request,url,proxy);
        try
        {
            // As with the stream upload, only synchronous failures are logged here; the request
            // object is handed to the log template as it is.
            return ApiFileProvider.PobierzPlikAsync(request, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobierzPlikAsync request {request} url {url} proxy {proxy} , ::{e}",request,url,proxy,e.EncodeToBase64());
            throw;
        }
    }
}
