namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings
{
    /// <summary>
    /// Manage signature settings
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Get signature settings
        /// </summary>
        /// <returns></returns>
        SignaturesSettings GetSettings();

        /// <summary>
        /// Saves certificate settings, overriding the stored value, if any
        /// </summary>
        /// <param name="certificateSerial">Certificate serial number to which the settings relate</param>
        /// <param name="settings">Certificate settings</param>
        void SaveSettingsForCertificate(string certificateSerial, Pkcs11Settings settings);
    }
}
