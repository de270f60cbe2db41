/*
 * Declares file transfer calls. The generic download returns its result as the reference type
 * TAsType. Uploads take either a path string or a Stream, along with a lock object. A Stream-based
 * download returns its content paired with the response model.
 */
using BRIVOTEC.Desktop.Common;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;

public interface IApiFileProvider
{
    Task<TAsType> PobierzPlik<TAsType>(
        object anonymousRequest,
        params string[] parametry)
        where TAsType : class;

    Task<System.Net.HttpStatusCode> WyslijPlik(string argumentyToken, string argumentyUrl, string argumentyProxy, string file, object locker);

    Task<System.Net.HttpStatusCode> WyslijPlik(string argumentyToken, string argumentyUrl, string argumentyProxy, Stream file, object locker);

    Task<(ZadaniePobieraniaPlikuResponse, Stream)> PobierzPlikAsync(ZadaniePobieraniaPlikuRequest request, string url, string proxy);
}
