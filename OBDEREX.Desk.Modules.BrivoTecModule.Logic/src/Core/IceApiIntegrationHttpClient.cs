#nullable enable
using System.Net;
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Logic.Core;

/// <summary>
/// The registered IIceApiIntegration: the calls of IceApiIntegration, plus the stream variants
/// the sessions use. A download is fetched through the streamed endpoint and handed over as a
/// stream of its content; an upload stream is read to its end and sent as the "file" part of the
/// streamed upload.
/// </summary>
public class IceApiIntegrationHttpClient : IceApiIntegration
{
    public IceApiIntegrationHttpClient(IJsonSerializer serializer) : base(serializer)
    {
    }

    public override async Task<HttpStatusCode> ZapisPlikuStrumieniemAsync(ZapisPlikuRequest zapisPlikuRequest, Stream plik, string url, string? proxy = null)
    {
        using var content = new MemoryStream();
        await plik.CopyToAsync(content);
        return await ZapisPlikuStrumieniem(zapisPlikuRequest, content.ToArray(), url, proxy);
    }

    public override async Task<(ZadaniePobieraniaPlikuResponse, Stream)> PobraniePlikuZRepozytorumStrumieniemAsync(ZadaniePobieraniaPlikuRequest odczytPlikuRequest, string url, string? proxy = null)
    {
        var response = await PobraniePlikuZRepozytorumStrumieniem(odczytPlikuRequest, url, proxy);
        if (response is null)
        {
            return (null!, null!);
        }

        Stream stream = new MemoryStream(string.IsNullOrEmpty(response.Content) ? [] : Convert.FromBase64String(response.Content));
        return (response, stream);
    }
}
