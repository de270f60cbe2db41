using System;
using System.Collections.Generic;
using System.Linq;
using BRIVOTEC.Desktop.Common;
using FileMonitor.Module.Signatures;
using nsoftware.ZalreNo;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages;
using SBBaseClasses;
using SBCustomCertStorage;
using SBX509;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    /// <summary>
    /// Small rules of the signing module: serial comparison, signature type mapping, certificate
    /// storage for the signers and the exception filters of the provider and manager loops.
    /// </summary>
    public static class Helpers
    {
        // ZalreNo XML signature placement values (detached, enveloping, enveloped).
        private const short XmlSignatureTypeDetached = 1;
        private const short XmlSignatureTypeEnveloping = 2;
        private const short XmlSignatureTypeEnveloped = 4;

        // ZalreNo XML signature methods used with a SHA-256 digest.
        private const short XmlSignatureMethodRsaSha256 = 3;
        private const short XmlSignatureMethodEcdsaSha256 = 9;

        /// <summary>
        /// Serial as continuous lower-case hex, e.g. bytes 0A 1B give "0a1b"; the expected serial
        /// may contain spaces.
        /// </summary>
        public static bool CompareCertificateSerial(TElX509Certificate certificate, string serialNumber)
        {
            if (certificate == null || string.IsNullOrWhiteSpace(serialNumber))
                return false;
            return NormalizeSerial(SBUtils.__Global.BinaryToString(certificate.SerialNumber)) == NormalizeSerial(serialNumber);
        }

        public static bool CompareCertificateSerial(Certificate certificate, string serialNumber)
        {
            if (certificate == null || string.IsNullOrWhiteSpace(serialNumber))
                return false;
            return NormalizeSerial(SBUtils.__Global.BinaryToString(certificate.SerialNumber)) == NormalizeSerial(serialNumber);
        }

        private static string NormalizeSerial(string serial) => serial.Replace(" ", string.Empty).ToLowerInvariant();

        /// <summary>A time-stamp is wanted when the signature data name a TSA address.</summary>
        public static bool CzyZnacznikCzasu(DanePodpisu danePodpisu)
        {
            return !string.IsNullOrWhiteSpace(danePodpisu?.ZancznikCzasu?.UrlSerweraTSA);
        }

        public static short MapToXadesTypeSb16(SignatureType type)
        {
            return type switch
            {
                SignatureType.XAdES_Detached => XmlSignatureTypeDetached,
                SignatureType.XAdES_Enveloping => XmlSignatureTypeEnveloping,
                SignatureType.XAdES_Enveloped => XmlSignatureTypeEnveloped,
                _ => throw new NotSupportedException(string.Format(Errors.InvalidXadesTypeMessage, type)),
            };
        }

        public static XadessignerSignatureTypes MapToXadesTypeSb20(SignatureType type)
        {
            return (XadessignerSignatureTypes)MapToXadesTypeSb16(type);
        }

        /// <summary>A storage holding only the signing certificate.</summary>
        public static TElCustomCertStorage WygenerujCertStorage(TElX509Certificate certificate)
        {
            var storage = new FileMonitorSb16MemoryCertStorage();
            storage.Add(certificate);
            return storage;
        }

        public static string PobierzNazweAlgorytmuKluczaPublicznego(TElX509Certificate certificate)
        {
            return certificate.PublicKeyAlgorithm switch
            {
                SBConstants.Unit.SB_CERT_ALGORITHM_ID_RSA_ENCRYPTION => "RSA",
                SBConstants.Unit.SB_CERT_ALGORITHM_EC => "ECDSA",
                SBConstants.Unit.SB_CERT_ALGORITHM_ID_DSA => "DSA",
                _ => "?",
            };
        }

        public static short PobierzAlgorytmPodpisuDlaXmlSignera(TElX509Certificate certificate)
        {
            return certificate.PublicKeyAlgorithm == SBConstants.Unit.SB_CERT_ALGORITHM_EC
                ? XmlSignatureMethodEcdsaSha256
                : XmlSignatureMethodRsaSha256;
        }

        /// <summary>
        /// The token dropped the login (CKR_USER_NOT_LOGGED_IN): the certificate is fetched again,
        /// with a new login, and the same document is retried.
        /// </summary>
        public static bool CzyPobracCertyfikatOdNowa(Exception e)
        {
            return e?.Message?.Contains(Constants.Pkcs11UserNotLoggedInError) == true;
        }

        /// <summary>
        /// Errors of the certificate or token (the library's errors other than the licence ones)
        /// end this standard, so the next one is tried; any other error ends the signing.
        /// </summary>
        public static bool CzyPobracCertyfikatInnymStandardem(Exception e) => IsTokenError(e);

        /// <summary>A driver that cannot be loaded or opened is skipped.</summary>
        public static bool PrzejdzDoNastepnegoSterownikaPkcs11(Exception e)
        {
            return IsTokenError(e) || e is DllNotFoundException || e is BadImageFormatException || e is EntryPointNotFoundException;
        }

        /// <summary>A slot whose token fails (missing, not recognised...) is skipped.</summary>
        public static bool PrzejdzDoNastepnegoSlotuPkcs11(Exception e) => IsTokenError(e);

        private static bool IsTokenError(Exception e)
        {
            return e is EZalreNoError && e is not EElNonCatchableError;
        }

        /// <summary>
        /// The configured standards; a certificate that has its own PKCS#11 settings (it was found
        /// on a token before) is looked for on the token first.
        /// </summary>
        public static IEnumerable<CommunicationInterface> GetCommunicationInterfacesForCertificate(SignaturesSettings settings, string serialNumber)
        {
            var interfaces = settings?.CommunicationInterfaces ?? Constants.DefaultCommunicationInterfaces;
            var key = serialNumber?.ToLower();
            if (key != null && settings?.CertificatePkcs11Settings?.ContainsKey(key) == true)
                return new[] { CommunicationInterface.Pkcs11 }.Concat(interfaces.Where(x => x != CommunicationInterface.Pkcs11)).ToArray();
            return interfaces.ToArray();
        }
    }
}
