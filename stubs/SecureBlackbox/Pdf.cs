// Stand-in for SecureBlackbox (stubs/SecureBlackbox): PDF documents, PAdES handler and the
// time-stamping client. Own code written from the callers in 017 and 029. Opening a PDF and adding
// a signature slot do their real work; writing the signature on Close(true), which is what the
// security handler is for, is licence-guarded and refuses here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using SBBaseClasses;

namespace SBTSPClient
{
    public class TElCustomTSPClient : TSBDisposableBase
    {
        public int HashAlgorithm { get; set; } = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
    }
}

namespace SBHTTPSClient
{
    public class TElHTTPSClient : TSBDisposableBase
    {
        /// <summary>Milliseconds.</summary>
        public int SocketTimeout { get; set; }
    }
}

namespace SBHTTPTSPClient
{
    /// <summary>RFC 3161 time-stamping over HTTP.</summary>
    public class TElHTTPTSPClient : SBTSPClient.TElCustomTSPClient
    {
        public SBHTTPSClient.TElHTTPSClient HTTPClient { get; set; }
        public string URL { get; set; }
    }
}

namespace SBPDFCore
{
    public enum TPDFStringEncoding
    {
        pseANSI = 0,
        pseUTF8 = 1,
        // 029 names the UTF-8 value this way (another version of the library).
        seUTF8 = pseUTF8
    }
}

namespace SBPDFSecurity
{
    public static class __Global
    {
        public static void Initialize()
        {
        }
    }

    public class TElPDFSecurityHandler : TSBDisposableBase
    {
    }
}

namespace SBPDFSecurity.Internals
{
    // Namespace the program imports (SessionPodpisHurtV2) without using any of its types.
    internal static class InternalsNamespace
    {
    }
}

namespace SBXMLDSigCert
{
    // Namespace the program imports (SessionPodpisHurtV2) without using any of its types.
    internal static class XMLDSigCertNamespace
    {
    }
}

namespace SBPAdES
{
    using SBCustomCertStorage;
    using SBTSPClient;

    public enum TSBPAdESSignatureType
    {
        pastBasic = 0,
        pastEnhanced = 1,
        ptsCAdES_BB = 2,
        ptsCAdES_BParDetached = 3
    }

    public class TElPDFDocumentTimestamp
    {
        public DateTime Time { get; set; }
    }

    /// <summary>Signs a PDF signature slot with a certificate (PAdES).</summary>
    public class TElPDFAdvancedPublicKeySecurityHandler : SBPDFSecurity.TElPDFSecurityHandler
    {
        public TElCustomCertStorage CertStorage { get; set; }
        public TSBPAdESSignatureType PAdESSignatureType { get; set; }
        public bool AutoCollectRevocationInfo { get; set; }
        public bool ForceCompleteChainValidation { get; set; }
        public bool IncludeRevocationInfoToAdbeAttribute { get; set; }
        public bool IgnoreChainValidationErrors { get; set; }
        public int HashAlgorithm { get; set; } = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
        public TElPDFDocumentTimestamp DocumentTimestamp { get; } = new TElPDFDocumentTimestamp();
        public TElCustomTSPClient TSPClient { get; set; }
        public string CustomName { get; set; }
    }
}

namespace SBPDF
{
    using SBPDFCore;
    using SBPDFSecurity;

    public static class __Global
    {
        public static void Initialize()
        {
        }
    }

    public class EElPDFError : EZalreNoError
    {
        public EElPDFError(int errorCode, string message) : base(errorCode, message) { }
    }

    public class TElPDFSignatureWidgetProps
    {
        public bool IgnoreExistingAppearance { get; set; }
        public string DateCaptionFormat { get; set; }
        public bool AutoText { get; set; } = true;
        public string SignerInfo { get; set; }
        public string AlgorithmInfo { get; set; }
        public bool AutoFontSize { get; set; } = true;
        public bool AutoSize { get; set; } = true;
        public double SectionTextFontSize { get; set; }
        public bool NoView { get; set; }
        public DateTime SigningTime { get; set; }
    }

    /// <summary>A signature slot of a document.</summary>
    public class TElPDFSignature : TSBDisposableBase
    {
        public TElPDFSecurityHandler Handler { get; set; }
        public string SignatureName { get; set; }
        public string AuthorName { get; set; }
        public string Reason { get; set; }
        public bool Invisible { get; set; }
        public DateTime SigningTime { get; set; }
        public byte[] CustomData { get; set; }
        public TPDFStringEncoding CustomDataEncoding { get; set; }
        public TElPDFSignatureWidgetProps WidgetProps { get; } = new TElPDFSignatureWidgetProps();

        /// <summary>Set for the slots added in this session (not yet signed).</summary>
        internal bool Added { get; set; }
    }

    public class TElPDFSignatureIndexer
    {
        private readonly TElPDFDocument _document;

        internal TElPDFSignatureIndexer(TElPDFDocument document)
        {
            _document = document;
        }

        public TElPDFSignature this[int index] => _document.get_Signatures(index);
    }

    /// <summary>
    /// A PDF document opened from a stream. Open reads the file's signature fields and whether it is
    /// encrypted; Close(true) writes the added signatures through their handlers.
    /// </summary>
    public class TElPDFDocument : TSBDisposableBase
    {
        private static readonly Regex SignatureField = new Regex(@"/FT\s*/Sig\b", RegexOptions.Compiled);
        private static readonly Regex SignedValue = new Regex(@"/ByteRange\s*\[", RegexOptions.Compiled);
        private static readonly Regex EncryptEntry = new Regex(@"/Encrypt\s+\d+\s+\d+\s+R|/Encrypt\s*<<", RegexOptions.Compiled);

        private readonly List<TElPDFSignature> _signatures = new List<TElPDFSignature>();
        private Stream _stream;

        public bool OwnActivatedSecurityHandlers { get; set; }

        public bool Opened => _stream != null;

        public bool Encrypted { get; private set; }

        /// <summary>Signature fields of the file that hold no signature yet.</summary>
        public int EmptySignatureFieldCount { get; private set; }

        public int SignatureCount => _signatures.Count;

        public TElPDFSignatureIndexer Signatures => new TElPDFSignatureIndexer(this);

        public void Open(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            stream.Position = 0;
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            // Latin-1 maps each byte to one char, so the PDF's keywords can be searched as text.
            var text = Encoding.Latin1.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
            if (!text.StartsWith("%PDF-", StringComparison.Ordinal))
                throw new EElPDFError(0x1000, "The file is not a PDF document");
            Encrypted = EncryptEntry.IsMatch(text);
            int fields = SignatureField.Matches(text).Count;
            int signed = SignedValue.Matches(text).Count;
            EmptySignatureFieldCount = Math.Max(0, fields - signed);
            for (int i = 0; i < Math.Min(fields, signed); i++)
                _signatures.Add(new TElPDFSignature());
            _stream = stream;
        }

        /// <summary>Adds a signature slot (filling an empty field when there is one); returns its index.</summary>
        public int AddSignature()
        {
            if (_stream == null)
                throw new EElPDFError(0x1001, "The document is not opened");
            if (EmptySignatureFieldCount > 0)
                EmptySignatureFieldCount--;
            _signatures.Add(new TElPDFSignature { Added = true });
            return _signatures.Count - 1;
        }

        public TElPDFSignature get_Signatures(int index) => _signatures[index];

        /// <summary>
        /// With saveChanges, each added signature is computed by its handler and written into the
        /// stream: that is the licence-guarded work.
        /// </summary>
        public void Close(bool saveChanges)
        {
            if (_stream == null)
                return;
            if (saveChanges && _signatures.Exists(s => s.Added))
                SBUtils.__Global.CheckLicenseKey();
            _stream = null;
            _signatures.Clear();
        }

        public override void Dispose()
        {
            Close(false);
            base.Dispose();
        }
    }
}
