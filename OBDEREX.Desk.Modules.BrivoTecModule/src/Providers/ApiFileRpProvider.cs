/*
 * Forwards file download and upload calls to the injected IIceApiIntegration after checking their
 * arguments. The object-typed download and the path-based upload read the setting anew on every
 * call, so a change to it takes effect on the next call without recreating the provider. The
 * Stream-based upload and the tuple-returning download skip the setting and always use the stream
 * calls. Apart from the two injected dependencies, no state is kept between calls.
 */
using BRIVOTEC.Desktop.Common;
using BRIVOTEC.Desktop.Common.Base;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using OBDEREX.Desk.Modules.BrivoTecModule.CustomExceptions;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Providers
{    
    /// <summary>
    /// Moves files to and from the repository, choosing between the base64 form and the stream form
    /// by the StreamUploadBrivoTec setting.
    /// </summary>
    public class ApiFileRpProvider : IApiFileProvider
    {
        private ILogger Logger { get; }
        private IIceApiIntegration IceApiIntegration { get; }
        
        public ApiFileRpProvider(IIceApiIntegration iceApiIntegration, ILogger logger)
        {
            IceApiIntegration = iceApiIntegration ?? throw new ArgumentNullException(nameof(iceApiIntegration));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
              
       
        /// <summary>
        /// Expects a ZadaniePobieraniaPlikuRequest with the token as the first parameter and the
        /// URL as the last one. The result of the chosen integration call is cast with "as", so a
        /// result of another type comes back as null rather than throwing.
        /// </summary>
        public async Task<TAsType> PobierzPlik<TAsType>(object anonymousRequest, params string[] parametry) where TAsType : class
        {
            if (anonymousRequest is ZadaniePobieraniaPlikuRequest request && parametry.Any())
            {
                Logger.Information("Pobieranie pliku RP {@Request}, {Parameter}", request, parametry);
                var token = parametry.First();
                var url = parametry.Last();
                // A single parameter makes First and Last the same string. For example, parametry
                // = ["abc"] gives token = url = "abc", so the call returns null without reaching
                // the integration. Two equal strings give the same result.
                if (token == url)
                {
                    Logger.Error("Pobieranie pliku rp paremetry ");
                    return default(TAsType);
                }

                // A missing setting and a stored false both select the base64 download; only an
                // explicit true selects streaming.
                if (!SettingsContainer.Instance.GetSettingBool(SettingsKeys.StreamUploadBrivoTec, out var value)
                    || !value)
                {                   
                    return await IceApiIntegration.PobraniePlikuZRepozytorum(request, token, url) as TAsType;
                }
                   return await IceApiIntegration.PobraniePlikuZRepozytorumStrumieniem(request, token, url) as TAsType;                
            }

            // Reached when the request has another type or when parametry is empty; the message
            // carries the runtime type name of the request.
            throw new PobierzPlikException(anonymousRequest.GetType().ToString());
        }

        /// <summary>
        /// Reads the whole file through GetBinaryContent, passing the locker along, on both
        /// branches, so the full content is held in memory even when it is then sent by streaming.
        /// </summary>
        public async Task<HttpStatusCode> WyslijPlik(string argumentyToken, string argumentyUrl, string argumentyProxy, string file, object locker)
        {
            var request = new ZapisPlikuRequest
            { 
                Token = argumentyToken, 
                File = default 
            };

            var fileInfo = new FileInfo(file);

            if (!SettingsContainer.Instance.GetSettingBool(SettingsKeys.StreamUploadBrivoTec, out var value) || !value)
            {
                request.File = Convert.ToBase64String(fileInfo.GetBinaryContent(locker));

                return await IceApiIntegration.ZapisPliku(request, argumentyUrl, argumentyProxy);
            }

            // On the streaming branch the bytes go as a separate argument, so request.File stays
            // null and the content is not also carried inside the request.
            request.File = null;

            return await IceApiIntegration.ZapisPlikuStrumieniem(request, fileInfo.GetBinaryContent(locker), argumentyUrl, argumentyProxy);
        }

        /// <summary>
        /// Ignores both the setting and the locker: the caller's stream goes straight to the
        /// streaming upload.
        /// </summary>
        public async Task<HttpStatusCode> WyslijPlik(string argumentyToken, string argumentyUrl, string argumentyProxy, Stream file, object locker)
        {
            var request = new ZapisPlikuRequest
            {
                Token = argumentyToken,
                File = default
            };

            return await IceApiIntegration.ZapisPlikuStrumieniemAsync(request, file, argumentyUrl, argumentyProxy);
        }

        /// <summary>
        /// Returns the integration task without awaiting it, so any fault surfaces only when the
        /// caller awaits.
        /// </summary>
        public Task<(ZadaniePobieraniaPlikuResponse, Stream)> PobierzPlikAsync(ZadaniePobieraniaPlikuRequest request, string url, string proxy)
        {
            return IceApiIntegration.PobraniePlikuZRepozytorumStrumieniemAsync(request, url, proxy);
        }
    }
}
