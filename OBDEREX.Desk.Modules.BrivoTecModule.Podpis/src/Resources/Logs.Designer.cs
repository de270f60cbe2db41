using System.Globalization;
using System.Resources;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    /// <summary>
    /// Log message templates of the signing module (Resources/Logs.resx), in the form of the module's other resource classes.
    /// </summary>
    internal class Logs
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Logs", typeof(Logs).Assembly);

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AcquiringSigner =>
            ResourceManager.GetString("AcquiringSigner", resourceCulture);

        internal static string AddingPkcs11SettingsForCertificate =>
            ResourceManager.GetString("AddingPkcs11SettingsForCertificate", resourceCulture);

        internal static string CertificateProviderType =>
            ResourceManager.GetString("CertificateProviderType", resourceCulture);

        internal static string ConnectionWithPkcs11Token =>
            ResourceManager.GetString("ConnectionWithPkcs11Token", resourceCulture);

        internal static string ConnectionWithPkcs11TokenFailure =>
            ResourceManager.GetString("ConnectionWithPkcs11TokenFailure", resourceCulture);

        internal static string ContinueSearchingForCertificate =>
            ResourceManager.GetString("ContinueSearchingForCertificate", resourceCulture);

        internal static string CreateSettingsDirectory =>
            ResourceManager.GetString("CreateSettingsDirectory", resourceCulture);

        internal static string CreateSettingsFile =>
            ResourceManager.GetString("CreateSettingsFile", resourceCulture);

        internal static string CurrentPkcs11Driver =>
            ResourceManager.GetString("CurrentPkcs11Driver", resourceCulture);

        internal static string CurrentPkcs11Slot =>
            ResourceManager.GetString("CurrentPkcs11Slot", resourceCulture);

        internal static string FileSigned =>
            ResourceManager.GetString("FileSigned", resourceCulture);

        internal static string GetSettingsData =>
            ResourceManager.GetString("GetSettingsData", resourceCulture);

        internal static string GettingPinForPkcs11Token =>
            ResourceManager.GetString("GettingPinForPkcs11Token", resourceCulture);

        internal static string GettingPkcs11SlotCount =>
            ResourceManager.GetString("GettingPkcs11SlotCount", resourceCulture);

        internal static string ListExistingPkcs11Drivers =>
            ResourceManager.GetString("ListExistingPkcs11Drivers", resourceCulture);

        internal static string LoadSettingsFile =>
            ResourceManager.GetString("LoadSettingsFile", resourceCulture);

        internal static string NewPkcs11SessionOpened =>
            ResourceManager.GetString("NewPkcs11SessionOpened", resourceCulture);

        internal static string ParsingPkcs11DriverPathInput =>
            ResourceManager.GetString("ParsingPkcs11DriverPathInput", resourceCulture);

        internal static string ParsingPkcs11DriverPathOutput =>
            ResourceManager.GetString("ParsingPkcs11DriverPathOutput", resourceCulture);

        internal static string ParsingPkcs11DriversSettings =>
            ResourceManager.GetString("ParsingPkcs11DriversSettings", resourceCulture);

        internal static string PinForPkcs11TokenAcquired =>
            ResourceManager.GetString("PinForPkcs11TokenAcquired", resourceCulture);

        internal static string Pkcs11CertificateNotFound =>
            ResourceManager.GetString("Pkcs11CertificateNotFound", resourceCulture);

        internal static string Pkcs11DriversSettingsParsed =>
            ResourceManager.GetString("Pkcs11DriversSettingsParsed", resourceCulture);

        internal static string Pkcs11SlotCount =>
            ResourceManager.GetString("Pkcs11SlotCount", resourceCulture);

        internal static string Pkcs11TokenNotPresent =>
            ResourceManager.GetString("Pkcs11TokenNotPresent", resourceCulture);

        internal static string PreviousPkcs11SessionClosed =>
            ResourceManager.GetString("PreviousPkcs11SessionClosed", resourceCulture);

        internal static string ReturnSettingsData =>
            ResourceManager.GetString("ReturnSettingsData", resourceCulture);

        internal static string SaveSettingsToFile =>
            ResourceManager.GetString("SaveSettingsToFile", resourceCulture);

        internal static string SearchingForCertificatesOnPkcs11SlotFailed =>
            ResourceManager.GetString("SearchingForCertificatesOnPkcs11SlotFailed", resourceCulture);

        internal static string SettingsFileLoaded =>
            ResourceManager.GetString("SettingsFileLoaded", resourceCulture);

        internal static string SigningDocumentsExceptionHandled =>
            ResourceManager.GetString("SigningDocumentsExceptionHandled", resourceCulture);

        internal static string SigningFile =>
            ResourceManager.GetString("SigningFile", resourceCulture);

        internal static string SignupToPkcs11TokenSuccessful =>
            ResourceManager.GetString("SignupToPkcs11TokenSuccessful", resourceCulture);

        internal static string UnknownCertificateType =>
            ResourceManager.GetString("UnknownCertificateType", resourceCulture);

        internal static string UseDefaultCertificateSerialNumber =>
            ResourceManager.GetString("UseDefaultCertificateSerialNumber", resourceCulture);

        internal static string UsedPkiStandards =>
            ResourceManager.GetString("UsedPkiStandards", resourceCulture);

        internal static string VerifyCertificateNotAfter =>
            ResourceManager.GetString("VerifyCertificateNotAfter", resourceCulture);

        internal static string VerifyCertificateNotBefore =>
            ResourceManager.GetString("VerifyCertificateNotBefore", resourceCulture);
    }
}
