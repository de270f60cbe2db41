using System.Globalization;
using System.Resources;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    /// <summary>
    /// Error messages of the signing module (Resources/Errors.resx), in the form of the module's other resource classes.
    /// </summary>
    internal class Errors
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Errors", typeof(Errors).Assembly);

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CertificateNotFoundMessage =>
            ResourceManager.GetString("CertificateNotFoundMessage", resourceCulture);

        internal static string InvalidDocumentOrSignatureTypeMessage =>
            ResourceManager.GetString("InvalidDocumentOrSignatureTypeMessage", resourceCulture);

        internal static string InvalidFileFormatMessage =>
            ResourceManager.GetString("InvalidFileFormatMessage", resourceCulture);

        internal static string InvalidXadesTypeMessage =>
            ResourceManager.GetString("InvalidXadesTypeMessage", resourceCulture);

        internal static string Pkcs11DriversNotFound =>
            ResourceManager.GetString("Pkcs11DriversNotFound", resourceCulture);

        internal static string PowiadomienieONiepodpisanychDokumentach =>
            ResourceManager.GetString("PowiadomienieONiepodpisanychDokumentach", resourceCulture);

        internal static string SerialNumberNotProvidedMessage =>
            ResourceManager.GetString("SerialNumberNotProvidedMessage", resourceCulture);

        internal static string SignatureElementForCountersignNotFound =>
            ResourceManager.GetString("SignatureElementForCountersignNotFound", resourceCulture);

        internal static string UnsupportedOsMessage =>
            ResourceManager.GetString("UnsupportedOsMessage", resourceCulture);
    }
}
