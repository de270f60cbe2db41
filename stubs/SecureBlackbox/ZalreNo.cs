// Stand-in for SecureBlackbox (stubs/SecureBlackbox): the newer nsoftware.ZalreNo components that
// 029 names (Certificate, Certificatestorage, Pdfsigner, Xadessigner). Own code written from the
// callers. No runtime licence is set by the program, so opening a storage and signing refuse with
// the component's licence error.
using System;
using System.Collections.Generic;

namespace nsoftware.ZalreNo
{
    /// <summary>
    /// Exceptions carry a numeric code, and beside them sit the enums and certificate fields that
    /// callers set. Certificatestorage.Open, Pdfsigner.Sign and Xadessigner.Sign always throw their
    /// own exception type with License.ErrorCode and License.Message. As a result OutputBytes stays
    /// null and nothing here fills Certificates. Config only keeps name=value pairs in memory,
    /// matching names case-insensitively.
    /// </summary>
    public class ZalreNoException : Exception
    {
        public ZalreNoException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }

    public class ZalreNoCertificatestorageException : ZalreNoException
    {
        public ZalreNoCertificatestorageException(int code, string message) : base(code, message) { }
    }

    public class ZalreNoPdfsignerException : ZalreNoException
    {
        public ZalreNoPdfsignerException(int code, string message) : base(code, message) { }
    }

    public class ZalreNoXadessignerException : ZalreNoException
    {
        public ZalreNoXadessignerException(int code, string message) : base(code, message) { }
    }

    internal static class License
    {
        public const int ErrorCode = 0x1A0;

        public const string Message = "ZalreNo runtime license is not set or is not valid.";
    }

    public enum XadessignerCanonicalizationMethods
    {
        cxcmNone = 0,
        cxcmCanon = 1,
        cxcmCanonComment = 2,
        cxcmExclCanon = 3,
        cxcmExclCanonComment = 4,
        cxcmMinCanon = 5,
        cxcmCanon_v1_1 = 6,
        cxcmCanonComment_v1_1 = 7
    }

    public enum XadessignerSignatureTypes
    {
        cxstDetached = 1,
        cxstEnveloping = 2,
        cxstEnveloped = 4
    }

    public class Certificate
    {
        public string Subject { get; set; } = string.Empty;
        public byte[] SerialNumber { get; set; } = Array.Empty<byte>();
        public string ValidFrom { get; set; } = string.Empty;
        public string ValidTo { get; set; } = string.Empty;
    }

    public class CertificateList : List<Certificate>
    {
    }

    /// <summary>Opens certificate stores by connection string; opening is licence-guarded.</summary>
    public class Certificatestorage : IDisposable
    {
        private readonly Dictionary<string, string> _config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public bool Opened { get; private set; }

        public CertificateList Certificates { get; } = new CertificateList();

        /// <summary>"Name=value" sets a setting and returns ""; "Name" returns its value ("" when unset).</summary>
        public string Config(string configurationString)
        {
            int eq = configurationString.IndexOf('=');
            if (eq >= 0)
            {
                _config[configurationString.Substring(0, eq)] = configurationString.Substring(eq + 1);
                return string.Empty;
            }
            return _config.TryGetValue(configurationString, out var value) ? value : string.Empty;
        }

        public void Open(string storeUri)
        {
            throw new ZalreNoCertificatestorageException(License.ErrorCode, License.Message);
        }

        public void Close(bool save)
        {
            Opened = false;
            Certificates.Clear();
        }

        public void Dispose() => Close(false);
    }

    /// <summary>Signs a PDF (PAdES); signing is licence-guarded.</summary>
    public class Pdfsigner : IDisposable
    {
        public byte[] InputBytes { get; set; }
        public byte[] OutputBytes { get; private set; }
        public Certificate SigningCertificate { get; set; }
        public bool IgnoreChainValidationErrors { get; set; }

        public void Sign()
        {
            throw new ZalreNoPdfsignerException(License.ErrorCode, License.Message);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Signs XML (XAdES); signing is licence-guarded.</summary>
    public class Xadessigner : IDisposable
    {
        public byte[] InputBytes { get; set; }
        public byte[] OutputBytes { get; private set; }
        public Certificate SigningCertificate { get; set; }
        public XadessignerCanonicalizationMethods CanonicalizationMethod { get; set; }
        public XadessignerSignatureTypes SignatureType { get; set; }

        public void Sign()
        {
            throw new ZalreNoXadessignerException(License.ErrorCode, License.Message);
        }

        public void Dispose()
        {
        }
    }
}
