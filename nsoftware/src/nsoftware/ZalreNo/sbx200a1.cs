/*
 * Wraps a certificate storage that is opened from a location string, which may name an in-memory
 * list, a certificate file, a Windows system store, a PKCS#11 module, a KMIP server or an Apple
 * keychain. The KMIP case uses a universal storage object held in its own field, and every other
 * case uses the custom storage field, so each storage operation first checks the recorded location
 * name to pick the right object. Beside the storage, the class keeps an entry list with one item
 * per certificate, cross-linked through the Tag properties, and rebuilds or syncs it after each
 * change. It also keeps a separate selection list that Select, SelectChain and the add or remove
 * calls clear first. PINs and passwords come from the owner's FirePasswordNeeded event, and
 * PKCS#11 slot details are exposed through named configuration values.
 */
namespace nsoftware.ZalreNo
{
    #region Imports

    using System;
    using System.IO;
    using System.Runtime;

    #pragma warning disable 1591
    #pragma warning disable 3005
    #pragma warning disable 0067
    #pragma warning disable 0109
    #pragma warning disable 0168
	#pragma warning disable 0169
	#pragma warning disable 0183
	#pragma warning disable 0219
	#pragma warning disable 0414
    #pragma warning disable 0612
    #pragma warning disable 0618
    #pragma warning disable 1570
	#pragma warning disable 1572
	#pragma warning disable 1573
	#pragma warning disable 1574
	#pragma warning disable 1584
	#pragma warning disable 1591
	#pragma warning disable 1658
    #pragma warning disable 1717
	#pragma warning disable 1734
    #pragma warning disable 3019

    #endregion

    #region CertificateStorage

    /// <summary>
    /// Each instance holds at most one open storage at a time. CreateNew or Open must run before
    /// any other public operation, and those operations check au() and report code 1048579 when
    /// nothing is open. Close releases the storage so that Open can be called again.
    /// </summary>
    [sbx200hn("CertificateStorage", 262, "")]
    public class sbx200a1 : sbx200hz
    {
        #region Private

        /// <summary>
        /// File format codes. OpenFileStorage compares them with the result of DetectCertFileFormat
        /// and stores the match in fileFormat, and Close reads fileFormat to decide how to write
        /// the file back. These values must therefore line up with what DetectCertFileFormat
        /// returns.
        /// </summary>
        private const int FormatSingleCertificate = 1;
        private const int FormatPem = 2;
        private const int FormatPfx = 3;
        private const int FormatPkcs7 = 4;

        /// <summary>
        /// Values assigned to the lookup's CertificateHashAlgorithm when Select gets a fingerprint
        /// condition. The one used is chosen from the decoded fingerprint length, and
        /// HashAlgorithmUnknown covers any length not listed.
        /// </summary>
        private const int HashAlgorithmMd5 = 28930;
        private const int HashAlgorithmSha1 = 28929;
        private const int HashAlgorithmSha256 = 28932;
        private const int HashAlgorithmSha512 = 28934;
        private const int HashAlgorithmUnknown = 32767;

        /// <summary>
        /// Single-bit flags that SetPkcs11OptionIf ORs into, or clears from, the PKCS#11 storage's
        /// PKCS11Options. Each flag has its own query key in ApplyOptions.
        /// </summary>
        private const int OptionAutoRefreshSlots = 1;
        private const int OptionCreatePublicKeys = 2;
        private const int OptionUniqueIds = 8;
        private const int OptionNoNotifications = 16;
        private const int OptionSmartKeySearch = 32;
        private const int OptionNoSlotInfoUpdates = 64;
        private const int OptionInitTemplateForFind = 128;
        private const int OptionUseGetProcAddress = 256;
        private const int OptionAutodetectAlignment = 512;

        /// <summary>
        /// Set only when the constructor's first argument is an sbx200a0. When it is null,
        /// RequestPassword returns an empty string without asking anyone.
        /// </summary>
        private sbx200a0 owner;
        /// <summary>
        /// Certificate set through a(sbx200v) and added by AddPinned. Only this class's own sbx200v
        /// instance is stored here, never the caller's object.
        /// </summary>
        private sbx200v pinnedCert;
        /// <summary>
        /// Written by CreateFileStorage (always PFX) and by a successful OpenFileStorage. Close
        /// reads it only for "file" locations when saving is requested.
        /// </summary>
        private int fileFormat;
        /// <summary>
        /// Current PKCS#11 PIN, starting as "". It is set through the "PIN" config value, used as a
        /// fallback login PIN when the URL has no password, and passed as the old PIN when a new
        /// PIN is set.
        /// </summary>
        private string pin;
        private string tempPath;
        /// <summary>
        /// Maximum number of login tries in OpenPkcs11Storage, defaulting to 1. A value of 0 or
        /// less skips the login loop entirely.
        /// </summary>
        private int authAttempts;
        /// <summary>
        /// Index of the PKCS#11 slot that OpenPkcs11Storage opened a session on. It is -1 when no
        /// slot was selected and is reset by Open and Close.
        /// </summary>
        private int activeSlot;

        /// <summary>
        /// Entry list that mirrors the open storage, one entry per certificate. Each entry's
        /// bj().Tag points to its storage certificate, and that certificate's Tag points back to
        /// the entry. SyncCertificates and Remove rely on this reference identity.
        /// </summary>
        protected sbx200t aae;
        
        /// <summary>
        /// Selection results filled by Select and SelectChain. Almost every public operation clears
        /// it first, so it only ever reflects the latest selection call.
        /// </summary>
        protected sbx200t aaf;
        
        /// <summary>
        /// Location name from CreateNew or Open, such as "file" or "pkcs11", kept with its original
        /// case. ay() returns it, and case-insensitive comparisons against it pick between the KMIP
        /// and non-KMIP storage fields.
        /// </summary>
        protected string aag;
        
        /// <summary>
        /// Everything after "://" in the Open argument, or the whole argument when there is no
        /// scheme. Close uses it as the output path for file stores.
        /// </summary>
        protected string aah;

        protected SBCustomCertStorage.TElCustomCertStorage aai; // Actual type is inherited

        /// <summary>
        /// Used only for the "kmip" location. It is non-null only while a KMIP storage is open, and
        /// ab() treats either storage field being non-null as open.
        /// </summary>
        protected SBUniversalCertStorage.TElUniversalCertStorage aaj;

        /// <summary>
        /// Crypto provider created for PKCS#11 and KMIP storages. It is assigned to the storage
        /// before opening and released together with the storage.
        /// </summary>
        protected SBCryptoProv.TElCustomCryptoProvider aak;

        
        /// <summary>
        /// Releases the storage objects by passing each one through sbx200hu.a. The provider is
        /// passed only when it is non-null. The finally block nulls all three fields even if one
        /// release fails, which is what makes ab() report the storage as closed afterwards.
        /// </summary>
        private void FreeStorages()
        {
            try
            {
                object smth;
            
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                smth = aaj; sbx200hu.a(ref smth); aaj = (SBUniversalCertStorage.TElUniversalCertStorage) smth;
                if (aak != null)
                {
                    smth = aak; sbx200hu.a(ref smth); aak = (SBCryptoProv.TElCustomCryptoProvider) smth;
                }
            }
            finally
            {
                aai = null;
                
                aaj = null;
                
                aak = null;
            }
        }

        private void ClearCertificates()
        {
            aae.Clear();
        }

        private void CreateMemoryStorage()
        {
            
            aai = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
        }

        /// <summary>
        /// The path argument is not used here; the file is only written by Close, using the path
        /// kept in aah. Setting fileFormat to PFX makes a newly created file store save as PFX.
        /// </summary>
        private void CreateFileStorage(string A_0)
        {
            
            aai = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
			
			fileFormat = FormatPfx;
        }

        private void CreateAppleStorage(string A_0)
        {
            string url;
            string protocol = null, user = null, password = null, host = null, path = null, anchor = null, query = null;
            ushort port = 0;
            object smth;

            url = A_0;
            if (!SBStrUtils.__Global.StringStartsWith(url, "apple://"))
            {
                url = "apple://" + url;
            }
            
            SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref user, ref password, ref host, ref port, ref path, ref anchor, ref query);
            
            // A URL without a path cannot name a keychain, so creation stops here with code
            // 1048577.
            if (string.IsNullOrEmpty(path))
            {
                sbx200hu.b(1048577, "Invalid path");
            }
			
			// If the URL carries no password, the owner is asked for one. A cancelled request is
			// reported by RequestPassword before the keychain is created.
			if (string.IsNullOrEmpty(password))
			{
				password = RequestPassword("Write password for Apple storage");
			}

            try
            {
                
                SBAppleCertStorage.TElAppleCertStorage.MetaClass.Instance.CreateKeychain(path, password);
                

                url = SBStrUtils.__Global.StringSubstring(url, 8 + sbx200hu.j());

                OpenAppleStorage(url);
            }
            catch (sbx200m)
            {
                // On failure the half-built storage is released before the error is passed on.
                // sbx200m is rethrown unchanged, while any other exception goes to sbx200h1.a with
                // a creation-failure message.
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                throw;
            }
            catch (Exception ex)
            {
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                sbx200h1.a(ex, "Failed to create new certificate storage");
            }
        }

        private void OpenMemoryStorage()
        {
            
            aai = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);
        }

        /// <summary>
        /// Loads a certificate file fully into a memory storage. Later edits therefore live in
        /// memory until Close is called with saving requested. The detected format decides both how
        /// the file is read now and how it will be written back.
        /// </summary>
        private void OpenFileStorage(string A_0)
        {
            int format, result;
            string password;
			SBX509.TElX509Certificate cert;
			System.IO.Stream stream;
            object smth;

            aai = new SBCustomCertStorage.TElMemoryCertStorage((SBBaseClasses.Component) null);

            try
            {
                // The format is detected from the file's content. Any value other than the four
                // known format codes falls to the default branch and is reported as unsupported.
                format = SBX509.TElX509Certificate.MetaClass.Instance.DetectCertFileFormat(A_0);
                result = 0;
                switch (format)
                {
                    // A single certificate is loaded with an empty password. A non-zero load
                    // result is reported as an unsupported format with code 28311562 before the
                    // certificate is added. The temporary certificate object is released in
                    // finally whether the add succeeds or fails.
                    case FormatSingleCertificate:
                        
                        cert = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase) null);
                        try 
                        {
                            result = cert.LoadFromFileAuto(A_0, "");
							if (result != 0)
							{
								sbx200hu.b(28311562, "Unsupported certificate storage format");
							}
                            
                            aai.Add(cert, false);
                        }
                        finally
                        {
                            smth = cert; sbx200hu.a(ref smth); cert = (SBX509.TElX509Certificate) smth;
                        }

                        break;
						
                    // PEM and PFX branches always ask the owner for a password before reading,
                    // even if the file needs none. An empty answer is passed on as-is to the
                    // loader.
                    case FormatPem:
                        
                        password = RequestPassword("Read password for PEM file");
                        stream = sbx200hu.n(A_0);

                        try
                        {
                            result = aai.LoadFromStreamPEM(stream, password, 0);
                        }
                        finally
                        {
                            smth = stream; sbx200hu.a(ref smth); stream = (System.IO.Stream) smth;
                        }
                        
                        break;
						
					case FormatPfx:
                        
                        password = RequestPassword("Read password for PFX file");
                        stream = sbx200hu.n(A_0);

                        try
                        {
                            result = aai.LoadFromStreamPFX(stream, password, 0);
                        }
                        finally
                        {
                            smth = stream; sbx200hu.a(ref smth); stream = (System.IO.Stream) smth;
                        }
                        break;
						
					// PKCS#7 containers are read without any password prompt.
					case FormatPkcs7:
                        
                        stream = sbx200hu.n(A_0);
                        try
                        {
                            result = aai.LoadFromStreamPKCS7(stream, 0);
                        }
                        finally
                        {
                            smth = stream; sbx200hu.a(ref smth); stream = (System.IO.Stream) smth;
                        }

                        break;
						
                    default:
						
                        sbx200hu.b(28311562, "Unsupported certificate storage format");
                        break;
                }
				
                // A non-zero loader result from the PEM, PFX or PKCS#7 branch is reported using
                // that same result value as the error code.
                if (result != 0)
                {
                    sbx200hu.b(result, "Failed to open the certificate storage");
                }
				
                // fileFormat is recorded only after a successful load. A failed open therefore
                // leaves the previous value in place.
                fileFormat = format;
            }
            catch (sbx200m)
            {
                // Same cleanup pattern as the other open methods. The memory storage is released,
                // sbx200m is rethrown, and other exceptions are wrapped with an open-failure
                // message.
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                throw;
            }
            catch (Exception ex)
            {
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                sbx200h1.a(ex, "Failed to open the certificate storage");
            }
        }

        /// <summary>
        /// Opens a Windows system certificate store. The user part of the URL picks the access
        /// scope, and the query picks the store name and read-only mode.
        /// </summary>
        private void OpenSystemStorage(string A_0)
        {
            SBWinCertStorage.TSBStorageAccessType accessType;
            string url;
            string protocol = null, user = null, password = null, host = null, path = null, anchor = null, query = null;
            ushort port = 0;
            string[] parameters;
			int i;
			string paramKey;
			string paramValue;
            string storeName;
            string paramString;
            bool readOnly;
            object smth;
            
            accessType = default(SBWinCertStorage.TSBStorageAccessType);
            
            url = "system://" + A_0;
            SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref user, ref password, ref host, ref port, ref path, ref anchor, ref query);
			
			// An empty user or "currentuser" gives the current-user scope, and "localmachine" and
			// "currentservice" map to their own scopes. Any other user name is reported with code
			// 28311560. The comparisons are case-sensitive.
			if (user == "" || user == "currentuser")
			{
				accessType = SBWinCertStorage.TSBStorageAccessType.atCurrentUser;
			}
			else if (user == "localmachine")
			{
				accessType = SBWinCertStorage.TSBStorageAccessType.atLocalMachine;
			}
			else if (user == "currentservice")
			{
				accessType = SBWinCertStorage.TSBStorageAccessType.atCurrentService;
			}
			else
			{
				sbx200hu.b(28311560, "Unsupported user: " + user);
			}
            
            storeName = "";
            readOnly = false;
            paramString = query;
            // The leading "?" is stripped so the first key is not read as "?store".
            if (SBStrUtils.__Global.StringStartsWith(paramString, "?"))
            {
                paramString = SBStrUtils.__Global.StringSubstring(paramString, 1);
            }

            // Each "key=value" pair is split on '='. A bare key with no '=' gets an empty value,
            // and keys other than store and readonly are ignored. For example, the query
            // "store=CA&readonly" gives storeName "CA" and readOnly true.
            parameters = SBStrUtils.__Global.StringSplit(paramString, '&', true);
			
            if (parameters != null)
            {
                for (i = 0; i < parameters.Length; i++)
                {
                    if (!SBStrUtils.__Global.StringSplitPV(parameters[i], out paramKey, out paramValue, '='))
                    {
                        paramKey = parameters[i];
                        paramValue = "";
                    }
                    if (paramKey == "store")
                    {
                        storeName = paramValue;
                    }
                    else if (paramKey == "readonly")
                    {
                        // StrToIntDef falls back to 1 when the value does not parse. A bare
                        // "readonly" therefore turns read-only on, while "readonly=0" turns it
                        // off.
                        readOnly = (SBStrUtils.__Global.StrToIntDef(paramValue, 1) != 0);
                    }
                }
            }

            // When no store is named, the "MY" store is opened.
            if (string.IsNullOrEmpty(storeName))
            {
                storeName = "MY";
            }
			
            // Access type and read-only mode are set before the store name is added.
            aai = new SBWinCertStorage.TElWinCertStorage((SBBaseClasses.Component) null);
            try
            {
                (aai as SBWinCertStorage.TElWinCertStorage).AccessType = accessType;
                (aai as SBWinCertStorage.TElWinCertStorage).ReadOnly = readOnly;
                (aai as SBWinCertStorage.TElWinCertStorage).SystemStores.BeginUpdate();
                // Adding the store name is bracketed by BeginUpdate and EndUpdate. EndUpdate sits
                // in finally so the update bracket is always closed, even when Add fails.
                try
                {
                    
                    (aai as SBWinCertStorage.TElWinCertStorage).SystemStores.Add(storeName);
                }
                finally
                {
                    (aai as SBWinCertStorage.TElWinCertStorage).SystemStores.EndUpdate();
                }
            }
            catch (sbx200m)
            {
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                throw;
            }
            catch (Exception ex)
            {
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                sbx200h1.a(ex, "Failed to open the certificate storage");
            }
        }


        /// <summary>
        /// Opens a PKCS#11 module, optionally selects a slot and opens a session on it, and
        /// optionally logs in. The URL path names the module library, the user part picks the user
        /// type, the password part can carry the PIN, and query keys control the slot, read-only
        /// mode, login and library options.
        /// </summary>
        private void OpenPkcs11Storage(string A_0)
        {
            string url;
            string protocol = null, user = null, password = null, host = null, path = null, anchor = null, query = null;
            ushort port = 0;
            string[] parameters;
			int i, lastSlot;
			string paramKey;
			string paramValue;
            string paramString;
            int userType = 0;
            int requestedSlot;
            int selectedSlot;
            bool readOnly;
            bool selectSlot = true;
            bool login = true;
            string moduleName;
            string sessionPin;
            int attempt;
            int loginResult;
            SBPKCS11Base.TElPKCS11SessionInfo session = null;
            object smth;
			
			url = "pkcs11://" + A_0;
            SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref user, ref password, ref host, ref port, ref path, ref anchor, ref query);
			
			// An empty user or "user" maps to user type 1, and "so" or "admin" maps to 0. These
			// values are later passed to session.Login.
			if (user == "" || user == "user")
			{
				userType = 1;
			}
			else if (user == "so" || user == "admin")
			{
				userType = 0;
			}
			else
			{
				sbx200hu.b(28311560, "Unsupported user: " + user);
			}
			
			// -2 means "first slot with a token present", -1 means "no slot and no login", and any
			// other number names a slot index. Read-only sessions are the default here, unlike the
			// system and Apple stores.
			requestedSlot = -2;
            readOnly = true;
            paramString = query;
            if (SBStrUtils.__Global.StringStartsWith(paramString, "?"))
            {
                paramString = SBStrUtils.__Global.StringSubstring(paramString, 1);
            }

            parameters = SBStrUtils.__Global.StringSplit(paramString, '&', true);
            if (parameters != null)
            {
                for (i = 0; i < parameters.Length; i++)
                {
                    if (!SBStrUtils.__Global.StringSplitPV(parameters[i], out paramKey, out paramValue, '='))
                    {
                        paramKey = parameters[i];
                        paramValue = "";
                    }
                    if (paramKey == "slot")
                    {
                        // A slot value that does not parse falls back to -2, so it acts like no
                        // slot key at all.
                        requestedSlot = SBStrUtils.__Global.StrToIntDef(paramValue, -2);
                    }
                    else if (paramKey == "readonly")
                    {
                        readOnly = (SBStrUtils.__Global.StrToIntDef(paramValue, 1) != 0);
                    }
                    else if (paramKey == "login")
                    {
                        // Login is disabled only by "no" or "0", compared case-insensitively. Any
                        // other value, or no login key, leaves login on.
                        if (SBStrUtils.__Global.StringCompareIgnoreCase(paramValue, "no") == 0 ||
                            SBStrUtils.__Global.StringCompareIgnoreCase(paramValue, "0") == 0)
                        {
                            login = false;
                        }
                    }
                }
            }

            // With slot=-1 no session is opened, so login is forced off as well.
            if (requestedSlot == -1)
            {
                selectSlot = false;
                login = false;
            }
			
			// The path is normalized to a module name. Slashes are normalized, then one leading
			// and one trailing separator are removed.
			moduleName = path;
			if (!string.IsNullOrEmpty(moduleName))
			{
				moduleName = SBStrUtils.__Global.PathNormalizeSlashes(moduleName);
				
				if (moduleName[sbx200hu.j()] == '/' || moduleName[sbx200hu.j()] == '\\')
				{
					moduleName = SBStrUtils.__Global.StringSubstring(moduleName, 1);
				}
			}
			
			if (!string.IsNullOrEmpty(moduleName) &&
				(moduleName[moduleName.Length - sbx200hu.i()] == '/' ||
				moduleName[moduleName.Length - sbx200hu.i()] == '\\'))
			{
				moduleName = SBStrUtils.__Global.StringSubstring(moduleName, 0, moduleName.Length - 1);
			}
			
			// When sbx200hu.l returns false for the name, it is URL-decoded (for example "%20" to
			// a space) and checked once more. A second false gives code 28311576.
			if (!sbx200hu.l(moduleName))
			{
				moduleName = SBEncoding.__Global.URLDecode(moduleName, false);
				if (!sbx200hu.l(moduleName))
				{
					sbx200hu.b(28311576, "The module has not been found");
				}
			}

			// The provider and the storage are both created before the try block. The catch
			// handlers can then release both of them if configuration, opening, slot selection or
			// login fails.
			aak = new SBCryptoProvPKCS11.TElPKCS11CryptoProvider();
			aai = new SBPKCS11CertStorage.TElPKCS11CertStorage(null);
			
			try
			{
				(aai as SBPKCS11CertStorage.TElPKCS11CertStorage).CryptoProvider = aak;
				(aai as SBPKCS11CertStorage.TElPKCS11CertStorage).DLLName = moduleName;

                // Library options from the same query are applied before Open(), because settings
                // such as pointer size and NSS mode must be in place when the module is loaded.
                ApplyOptions(aai as SBPKCS11CertStorage.TElPKCS11CertStorage, parameters);
				
                (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Open();

                selectedSlot = -1;
                // Slots are scanned from index 0. For example, if slot 0 is empty and slot 1 holds
                // a token, the default of -2 selects 1, whereas slot=0 selects 0 even though it is
                // empty.
                if (selectSlot)
                {
                    lastSlot = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount - 1;
                    for (i = 0; i <= lastSlot; i++)
                    {
                        if ((requestedSlot == -2 &&
                            (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(i).TokenPresent) || requestedSlot == i)
                        {
                            selectedSlot = i;
                            break;
                        }
                    }

                    // A requested index past the last slot leaves selectedSlot at -1, and a chosen
                    // slot without a token is rejected too. Both cases report code 28311559.
                    if (selectedSlot == -1 || !(aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(selectedSlot).TokenPresent)
                    {
                        sbx200hu.b(28311559, "The slot has not been found or is empty");
                    }

                    // The session is opened with the read-only flag taken from the query, and
                    // activeSlot records the chosen slot for the PKCS11ActiveSlot config value.
                    session = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).OpenSession(selectedSlot, readOnly);

                    activeSlot = selectedSlot;
                }
                else
                {
                    activeSlot = -1;
                }

                if (login && (session != null))
                {
                    attempt = 0;
					sessionPin = password;
                    loginResult = 0;
					// The PIN comes from the URL password first and falls back to the PIN stored
					// through the "PIN" config value.
					if (string.IsNullOrEmpty(sessionPin) && !string.IsNullOrEmpty(pin))
					{
						sessionPin = pin;
					}
					
                    // The first attempt uses the known PIN if there is one, and each retry asks
                    // the owner again. For example, with authAttempts 3 and three failures with
                    // code 160, the loop ends with loginResult 160 and the error is reported. With
                    // authAttempts 0 the loop never runs and no login happens.
                    while (attempt < authAttempts)
                    {
                        if ((string.IsNullOrEmpty(sessionPin) && attempt == 0) || attempt > 0)
                        {
                            sessionPin = RequestPassword("PKCS#11 session PIN");
                        }

                        try
                        {
                            session.Login(userType, sessionPin);
                            loginResult = 0;
                            break;
                        }
                        catch (SBPKCS11Base.EElPKCS11Error ex)
                        {
                            loginResult = ex.ErrorCode;
                            // Codes 160, 161 and 257 count as a failed attempt and allow another
                            // try. Code 256 stops the loop and is not treated as a failure below.
                            // Any other code is rethrown and reaches the cleanup handlers.
                            if (ex.ErrorCode == 160 || ex.ErrorCode == 161 || ex.ErrorCode == 257)
                            {
                                attempt++;
                            }
                            else if (ex.ErrorCode == 256)
                            {
                                break;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // Only a final result other than 0 or 256 is reported, using the PKCS#11 error
                    // code itself.
                    if (loginResult != 0 && loginResult != 256)
                    {
                        sbx200hu.b(loginResult, "Failed to sign in to the storage");
                    }
                }
			}
			catch (sbx200m)
			{
				smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
				smth = aak; sbx200hu.a(ref smth); aak = (SBCryptoProv.TElCustomCryptoProvider) smth;
				throw;
			}
			catch (Exception ex)
			{
				smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
				smth = aak; sbx200hu.a(ref smth); aak = (SBCryptoProv.TElCustomCryptoProvider) smth;
				sbx200h1.a(ex, "Failed to open the certificate storage");
			}
        }

        /// <summary>
        /// Applies the library-level options from the PKCS#11 query to the storage. It is given the
        /// same pair list that OpenPkcs11Storage already scanned for slot, readonly and login, and
        /// keys unknown here are ignored.
        /// </summary>
        private void ApplyOptions(SBPKCS11CertStorage.TElPKCS11CertStorage A_0, string[] A_1)
        {
            int i;
            string p_key, p_value;
            int intDef;

            if (A_1 != null)
            {
                for (i = 0; i < A_1.Length; i++)
                {
                    
                    if (!SBStrUtils.__Global.StringSplitPV(A_1[i], out p_key, out p_value, '='))
                    {
                        p_key = A_1[i];
                        p_value = "";
                    }

                    // A value that does not parse counts as 1, so a bare "singlethreaded" key
                    // enables the mode.
                    if (p_key == "singlethreaded")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 1);
                        A_0.TrySingleThreadedMode = (intDef == 0) ? false : true;
                    }
                    else if (p_key == "accessmode")
                    {
                        // Only "full" selects full access; any other value, including an empty
                        // one, selects compatible mode.
                        if (SBStrUtils.__Global.StringCompareIgnoreCase(p_value, "full") == 0)
                        {
                            A_0.TokenAccessMode = SBPKCS11Base.TSBPKCS11TokenAccessMode.tamFull;
                        }
                        else
                        {
                            A_0.TokenAccessMode = SBPKCS11Base.TSBPKCS11TokenAccessMode.tamCompatible;
                        }
                    }
                    else if (p_key == "importfirst")
                    {
                        // "key", "cert" and "pubkey" pick an explicit import order, and any other
                        // value resets it to automatic.
                        if (SBStrUtils.__Global.StringCompareIgnoreCase(p_value, "key") == 0)
                        {
                            A_0.ImportOrder = SBPKCS11CertStorage.TSBPKCS11CertStorageImportOrder.csioKeyFirst;
                        }
                        else if (SBStrUtils.__Global.StringCompareIgnoreCase(p_value, "cert") == 0)
                        {
                            A_0.ImportOrder = SBPKCS11CertStorage.TSBPKCS11CertStorageImportOrder.csioCertificateFirst;
                        }
                        else if (SBStrUtils.__Global.StringCompareIgnoreCase(p_value, "pubkey") == 0)
                        {
                            A_0.ImportOrder = SBPKCS11CertStorage.TSBPKCS11CertStorageImportOrder.csioPublicKeyFirst;
                        }
                        else
                        {
                            A_0.ImportOrder = SBPKCS11CertStorage.TSBPKCS11CertStorageImportOrder.csioAuto;
                        }
                    }
                    else if (p_key == "ptrsize")
                    {
                        // Sizes and alignment are applied only when the value parses to something
                        // other than -1. An explicit -1 is therefore ignored in the same way as a
                        // non-number.
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, -1);
                        if (intDef != -1)
                        {
                            A_0.PlatformPointerSize = intDef;
                        }
                    }
                    else if (p_key == "intsize")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, -1);
                        if (intDef != -1)
                        {
                            A_0.PlatformLongIntSize = intDef;
                        }
                    }
                    else if (p_key == "alignment")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, -1);
                       
                        if (intDef != -1)
                        {
                            A_0.PlatformAlignment = intDef;
                        }
                    }
                    else if (p_key == "nssconfigdir")
                    {
                        // Each NSS key URL-decodes its value and switches the storage into NSS
                        // mode. A decode or assignment failure is swallowed, so that key is
                        // skipped while the remaining keys are still applied.
                        try
                        {
                            A_0.NSSParams.ConfigDir = SBEncoding.__Global.URLDecode(p_value, false);
                            A_0.NSSParams.UseNSSMode = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p_key == "nsscertprefix")
                    {
                        try
                        {
                            A_0.NSSParams.CertPrefix = SBEncoding.__Global.URLDecode(p_value, false);
                            A_0.NSSParams.UseNSSMode = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p_key == "nsskeyprefix")
                    {
                        try
                        {
                            A_0.NSSParams.KeyPrefix = SBEncoding.__Global.URLDecode(p_value, false);
                            A_0.NSSParams.UseNSSMode = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p_key == "nsssecmod")
                    {
                        try
                        {
                            A_0.NSSParams.SecMod = SBEncoding.__Global.URLDecode(p_value, false);
                            A_0.NSSParams.UseNSSMode = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p_key == "nssflags")
                    {
                        try
                        {
                            A_0.NSSParams.Flags = SBEncoding.__Global.URLDecode(p_value, false);
                            A_0.NSSParams.UseNSSMode = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p_key == "nssparamstr")
                    {
                        try
                        {
                            A_0.NSSParams.RawParamsStr = SBEncoding.__Global.URLDecode(p_value, false);
                            A_0.NSSParams.UseNSSMode = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p_key == "autorefreshslots")
                    {
                        // Flag keys default to 0 when the value does not parse. A bare key such as
                        // "autorefreshslots" therefore clears the flag rather than setting it, and
                        // only non-zero values set it.
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionAutoRefreshSlots, (intDef != 0));
                    }
                    else if (p_key == "createpubkeys")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionCreatePublicKeys, (intDef != 0));
                    }
                    else if (p_key == "uniqueids")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionUniqueIds, (intDef != 0));
                    }
                    else if (p_key == "nonotifications")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionNoNotifications, (intDef != 0));
                    }
                    else if (p_key == "smartkeysearch")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionSmartKeySearch, (intDef != 0));
                    }
                    else if (p_key == "noslotinfoupdates")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionNoSlotInfoUpdates, (intDef != 0));
                    }
                    else if (p_key == "inittemplateforfind")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionInitTemplateForFind, (intDef != 0));
                    }
                    else if (p_key == "usegetprocaddress")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionUseGetProcAddress, (intDef != 0));
                    }
                    else if (p_key == "autodetectalignment")
                    {
                        intDef = SBStrUtils.__Global.StrToIntDef(p_value, 0);
                        SetPkcs11OptionIf(A_0, OptionAutodetectAlignment, (intDef != 0));
                    }
                }
            }
        }

        /// <summary>
        /// Sets or clears one bit of PKCS11Options without touching the others. For example,
        /// starting from 0, setting OptionAutoRefreshSlots gives 1, then setting
        /// OptionSmartKeySearch gives 33, and then clearing OptionAutoRefreshSlots leaves 32.
        /// </summary>
        private void SetPkcs11OptionIf(SBPKCS11CertStorage.TElPKCS11CertStorage A_0, int A_1, bool A_2)
        {
            if (A_2)
            {
                A_0.PKCS11Options = A_0.PKCS11Options | A_1;
            }
            else
            {
                A_0.PKCS11Options = A_0.PKCS11Options & ~A_1;
            }
        }

        /// <summary>
        /// Connects to a KMIP server through a KMIP crypto provider and a universal storage. Host,
        /// port, user and password come from the URL, and the "encoder" query value sets the
        /// encoder type.
        /// </summary>
        private void OpenKmipStorage(string A_0)
        {
            int i;
            string url;
            string protocol = null, user = null, password = null, host = null, path = null, anchor = null, query = null;
            ushort port = 0;
            string[] parameters;
			string paramKey;
			string paramValue;
            int encoder = 0;
            
			url = "kmip://" + A_0;
            SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref user, ref password, ref host, ref port, ref path, ref anchor, ref query);
			
            // Only the encoder key is read here, parsed as an integer that defaults to 0. Other
            // keys are ignored.
            parameters = SBStrUtils.__Global.StringSplit(query, '&', true);
			
			if (parameters != null)
			{
				for (i = 0; i < parameters.Length; i++)
				{
					if (!SBStrUtils.__Global.StringSplitPV(parameters[i], out paramKey, out paramValue, '='))
					{
						paramKey = parameters[i];
						paramValue = "";
					}
					if (SBStrUtils.__Global.StringEquals(paramKey, "encoder", true))
					{
						encoder = SBStrUtils.__Global.StrToIntDef(paramValue, 0);
					}
				}
			}
		
			// KMIP uses aaj rather than aai. That choice is why every storage helper below
			// switches on the "kmip" location name.
			aak = new SBCryptoProvKMIP.TElKMIPCryptoProvider();
            aaj = new SBUniversalCertStorage.TElUniversalCertStorage();
            try
            {
                // The provider is attached and all provider properties are set before aaj.Open(),
                // so that the connection is made with these values.
                aaj.CryptoProvider = aak;
                aak.SetProviderProp((byte[]) SBCryptoProv.__Global.SB_PROVPROP_HOST, SBStrUtils.__Global.StrToUTF8(host));
             
                // When the URL has no port, port 5696 is used.
                if (port > 0)
                {
                    aak.SetProviderProp((byte[]) SBCryptoProv.__Global.SB_PROVPROP_PORT, SBCryptoProvUtils.__Global.GetBufferFromInteger(port));
                }
                else
                {
                    aak.SetProviderProp((byte[]) SBCryptoProv.__Global.SB_PROVPROP_PORT, SBCryptoProvUtils.__Global.GetBufferFromInteger(5696));
                }

                aak.SetProviderProp((byte[]) SBCryptoProv.__Global.SB_PROVPROP_ENCODER_TYPE, SBCryptoProvUtils.__Global.GetBufferFromInteger(encoder));
                aak.SetProviderProp((byte[]) SBCryptoProv.__Global.SB_PROVPROP_USERNAME, SBStrUtils.__Global.StrToUTF8(user));
                aak.SetProviderProp((byte[]) SBCryptoProv.__Global.SB_PROVPROP_PASSWORD, SBStrUtils.__Global.StrToUTF8(password));
                // Any exception, including sbx200m, releases the storage and the provider and is
                // passed to sbx200h1.a with an open-failure message.
                aaj.Open();
            }
            catch (Exception ex)
            {
                object smth;

                smth = aaj; sbx200hu.a(ref smth); aaj = (SBUniversalCertStorage.TElUniversalCertStorage) smth;
                smth = aak; sbx200hu.a(ref smth); aak = (SBCryptoProv.TElCustomCryptoProvider) smth;
            
                sbx200h1.a(ex, "Failed to open the certificate storage");
            }
        }

        /// <summary>
        /// Opens an Apple keychain storage. A path other than "/" replaces the default keychain
        /// list with that single keychain, and "keychainindex" opens a keychain by its position.
        /// </summary>
        private void OpenAppleStorage(string A_0)
        {
            string url;
            string protocol = null, user = null, password = null, host = null, path = null, anchor = null, query = null;
            ushort port = 0;
            string[] parameters;
			int i;
			string paramKey;
			string paramValue;
            string paramString;
            int keychainIndex;
            bool readOnly;
            object smth;
			
			url = "apple://" + A_0;
            SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref user, ref password, ref host, ref port, ref path, ref anchor, ref query);
			
            keychainIndex = -1;
            readOnly = false;
            paramString = query;
            if (SBStrUtils.__Global.StringStartsWith(paramString, "?"))
            {
                paramString = SBStrUtils.__Global.StringSubstring(paramString, 1);
            }
			
            parameters = SBStrUtils.__Global.StringSplit(paramString, '&', true);
            if (parameters != null)
            {
                for (i = 0; i < parameters.Length; i++)
                {
                    if (!SBStrUtils.__Global.StringSplitPV(parameters[i], out paramKey, out paramValue, '='))
                    {
                        paramKey = parameters[i];
                        paramValue = "";
                    }

                    // keychainIndex stays at -1, meaning no keychain is opened by index, unless
                    // the key is present. A bare or non-numeric keychainindex falls back to 0.
                    if (paramKey == "keychainindex")
                    {
                        // For example, "keychainindex=2" leads to OpenKeychainByIndex(2) below.
                        keychainIndex = SBStrUtils.__Global.StrToIntDef(paramValue, 0);
                    }
                    else if (paramKey == "readonly")
                    {
                        readOnly = (SBStrUtils.__Global.StrToIntDef(paramValue, 1) != 0);
                    }
                }
            }

            aai = new SBAppleCertStorage.TElAppleCertStorage((SBBaseClasses.Component) null);
            try
            {
                (aai as SBAppleCertStorage.TElAppleCertStorage).ReadOnly = readOnly;
                // An empty path or "/" keeps the storage's default keychain list.
                if (!string.IsNullOrEmpty(path) &&
                    !SBStrUtils.__Global.StringEquals(path, "/"))
                {
                    (aai as SBAppleCertStorage.TElAppleCertStorage).Keychains.Clear();
                    (aai as SBAppleCertStorage.TElAppleCertStorage).Keychains.Add(path);
                }

                if (keychainIndex >= 0)
                {
                    (aai as SBAppleCertStorage.TElAppleCertStorage).OpenKeychainByIndex(keychainIndex);
                }
            }
            catch (sbx200m)
            {
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                throw;
            }
            catch (Exception ex)
            {
                smth = aai; sbx200hu.a(ref smth); aai = (SBCustomCertStorage.TElCustomCertStorage) smth;
                sbx200h1.a(ex, "Failed to open the certificate storage");
            }
        }

        /// <summary>
        /// Asks the owner for a password, using the given text as the prompt. The values are passed
        /// through holders so that the FirePasswordNeeded handler can write back both the password
        /// and the cancel flag. Without an owner, the result is an empty string.
        /// </summary>
        private string RequestPassword(string A_0)
        {
            string[] passwordRef;
            bool[] cancelRef;
            bool cancel;
            string password = "";

            cancel = false;

            if (owner != null)
            {
                passwordRef = sbx200hu.o(password);
                cancelRef = sbx200hu.a(cancel);

                owner.FirePasswordNeeded(A_0, passwordRef, cancelRef);

                password = sbx200hu.a(passwordRef);
                cancel = sbx200hu.a(cancelRef);
            }
            // A cancel set by the handler is reported with code 1048582, so callers never receive
            // a password after a cancel.
            if (cancel)
            {
                sbx200hu.b(1048582, "Cancelled by the user");
            }
			
            return password;
        }

        /// <summary>
        /// Discards the entry list and creates one new entry per storage certificate, in storage
        /// order, linking each pair through their Tag properties. aag must already hold the
        /// location before this is called, because GetStorageCount and GetStorageCertificate use it
        /// to pick the storage.
        /// </summary>
        private void RebuildCertificates()
        {
            int i, last, index;
            sbx200v item;

            ClearCertificates();
            
            last = GetStorageCount() - 1;
            for (i = 0; i <= last; i++)
            {
                item = new sbx200v();
                try
                {
                    item.a(GetStorageCertificate(i));
                }
                catch (Exception)
                {
                    object smth;
            
                    smth = item; sbx200hu.a(ref smth); item = (sbx200v) smth;
                    throw;
                }
                
                // The index returned by aae.e is used to reach the new entry, and the two Tag
                // assignments create the two-way link that SyncCertificates and Remove compare by
                // reference.
                index = aae.e(item);
                aae.b(index).bj().Tag = GetStorageCertificate(i);
                GetStorageCertificate(i).Tag = aae.b(index);
            }
        }

        /// <summary>
        /// Brings the entry list back in line with the storage without rebuilding the entries that
        /// still match. The first pass drops entries whose tagged certificate is gone, and the
        /// second pass adds entries for certificates that have no entry yet. Both checks compare
        /// references, not certificate content.
        /// </summary>
        private void SyncCertificates()
        {
            int i, j, last, lastItem, index, position;
            sbx200v item;
            object tag;
            bool found;

            position = 0;
            // position is advanced only when the entry is kept, because RemoveAt shifts the next
            // entry into the same index.
            while (position < aae.Count)
            {
                tag = aae.b(position).bj().Tag;
                
                found = false;
                
                last = GetStorageCount() - 1;
                for (i = 0; i <= last; i++)
                {
                    if (tag == (object) GetStorageCertificate(i))
                    {
                        found = true;
                        break;
                    }
                }
                
                if (!found)
                {
                    aae.RemoveAt(position);
                }
                else
                {
                    position++;
                }
            }

            // New entries are appended at the end of the list. The entry order can therefore
            // differ from the storage order until the next RebuildCertificates.
            last = GetStorageCount() - 1;
            for (i = 0; i <= last; i++)
            {
                found = false;
                
                lastItem = aae.Count - 1;
                for (j = 0; j <= lastItem; j++)
                {
                    if (aae.b(j).bj().Tag == (object) GetStorageCertificate(i))
                    {
                        found = true;
                        break;
                    }
                }
                
                if (!found)
                {
                    item = new sbx200v();
                    try
                    {
                        item.a(GetStorageCertificate(i));
                    }
                    catch (Exception)
                    {
                        object smth;
            
                        smth = item; sbx200hu.a(ref smth); item = (sbx200v) smth;
                        throw;
                    }
                    
                    index = aae.e(item);
                    aae.b(index).bj().Tag = GetStorageCertificate(i);
                    GetStorageCertificate(i).Tag = aae.b(index);
                }
            }
        }

        private void ClearSelected()
        {
            aaf.Clear();
        }

        /// <summary>
        /// Refreshes PKCS#11 slot information and certificate contexts. It does nothing for other
        /// storage types, so Refresh can call it for every location.
        /// </summary>
        private void RefreshPkcs11Slots()
        {
            int i, last;
            
            if (aai is SBPKCS11CertStorage.TElPKCS11CertStorage)
            {
                // s() reports a storage with no loaded module before any slot is touched.
                s();
                last = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount - 1;
                for (i = 0; i <= last; i++)
                {
                    (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(i).Refresh();
                }
				
                // Certificate contexts are refreshed only when at least one session exists, and
                // only for session 0, which is the one OpenPkcs11Storage opens.
                if ((aai as SBPKCS11CertStorage.TElPKCS11CertStorage).SessionCount > 0)
                {
                    (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).RefreshCertificateContexts(
                        (aai as SBPKCS11CertStorage.TElPKCS11CertStorage)[0]);
                }
            }
        }

        /// <summary>
        /// Counts certificates in the active storage. The location name is compared
        /// case-insensitively, so "KMIP" and "kmip" both use aaj. The helpers below follow the same
        /// rule.
        /// </summary>
        private int GetStorageCount()
        {
            int result;
            
            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                result = aaj.Count;
            }
            else
            {
                result = aai.Count;
            }
            
            return result;
        }

        private SBX509.TElX509Certificate GetStorageCertificate(int A_0)
        {
            SBX509.TElX509Certificate result;

            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                result = aaj[A_0];
            }
            else
            {
                result = aai[A_0];
            }

            return result;
        }

        /// <summary>
        /// KMIP lookups must be universal lookups, because FindFirst and FindNext cast the lookup
        /// to that type when the location is "kmip".
        /// </summary>
        private SBCustomCertStorage.TElCertificateLookup CreateLookup()
        {
            SBCustomCertStorage.TElCertificateLookup result;

            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                result = new SBUniversalCertStorage.TElUniversalCertificateLookup(null);
            }
            else
            {
                result = new SBCustomCertStorage.TElCertificateLookup((SBBaseClasses.Component) null);
            }
			
            return result;
        }

        /// <summary>
        /// Returns the index of the first certificate that matches the lookup. Select treats a
        /// negative result as "no match".
        /// </summary>
        private int FindFirst(SBCustomCertStorage.TElCertificateLookup A_0)
        {
            int result;

            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                result = aaj.FindFirst(A_0 as SBUniversalCertStorage.TElUniversalCertificateLookup);
            }
            else
            {
                result = aai.FindFirst(A_0);
            }

            return result;
        }

        private int FindNext(SBCustomCertStorage.TElCertificateLookup A_0)
        {
            int result;

            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                result = aaj.FindNext(A_0 as SBUniversalCertStorage.TElUniversalCertificateLookup);
            }
            else
            {
                result = aai.FindNext(A_0);
            }

            return result;
        }

        private SBX509.TElX509CertificateChain BuildChain(SBX509.TElX509Certificate A_0)
        {
            SBX509.TElX509CertificateChain result;

            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                result = aaj.BuildChain(A_0);
            }
            else
            {
                result = aai.BuildChain(A_0);
            }

            return result;
        }

        /// <summary>
        /// Adds a certificate to the active storage and then creates an entry for the stored copy.
        /// The Apple branch first asks the owner for a password whenever the certificate carries a
        /// private key.
        /// </summary>
        private void AddToStorage(SBX509.TElX509Certificate A_0)
        {
            int i, index;
            sbx200v item;

            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                aaj.Add(A_0, true);
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "apple") == 0)
            {
                if (A_0.PrivateKeyExists)
                {
                    (aai as SBAppleCertStorage.TElAppleCertStorage).LastPassword = RequestPassword("Write password for adding certificate to Apple storage");
                }

                (aai as SBAppleCertStorage.TElAppleCertStorage).Add(A_0, true, false);
            }
            else
            {
                aai.Add(A_0, true);
            }

            // Scans from the last index down for a storage certificate whose Tag equals
            // sbx200in.a() and that is the same certificate as A_0. Only the first one found gets
            // an entry and links. Callers then run SyncCertificates, which covers any certificate
            // this scan did not link.
            for (i = GetStorageCount() - 1; i >= 0; i--)
            {
                if ((GetStorageCertificate(i).Tag == sbx200in.a())
                    && GetStorageCertificate(i).SameCertificate(A_0))
                {
                    item = new sbx200v();
                    try
                    {
                        item.a(A_0);
                    }
                    catch (Exception)
                    {
                        object smth;
            
                        smth = item; sbx200hu.a(ref smth); item = (sbx200v) smth;
                        throw;
                    }

                    index = aae.e(item);
                    aae.b(index).bj().Tag = GetStorageCertificate(i);
                    GetStorageCertificate(i).Tag = aae.b(index);
                    break;
                }
            }
        }

        /// <summary>
        /// A_0 is a storage index, not an entry index. Remove finds the storage index by matching
        /// the entry's Tag before calling this.
        /// </summary>
        private void RemoveFromStorage(int A_0)
        {
            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                aaj.Remove(A_0);
            }
            else
            {
                aai.Remove(A_0);
            }
        }

        private void ClearStorage()
        {
            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "kmip") == 0)
            {
                aaj.Clear();
            }
            else
            {
                aai.Clear();
            }
        }

        private string GetTempPath()
        {
            return tempPath;
        }

        private void SetTempPath(string A_0)
        {
            tempPath = A_0;
        }

        #endregion

        #region Protected

        /// <summary>
        /// Reads a named configuration value. sbx200hu.p must split the name into exactly two
        /// parts, a name and an index text; anything else returns an empty string. Slot values
        /// require a non-negative index and otherwise fall through to the base class.
        /// </summary>
        protected override string a7(string A_0)
        {
            string name;
            int index;
            string[] parts;
            string result = "";
			
			parts = sbx200hu.p(A_0);
			
			if (parts == null || parts.Length != 2)
			{
				return result;
			}
			
            name = parts[0];
            // An empty index part gives -1, which skips every indexed slot name.
            if (!string.IsNullOrEmpty(parts[1]))
			{
			    index = (int) sbx200hu.a(parts[1], -1L);
			}
			else
			{
			    index = -1;
			}
			
            if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
            {
                result = bl(aa());
            }
			else if (SBStrUtils.__Global.StringEquals(name, "AuthAttempts", true))
            {
                result = base.f(authAttempts);
            }
			else if (SBStrUtils.__Global.StringEquals(name, "PKCS11SlotCount", true))
            {
                result = base.f(t());
            }
			else if (SBStrUtils.__Global.StringEquals(name, "PKCS11ActiveSlot", true))
            {
                result = base.f(u());
            }
			else if (SBStrUtils.__Global.StringEquals(name, "NewUserPIN", true))
            {
                result = bl(v());
            }
			else if (SBStrUtils.__Global.StringEquals(name, "PIN", true))
            {
                result = bl(w());
            }
			else if (SBStrUtils.__Global.StringEquals(name, "NewPIN", true))
            {
                result = bl(x());
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotLoggedIn"))
            {
                // Indexed slot names are matched by prefix. Each one calls a slot accessor below,
                // which checks the index against the slot count. For example, PKCS11SlotTokenLabel
                // with index 1 calls k(1) and returns slot 1's token label.
                result = ai(c(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotPinNeeded"))
            {
                result = ai(d(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotReadOnly"))
            {
                result = ai(f(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotVendorID"))
            {
                result = bl(g(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotDescription"))
            {
                result = bl(h(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotTokenPresent"))
            {
                result = ai(i(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotTokenVendorID"))
            {
                result = bl(j(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotTokenLabel"))
            {
                result = bl(k(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotTokenModel"))
            {
                result = bl(l(index));
            }
			else if (index >= 0 && SBStrUtils.__Global.StringStartsWith(name, "PKCS11SlotTokenSerial"))
            {
                result = bl(m(index));
            }
            else
            {
                // Names this class does not handle are passed to the base implementation.
                result = base.a7(A_0);
            }
			
            return result;
        }
		
		/// <summary>
		/// Writes a named configuration value. The three PIN names call the PKCS#11 methods below,
		/// so NewUserPIN and NewPIN act on the token at once instead of only being stored.
		/// </summary>
		protected override void a8(string A_0, string A_1)
		{
			if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true))
            {
                m(bm(A_1));
            }
			else if (SBStrUtils.__Global.StringEquals(A_0, "AuthAttempts", true))
            {
                // The value is parsed by a with 1 as the second argument.
                authAttempts = (int) a(A_1, 1L);
            }
			else if (SBStrUtils.__Global.StringEquals(A_0, "NewUserPIN", true))
            {
                j(bm(A_1));
            }
			else if (SBStrUtils.__Global.StringEquals(A_0, "PIN", true))
            {
                k(bm(A_1));
            }
			else if (SBStrUtils.__Global.StringEquals(A_0, "NewPIN", true))
            {
                l(bm(A_1));
            }
            else
            {
			    base.a8(A_0, A_1);
            }
		}


        /// <summary>
        /// Shared precondition for every PKCS#11 accessor. The storage must be open, must be a
        /// PKCS#11 storage (code 28311577 otherwise) and must have a loaded module. The accessors
        /// then cast aai without checking it again.
        /// </summary>
        protected void s()
        {
            if (aai == null)
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
            else if (!(aai is SBPKCS11CertStorage.TElPKCS11CertStorage))
            {
                sbx200hu.b(28311577, "The storage type does not support this feature");
            }
            else if ((aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module == null)
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
        }
		
        /// <summary>
        /// Slot count of the loaded module, exposed as the PKCS11SlotCount config value.
        /// </summary>
        protected int t()
        {
            s();
            return (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount;
        }

        /// <summary>
        /// Returns the slot chosen at open time, or -1 when no slot was selected.
        /// </summary>
        protected int u()
        {
            s();
            return activeSlot;
        }

        /// <summary>
        /// Each slot accessor from here to m(int) checks 0 &lt;= index &lt; SlotCount and reads one
        /// property of that slot. An out-of-range index is reported with code 28311559 and
        /// otherwise leaves the default result.
        /// </summary>
        protected bool c(int A_0)
        {
            bool result = false;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).LoggedIn;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected bool d(int A_0)
        {
            bool result = false;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).PinNeeded();
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }
		
        protected bool f(int A_0)
        {
            bool result = false;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).ReadOnly;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected string g(int A_0)
        {
            string result = null;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).SlotManufacturerID;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected string h(int A_0)
        {
            string result = null;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).SlotDescription;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected bool i(int A_0)
        {
            bool result = false;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).TokenPresent;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected string j(int A_0)
        {
            string result = null;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).TokenManufacturerID;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected string k(int A_0)
        {
            string result = null;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).TokenLabel;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected string l(int A_0)
        {
            string result = null;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).TokenModel;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        protected string m(int A_0)
        {
            string result = null;
			
            s();
            if ((A_0 >= 0) && (A_0 < (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.SlotCount))
            {
                result = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).Module.get_Slot(A_0).TokenSerial;
            }
            else
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
			
            return result;
        }

        /// <summary>
        /// NewUserPIN is effectively write-only. Reading it checks the storage state and returns
        /// "".
        /// </summary>
        protected string v()
        {
            string value;
            
            s();
            value = "";
			
            return value;
        }

        /// <summary>
        /// Returns the stored PIN, which may have been set even before a storage was opened.
        /// </summary>
        protected string w()
        {
            string value;
			
            s();
            value = pin;
			
            return value;
        }		

        protected string x()
        {
            string value;
			
            s();
            value = "";
			
            return value;
        }
		
        /// <summary>
        /// Initializes the user PIN through session 0 with InitPIN. At least one session must
        /// exist, otherwise code 1048579 is reported. Any failure is wrapped with "Operation
        /// failed".
        /// </summary>
        protected void j(string A_0)
        {
            SBPKCS11Base.TElPKCS11SessionInfo oSession;

            s();
            if ((aai as SBPKCS11CertStorage.TElPKCS11CertStorage).SessionCount < 1)
            {
                sbx200hu.b(1048579, "No active session available");
            }
			
            try
            {
                oSession = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage)[0];
				
                oSession.InitPIN(A_0);
            }
            catch (Exception ex)
            {
                sbx200h1.a(ex, "Operation failed");
            }
        }
		
        /// <summary>
        /// Stores the PIN and also sets it as the operation PIN on the crypto provider and on the
        /// provider of session 0 when those are PKCS#11 providers. Unlike the other PIN methods it
        /// does not call s(), so it can be set before the storage is opened.
        /// </summary>
        protected void k(string A_0)
        {
            pin = A_0;
			
            if (aak is SBCryptoProvPKCS11.TElPKCS11CryptoProvider)
            {
                ((aak as SBCryptoProvPKCS11.TElPKCS11CryptoProvider).Options as SBCryptoProvPKCS11.TElPKCS11CryptoProviderOptions).OperationPIN = pin;
            }
            // The session's provider is updated separately because it may be a different object
            // from aak.
            if (aai is SBPKCS11CertStorage.TElPKCS11CertStorage
                && (aai as SBPKCS11CertStorage.TElPKCS11CertStorage).SessionCount > 0
                && (aai as SBPKCS11CertStorage.TElPKCS11CertStorage)[0].CryptoProvider is SBCryptoProvPKCS11.TElPKCS11CryptoProvider)
            {
                ((aai as SBPKCS11CertStorage.TElPKCS11CertStorage)[0].CryptoProvider.Options as SBCryptoProvPKCS11.TElPKCS11CryptoProviderOptions).OperationPIN = pin;
            }
        }

        /// <summary>
        /// Changes the PIN on session 0, passing the stored PIN as the current one and A_0 as the
        /// new one. It needs an open session, just like j(string).
        /// </summary>
        protected void l(string A_0)
        {
            SBPKCS11Base.TElPKCS11SessionInfo oSession;

            s();
            if ((aai as SBPKCS11CertStorage.TElPKCS11CertStorage).SessionCount < 1)
            {
                sbx200hu.b(1048579, "No active session available");
            }
			
            try
            {
                oSession = (aai as SBPKCS11CertStorage.TElPKCS11CertStorage)[0];
				
                oSession.SetPIN(pin, A_0);
            }
            catch (Exception ex)
            {
                sbx200h1.a(ex, "Operation failed");
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected string aa()
        {
            return GetTempPath();
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void m(string A_0)
        {
            SetTempPath(A_0);
        }

        #endregion

        #region Public

        /// <summary>
        /// The storage counts as open when either storage field is set. Close and FreeStorages null
        /// both fields.
        /// </summary>
        public bool ab()
        {
            return (aai != null) || (aaj != null);
        }

        public sbx200t ad()
        {
            return aae;
        }

        public sbx200t ag()
        {
            return aaf;
        }

        public string an()
        {
            return aah;
        }

        public string ao()
        {
            return aag;
        }

        public sbx200v ap()
        {
            return pinnedCert;
        }

        /// <summary>
        /// Replaces the pinned certificate only when A_0 is a different reference from the current
        /// one. The old value is passed to sbx200hu.a and the field is nulled in finally.
        /// </summary>
        public void a(sbx200v A_0)
        {
            if ((object) A_0 != (object) pinnedCert)
            {
                if (pinnedCert != null)
                {
                    try
                    {
                        object smth;
            
                        smth = pinnedCert; sbx200hu.a(ref smth); pinnedCert = (sbx200v) smth;
                    }
                    finally
                    {
                        pinnedCert = null;
                    }
                }
                
                // The field ends up holding a new sbx200v that is filled through g, never A_0
                // itself. Passing null just clears the pin.
                if (A_0 != null)
                {
                    pinnedCert = new sbx200v();
                    pinnedCert.g((sbx200ge) A_0);
                }
            }
        }

        /// <summary>
        /// Creates empty entry and selection lists with no storage open. authAttempts starts at 1,
        /// the PIN at "" and activeSlot at -1. The owner is kept only when A_0 is an sbx200a0.
        /// </summary>
        public sbx200a1(object A_0, object A_1) : base(A_0, A_1)
        {
            aae = new sbx200t();
            aai = null;
            aaj = null;
            
            aaf = new sbx200t();
            
			if (A_0 is sbx200a0)
			{
				owner = (sbx200a0) A_0;
			}

            pinnedCert = null;
            
            authAttempts = 1;
            
            pin = "";
			
            activeSlot = -1;
			
            sbx200id.a().h();
        }

        /// <summary>
        /// Teardown order: the lists are emptied and the storages released before the lists and the
        /// pinned certificate are passed to sbx200hu.a, and the base teardown runs last.
        /// </summary>
        public override void a9()
        {
            ClearSelected();
            ClearCertificates();
			FreeStorages();
			object smth;

			smth = aae; sbx200hu.a(ref smth); aae = (sbx200t) smth;
			smth = aaf; sbx200hu.a(ref smth); aaf = (sbx200t) smth;
            
			smth = pinnedCert; sbx200hu.a(ref smth); pinnedCert = (sbx200v) smth;
			
            base.a9();
        }

        /// <summary>
        /// CreateNew. A_0 is the location and A_1 the identifier, and only memory (or an empty
        /// location), file and apple are supported. Creating while a storage is open is reported
        /// with code 1048579.
        /// </summary>
        [sbx200hr("CreateNew")]
        public void a(string A_0, string A_1)
        {
            if (au())
            {
                sbx200hu.b(1048579, "The storage is already open");
            }
			
            // The location match ignores case, and an empty location string means memory.
            if (SBStrUtils.__Global.StringCompareIgnoreCase(A_0, "memory") == 0 || SBStrUtils.__Global.StringCompareIgnoreCase(A_0, "") == 0)
            {
                CreateMemoryStorage();
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(A_0, "file") == 0)
            {
                CreateFileStorage(A_1);
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(A_0, "apple") == 0)
            {
                CreateAppleStorage(A_1);
            }
            else
            {
                sbx200hu.b(28311561, "Unsupported storage location");
            }

            // aag is assigned before RebuildCertificates because the storage helpers read it
            // through ay(). aah is set only after the rebuild.
            aag = A_0;
            RebuildCertificates();
            aah = A_1;
        }

        [sbx200hr("Open")]
        public void n(string A_0)
        {
            string location, id;
            int pos;

            if (au())
            {
                sbx200hu.b(1048579, "The storage is already open");
            }
            activeSlot = -1;
			
            ClearSelected();
			
            // When sbx200hu.u holds for the argument, a memory storage is opened with an empty id.
            if (sbx200hu.u(A_0))
            {
                location = "memory";
                id = "";
            }
            else
            {
				pos = SBStrUtils.__Global.StringIndexOf(A_0, "://");
                if (pos >= 0)
                {
                    location = SBStrUtils.__Global.StringSubstring(A_0, 0, pos - 0);
                    id = SBStrUtils.__Global.StringSubstring(A_0, pos + 3);
                }
                else
                {
                    location = "file";
                    id = A_0;
                }
            }
			
            if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "memory") == 0 || SBStrUtils.__Global.StringCompareIgnoreCase(location, "") == 0)
            {
                OpenMemoryStorage();
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "file") == 0)
            {
                OpenFileStorage(id);
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "system") == 0)
            {
                OpenSystemStorage(id);
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "pkcs11") == 0)
            {
                OpenPkcs11Storage(id);
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "kmip") == 0)
            {
                OpenKmipStorage(id);
            }
            else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "apple") == 0)
            {
                OpenAppleStorage(id);
            }
            else
            {
                sbx200hu.b(28311561, "Unsupported storage location");
            }
            // The location is recorded before the rebuild, as in CreateNew, so that KMIP reads
            // come from aaj.
            aag = location;
            RebuildCertificates();
            
            // Only the part after "://" is recorded as the id;
            // Close uses it as the file path for file stores.
            aah = id;
        }

        /// <summary>
        /// Close. When A_0 is true and the location is "file", the memory contents are first
        /// written to aah in the format recorded at open or create time. The storages are then
        /// released whatever the location.
        /// </summary>
        [sbx200hr("Close")]
        public void a(bool A_0)
        {
            System.IO.Stream file;
            string password;
            object smth;
			
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
			
            // Saving applies only to file locations. Memory, system, PKCS#11, KMIP and Apple
            // storages are closed without any write.
            if (SBStrUtils.__Global.StringCompareIgnoreCase(ay(), "file") == 0 && A_0)
            {
                switch (fileFormat)
                {
                    case FormatSingleCertificate:
                        // A single-certificate file can only be saved when the storage holds
                        // exactly one certificate. Otherwise code 28311571 is reported before
                        // anything is written.
                        if (aai.Count != 1)
                        {
                            sbx200hu.b(28311571, "Storage of this type can only contain one certificate");
                        }

                        aai[0].SaveToFile(aah, "", 1);
                        break;
						
                    case FormatPem:
                        password = RequestPassword("Write password for PEM file");
                        // PEM and PFX ask the owner for a write password first. The stream opened
                        // on aah through sbx200hu.m is released in finally even when saving fails.
                        file = sbx200hu.m(aah);

                        try
                        {
                            aai.SaveToStreamPEM(file, password);
                        }
                        finally
                        {
                            smth = file; sbx200hu.a(ref smth); file = (System.IO.Stream) smth;
                        }
                            
                        break;
						
					case FormatPfx:
                        password = RequestPassword("Write password for PFX file");
                        file = sbx200hu.m(aah);

                        try
                        {
                            aai.SaveToStreamPFX(file, password);
                        }
                        finally
                        {
                            smth = file; sbx200hu.a(ref smth); file = (System.IO.Stream) smth;
                        }
                        break;
						
					case FormatPkcs7:
                        file = sbx200hu.m(aah);
                        try
                        {
                            aai.SaveToStreamPKCS7(file);
                        }
                        finally
                        {
                            smth = file; sbx200hu.a(ref smth); file = (System.IO.Stream) smth;
                        }
                            
                        break;
						
					default:
                        sbx200hu.b(28311561, "Unsupported certificate storage format");
                        break;
                }
            }

            // The storage fields are nulled in finally, so the object reports itself closed even
            // if releasing a storage fails.
            try
            {
                ClearSelected();
                ClearCertificates();
                
                FreeStorages();
                activeSlot = -1;
            }
            finally
            {
                aai = null;
                aaj = null;
            }
        }

        /// <summary>
        /// Refresh. It refreshes PKCS#11 slots when that storage type is open and then rebuilds the
        /// entry list from scratch, which drops the old entries and their links.
        /// </summary>
        [sbx200hr("Refresh")]
        public void aq()
        {
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }

            ClearSelected();
            
            RefreshPkcs11Slots();
            RebuildCertificates();
        }

        /// <summary>
        /// Select. A_0 is "*" or a list of property:value conditions separated by '|'. A_1 keeps
        /// only certificates with a private key, and A_2 caps the number of results, where 0 or a
        /// negative value means no cap. The matches replace the selection list.
        /// </summary>
        [sbx200hr("Select")]
        public void a(string A_0, bool A_1, int A_2)
        {
            string[] conditions;
			string[] condition;
            string property, value;
			int index, found, last;
			long keyUsage;
            int hashLength;
            SBCustomCertStorage.TElCertificateLookup lookup;
            sbx200v item;
            object smth;
			
			if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
			
            ClearSelected();
			
			if (A_0 != "*")
			{
                // For example, "issuer:Root CA|keyusage:5" gives two conditions. A condition that
                // does not split into exactly two parts on ':' is skipped, including one whose
                // value contains another ':'.
                conditions = SBStrUtils.__Global.StringSplit(A_0, '|', true);

                if (conditions != null && conditions.Length > 0)
				{
					lookup = CreateLookup();
					
					try
					{
						lookup.Criteria = 0;
						
						for (index = 0; index < conditions.Length; index++)
						{
							condition = SBStrUtils.__Global.StringSplit(conditions[index], ':', true);
							
							// Each known property fills one lookup field and adds its criteria
							// bit. Property names ignore case, and both the name and the value are
							// trimmed.
							if (condition != null && condition.Length == 2)
							{
								property = SBStrUtils.__Global.StringTrim(condition[0]);
								value = SBStrUtils.__Global.StringTrim(condition[1]);
								if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "cakeyid") == 0)
								{
									lookup.AuthorityKeyIdentifier = SBEncoding.__Global.Base16DecodeString(value);
									lookup.Criteria = lookup.Criteria + 64;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "subjectkeyid") == 0)
								{
									lookup.SubjectKeyIdentifier = SBEncoding.__Global.Base16DecodeString(value);
									lookup.Criteria = lookup.Criteria + 128;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "serialnumber") == 0)
								{
									lookup.SerialNumber = SBEncoding.__Global.Base16DecodeString(value);
									lookup.Criteria = lookup.Criteria + 1024;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "keyusage") == 0)
								{
									// The keyusage value is parsed by sbx200hu.a, which defaults
									// to 0, and converted by sbx200h2.k before being set on the
									// lookup.
									keyUsage = sbx200hu.a(value, 0L);
									lookup.KeyUsage = sbx200h2.k((int) keyUsage);
									lookup.Criteria = lookup.Criteria + 256;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "fingerprint") == 0)
								{
                                    lookup.CertificateHash = SBEncoding.__Global.Base16DecodeString(value);
									if (lookup.CertificateHash != null)
									{
										hashLength = lookup.CertificateHash.Length;
									}
									else
									{
										hashLength = 0;
									}
									
									// The hash algorithm is chosen from the decoded fingerprint
									// length: 16 bytes gives HashAlgorithmMd5, 20 SHA-1, 32
									// SHA-256 and 64 SHA-512. A 40-character hex string, for
									// instance, decodes to 20 bytes and selects SHA-1.
									switch (hashLength)
									{
										case 16:
											lookup.CertificateHashAlgorithm = HashAlgorithmMd5;
											break;
										case 20:
											lookup.CertificateHashAlgorithm = HashAlgorithmSha1;
											break;
										case 32:
											lookup.CertificateHashAlgorithm = HashAlgorithmSha256;
											break;
										case 64: 
											lookup.CertificateHashAlgorithm = HashAlgorithmSha512;
											break;
										default:
                                            lookup.CertificateHashAlgorithm = HashAlgorithmUnknown;
											break;
									}
									lookup.Criteria = lookup.Criteria + 4096;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "email") == 0)
								{
									lookup.EmailAddresses.Add(value);
									lookup.Criteria = lookup.Criteria + 512;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "subject") == 0)
								{
                                    // A subject value without '=' is taken as a bare common name,
                                    // so "subject:Test" matches CN=Test. A value containing '=' is
                                    // parsed as a full DN string. The issuer branch below follows
                                    // the same rule.
                                    if (SBStrUtils.__Global.StringIndexOf(value, '=') < 0)
                                    {
                                        lookup.SubjectRDN.Add((byte[]) SBConstants.__Global.SB_CERT_OID_COMMON_NAME,
                                                              SBStrUtils.__Global.StrToUTF8(value), 0);
                                    }
                                    else
                                    {
                                        lookup.SubjectRDN.LoadFromDNString(value, true);
                                    }

									lookup.Criteria = lookup.Criteria + 2;
								}
								else if (SBStrUtils.__Global.StringCompareIgnoreCase(property, "issuer") == 0)
								{
									if (SBStrUtils.__Global.StringIndexOf(value, '=') < 0)
									{
										lookup.IssuerRDN.Add((byte[]) SBConstants.__Global.SB_CERT_OID_COMMON_NAME,
                                            SBStrUtils.__Global.StrToUTF8(value), 0);
									}
									else
									{
										lookup.IssuerRDN.LoadFromDNString(value, true);
									}
									
									lookup.Criteria = lookup.Criteria + 1;
								}
							}
						}

                        // Matches are walked with FindFirst and FindNext until a negative index.
                        // Certificates rejected by the private-key filter do not count toward the
                        // cap. The lookup is released in finally.
                        lookup.Options = 4;
						found = FindFirst(lookup);
						while (found >= 0)
						{
							if (!A_1 || GetStorageCertificate(found).PrivateKeyExists)
							{
								item = new sbx200v();
								try
								{
									item.a(GetStorageCertificate(found));
								}
								catch (Exception)
								{
									smth = item; sbx200hu.a(ref smth); item = (sbx200v) smth;
									throw;
								}
								
								aaf.e(item);
							
								// For example, with A_2 = 2 the loop stops as soon as the second
								// match has been added.
								if (A_2 > 0 && aaf.Count >= A_2)
								{
									break;
								}
							}
							
							found = FindNext(lookup);
						}
					}
					finally
					{
                        smth = lookup; sbx200hu.a(ref smth); lookup = (SBCustomCertStorage.TElCertificateLookup) smth;
					}
				}
			}
			else
			{
				// "*" skips the lookup and walks every storage certificate in storage order,
				// applying the same private-key filter and cap.
				last = GetStorageCount() - 1;
				for (index = 0; index <= last; index++)
				{
					if (!A_1 || GetStorageCertificate(index).PrivateKeyExists)
					{
						item = new sbx200v();
						try
						{
							item.a(GetStorageCertificate(index));
						}
						catch (Exception)
						{
							smth = item; sbx200hu.a(ref smth); item = (sbx200v) smth;
							throw;
						}
						
						aaf.e(item);
						
						if (A_2 > 0 && aaf.Count >= A_2)
						{
							break;
						}
					}
				}
			}
        }

        /// <summary>
        /// SelectChain. A_0 is a storage index. The chain built for that certificate replaces the
        /// selection, one item per chain element in chain order.
        /// </summary>
        [sbx200hr("SelectChain")]
        public void n(int A_0)
        {
			int i, last;
            SBX509.TElX509Certificate cert;
            SBX509.TElX509CertificateChain chain;
            sbx200v item;
            
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
			
            ClearSelected();
			
            cert = GetStorageCertificate(A_0);
            chain = BuildChain(cert);
            try
            {
                last = chain.Count - 1;
                for (i = 0; i <= last; i++)
                {
                    item = new sbx200v();
                    try
                    {
                        item.a(chain[i]);
                    }
                    catch (Exception)
                    {
                        object smth;

                        smth = item; sbx200hu.a(ref smth); item = (sbx200v) smth;
                        throw;
                    }
                    
                    aaf.e(item);
                }
            }
            finally
            {
                // The chain object is released in finally, after every element has been added to
                // the selection.
                object smth;

                smth = chain; sbx200hu.a(ref smth); chain = (SBX509.TElX509CertificateChain) smth;
            }
        }

        /// <summary>
        /// AddPinned. A certificate must have been pinned first through a(sbx200v), otherwise code
        /// 1048578 is reported.
        /// </summary>
        [sbx200hr("AddPinned")]
        public void @as()
        {
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
            
            if (av() == null)
            {
                sbx200hu.b(1048578, "This operation requires a certificate to be pinned");
            }
            
            ClearSelected();
            // The pinned item's bj() is cast to an X.509 certificate and added. SyncCertificates
            // then brings the entry list up to date.
            AddToStorage((SBX509.TElX509Certificate) av().bj());
            SyncCertificates();
        }

        /// <summary>
        /// Add. The bytes are loaded as a certificate in any supported encoding, first without a
        /// password. A null array is passed with length 0.
        /// </summary>
        [sbx200hr("Add")]
        public void a(byte[] A_0)
        {
            int result;
            SBX509.TElX509Certificate cert;
            string password;
            
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
            
            ClearSelected();
			
            cert = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase) null);
            try
            {
                result = cert.LoadFromBufferAuto(A_0, 0, A_0 != null ? A_0.Length : 0, "");
				
                // Results 7426 and 7955 lead to one password request and a single retry with the
                // answer.
                if (result == 7426 || result == 7955)
                {
                    password = RequestPassword("Read password for certificate file");
                    result = cert.LoadFromBufferAuto(A_0, 0, A_0 != null ? A_0.Length : 0, password);
                }

                // Any non-zero result after the optional retry is reported with code 28311558,
                // whatever the failure actually was.
                if (result != 0)
                {
                    sbx200hu.b(28311558, "Invalid password");
                }

                AddToStorage(cert);
                SyncCertificates();
            }
            finally
            {
                // The loaded certificate object is released in finally after AddToStorage has
                // added it to the storage.
                object smth;

                smth = cert; sbx200hu.a(ref smth); cert = (SBX509.TElX509Certificate) smth;
            }
        }

        /// <summary>
        /// AddFromFile. Works like Add but reads from the file path A_0, with the same two-step
        /// password handling and error reporting.
        /// </summary>
        [sbx200hr("AddFromFile")]
        public void o(string A_0)
        {
            SBX509.TElX509Certificate cert;
            int result;
            string pwd;
            
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
            
            ClearSelected();
            cert = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase) null);
            try
            {
                result = cert.LoadFromFileAuto(A_0, "");
                if (result == 7426 || result == 7955)
                {
                    pwd = RequestPassword("Read password for certificate file");
                    result = cert.LoadFromFileAuto(A_0, pwd);
                }
				
                if (result != 0)
                {
                    sbx200hu.b(28311558, "Invalid password");
                }

                AddToStorage(cert);
                SyncCertificates();
            }
            finally
            {
                object smth;

                smth = cert; sbx200hu.a(ref smth); cert = (SBX509.TElX509Certificate) smth;
            }
        }

        /// <summary>
        /// AddFromStream. Works like Add but reads from a stream. A null stream still reaches the
        /// loader, and startPos is 0 in that case.
        /// </summary>
        [sbx200hr("AddFromStream")]
        public void a(System.IO.Stream A_0)
        {
            SBX509.TElX509Certificate cert;
            int result;
            string pwd;
            System.IO.Stream ss;
            
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
            
            ClearSelected();
            cert = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase) null);
            try
            {
                ss = A_0;
                // The start position is recorded only for seekable streams. A non-seekable stream
                // is read again from wherever the first attempt stopped.
                long startPos = (ss != null && ss.CanSeek) ? ss.Position : 0;
                result = cert.LoadFromStreamAuto(ss, "", 0);
				
                if (result == 7426 || result == 7955)
                {
                    pwd = RequestPassword("Read password for certificate file");
                    // The retry reads the stream again from where the first attempt started.
                    if (ss != null && ss.CanSeek)
                    {
                        ss.Position = startPos;
                    }
                    result = cert.LoadFromStreamAuto(ss, pwd, 0);
                }
				
                if (result != 0)
                {
                    sbx200hu.b(28311558, "Invalid password");
                }

                AddToStorage(cert);
                SyncCertificates();
            }
            finally
            {
                object smth;

                smth = cert; sbx200hu.a(ref smth); cert = (SBX509.TElX509Certificate) smth;
            }
        }

        /// <summary>
        /// Remove. A_0 indexes the entry list, but its range is checked against the storage count.
        /// The storage certificate removed is the one whose reference equals the entry's Tag.
        /// </summary>
        [sbx200hr("Remove")]
        public void o(int A_0)
        {
            int i, last;
            object tag;
            
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
			
            if (A_0 < 0 || A_0 >= GetStorageCount())
            {
                sbx200hu.a(A_0, "Certificate index is out of bounds");
            }
            
            ClearSelected();
            
            // The Tag is read before anything is removed, because RemoveAt discards the entry that
            // holds it.
            tag = aae.b(A_0).bj().Tag;

            try
            {
                last = GetStorageCount() - 1;
                // If no storage certificate matches the Tag, nothing is removed from the storage,
                // but the entry is still dropped.
                for (i = 0; i <= last; i++)
                {
                    if ((object) GetStorageCertificate(i) == tag)
                    {
                        RemoveFromStorage(i);
                        break;
                    }
                }
            }
            finally
            {
                // The entry is removed in finally, so it is gone even when the storage removal
                // fails.
                aae.RemoveAt(A_0);
            }
			
            // Syncing afterwards removes any other entries whose certificates are no longer in the
            // storage.
            SyncCertificates();
        }

        /// <summary>
        /// Clear. It empties the active storage and rebuilds the entry list, which ends up empty
        /// unless the storage keeps some certificates.
        /// </summary>
        [sbx200hr("Clear")]
        public void at()
        {
            if (!au())
            {
                sbx200hu.b(1048579, "The storage is not opened");
            }
            
            ClearSelected();
            ClearStorage();

            ClearCertificates();
            RebuildCertificates();
        }

        /// <summary>
        /// au, av and ay expose ab, ap and ao, meaning the open state, the pinned certificate and
        /// the location name. The class's own checks call these rather than the fields.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool au()
        {
            return ab();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public sbx200v av()
        {
            return ap();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string ay()
        {
            return ao();
        }

        #endregion
    }
    #endregion
}
