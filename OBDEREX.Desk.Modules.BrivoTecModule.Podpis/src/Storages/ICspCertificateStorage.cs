using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages
{
    /// <summary>
    /// Cryptographic Service Provider certificate storage
    /// </summary>
    public interface ICspCertificateStorage<out TCertificate>
    {
        /// <summary>
        /// Session is open and ready for use
        /// </summary>
        bool Opened { get; }

        /// <summary>
        /// Find certificate by serial number
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        TCertificate FindCertificate(string serialNumber);

        /// <summary>
        /// Closes key container and releases all resources associated with this key container.
        /// </summary>
        void Close();

        /// <summary>
        /// Open key container and establishes user cryptographic session
        /// </summary>
        /// <param name="settings"></param>
        void Open(CspSettings settings);
    }
}
