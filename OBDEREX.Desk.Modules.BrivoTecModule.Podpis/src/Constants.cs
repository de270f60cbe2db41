using System.Collections.Generic;
using System.IO;
using OBDEREX.Desk.Common.Providers;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    public static class Constants
    {
        /// <summary>
        /// Number of authentication attempts allowed by default.
        /// </summary>
        public const int DefaultAuthAttempts = 1;

        // PKCS11
        public const string DefaultPkcs11User = "user";
        /// <summary>
        /// Slot index used when the settings name no slot, which means the first slot the driver
        /// reports.
        /// </summary>
        public const int DefaultPkcs11Slot = 0;
        public const bool TokenPresenceVerification = false;
        /// <summary>
        /// Placeholders in braces are filled from the settings when the storage is opened; the pin
        /// ends up inside the string, so it should not be logged as it is.
        /// </summary>
        public const string DefaultPkcs11ConnectionString = "pkcs11://{user}:{pin}@/{driver}?slot={slot}&readonly={readonly}&login={login}";

        // CSP
        public const string DefaultCspUser = "currentuser";
        public const string DefaultCspHost = "localhost";
        public const string DefaultCspStore = "MY";
        /// <summary>
        /// Opens the Windows system store; with the defaults it becomes the current user's MY store
        /// on localhost.
        /// </summary>
        public const string DefaultCspConnectionString = "system://{user}@{host}/?store={store}&readonly={readonly}";

        // Sb16
        public const string Sb16LicenseKey = "YOUR_SB16_LICENSE_KEY";
        /// <summary>
        /// Error text from PKCS#11 that means a login is needed before the token can be used.
        /// </summary>
        public const string Pkcs11UserNotLoggedInError = "CKR_USER_NOT_LOGGED_IN";

        /// <summary>
        /// Tokens such as {ProgramFiles} in driver paths from the settings file are replaced with
        /// these real folders, so one settings file works on any Windows install.
        /// </summary>
        public static IDictionary<string, string> DefaultWindowsFileMappings { get; } = new Dictionary<string, string>
        {
            { "{ProgramFiles}", PathsProvider.Instance.ProgramFiles() },
            { "{System}", PathsProvider.Instance.SystemPath(false) },
            { "{Root}", Path.GetPathRoot(PathsProvider.Instance.SystemPath(false)) },
        };

        /// <summary>
        /// Candidate PKCS#11 driver paths, each in both 64-bit and 32-bit Program Files and system
        /// folders; the list holds the same file more than once, which ContainerConfig removes with
        /// Distinct.
        /// </summary>
        public static IEnumerable<string> DefaultWindowsPkcs11DriverLocations { get; } = new[]
        {
            // CryptoTecCryptoCard
            // Wersja dedykowanego oprogramowania CryptoTec, x32 (x64 też działa, weira 4.6.3)
            PathsProvider.Instance.PathCombineProgramFiles("CryptoTech", "CryptoCard", "CCP1164.dll"),
            // alias dla 32
            PathsProvider.Instance.PathCombineProgramFiles("CryptoTech", "CryptoCard", "CCPkiP11.dll"),

            // CryptoTecCryptoCard 32
            PathsProvider.Instance.PathCombineProgramFilesX86("CryptoTech", "CryptoCard", "CCP1164.dll"),
            // alias dla 32
            PathsProvider.Instance.PathCombineProgramFilesX86("CryptoTech", "CryptoCard", "CCPkiP11.dll"),

            // minidriver MS wykorzystywany na system32 i przez oprogramowanie Certum 7.53
            // Windows/{system32} - system 64-bitowy
            PathsProvider.Instance.PathCombineSystem("pkcs11.dll"),
            // Windows/SysWOW64 - system zawsze 32-bitowy
            PathsProvider.Instance.PathCombineSystemX86("pkcs11.dll"),

            // CryptoTech minidriver
            PathsProvider.Instance.PathCombineSystem("cmP11.dll"),
            PathsProvider.Instance.PathCombineSystem("cmP1164.dll"),
            PathsProvider.Instance.PathCombineSystemX86("cmP11.dll"),
            PathsProvider.Instance.PathCombineSystemX86("cmP1164.dll"),

            // CERTUM
            // 64-bitowy driver CERTUM do urzadzenia SafeNet eTOKEN 4110 (używa certum 3)
            // wersja produkcyjna Certum x64
            PathsProvider.Instance.PathCombineProgramFiles("Certum", "SimplySign Desktop", "proCertum SmartSign", "cryptoCertumPKCS11.dll"),
            // wersja certum 3
            PathsProvider.Instance.PathCombineProgramFiles("Certum", "SimplySign Desktop", "proCertum SmartSign", "cryptoCertum3PKCS.dll"),
            // wersja produkcyjna Cestum x32
            PathsProvider.Instance.PathCombineProgramFilesX86("Certum", "SimplySign Desktop", "proCertum SmartSign", "cryptoCertumPKCS11.dll"),
            // wersja certum 3
            PathsProvider.Instance.PathCombineProgramFilesX86("Certum", "SimplySign Desktop", "proCertum SmartSign", "cryptoCertum3PKCS.dll"),

            // Windows/{system32} - system 64-bitowy
            PathsProvider.Instance.PathCombineSystem("cryptoCertum3PKCS64.dll"),
            // Windows/{system32} - system 64-bitowy
            PathsProvider.Instance.PathCombineSystem("cryptoCertum3PKCS.dll"),

            // 64-bitowy driver CERTUM do urzadzenia SafeNet eTOKEN 4110 dla Simply Sign
            PathsProvider.Instance.PathCombineSystem("cryptoCertumPKCS11.dll"),

            // Windows/SysWOW64 - system zawsze 32-bitowy
            PathsProvider.Instance.PathCombineSystemX86("cryptoCertum3PKCS64.dll"),
            // Windows/SysWOW64 - system zawsze 32-bitowy
            PathsProvider.Instance.PathCombineSystemX86("cryptoCertum3PKCS.dll"),
            // Windows/SysWOW64 - system zawsze 32-bitowy
            PathsProvider.Instance.PathCombineSystemX86("cryptoCertumPKCS11.dll"),

            // Enigma
            // Enigma Systemy Ochrony Informacji: 64-bitowy driver CERTUM do urzadzenia SafeNet eTOKEN 4100
            PathsProvider.Instance.PathCombineProgramFiles("ENCARD", "enigmap11.dll"),
            PathsProvider.Instance.PathCombineProgramFiles("ENCARD", "enigmap11-x64.dll"),

            // Enigma Systemy Ochrony Informacji 32-bitowy driver CERTUM do urzadzenia SafeNet eTOKEN 4100 (uwaga! takze dla systemu 64 bitowego)
            PathsProvider.Instance.PathCombineProgramFilesX86("ENCARD", "enigmap11.dll"),
            PathsProvider.Instance.PathCombineProgramFilesX86("ENCARD", "enigmap11-x64.dll"),

            // PWPW
            // e-dowód v. 0.6.3 (x64)
            PathsProvider.Instance.PathCombineProgramFiles("PWPW", "e-dowod", "64", "e-dowod-pkcs11-64.dll"),
            // e-dowód v. 0.6.3 (x32, uwaga! takze dla systemu 64 bitowego)
            PathsProvider.Instance.PathCombineProgramFiles("PWPW", "e-dowod", "32", "e-dowod-pkcs11-32.dll"),

            // e-dowód v. 0.6.3 (x64)
            PathsProvider.Instance.PathCombineProgramFilesX86("PWPW", "e-dowod", "64", "e-dowod-pkcs11-64.dll"),
            // e-dowód v. 0.6.3 (x32, uwaga! takze dla systemu 64 bitowego)
            PathsProvider.Instance.PathCombineProgramFilesX86("PWPW", "e-dowod", "32", "e-dowod-pkcs11-32.dll"),

            // asepkcs (Asseco)
            // Windows/{system32} - system 64-bitowy
            PathsProvider.Instance.PathCombineSystem("asepkcs.dll"),
            // Windows/SysWOW64 - system zawsze 32-bitowy
            PathsProvider.Instance.PathCombineSystemX86("asepkcs.dll"),

            // SZAFIR (wersja 2.0)
            // Krajowa Izba Rozliczeniowa SA: driver SZAFIR 2.0 (Program Files)
            PathsProvider.Instance.PathCombineProgramFiles("Krajowa Izba Rozliczeniowa S.A", "Szafir 2.0", "bin", "CCGraphiteP11p.x86.dll"),
            PathsProvider.Instance.PathCombineProgramFiles("Krajowa Izba Rozliczeniowa S.A", "Szafir 2.0", "bin", "CCGraphiteP11p.x64.dll"),

            // Krajowa Izba Rozliczeniowa SA: driver SZAFIR 2.0 (Program Files x86)
            PathsProvider.Instance.PathCombineProgramFilesX86("Krajowa Izba Rozliczeniowa S.A", "Szafir 2.0", "bin", "CCGraphiteP11p.x86.dll"),
            PathsProvider.Instance.PathCombineProgramFilesX86("Krajowa Izba Rozliczeniowa S.A", "Szafir 2.0", "bin", "CCGraphiteP11p.x64.dll"),

            // HSM SoftHSM2
            System.IO.Path.Combine(System.IO.Directory.GetDirectoryRoot(PathsProvider.Instance.SystemPath(false)),
                "SoftHSM2", "lib", "softhsm2-x64.dll")
        };

        /// <summary>
        /// Both interfaces are tried by default, CSP first and PKCS#11 second.
        /// </summary>
        public static IEnumerable<CommunicationInterface> DefaultCommunicationInterfaces { get; } = new[]
        {
            CommunicationInterface.Csp,
            CommunicationInterface.Pkcs11
        };
    }
}
