/*
 * Renders ZPL to an image through the Labelary web API. GetBitmapAsync wraps GetAsync and reports
 * any exception through the message client before rethrowing it. GetAsync checks the code frame,
 * density and size, builds the request path from the density in dpmm and the size in inches, and
 * posts the code. The client is created lazily, and its host comes from the labelary_FORCE_Url
 * setting. A success returns the response bytes; a failed status is reported and returns null.
 */
using OBDEREX.Desk.Models.Enums;
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Models;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Common.Settings;

namespace QUADARIO.CP.PrinterPreview.Providers
{
    public class ZplLabelaryProvider : IZplProvider
    {
        private readonly IMessageGroupClient _messageGroupClient;
        /// <summary>
        /// Created on the first request and reused afterwards, so later changes to the URL setting
        /// are not picked up.
        /// </summary>
        private HttpClient Client { get; set; }

        public ZplLabelaryProvider(IMessageGroupClient messageGroupClient)
        {
            _messageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        }

        /// <summary>
        /// The service's address is taken from the labelary_FORCE_Url setting (its scheme, host and
        /// port; the path is built per request).
        /// </summary>
        private HttpClient CreateClient()
        {
            SettingsContainer.Instance.GetSetting(SettingsKeys.labelary_FORCE_Url, out string url);
            // The setting must hold an absolute URL; otherwise this constructor throws.
            var address = new Uri(url);
            return new HttpClient { BaseAddress = new Uri(address.GetLeftPart(UriPartial.Authority)) };
        }

        public string Id => "Labelary";
        public int DisplayOrder { get; set; }

        public bool IsEnabled()
        {
            return true;
        }

        public bool IgnoreSizes { get; set; }

        public string Name => "Labelary Service";

        public string Description =>
            "Labelary usługa do generowania obrazów z kodów ZPL 'zewnętrzna usługa'";

        public int Throttle { get; set; }


        public async Task<byte[]> GetBitmapAsync(string zplCode, DensityToDpi density, WidthAndHeightWithMiara widthAndHeight)
        {
            try
            {
                return await GetAsync(zplCode, density, widthAndHeight);
            }
            catch (Exception e)
            {
                // Only the exception message is reported; the original exception is then rethrown
                // unchanged.
                await _messageGroupClient.SendErrorAsync("ZplLabelaryProvider Error", e.Message , EzdSystemType.GK);
                throw;
            }
        }

        public async Task<byte[]> GetAsync(params object[] args)
        {
            var zplCode = args[0] as string;
            zplCode = zplCode?.Trim();
            //http://api.labelary.com/v1/printers/<your-printer-density>/labels/<your-label-width>x<your-label-height>/<optional-index>/
            var density = args[1] as DensityToDpi;
            var widthAndHeight = args[2] as WidthAndHeightWithMiara;

            // Only a non-null code goes through the ^XA…^XZ frame check.
            if (zplCode != null)
            {
                if (!zplCode.StartsWith("^XA") || !zplCode.EndsWith("^XZ"))
                {
                    return Array.Empty<byte>();
                }
            }

            if (density is null)
            {
                return Array.Empty<byte>();
            }

            if (widthAndHeight is null)
            {
                return Array.Empty<byte>();
            }

            // With Dpmm 8 and a 4 by 6 inch size, the path is /v1/printers/8dpmm/labels/4x6/0/.
            // The size text comes from WidthAndHeightWithMiara.ToString in the invariant culture,
            // so decimals always use a dot.
            var requestPath = $"/v1/printers/{density.Dpmm}dpmm/labels/{widthAndHeight}/0/";
            Client ??= CreateClient();
            // The ZPL is sent as the raw request body under a form content type, not wrapped in a
            // named form field.
            var response =
                await Client
                    .PostAsync(
                        requestPath,
                        new StringContent(zplCode,
                            Encoding.UTF8,
                            "application/x-www-form-urlencoded"));

            
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsByteArrayAsync();
            }
            await _messageGroupClient.SendErrorAsync($"Error: {response.StatusCode} {response.ReasonPhrase}","ZplLabelaryProvider Error", EzdSystemType.GK);
            // A failed status returns null rather than the empty array used by the earlier exits,
            // so callers meet both results.
            return null;
        }
    }
}
