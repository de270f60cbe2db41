using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages
{
    /// <summary>
    /// Public-Key Cryptography Standards #11 (PKCS #11) certificates store
    /// </summary>
    public interface IPkcs11CertificateStorage<out TCertificate>
    {
        /// <summary>
        /// Opened session is ready for use
        /// </summary>
        bool Opened { get; }

        /// <summary>
        ///  Number of tokens, either present or dummies
        /// </summary>
        int SlotsCount { get; }

        /// <summary>
        /// Token is present 
        /// </summary>
        bool TokenPresent { get; }

        /// <summary>
        /// Opens driver and prepare slot list 
        /// </summary>
        /// <param name="driver">PKCS11 driver to be used for signature</param>
        /// <param name="settings"></param>
        void Open(string driver, Pkcs11Settings settings);

        /// <summary>
        /// Opens token session and prepares certificate list
        /// </summary>
        /// <param name="driver">PKCS11 driver to be used for signature</param>
        /// <param name="slot">Index of the token in slot list</param>
        /// <param name="settings"></param>
        void OpenSession(string driver, int slot, Pkcs11Settings settings);

        /// <summary>
        /// Authenticate to the driver with a given PIN and log-in to the token
        /// </summary>
        /// <param name="driver">PKCS11 driver to be used for signature</param>
        /// <param name="slot">Index of the token in slot list</param>
        /// <param name="pin">Token PIN</param>
        /// <param name="settings"></param>
        void Login(string driver, int slot, string pin, Pkcs11Settings settings);

        /// <summary>
        /// Findex index of the certificate (or that of a certificate chain) in certificate list by serial number
        /// </summary>
        /// <param name="serialNumber">Certificate serial number</param>
        /// <returns></returns>
        int FindCertificateIndex(string serialNumber);

        /// <summary>
        /// Get certificate (or certificate chain) by its index in certificate list
        /// </summary>
        /// <param name="index">Certificate (or certificate chain) index in certificate list</param>
        /// <returns>Certificate or certificate chain</returns>
        TCertificate GetCertificate(int index);

        /// <summary>
        /// Logs out from token and terminates token session
        /// </summary>
        void Close();
    }
}
