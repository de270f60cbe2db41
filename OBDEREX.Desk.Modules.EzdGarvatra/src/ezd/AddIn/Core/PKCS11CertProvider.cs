/*
 * Finds a signing certificate on a smart card through a PKCS #11 driver library and logs the card
 * in with its PIN. The three-argument GetSignCertPKCS queues candidate driver files and tries each
 * through the four-argument overload. That overload loads the driver via InitPKCS, then checks
 * slots with VerifyIfSlotAndTokenValid and certificates with VerifyCertificate. The storage,
 * session, slot and the matched slot and certificate indexes stay in fields between calls, so a
 * later lookup tries the cached position first. Dispose releases everything and also lets the next
 * driver be loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using OBDEREX.Desk.Common.Providers;
using CustomExceptions = OBDEREX.Desk.Modules.EzdGarvatra.Core.CustomExceptions;

namespace ezd.AddIn.Core
{
    public class PKCS11CertProvider : IDisposable
    {
        private static readonly Serilog.ILogger Log = LoggerProvider.Instance.ForContext<PKCS11CertProvider>();

        /// <summary>
        /// User type passed to the session login; 1 is the PKCS #11 value CKU_USER, the normal card
        /// user rather than the security officer.
        /// </summary>
        private const uint CkuUser = 1;

        /// <summary>
        /// Session on the slot checked last; replaced on each successful OpenSession and closed by
        /// Logout.
        /// </summary>
        SBPKCS11Base.TElPKCS11SessionInfo pkcsSession;

        SBPKCS11Base.TElPKCS11SlotInfo pkcsSlot;

        /// <summary>
        /// Null means no driver is loaded. The driver loop uses null after a failure to tell that
        /// the driver itself could not be opened.
        /// </summary>
        SBPKCS11CertStorage.TElPKCS11CertStorage pkcsCertStorage;

        /// <summary>
        /// Slot and certificate index of the last match, or -1 when none is known; both are reset
        /// before a full search.
        /// </summary>
        private int validCertID = -1;
        private int validSlotID = -1;

        /// <summary>
        /// Once set, later lookups try only this driver and no longer search for others.
        /// </summary>
        private string validDriver;

        /// <summary>
        /// Both flags only pick the log message in LookForPKCSDrivers.
        /// </summary>
        bool czytnikKartDllExists = false;

        bool czytnikKartDllFileExists = false;

        /// <summary>
        /// Holds the raw registry value after a driver search, and the chosen driver path after a
        /// successful lookup.
        /// </summary>
        string dll;

        public PKCS11CertProvider()
        {
        }

        /// <summary>
        /// Also called mid-search to unload a driver that held no matching certificate, so the next
        /// driver gets a new storage. The remembered driver and the cached slot and certificate
        /// indexes are kept.
        /// </summary>
        public void Dispose()
        {
            Logout();
            Log?.Verbose("Disposing PKCS provider...");
            pkcsCertStorage?.CryptoProvider?.Dispose();
            pkcsCertStorage?.Close();
            pkcsCertStorage?.Dispose();
            pkcsSession = null;
            pkcsCertStorage = null;
            Log?.Verbose("PKCS provider disposed");
        }

        public SBX509.TElX509Certificate GetSignCertPKCS(string serial, string pinKarty)
        {
            // Validity is checked against the current UTC time.
            return GetSignCertPKCS(serial, pinKarty, DateTime.UtcNow);
        }

        public SBX509.TElX509Certificate GetSignCertPKCS(string serial, string pinKarty, DateTime dataPodpisu)
        {
            // Example: with no remembered driver and a registry value listing two existing files,
            // both are queued in their listed order and the default folders are not searched.
            var kolejkaSterownikow = string.IsNullOrWhiteSpace(validDriver) ? LookForPKCSDrivers() : new Queue<string>(new string[] { validDriver });

            if (!kolejkaSterownikow.Any())
                throw new FileNotFoundException("Nie znaleziono właściwego sterownika czytnika kart. Lokalizację pliku proszę dodać w rejestrze SOFTWARE\\Classes\\ezd pod nazwą: CzytnikKartDLL");

            SBX509.TElX509Certificate cert = null;
            string currentDriver = null;

            while (cert == null && kolejkaSterownikow.Any())
            {
                currentDriver = kolejkaSterownikow.Dequeue();
                Log?.Verbose("Próba odczytu przy pomocy sterownika: {CurrentDriver}", currentDriver);

                // The catch filter below holds only when InitPKCS failed, because it clears the
                // storage then; such a driver is skipped. Errors raised after the driver opened,
                // and EElNonCatchableError, reach the caller.
                try
                {
                    cert = GetSignCertPKCS(serial, pinKarty, dataPodpisu, currentDriver);
                }
                catch (Exception e) when (pkcsCertStorage == null && e is not SBBaseClasses.EElNonCatchableError)
                {
                    Log?.Warning(e, "Nie udało się załadować sterownika: {CurrentDriver}", currentDriver);
                    continue;
                }

                // Unloads this driver before the next is tried; once the queue is empty, the
                // KeyNotFoundException below follows.
                if (cert == null)
                    Dispose();
            }

            if (cert == null)
                throw new KeyNotFoundException(String.Format("Nie odnaleziono certyfikatu z numerem seryjnym {0}. Upewnij się że w rejestrze SOFTWARE\\Classes\\ezd pod nazwą: CzytnikKartDLL zdefiniowano ścieżkę do prawidłowego sterownika czytnika kart.", serial));

            // The working driver replaces the registry value, which may have listed several
            // semicolon-separated paths. A failed write is only logged and does not stop the
            // return.
            validDriver = currentDriver;
            dll = validDriver;
            Log?.Verbose("Próba zapisu ścieżki sterownika do rejestru...");
            if (SignatureHelper.WriteToRegistry("CzytnikKartDLL", validDriver))
            {
                Log?.Verbose("Ścieżka zapisana {ValidDriver}", validDriver);
            }
            else
            {
                Log?.Verbose("Zapis ścieżki nieudany");
            }

            return cert;
        }

        /// <summary>
        /// Returns the certificate with the session logged in using pinKarty, or null when no slot
        /// holds a match. It throws if the driver cannot be opened.
        /// </summary>
        public SBX509.TElX509Certificate GetSignCertPKCS(string serial, string pinKarty, DateTime dataPodpisu, string sterownikPath)
        {
            Log?.Verbose("Pobieranie certyfikatu... S:{Serial} DATA_PODPISU:{dataPodpisu} STEROWNIK:{SterownikPath}", serial, dataPodpisu, sterownikPath);

            if (pkcsCertStorage == null)
                InitPKCS(sterownikPath);

            // Fast path: the cached slot must still hold a token and open a session, and the
            // cached certificate must still match serial and date. Any failure here logs out and
            // falls through to the full search.
            if (validSlotID != -1 && validCertID != -1 && VerifyIfSlotAndTokenValid(validSlotID, pinKarty) && HandleExceptions(() => VerifyCertificate(serial, validCertID, dataPodpisu), true))
            {
                pkcsSession.Login(Convert.ToInt32(CkuUser), pinKarty);
                return pkcsCertStorage.get_Certificates(validCertID);
            }
            else
            {
                Logout();
                validCertID = -1;
                validSlotID = -1;
                Log?.Verbose("Szukanie prawidłowych slotów...");

                // Slots are scanned from the highest index down, and the first matching
                // certificate wins.
                for (int slotId = pkcsCertStorage.Module.SlotCount - 1; slotId >= 0; slotId--)
                {
                    if (!VerifyIfSlotAndTokenValid(slotId, pinKarty))
                    {
                        Logout();
                        continue;
                    }
                    else
                    {
                        validSlotID = slotId;

                        // Read after the slot session has opened; indexes 0 to Count - 1 are the
                        // positions passed to VerifyCertificate.
                        int certsCount = pkcsCertStorage.Count;
                        Log?.Verbose("certsCount: {Count}", pkcsCertStorage.Count);
                        for (int i = 0; i < certsCount; i++)
                        {
                            // logout is false so the session stays open for the next certificate
                            // and for the login below; the slot is logged out only after all its
                            // certificates fail.
                            if (HandleExceptions(() => VerifyCertificate(serial, i, dataPodpisu), false))
                            {
                                Log?.Verbose("PKCS certificate found");
                                pkcsSession.Login(Convert.ToInt32(CkuUser), pinKarty);
                                return pkcsCertStorage.get_Certificates(i);
                            }
                        }
                        Logout();
                    }
                }
            }

            Log?.Verbose("Certyfikat nie znaleziony.");
            return null;
        }

        /// <summary>
        /// True when the slot has a token and a session on it opens. A failure that
        /// HandleExceptions catches gives false after a logout. Either way, pkcsSlot and
        /// pkcsSession are replaced as a side effect.
        /// </summary>
        private bool VerifyIfSlotAndTokenValid(int slotId, string pinKarty)
        {
            Log?.Verbose("Weryfikacja slotu i tokenu {SlotId}", slotId);
            pkcsSlot = pkcsCertStorage.Module.get_Slot(slotId);

            bool operationSuccessful = pkcsSlot.TokenPresent && HandleExceptions(() =>
            {
                pkcsSession = pkcsCertStorage.OpenSession(slotId, true);
            }, true);

            if (operationSuccessful)
                validSlotID = slotId;

            Log?.Verbose("Slot i token właściwy: {TokenValid}", operationSuccessful);
            return operationSuccessful;
        }

        /// <summary>
        /// Reports a mismatch by throwing, not by returning; validCertID is set to certId only when
        /// the serial and both date checks pass.
        /// </summary>
        private void VerifyCertificate(string serial, int certId, DateTime dataPodpisu)
        {
            Log?.Verbose("Weryfikowanie certyfikatu na indexie:{CertId}...", certId);
            var cert = pkcsCertStorage.get_Certificates(certId);

            Log?.Verbose("SubjectName:{SubjectName} CanSign:{CanSign}", cert.SubjectName.ToString(), cert.CanSign);

            // The serial bytes go through BinaryToString and get spaced, then the spaces are
            // removed again. The serial argument must equal this text exactly, case included.
            var certSerialNo = SBUtils.__Global.BeautifyBinaryString(SBUtils.__Global.BinaryToString(cert.SerialNumber), ' ').Replace(" ", string.Empty);
            Conditions.ValidatorExtensions.IsTrue(Conditions.Condition.Requires(certSerialNo == serial), "Różne numery seryjne: " + certSerialNo + " != " + serial + " ");
            // Both bounds are strict: a signing time equal to ValidFrom or to ValidTo fails.
            Conditions.ValidatorExtensions.IsTrue(Conditions.Condition.Ensures((cert.ValidFrom < dataPodpisu)), "Certyfikat użytkownika nie jest jeszcze ważny ");
            Conditions.ValidatorExtensions.IsTrue(Conditions.Condition.Ensures((cert.ValidTo > dataPodpisu)), "Certyfikat użytkownika utracił ważność ");
            Log?.Verbose("Prawidłowy certyfikat z ID:{CertId} odnaleziony", certId);
            validCertID = certId;
            Log?.Verbose("Certyfikat prawidłowy");
        }


        /// <summary>
        /// Registry-listed files that exist are returned alone; otherwise the vendor folders under
        /// Program Files and the system folders are searched. The queue order is the order in which
        /// GetSignCertPKCS tries them.
        /// </summary>
        public Queue<string> LookForPKCSDrivers()
        {
            Log?.Verbose("Wyszukiwanie sterowników czytnika kart...");
            dll = SignatureHelper.ReadFromRegistry("CzytnikKartDLL");
            czytnikKartDllExists = !string.IsNullOrWhiteSpace(dll);
            Queue<string> dlls = new Queue<string>();

            if (czytnikKartDllExists)
            {
                // Example: the value "a.dll; b.dll" gives "a.dll" and "b.dll" after trimming, each
                // kept only if that file exists.
                var validDlls = dll.Split(';');
                foreach (var validDllsItem in validDlls)
                {
                    var trimmedDll = validDllsItem.Trim();
                    if (File.Exists(trimmedDll))
                        dlls.Enqueue(trimmedDll);
                }

                if (dlls.Count > 0)
                {
                    czytnikKartDllFileExists = true;
                    return dlls;
                }
                else
                {
                    Log?.Information($"{(czytnikKartDllExists == false ? "Brak wybranego sterownika w rejestrze SOFTWARE\\Classes\\ezd\\CzytnikKartDLL" : czytnikKartDllFileExists == true ? "Wartość Rejestru SOFTWARE\\Classes\\ezd\\CzytnikKartDLL: " + dll : "Nie odnaleziono pliku " + dll + " wybranego w rejestrze SOFTWARE\\Classes\\ezd\\CzytnikKartDLL")}");
                }
            }

            var defaultSterownikiPaths = new List<string>();

            var defaultSterownikiFileNames = new List<string>()
            {
                "CCPkiP11.dll",
                "CCP1164.dll",
                "pkcs11.dll",
                "cryptoCertumPKCS11.dll",
                "cryptoCertum3PKCS.dll",
                "enigmap11.dll",
                "PKCS.dll",
                "asepkcs.dll",
                "enigmap11-x64.dll",
                "CCGraphiteP11p.x86.dll",
                "CCGraphiteP11p.x64.dll"
            };

            try
            {
                var x86PF = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\";
                var PF = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\";
                var System = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\";
                var SystemX86 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\";

                if (!string.IsNullOrWhiteSpace(PF))
                {
                    defaultSterownikiPaths.Add(PF + "CryptoTech\\CryptoCard\\");
                    defaultSterownikiPaths.Add(PF + "Unizeto\\");
                    defaultSterownikiPaths.Add(PF + "Sigillum\\");
                    defaultSterownikiPaths.Add(PF + "WPW\\");
                    defaultSterownikiPaths.Add(PF + "Comarch\\");
                    defaultSterownikiPaths.Add(PF + "Certum\\SimplySign Desktop\\proCertum SmartSign\\");
                    defaultSterownikiPaths.Add(PF + "ENCARD\\");
                    defaultSterownikiPaths.Add(PF + "Krajowa Izba Rozliczeniowa S.A\\Szafir 2.0\\bin\\");
                }

                // The 32-bit Program Files folder is added only when it differs from Program
                // Files, so the same vendor folders are not listed twice when both match.
                if (!string.IsNullOrWhiteSpace(x86PF) && !x86PF.Equals(PF))
                {
                    defaultSterownikiPaths.Add(x86PF + "CryptoTech\\CryptoCard\\");
                    defaultSterownikiPaths.Add(x86PF + "Unizeto\\");
                    defaultSterownikiPaths.Add(x86PF + "Sigillum\\");
                    defaultSterownikiPaths.Add(x86PF + "WPW\\");
                    defaultSterownikiPaths.Add(x86PF + "Comarch\\");
                    defaultSterownikiPaths.Add(x86PF + "Certum\\SimplySign Desktop\\proCertum SmartSign\\");
                    defaultSterownikiPaths.Add(x86PF + "ENCARD\\");
                    defaultSterownikiPaths.Add(x86PF + "Krajowa Izba Rozliczeniowa S.A\\Szafir 2.0\\bin\\");
                }

                if (!string.IsNullOrWhiteSpace(SystemX86))
                {
                    defaultSterownikiPaths.Add(SystemX86);
                }

                if (!string.IsNullOrWhiteSpace(System))
                {
                    defaultSterownikiPaths.Add(System);
                }

            }
            catch (Exception e)
            {
                Log?.Error(e, "Błąd podczas wyszukiwania sterowników czytnika kart");
                throw new CustomExceptions.PKCS11CertProviderException("Błąd podczas wyszukiwania sterowników czytnika kart", e);
            }

            try
            {
                // Folders form the outer loop and file names the inner one, so every name in the
                // first folder is queued before any in the next.
                defaultSterownikiPaths?.ForEach(location =>
                {
                    defaultSterownikiFileNames?.ForEach(file =>
                    {
                        var fileCpath = location + file;
                        if (File.Exists(fileCpath))
                        {
                            dlls.Enqueue(fileCpath);
                        }
                    });
                });
            }
            catch (Exception e)
            {
                Log?.Error(e, "Błąd podczas wyszukiwania sterowników czytnika kart");
                throw new CustomExceptions.PKCS11CertProviderException("Błąd podczas wyszukiwania sterowników czytnika kart", e);
            }

            Log?.Verbose("Odnalezione sterowniki: " + String.Join("; ", dlls));
            return dlls;
        }

        /// <summary>
        /// Only a registry value that bool.TryParse reads, such as "true" or "False", sets the
        /// result; a missing or other value gives false.
        /// </summary>
        public bool IsPKCSPreferred()
        {
            Log?.Verbose("Sprawdzanie czy PKCS preferowany...");
            var val = "false";
            var pkcsPreferred = false;
            val = SignatureHelper.ReadFromRegistry("PKCS");
            Log?.Information("Wartość Rejestru SOFTWARE\\Classes\\ezd\\PKCS: {RegVal}", val?.ToString());
            bool bval;
            if (val != null && bool.TryParse(val, out bval))
            {
                pkcsPreferred = bval;
            }
            Log?.Verbose("PKCS: {Result}", pkcsPreferred);
            return pkcsPreferred;
        }

        /// <summary>
        /// On any failure the half-built storage is disposed and set to null before the exception
        /// is rethrown; the driver loop in GetSignCertPKCS depends on that null.
        /// </summary>
        private void InitPKCS(string sterownikPath)
        {
            Log?.Verbose("Inicjalizowanie providera PKCS {SterownikPath}", sterownikPath);
            pkcsCertStorage = new SBPKCS11CertStorage.TElPKCS11CertStorage();
            try
            {
                pkcsCertStorage.CryptoProvider = new SBCryptoProvPKCS11.TElPKCS11CryptoProvider();
                pkcsCertStorage.DLLName = sterownikPath;
                pkcsCertStorage.Open();
            }
            catch
            {
                pkcsCertStorage.CryptoProvider?.Dispose();
                pkcsCertStorage.Dispose();
                pkcsCertStorage = null;
                throw;
            }
            Log?.Verbose("Provider PKCS zainicjalizowany");
        }

        /// <summary>
        /// Returns true when operation runs without error. ArgumentException and exceptions whose
        /// message contains CKR_TOKEN_NOT_PRESENT or CKR_TOKEN_NOT_RECOGNIZED give false, after a
        /// logout when logout is true. Any other exception passes through.
        /// </summary>
        private bool HandleExceptions(Action operation, bool logout = true)
        {
            Log?.Verbose("Obsługiwanie wyjątków...");
            try
            {
                operation();
                Log?.Verbose("Brak wyjątków");
                return true;
            }
            catch (ArgumentException e) { Log?.Warning(e, "ArgumentException {Message}", e.Message); }
            catch (Exception e) when (e.Message.ToUpper().Contains("CKR_TOKEN_NOT_PRESENT")) { Log?.Warning(e, "CKR_TOKEN_NOT_PRESENT {Message}", e.Message); }
            catch (Exception e) when (e.Message.ToUpper().Contains("CKR_TOKEN_NOT_RECOGNIZED")) { Log?.Warning(e, "CKR_TOKEN_NOT_RECOGNIZED {Message}", e.Message); }
            Log?.Verbose("Wyjątki obsłużone");

            if (logout)
            {
                Logout();
            }
            return false;
        }

        /// <summary>
        /// Each step is skipped when its object is null, so this can run before any session or slot
        /// exists.
        /// </summary>
        public void Logout()
        {
            Log?.Verbose("Logging out...");
            pkcsSession?.Logout();

            if (pkcsSlot != null)
                pkcsCertStorage?.CloseAllSessions(pkcsSlot);

            pkcsSession?.Dispose();
            Log?.Verbose("Logged out");
        }
    }
}
