/*
 * Signs a PDF in memory with an enhanced PAdES signature. The input bytes are copied into a stream
 * and the document is opened on it. A signature is then added and its handler configured, and a
 * timestamp client is attached when the signing data asks for one. Finally the document is closed
 * with saving and the stream's bytes are returned. Each call creates and disposes its own
 * document, handler and network clients, so no state is kept between calls.
 */
using BRIVOTEC.Desktop.Common;
using OBDEREX.Desk.Common.Settings;
using SBHTTPSClient;
using SBHTTPTSPClient;
using SBPAdES;
using SBPDF;
using SBPDFCore;
using SBPDFSecurity;
using SBTSPClient;
using SBX509Ex;
using System;
using System.IO;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers
{
    public class PadesSb16Signer : ISigner<TElX509CertificateEx>
    {
        public async Task<byte[]> SignAsync(byte[] file, string fileName, TElX509CertificateEx certificate, DanePodpisu danePodpisu)
        {
            using (var pdfDocument = new TElPDFDocument())
            using (var handler = new TElPDFAdvancedPublicKeySecurityHandler())
            {
                await using (var stream = new MemoryStream())
                {
                    stream.Write(file, 0, file.Length);
                    pdfDocument.Open(stream);

                    GeneratePadesBes(pdfDocument, certificate, handler);

                    using (var httpClient = new TElHTTPSClient())
                    using (var tspClient = new TElHTTPTSPClient())
                    {
                        // This runs after GeneratePadesBes on purpose: AddTimestamp sets
                        // ForceCompleteChainValidation back to false, so swapping the two calls
                        // would leave it true whenever a timestamp is requested.
                        if (Helpers.CzyZnacznikCzasu(danePodpisu))
                        {
                            AddTimestamp(handler, httpClient, tspClient, danePodpisu);
                        }
                        // Close(true) saves the signed document into the stream. It stays inside
                        // the client usings because the handler holds tspClient, and that client
                        // must not be disposed before the document is closed.
                        pdfDocument.Close(true);
                        stream.Seek(0, SeekOrigin.Begin);
                        return stream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the handler for the new signature. The certificate storage is built from the
        /// signing certificate, SHA-256 is the digest, revocation data is collected and put into
        /// the Adobe attribute, and chain validation errors are ignored.
        /// </summary>
        private void GeneratePadesBes(TElPDFDocument pdfDocument, TElX509CertificateEx certificate, TElPDFAdvancedPublicKeySecurityHandler handler)
        {
            var pdfSignature = WygenerujPodpisZPodstawowymiDanymi(pdfDocument, certificate);
            pdfSignature.Handler = handler;
            // Both the signature name and the author name come from the subject common name of the
            // certificate.
            pdfSignature.SignatureName = certificate.SubjectName.CommonName;
            pdfSignature.AuthorName = certificate.SubjectName.CommonName;
            handler.CertStorage = Helpers.WygenerujCertStorage(certificate);
            handler.PAdESSignatureType = TSBPAdESSignatureType.pastEnhanced;
            handler.CustomName = "Adobe.PKKLite";
            handler.IgnoreChainValidationErrors = true;
            handler.AutoCollectRevocationInfo = true;
            handler.ForceCompleteChainValidation = true;
            handler.IncludeRevocationInfoToAdbeAttribute = true;
            handler.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
        }
        /// <summary>
        /// Adds one signature to the document and returns it. If the document already holds an
        /// empty signature field, the signature gets a visible widget showing signer and key data.
        /// Otherwise it is made invisible with NoView.
        /// </summary>
        private static TElPDFSignature WygenerujPodpisZPodstawowymiDanymi(TElPDFDocument pdfDocument, TElX509CertificateEx certificate)
        {
            TElPDFSignature pdfSignature;

            if (pdfDocument.EmptySignatureFieldCount > 0)
            {
                var fieldIndex = pdfDocument.AddSignature();

                pdfSignature = pdfDocument.Signatures[fieldIndex];
                pdfSignature.WidgetProps.IgnoreExistingAppearance = true;
                pdfSignature.WidgetProps.DateCaptionFormat = "yyyy-MM-dd";

                pdfSignature.WidgetProps.AutoText = false;

                // The signer text is two lines, for example "CN=Jan Test" and then "C=PL".
                pdfSignature.WidgetProps.SignerInfo = $"CN={certificate.SubjectName.CommonName}{Environment.NewLine}C={certificate.SubjectName.Country}";
                // The key size ends the text: for a 2048-bit key it finishes with "/2048 bits".
                pdfSignature.WidgetProps.AlgorithmInfo = $"{Helpers.PobierzNazweAlgorytmuKluczaPublicznego(certificate)}/{certificate.GetPublicKeySize()} bits";

                int widgetCzcionkaRozmiarSygnatariusz;
                // A fixed font size applies only when the setting exists. The automatic font size
                // and widget size are turned off first, or the stored size would be overridden.
                if (SettingsContainer.Instance.GetSettingInt(SettingsKeys.PodpisyPadesWidgetCzcionkaRozmiarSygnatariusz,
                    out widgetCzcionkaRozmiarSygnatariusz))
                {
                    pdfSignature.WidgetProps.AutoFontSize = false;
                    pdfSignature.WidgetProps.AutoSize = false;
                    pdfSignature.WidgetProps.SectionTextFontSize = widgetCzcionkaRozmiarSygnatariusz;
                }
            }
            else
            {
                var fieldIndex = pdfDocument.AddSignature();

                pdfSignature = pdfDocument.Signatures[fieldIndex];
                pdfSignature.Invisible = true;
                pdfSignature.WidgetProps.NoView = true;
            }

            // The signature stores its time in UTC, while the widget shows the same moment
            // converted back to local time.
            pdfSignature.SigningTime = DateTime.Now.ToUniversalTime();
            pdfSignature.CustomDataEncoding = TPDFStringEncoding.seUTF8;
            pdfSignature.WidgetProps.SigningTime = pdfSignature.SigningTime.ToLocalTime();

            return pdfSignature;
        }
        /// <summary>
        /// Connects the TSP client to the HTTP client and the TSA address from the signing data,
        /// and sets SHA-256 for the timestamp hash. Complete chain validation is turned off here.
        /// </summary>
        private void AddTimestamp(TElPDFAdvancedPublicKeySecurityHandler handler, TElHTTPSClient httpClient, TElHTTPTSPClient tspClient, DanePodpisu danePodpisu)
        {
            handler.AutoCollectRevocationInfo = true;
            handler.ForceCompleteChainValidation = false;
            handler.IncludeRevocationInfoToAdbeAttribute = true;
            tspClient.HTTPClient = httpClient;
            tspClient.URL = danePodpisu.ZancznikCzasu.UrlSerweraTSA;
            tspClient.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
            handler.TSPClient = tspClient;
        }

    }
}
