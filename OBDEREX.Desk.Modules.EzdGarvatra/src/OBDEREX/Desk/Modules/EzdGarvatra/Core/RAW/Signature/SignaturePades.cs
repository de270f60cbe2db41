/*
 * Signs a PDF in PAdES form. MakeSignature opens InputData.FileByteStream into a new PDF document
 * held by a SignaturePDF container and rejects encrypted files. It then adds one invisible
 * signature, fills its time, role data and names from the signer certificate, and wires a PAdES
 * public-key handler to an in-memory store holding that certificate. Close(true) is the single
 * step that completes the signature, and GetSignatureStream then hands back the input stream. The
 * two MakeSignature overloads differ in where the certificate comes from, the signature type and
 * whether timestamp settings are applied.
 */
using Serilog;
using System.Text;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature
{
    public class SignaturePades : SignatureBase
    {
        /// <summary>
        /// includeTimestampFromTSA is passed to the base class as IncludeTimestampFromTsa, which
        /// only the parameterless MakeSignature reads.
        /// </summary>
        public SignaturePades(ISignatureInputData inputData, bool includeTimestampFromTSA = false) : base(inputData, includeTimestampFromTSA)
        {
            // The container is created once per instance; each MakeSignature call replaces its
            // document, store and handler through setters that pass every new object to
            // AddComponent.
            PdfComponent = new SignaturePDF();
        }

        private SignaturePDF PdfComponent { get; set; }

        protected override void MakeSignature()
        {
            Logger.Information("SIGNATURE | PADES MODE ACTIVATION");

            Logger.Information("SIGNATURE | CONFIGURING PDF DOCUMENT");
            PdfComponent.PdfDocument = new SBPDF.TElPDFDocument
            {
                OwnActivatedSecurityHandlers = true
            };
            // The stream must be opened before the check because Encrypted is only known after
            // parsing; an encrypted PDF makes the Conditions check throw before any signature is
            // added.
            PdfComponent.PdfDocument.Open(InputData.FileByteStream);
            Conditions.ValidatorExtensions.IsFalse(Conditions.Condition.Ensures(PdfComponent.PdfDocument.Encrypted), "Dokument PDF jest zaszyfrowany");

            Logger.Information("SIGNATURE | CONFIGURING SIGNATURE OPTIONS");
            // AddSignature returns the new signature's index, which is the only handle used to
            // fetch the signature object to configure.
            var index = PdfComponent.PdfDocument.AddSignature();
            var signature = PdfComponent.PdfDocument.get_Signatures(index);
            DateTime.Parse(InputData.DataPodpisu);
            // The parsed offset is applied when converting to UTC, so 10:00 at +01:00 is stored as
            // 09:00; a string with no offset is read in the local time zone.
            var parsedDate = DateTimeOffset.Parse(InputData.DataPodpisu);
            signature.SigningTime = parsedDate.UtcDateTime;
            signature.Reason = "";
            signature.Invisible = true;

            // Role XML is stored as raw UTF-8 bytes only when present; the encoding below is set
            // in either case.
            if (!string.IsNullOrEmpty(InputData.SignatureRoleXml))
            {
                signature.CustomData = Encoding.UTF8.GetBytes(InputData.SignatureRoleXml);
            }

            signature.CustomDataEncoding = SBPDFCore.TPDFStringEncoding.pseUTF8;

            PdfComponent.CertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
            SBX509.TElX509Certificate certificate = GetSignCert(InputData.CertyfikatUzytkownika);
            // GetSignCert resolves the certificate from CertyfikatUzytkownika; a null result
            // throws here, before the lines below read its subject name.
            Conditions.ValidatorExtensions.IsNotNull(Conditions.Condition.Ensures(certificate), "Nie znaleziono certyfikatu użytkownika");

            // The store is new and cleared, so after the Add the handler sees exactly one
            // certificate.
            PdfComponent.CertStorage.Clear();
            PdfComponent.CertStorage.Add(certificate, true);

            // Signature name and author are both the subject common name of the signing
            // certificate.
            signature.SignatureName = certificate.SubjectName.CommonName;
            signature.AuthorName = certificate.SubjectName.CommonName;

            PdfComponent.KeyHandler = new SBPAdES.TElPDFAdvancedPublicKeySecurityHandler();
            // The handler must be attached to the signature and given the store before Close,
            // because closing is the one way the signature is produced.
            signature.Handler = PdfComponent.KeyHandler;
            PdfComponent.KeyHandler.CertStorage = PdfComponent.CertStorage;
            // This overload selects ptsCAdES_BParDetached, while the certificate overload selects
            // ptsCAdES_BB.
            PdfComponent.KeyHandler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.ptsCAdES_BParDetached;
            PdfComponent.KeyHandler.AutoCollectRevocationInfo = true;
            PdfComponent.KeyHandler.ForceCompleteChainValidation = true;
            PdfComponent.KeyHandler.IncludeRevocationInfoToAdbeAttribute = true;
            PdfComponent.KeyHandler.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;

            Logger.Information("SIGNATURE | CONFIGURING KEY HANDLER OPTIONS");

            // The document timestamp time comes from the clock at signing, independent of the
            // DataPodpisu value used for SigningTime.
            PdfComponent.KeyHandler.DocumentTimestamp.Time = DateTime.UtcNow;
            // A TSA client is attached only when the constructor flag was set, and it is built
            // from the signing certificate.
            if (IncludeTimestampFromTsa)
            {
                PdfComponent.KeyHandler.TSPClient = CreateTSAClient(certificate);
            }
            PdfComponent.KeyHandler.CustomName = "Adobe.PPKLite";
            PdfComponent.KeyHandler.IgnoreChainValidationErrors = true;

            // All signature and handler settings must be in place before this call.
            PdfComponent.PdfDocument.Close(true);
        }

        /// <summary>
        /// Same flow as the parameterless overload, but it takes an already resolved certificate,
        /// uses ptsCAdES_BB and sets neither a document timestamp time nor a TSA client, whatever
        /// the constructor flag.
        /// </summary>
        protected override void MakeSignature(SBX509.TElX509Certificate certificate)
        {
            Logger.Information("SIGNATURE | PADES MODE ACTIVATION");

            Logger.Information("SIGNATURE | CONFIGURING PDF DOCUMENT");
            PdfComponent.PdfDocument = new SBPDF.TElPDFDocument
            {
                OwnActivatedSecurityHandlers = true
            };
            PdfComponent.PdfDocument.Open(InputData.FileByteStream);
            Conditions.ValidatorExtensions.IsFalse(Conditions.Condition.Ensures(PdfComponent.PdfDocument.Encrypted), "Dokument PDF jest zaszyfrowany");

            Logger.Information("SIGNATURE | CONFIGURING SIGNATURE OPTIONS");
            var index = PdfComponent.PdfDocument.AddSignature();
            var signature = PdfComponent.PdfDocument.get_Signatures(index);
            DateTime.Parse(InputData.DataPodpisu);
            var parsedDate = DateTimeOffset.Parse(InputData.DataPodpisu);
            signature.SigningTime = parsedDate.UtcDateTime;
            signature.Reason = "";
            signature.Invisible = true;

            if (!string.IsNullOrEmpty(InputData.SignatureRoleXml))
            {
                signature.CustomData = Encoding.UTF8.GetBytes(InputData.SignatureRoleXml);
            }

            signature.CustomDataEncoding = SBPDFCore.TPDFStringEncoding.pseUTF8;

            PdfComponent.CertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
            // Only a null check is done here; no validity-period check against DataPodpisu is
            // made, unlike the XAdES certificate overload.
            Conditions.ValidatorExtensions.IsNotNull(Conditions.Condition.Ensures(certificate), "Nie znaleziono certyfikatu użytkownika");

            PdfComponent.CertStorage.Clear();
            PdfComponent.CertStorage.Add(certificate, true);

            signature.SignatureName = certificate.SubjectName.CommonName;
            signature.AuthorName = certificate.SubjectName.CommonName;

            PdfComponent.KeyHandler = new SBPAdES.TElPDFAdvancedPublicKeySecurityHandler();
            signature.Handler = PdfComponent.KeyHandler;
            PdfComponent.KeyHandler.CertStorage = PdfComponent.CertStorage;
            PdfComponent.KeyHandler.PAdESSignatureType = SBPAdES.TSBPAdESSignatureType.ptsCAdES_BB;
            PdfComponent.KeyHandler.AutoCollectRevocationInfo = true;
            PdfComponent.KeyHandler.ForceCompleteChainValidation = true;
            PdfComponent.KeyHandler.IncludeRevocationInfoToAdbeAttribute = true;
            PdfComponent.KeyHandler.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;

            Logger.Information("SIGNATURE | CONFIGURING KEY HANDLER OPTIONS");
            PdfComponent.KeyHandler.CustomName = "Adobe.PPKLite";
            PdfComponent.KeyHandler.IgnoreChainValidationErrors = true;

            PdfComponent.PdfDocument.Close(true);
        }

        /// <summary>
        /// Returns InputData.FileByteStream for either value of saveDocument, the same stream
        /// MakeSignature opened the document from.
        /// </summary>
        protected override Stream GetSignatureStream(bool saveDocument)
        {
            //This class creates "external" signature which means that ZalreNo library dont save document on stream by itself.
            //Both saveDocument == true and false do exactly the same manner. 
            //I finally decided that if saveDocument is true, close() method on PdfDocument will be invoked anyway in MakeSignature() method.
            //if saveDocument is false, it does not make any sense to simply return Signaturebefore closing document.
            //So everything goes through only one authorized way - close() invocation.

            // When Verifiaction process gets here: pades = CAdES detached.
            return InputData.FileByteStream;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    };

    #region COMPONENT DECLARE

    /// <summary>
    /// Holds the ZalreNo objects of one signing run; each setter registers the new object
    /// through AddComponent so it is released with the container.
    /// </summary>
    public class SignaturePDF : SignatureData
    {

        public SBPDF.TElPDFDocument PdfDocument
        {
            get { return _pdfDocument; }
            set
            {
                _pdfDocument = value;
                AddComponent(_pdfDocument);
            }
        }

        /// <summary>
        /// The initializer's document is not passed to AddComponent, since only the setter
        /// registers; MakeSignature replaces it before use.
        /// </summary>
        private SBPDF.TElPDFDocument _pdfDocument = new SBPDF.TElPDFDocument();

        public SBCustomCertStorage.TElMemoryCertStorage CertStorage
        {
            get { return _certStorage; }
            set
            {
                _certStorage = value;
                AddComponent(_certStorage);
            }
        }

        /// <summary>
        /// Null until MakeSignature assigns a store through the setter; the same holds for the key
        /// handler below.
        /// </summary>
        private SBCustomCertStorage.TElMemoryCertStorage _certStorage;

        public SBPAdES.TElPDFAdvancedPublicKeySecurityHandler KeyHandler
        {
            get { return _keyHandler; }
            set
            {
                _keyHandler = value;
                AddComponent(_keyHandler);
            }
        }

        private SBPAdES.TElPDFAdvancedPublicKeySecurityHandler _keyHandler;

    }
    #endregion
}
