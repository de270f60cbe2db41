/*
 * Gets a label preview from a networked Zebra printer's web interface. InitClient builds an
 * HttpClient from the address and timeout settings. IsEnabled calls InitClient every time and then
 * confirms with a GET to the base address that the printer answers. GetAsync posts the ZPL as a
 * form to the printer's zpl page, reads an image name from the returned HTML, and downloads that
 * image as PNG bytes. Rejected code, a disabled printer and non-success responses all yield an
 * empty array.
 */
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Models;
using OBDEREX.Desk.Common.Settings;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System;
using System.Linq;
using QUADARIO.Module.Common.Models;
using HtmlAgilityPack;

namespace QUADARIO.CP.PrinterPreview.Providers
{
    public class PrinterProvider : IZplProvider
    {
        public  IMessageGroupClient MessageGroupClient { get;  }
        private HttpClient Client { get; set; }

        public string Id => "ConfiguredZplZebraPrinter";
        public bool IgnoreSizes { get; set; } = true;

        public int Throttle { get; set; } = 10;

        public PrinterProvider(IMessageGroupClient messageGroupClient)
        {
            MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        }
        /// <summary>
        /// If either setting is missing, the client is cleared to null. If both exist but fail the
        /// checks below, the previous client is left as it was.
        /// </summary>
        private void InitClient()
        {
            int timeoutMilliseconds = 0;
            if (SettingsContainer.Instance.GetSetting(SettingsKeys.ZPL_PrinterIp, out string ip) &&
                SettingsContainer.Instance.GetSettingInt(SettingsKeys.ZPL_PrinterTimeout, out timeoutMilliseconds))
            {
                var trimmedIp = ip.Trim();
                // Needs a non-zero timeout and an address of at least seven characters that
                // contains a dot.
                if (timeoutMilliseconds != 0 && trimmedIp.Length >= 7 && trimmedIp != string.Empty && trimmedIp.Contains("."))
                {
                    // Dots and colons are stripped only for the digit test. An address with a port
                    // passes and a host name fails, but the unstripped trimmed text is what
                    // becomes the base address.
                    var codedIp = trimmedIp.Replace(".", string.Empty).Replace(":", String.Empty);

                    if (codedIp.All(c => char.IsDigit(c)))
                    {
                        // Timeout is timeoutMilliseconds, so a setting of 5000 gives 5 seconds.
                        Client?.Dispose();
                        // The scheme is always plain http. The previous client is disposed just
                        // above because IsEnabled rebuilds the client on every call.
                        Client = new HttpClient
                        {
                            BaseAddress = new Uri("http://" + trimmedIp),
                            Timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds)
                        };
                    }
                }
            }
            else
            {
                Client = null;
            }
        }

        public int DisplayOrder { get; set; }
        public bool IsEnabled()
        {
            // Reinitialising on each call lets a changed setting take effect immediately.
            InitClient();
            if (Client == null)
            {
                return false;
            }

            try
            {
                // Blocks on a GET to the base address; only a success status counts as enabled.
                return Client?.GetAsync(string.Empty)?.GetAwaiter().GetResult()?.IsSuccessStatusCode ?? false;
            }
            catch (Exception ex)
            {
            
                // Any exception, such as an HTTP timeout, is reported through the message client
                // and means disabled.
                MessageGroupClient.SendError(ex ,OBDEREX.Desk.Models.Enums.EzdSystemType.Cp);
                return false;
            }
        }
        public string Name => "Sieciowa drukarka ZEBRA.";

        public string Description =>
            "Obsługa podglądu dla drukarek ZEBRA posiadająca  kompatybilny interfejs.";

        public Task<byte[]> GetBitmapAsync(string zplCode, DensityToDpi density, WidthAndHeightWithMiara widthAndHeight)
        {
            return GetAsync(zplCode, density, widthAndHeight);
        }

        /// <summary>
        /// Order of work: validate the code, ensure the client exists and the printer answers, post
        /// the code, read the image name from the HTML, then download the image.
        /// </summary>
        public async Task<byte[]> GetAsync(params object[] args)
        {
            var zplCode = (args[0] as string)?.Trim();
            var density = args[1] as DensityToDpi;
            var widthAndHeight = args[2] as WidthAndHeightWithMiara;
            if (string.IsNullOrEmpty(zplCode))
            {
                return System.Array.Empty<byte>();
            }

            // The trimmed code is checked, the same code that gets posted.
            if (!zplCode.StartsWith("^XA") || !zplCode.EndsWith("^XZ"))
            {
                return System.Array.Empty<byte>();
            }

            if (Client == null)
            {
                InitClient();
            }

            if (!IsEnabled())
            {
                return System.Array.Empty<byte>();
            }
            
            var sendContentResponse = await PostZpl(zplCode);
         
            if (!sendContentResponse.IsSuccessStatusCode)
            {
                return System.Array.Empty<byte>();
            }

            var htmlContent = await sendContentResponse.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(htmlContent))
            {
                return System.Array.Empty<byte>();
            }

            var doc = new HtmlDocument();
            doc.LoadHtml(htmlContent);
            // Takes the alt attribute of the first img inside the first div of the body and drops
            // its first two characters; the next line drops the last four. A 12-character alt
            // therefore leaves its middle 6 characters as the image name. The page must contain
            // that element.
            string imageName = doc.DocumentNode.SelectSingleNode("/html[1]/body[1]/div[1]/img[1]/@alt[1]").GetAttributeValue("alt", String.Empty).Substring(2);
            imageName = imageName.Substring(0, imageName.Length - 4);

            return await LoadImageFromPrinter(imageName);
        }

        /// <summary>
        /// Fetches the named image from the printer's png page, asking for PNG output; a
        /// non-success status gives an empty array.
        /// </summary>
        private async Task<byte[]> LoadImageFromPrinter(string imageName)
        {
            var response =
                await Client
                    .GetAsync(
                        "/png?prev=Y&dev=R&oname=" + imageName +
                        "&otype=PNG");
            if (!response.IsSuccessStatusCode)
            {
                return System.Array.Empty<byte>();
            }

            return await response.Content.ReadAsByteArrayAsync();
        }

        private async Task<HttpResponseMessage> PostZpl(string zpl)
        {
            // Only data carries the label; every other form field is a fixed value, with pw sent
            // empty.
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("data", zpl),
                new KeyValuePair<string, string>("dev", "R"),
                new KeyValuePair<string, string>("oname", "UNKNOWN"),
                new KeyValuePair<string, string>("otype", "ZPL"),
                new KeyValuePair<string, string>("prev", "Preview Label"),
                new KeyValuePair<string, string>("pw", "")
            });
        
            // The path is relative to the base address, so the form is posted to /zpl on the
            // printer.
            return await Client
                       .PostAsync("zpl", content);
          
        }
    }
}
