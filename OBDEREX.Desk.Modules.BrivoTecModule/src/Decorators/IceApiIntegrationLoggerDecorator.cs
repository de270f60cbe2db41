/*
 * Wraps an IIceApiIntegration and forwards each call to it with the same arguments, returning its
 * result or task unchanged. When a call throws, the catch writes one error entry and then
 * rethrows: the entry holds the request as JSON from Dump, usually the url and proxy, and the
 * exception passed through EncodeToBase64. Methods marked async await the inner call inside try,
 * so a fault that happens later also reaches the catch. The other methods hand back the inner task
 * directly. Every method's catch goes through the shared Dump helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using BRIVOTEC.Desktop.Common.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using Newtonsoft.Json;
using QUADARIO.Module.Common;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Decorators;

/// <summary>
/// Logs only failures, with the request serialised to JSON, and rethrows. The arguments are not
/// checked for null.
/// </summary>
public class IceApiIntegrationLoggerDecorator : IIceApiIntegration
{
    /// <summary>
    /// Used only in the catch blocks and inside Dump, so a call that succeeds leaves no entry.
    /// </summary>
    private readonly ILogger Logger;
    private readonly IIceApiIntegration IceApiIntegration;


    /// <summary>
    /// Both dependencies are stored as given, so a null inner integration shows up only on the
    /// first call, as a NullReferenceException that the method's catch logs and rethrows.
    /// </summary>
    public IceApiIntegrationLoggerDecorator(ILogger logger, IIceApiIntegration iceApiIntegration)
    {
        Logger = logger;
        IceApiIntegration = iceApiIntegration;
    }

    public async Task<WydrukKorespondencjiPrzychodzacejResponse> WydrukEtykietyKK(
        WydrukKorespondencjiPrzychodzacejRequest wydrukKorespondencjiPrzychodzacejRequest, string url,
        string? proxy = null)
    {
        try
        {
            // Because the call is awaited inside try, a task that faults after returning is still
            // caught here, unlike in the methods that return the task without awaiting it.
            return await IceApiIntegration.WydrukEtykietyKK(wydrukKorespondencjiPrzychodzacejRequest, url, proxy);
        }
        catch (Exception e)
        {
            // Dump runs only on this failure path, so serialising the request costs nothing on
            // calls that succeed.
            Logger.Error(e, "WydrukEtykietyKK error Request:'{WydrukKorespondencjiPrzychodzacejRequest}' '{Url}' '{Proxy}' '{Base64}'",Dump(wydrukKorespondencjiPrzychodzacejRequest),url,proxy,e.EncodeToBase64());
            // A bare throw keeps the original exception and its stack trace, so callers see the
            // inner failure exactly as if there were no decorator.
            throw;
        }
    }

    public async Task<WydrukKorespondencjiPrzychodzacejResponse> WydrukKorespondencjiPrzychodzacej(
        WydrukKorespondencjiPrzychodzacejRequest wydrukKorespondencjiPrzychodzacejRequest, string url,
        string? proxy = null)
    {
        try
        {
            return await IceApiIntegration.WydrukKorespondencjiPrzychodzacej(wydrukKorespondencjiPrzychodzacejRequest, url,
                proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "WydrukKorespondencjiPrzychodzacej error Request:'{WydrukKorespondencjiPrzychodzacejRequest}' '{Url}' '{Proxy}' '{Base64}'",Dump(wydrukKorespondencjiPrzychodzacejRequest),url,proxy,e.EncodeToBase64());
            throw;
        }
    }

    public async Task<HttpStatusCode> ZapisPliku(ZapisPlikuRequest zapisPlikuRequest, string url,
        string? proxy = null)
    {
        try
        {
            return await IceApiIntegration.ZapisPliku(zapisPlikuRequest, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "ZapisPliku error Request:'{ZapisPlikuRequest}' '{Url}' '{Proxy}' '{Base64}'",Dump(zapisPlikuRequest),url,proxy,e.EncodeToBase64());
            throw;
        }
    }

    public async Task<HttpStatusCode> ZapisPlikuStrumieniem(ZapisPlikuRequest zapisPlikuRequest, byte[] plik, string url, string? proxy = null)
    {
        try
        {
            // The byte array plik is forwarded as is but never logged; only the request object is
            // dumped.
            return await IceApiIntegration.ZapisPlikuStrumieniem(zapisPlikuRequest, plik, url, proxy);
        }
        catch (Exception e)
        {
            // The stream and byte-array variants leave the url and proxy out of the log.
            Logger.Error(e, "ZapisPlikuStrumieniem error Request:'{ZapisPlik} '{Base64}'",Dump(zapisPlikuRequest),e.EncodeToBase64());
            throw;
        }
    }
    
    /// <summary>
    /// Methods that return the task without awaiting it log only synchronous throws. Asynchronous
    /// faults skip the catch.
    /// </summary>
    public Task<HttpStatusCode> ZapisPlikuStrumieniemAsync(ZapisPlikuRequest zapisPlikuRequest, Stream plik, string url, string? proxy = null)
    {
        try
        {
            return IceApiIntegration.ZapisPlikuStrumieniemAsync(zapisPlikuRequest, plik, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "ZapisPlikuStrumieniemAsync error Request:'{ZapisPlik} '{Base64}'",Dump(zapisPlikuRequest),e.EncodeToBase64());
            throw;
        }
    }

    public async Task<ZadaniePobieraniaPlikuResponse?> PobraniePlikuZRepozytorum(ZadaniePobieraniaPlikuRequest odczytPlikuRequest, string url,
        string? proxy = null)
    {
        try
        {
            // A null response from the inner call is a normal result here and is returned without
            // any log entry.
            return await IceApiIntegration.PobraniePlikuZRepozytorum(odczytPlikuRequest, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobraniePlikuZRepozytorum error Request:'{OdczytPlikuRequest}' '{Url}' '{Proxy}' '{Base64}'",Dump(odczytPlikuRequest),url,proxy,e.EncodeToBase64());
            throw;
        }
    }
    
    public Task<ZadaniePobieraniaPlikuResponse?> PobraniePlikuZRepozytorumStrumieniem(ZadaniePobieraniaPlikuRequest odczytPlikuRequest, string url,
        string? proxy = null)
    {
        try
        {
            return IceApiIntegration.PobraniePlikuZRepozytorumStrumieniem(odczytPlikuRequest, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobraniePlikuZRepozytorumStrumieniem error Request:'{DaneHurtowePodpisuRequest}''{Url}' '{Proxy}' '{Base64}'",Dump(odczytPlikuRequest),url,proxy,e.EncodeToBase64());
            throw;
        }
    }
    
    public Task<(ZadaniePobieraniaPlikuResponse?, Stream)> PobraniePlikuZRepozytorumStrumieniemAsync(ZadaniePobieraniaPlikuRequest odczytPlikuRequest, string url,
        string? proxy = null)
    {
        try
        {
            // The stream in the returned tuple goes straight to the caller, since this method
            // neither reads nor disposes it.
            return IceApiIntegration.PobraniePlikuZRepozytorumStrumieniemAsync(odczytPlikuRequest, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobraniePlikuZRepozytorumStrumieniemAsync error Request:'{DaneHurtowePodpisuRequest}''{Url}' '{Proxy}' '{Base64}'",Dump(odczytPlikuRequest),url,proxy,e.EncodeToBase64());
            throw;
        }
    }

    public Task<DaneHurtowePodpisuResponse?> PobieranieDanychHurtowychPodpisu(DaneHurtowePodpisuRequest daneHurtowePodpisuRequest, string url,
        string? proxy = null)
    {
        try
        {
            return IceApiIntegration.PobieranieDanychHurtowychPodpisu(daneHurtowePodpisuRequest, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobieranieDanychHurtowychPodpisu error Request:'{DaneHurtowePodpisuRequest}''{Url}' '{Proxy}' '{Base64}'",Dump(daneHurtowePodpisuRequest),url,proxy,e.EncodeToBase64());
            throw;
        }
    }

    public Task<WydrukDaneResponse?> PobierzDaneWydrukow(WydrukDaneRequest request, string url, string? proxy = null)
    {
        try
        {
            return IceApiIntegration.PobierzDaneWydrukow(request, url, proxy);
        }
        catch (Exception e)
        {
            Logger.Error(e, "PobierzDaneWydrukow error Request:'{DaneHurtowePodpisuRequest}''{Url}' '{Proxy}' '{Base64}'",Dump(request),url,proxy,e.EncodeToBase64());
            throw;
        }
    }

    /// <summary>
    /// Always returns text, so logging inside a catch cannot throw a second exception from
    /// serialisation.
    /// </summary>
    private string Dump(object obj)
    {
        // For a null argument Newtonsoft returns the text null rather than throwing, so the
        // fallback below is not reached.
        try
        {
            // TypeNameHandling.All adds a $type entry to every object, so the log shows the
            // concrete types.
            return JsonConvert.SerializeObject(obj, Formatting.Indented, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.All, TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            });    
        }
        catch (Exception e)
        {
            // This entry is written before the caller's own error entry, so one failure whose
            // request cannot be serialised produces two error lines in the log.
            Logger.Error(e, "Error while dumping object to json");
            // The fallback lists the top-level public properties only. A property getter that
            // throws here is not caught.
            return JsonConvert.SerializeObject(obj.GetType().GetProperties().Select(x => new KeyValuePair<string, object>(x.Name, x.GetValue(obj))).ToList(), Formatting.Indented);
        }

    }
}
