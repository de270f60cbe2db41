/*
 * Works out how a PDF document is protected and unlocks it, either with a password or with a
 * recipient certificate that has a private key. DecryptDocument drives the sequence.
 * ReadEncryptionProperties copies the handler's settings into fields, and SetupDecryption loads a
 * password or a certificate storage into the handler, asking the subclass through
 * RaiseDecryptionInfoNeeded until the credentials pass. Then document.Decrypt runs, and
 * ReadRecipientPermissions picks the permissions of the matching recipient group. The recipient
 * loops all use decryptionCertificate and encryptionCertificates, while the Get/Set methods and a7
 * expose the collected values.
 */
namespace ZalreNo.PDFBase
{
public abstract class PDFDecryptionProcessor : PDFDocumentProcessor
{
    /// <summary>
    /// Set by ReadEncryptionProperties: false only when the document reports itself neither
    /// encrypted nor decrypted.
    /// </summary>
    protected bool isEncrypted;
    /// <summary>
    /// 1 for a password handler and 2 for a public-key handler, as assigned in
    /// ReadEncryptionProperties; the constructor starts it at 1.
    /// </summary>
    protected int encryptionType;
    /// <summary>
    /// Integer algorithm code copied from the handler by LoadEncryptionSettings;
    /// GetStreamEncryptionAlgorithm passes it to sbx200h2.e, and its value decides whether
    /// rc4KeyBits is read from the handler.
    /// </summary>
    protected int streamEncryptionAlgorithm;
    protected bool encryptMetadata;
    protected string encryptionHandlerName;
    protected int rc4KeyBits;
    protected bool hardenedKeyGeneration;
    protected PDFPermissions permissions;
    /// <summary>
    /// Tried first as the owner password and then as the user password in SetupDecryption; the
    /// subclass may replace it during RaiseDecryptionInfoNeeded, because each retry pass reads the
    /// field again.
    /// </summary>
    protected string password;
    /// <summary>
    /// Holds the class's own copy: SetDecryptionCertificate and ReadRecipientPermissions store
    /// clones, not the object they were given.
    /// </summary>
    protected sbx200v decryptionCertificate;
    /// <summary>
    /// The internal list searched for matching recipients; SetEncryptionCertificates only fills or
    /// clears it and never replaces the object.
    /// </summary>
    protected sbx200t encryptionCertificates;
    /// <summary>
    /// Either the same object as encryptionCertificates or null after the caller sets null;
    /// GetEncryptionCertificates returns this field, not the internal list.
    /// </summary>
    protected sbx200t exposedEncryptionCertificates;
    /// <summary>
    /// Built by SetupDecryption for public-key documents and assigned to the handler's CertStorage;
    /// ReadRecipientPermissions searches it after decryption.
    /// </summary>
    protected SBCustomCertStorage.TElCustomCertStorage decryptionCertStorage;
    /// <summary>
    /// Called when the current password or certificates fail; the holder is a bool array built from
    /// true, the value read back from it after the call serves as the cancel flag, and the
    /// credential fields are tested again afterwards.
    /// </summary>
    protected abstract void RaiseDecryptionInfoNeeded(bool[] cancelHolder);
    /// <summary>
    /// Called once per recipient info with its issuer distinguished name, serial number, subject
    /// key identifier and whether a usable certificate was found for it.
    /// </summary>
    protected abstract void RaiseRecipientFound(string issuer, byte[] serialNumber, byte[] subjectKeyId, bool certFound);
    /// <summary>
    /// Only reads the settings and prepares the handler's credentials; unlike DecryptDocument it
    /// neither calls document.Decrypt nor reads recipient permissions, and it has no null check on
    /// document.
    /// </summary>
    protected void HandleDocumentDecryption(object sender)
    {
        PDFDecryptionProcessor self = this;
        self.ReadEncryptionProperties();
        self.SetupDecryption();
    }

    /// <summary>
    /// Order matters: SetupDecryption puts the password or certificate storage into the handler
    /// before document.Decrypt uses it, and ReadRecipientPermissions comes after because it
    /// searches the storage SetupDecryption built.
    /// </summary>
    protected void DecryptDocument()
    {
        PDFDecryptionProcessor self = this;
        if (document == null)
        {
            return;
        }

        // An already decrypted document skips SetupDecryption and Decrypt and only has its
        // settings and permissions read; a document that is neither decrypted nor encrypted is
        // left untouched.
        if (document.Decrypted)
        {
            self.ReadEncryptionProperties();
            self.ReadRecipientPermissions();
        }
        else
        {
            if (document.Encrypted)
            {
                self.ReadEncryptionProperties();
                self.SetupDecryption();
                document.Decrypt();
                self.ReadRecipientPermissions();
            }
        }

    }

    /// <summary>
    /// Visits every recipient info of every group in order and reports each one; for two groups
    /// holding 2 and 1 infos that gives three RaiseRecipientFound calls.
    /// </summary>
    protected void ReportRecipients(SBPDFSecurity.TElPDFPublicKeySecurityHandler handler)
    {
        SBPDFSecurity.TElPDFPublicKeyRecipientGroup group;
        SBPKCS7Utils.TElPKCS7Issuer issuer;
        SBX509.TElX509Certificate cert;
        int groupIndex, infoIndex, certIndex;
        bool certFound;
        // The count-minus-one bound plus the increment inside the guard make the do-while run
        // exactly count times; with zero groups groupEnd is -1 and the body is skipped. Every loop
        // in this class uses the same pattern.
        int groupEnd = handler.RecipientGroupCount - 1;
        groupIndex = 0;
        if (groupIndex <= groupEnd)
        {
            groupEnd++;
            do {
                group = handler[groupIndex];
                int infoEnd = group.RecipientInfoCount - 1;
                infoIndex = 0;
                if (infoIndex <= infoEnd)
                {
                    infoEnd++;
                    do {
                        // A recipient counts as found only when RecipientInfoMatch accepts the
                        // certificate and that certificate has a private key;
                        // decryptionCertificate is tried first, and encryptionCertificates only
                        // when it did not qualify.
                        certFound = false;
                        if (decryptionCertificate != null)
                        {
                            cert = decryptionCertificate.bj();
                            if (group.RecipientInfoMatch(infoIndex, cert) ? cert.PrivateKeyExists : false)
                            {
                                certFound = true;
                            }
                        }
                        if (!certFound ? encryptionCertificates != null : false)
                        {
                            int certEnd = encryptionCertificates.get_Count() - 1;
                            certIndex = 0;
                            if (certIndex <= certEnd)
                            {
                                certEnd++;
                                do {
                                    cert = encryptionCertificates.a(certIndex).bj();
                                    if (group.RecipientInfoMatch(infoIndex, cert) ? cert.PrivateKeyExists : false)
                                    {
                                        certFound = true;
                                        // Stops the certificate search at the first usable
                                        // certificate; the outer loops still go on to report the
                                        // remaining recipients.
                                        break;
                                    }
                                    certIndex++;
                                }
                                while (certIndex != certEnd);
                            }
                        }
                        issuer = group.get_RecipientInfos(infoIndex);
                        RaiseRecipientFound(issuer.Issuer.SaveToDNString(), issuer.SerialNumber, issuer.SubjectKeyIdentifier, certFound);
                        infoIndex++;
                    }
                    while (infoIndex != infoEnd);
                }
                groupIndex++;
            }
            while (groupIndex != groupEnd);
        }

    }

    /// <summary>
    /// Same match rule as ReportRecipients, but returns true at the first recipient info with a
    /// qualifying certificate, and false when no group, info or certificate qualifies, including
    /// when there are no groups at all.
    /// </summary>
    protected bool HasMatchingRecipientCertificate(SBPDFSecurity.TElPDFPublicKeySecurityHandler handler)
    {
        SBPDFSecurity.TElPDFPublicKeyRecipientGroup group;
        SBX509.TElX509Certificate cert;
        int groupIndex, infoIndex, certIndex;
        bool found = false;
        int groupEnd = handler.RecipientGroupCount - 1;
        groupIndex = 0;
        if (groupIndex <= groupEnd)
        {
            groupEnd++;
            do {
                group = handler[groupIndex];
                int infoEnd = group.RecipientInfoCount - 1;
                infoIndex = 0;
                if (infoIndex <= infoEnd)
                {
                    infoEnd++;
                    do {
                        if (decryptionCertificate != null)
                        {
                            cert = decryptionCertificate.bj();
                            if (group.RecipientInfoMatch(infoIndex, cert) ? cert.PrivateKeyExists : false)
                            {
                                found = true;
                                return found;
                            }
                        }
                        if (encryptionCertificates != null)
                        {
                            int certEnd = encryptionCertificates.get_Count() - 1;
                            certIndex = 0;
                            if (certIndex <= certEnd)
                            {
                                certEnd++;
                                do {
                                    cert = encryptionCertificates.a(certIndex).bj();
                                    if (group.RecipientInfoMatch(infoIndex, cert) ? cert.PrivateKeyExists : false)
                                    {
                                        found = true;
                                        return found;
                                    }
                                    certIndex++;
                                }
                                while (certIndex != certEnd);
                            }
                        }
                        infoIndex++;
                    }
                    while (infoIndex != infoEnd);
                }
                groupIndex++;
            }
            while (groupIndex != groupEnd);
        }

        return found;
    }

    protected void SetupDecryption()
    {
        PDFDecryptionProcessor self = this;
        if (!document.Encrypted)
        {
            return;
        }

        SBPDFSecurity.TElPDFPasswordSecurityHandler passwordHandler;
        SBPDFSecurity.TElPDFPublicKeySecurityHandler publicKeyHandler;
        bool passwordValid, cancel, certFound;
        bool[] cancelHolder;
        if (document.EncryptionHandler is SBPDFSecurity.TElPDFPasswordSecurityHandler)
        {
            // The owner password is tried first; only if it fails is the same string tried as the
            // user password, so one field serves both.
            passwordHandler = document.EncryptionHandler as SBPDFSecurity.TElPDFPasswordSecurityHandler;
            passwordHandler.OwnerPassword = password;
            if (passwordHandler.IsOwnerPasswordValid())
            {
                passwordValid = true;
            }
            else
            {
                passwordHandler.UserPassword = password;
                passwordValid = passwordHandler.IsUserPasswordValid();
            }

            // Repeats until a password validates, letting the subclass change the password each
            // pass and re-testing it as owner and then user; if it still fails while the flag read
            // back is true, sbx200hu.b is called with code 26214405.
            while (!passwordValid)
            {
                cancelHolder = sbx200hu.a(true);
                RaiseDecryptionInfoNeeded(cancelHolder);
                cancel = sbx200hu.a(cancelHolder);
                passwordHandler.OwnerPassword = password;
                if (passwordHandler.IsOwnerPasswordValid())
                {
                    passwordValid = true;
                }
                else
                {
                    passwordHandler.UserPassword = password;
                    passwordValid = passwordHandler.IsUserPasswordValid();
                }

                if (!passwordValid ? cancel : false)
                {
                    sbx200hu.b(26214405, "Invalid password");
                }

            }

        }
        else
        {
            if (document.EncryptionHandler is SBPDFSecurity.TElPDFPublicKeySecurityHandler)
            {
                publicKeyHandler = document.EncryptionHandler as SBPDFSecurity.TElPDFPublicKeySecurityHandler;
                // Recipients are reported once, before the retry loop, so the subclass learns who
                // the document is addressed to before being asked for certificates.
                self.ReportRecipients(publicKeyHandler);
                certFound = self.HasMatchingRecipientCertificate(publicKeyHandler);
                // Same retry scheme as the password branch: the subclass may set
                // decryptionCertificate or encryptionCertificates, the search runs again, and a
                // failed search with the flag true leads to sbx200hu.b with code 26214406.
                while (!certFound)
                {
                    cancelHolder = sbx200hu.a(true);
                    RaiseDecryptionInfoNeeded(cancelHolder);
                    cancel = sbx200hu.a(cancelHolder);
                    certFound = self.HasMatchingRecipientCertificate(publicKeyHandler);
                    if (!certFound ? cancel : false)
                    {
                        sbx200hu.b(26214406, "Failed to decrypt the file");
                    }

                }

                // The previous storage is passed through sbx200hu.a and the field is then replaced
                // by a new memory storage, so every call starts from a fresh storage instead of
                // adding to an earlier one.
                object storage = decryptionCertStorage;
                sbx200hu.a(ref storage);
                decryptionCertStorage = (SBCustomCertStorage.TElCustomCertStorage) storage;
                decryptionCertStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
                // decryptionCertificate goes in first; encryptionCertificates and the new storage
                // are then passed to sbx200h3.a, and the storage becomes the handler's CertStorage
                // for document.Decrypt.
                if (decryptionCertificate != null)
                {
                    decryptionCertStorage.Add(decryptionCertificate.bj(), true);
                }

                sbx200h3.a(encryptionCertificates, decryptionCertStorage, false, true);
                publicKeyHandler.CertStorage = decryptionCertStorage;
            }

        }

    }

    protected void ReadEncryptionProperties()
    {
        // Reads as neither encrypted nor decrypted; a decrypted document still counts as
        // encrypted, so its settings stay readable after decryption.
        if (!document.Encrypted ? !document.Decrypted : false)
        {
            isEncrypted = false;
            return;
        }

        isEncrypted = true;
        if (document.EncryptionHandler is SBPDFSecurity.TElPDFPasswordSecurityHandler)
        {
            SBPDFSecurity.TElPDFPasswordSecurityHandler passwordHandler = document.EncryptionHandler as SBPDFSecurity.TElPDFPasswordSecurityHandler;
            // Password documents take their permissions from the handler here; public-key
            // documents get theirs later from ReadRecipientPermissions.
            encryptionType = 1;
            if (streamEncryptionAlgorithm == 28679)
            {
                hardenedKeyGeneration = passwordHandler.RevisionNumber == 6;
            }

            permissions.LoadFrom(passwordHandler.Permissions);
        }
        else
        {
            if (document.EncryptionHandler is SBPDFSecurity.TElPDFPublicKeySecurityHandler)
            {
                encryptionType = 2;
            }
            else
            {
                // Any handler type other than password or public key reaches sbx200hu.b with code
                // 26214404.
                sbx200hu.b(26214404, "Unsupported encryption type");
            }

        }

        // Algorithm, key bits, metadata flag and custom name are copied from the same handler
        // after the type-specific part.
        LoadEncryptionSettings(document.EncryptionHandler);
    }

    /// <summary>
    /// Only public-key documents get a permissions change here; for password documents just the
    /// certificate step below runs.
    /// </summary>
    protected void ReadRecipientPermissions()
    {
        if (!document.Encrypted ? !document.Decrypted : false)
        {
            return;
        }

        SBPDFSecurity.TElPDFPublicKeySecurityHandler publicKeyHandler;
        SBPDFSecurity.TElPDFPublicKeyRecipientGroup group;
        int groupIndex, infoIndex, certIndex;
        // decryptionCertificate is passed through sbx200hu.a and reassigned before the search; a
        // matching storage certificate below replaces it with a fresh clone.
        object oldCertificate = decryptionCertificate;
        sbx200hu.a(ref oldCertificate);
        decryptionCertificate = (sbx200v) oldCertificate;
        if (document.EncryptionHandler is SBPDFSecurity.TElPDFPublicKeySecurityHandler)
        {
            publicKeyHandler = document.EncryptionHandler as SBPDFSecurity.TElPDFPublicKeySecurityHandler;
            // With a storage, the first certificate matching any recipient info, searched by
            // group, then info, then storage order, wins: its group's permissions are loaded and a
            // clone becomes decryptionCertificate. No private key check is made here.
            if (decryptionCertStorage != null)
            {
                int groupEnd = publicKeyHandler.RecipientGroupCount - 1;
                groupIndex = 0;
                if (groupIndex <= groupEnd)
                {
                    groupEnd++;
                    do {
                        group = publicKeyHandler[groupIndex];
                        int infoEnd = group.RecipientInfoCount - 1;
                        infoIndex = 0;
                        if (infoIndex <= infoEnd)
                        {
                            infoEnd++;
                            do {
                                int certEnd = decryptionCertStorage.Count - 1;
                                certIndex = 0;
                                if (certIndex <= certEnd)
                                {
                                    certEnd++;
                                    do {
                                        if (group.RecipientInfoMatch(infoIndex, decryptionCertStorage[certIndex]))
                                        {
                                            permissions.LoadFrom(group.Permissions);
                                            decryptionCertificate = new sbx200v();
                                            decryptionCertStorage[certIndex].Clone(decryptionCertificate.bj(), true);
                                            return;
                                        }
                                        certIndex++;
                                    }
                                    while (certIndex != certEnd);
                                }
                                infoIndex++;
                            }
                            while (infoIndex != infoEnd);
                        }
                        groupIndex++;
                    }
                    while (groupIndex != groupEnd);
                }
            }
            else
            {
                // Without a storage, as when DecryptDocument found the document already decrypted,
                // the first group's permissions are used; zero groups leave permissions unchanged.
                if (publicKeyHandler.RecipientGroupCount > 0)
                {
                    permissions.LoadFrom(publicKeyHandler[0].Permissions);
                }
            }

        }

    }

    /// <summary>
    /// Is this document encrypted?
    /// </summary>
    public bool GetIsEncrypted()
    {
        bool value = isEncrypted;
        return value;
    }

    /// <summary>
    /// Encryption type.
    /// </summary>
    public int GetEncryptionType()
    {
        int value = encryptionType;
        return value;
    }

    /// <summary>
    /// Algorithm for streams encryption.
    /// </summary>
    public string GetStreamEncryptionAlgorithm()
    {
        string value = sbx200h2.e(streamEncryptionAlgorithm);
        return value;
    }

    /// <summary>
    /// Do we need to encrypt metadata?
    /// </summary>
    public bool GetEncryptMetadata()
    {
        bool value = encryptMetadata;
        return value;
    }

    /// <summary>
    /// Name of the custom algorithm being used.
    /// </summary>
    public string GetEncryptionHandlerName()
    {
        string value = encryptionHandlerName;
        return value;
    }

    /// <summary>
    /// Number of bits in the key of the RC4 cipher.
    /// </summary>
    public int GetRC4KeyBits()
    {
        int value = rc4KeyBits;
        return value;
    }

    /// <summary>
    /// Whether hardened key generation is used.
    /// </summary>
    public bool GetHardenedKeyGeneration()
    {
        bool value = hardenedKeyGeneration;
        return value;
    }

    /// <summary>
    /// User access permissions.
    /// </summary>
    public PDFPermissions GetPermissions()
    {
        PDFPermissions value = permissions;
        return value;
    }

    /// <summary>
    /// Password used to decrypt the document.
    /// </summary>
    public string GetPassword()
    {
        string value = password;
        return value;
    }

    /// <summary>
    /// Password used to decrypt the document.
    /// </summary>
    public void SetPassword(string value)
    {
        password = value;
    }

    /// <summary>
    /// Certificate with its private key used to decrypt the document.
    /// </summary>
    public sbx200v GetDecryptionCertificate()
    {
        sbx200v value = decryptionCertificate;
        return value;
    }

    /// <summary>
    /// Certificate with its private key used to decrypt the document.
    /// </summary>
    public void SetDecryptionCertificate(sbx200v value)
    {
        // Casting to object makes this a reference comparison, so setting the already stored
        // instance again changes nothing.
        if ((object)value == (object)decryptionCertificate) return;
        // The old certificate is released. A null value leaves the property null, and any
        // other value is stored as a clone, so later changes by the caller do not affect it.
        object oldCertificate = decryptionCertificate;
        sbx200hu.a(ref oldCertificate);
        decryptionCertificate = (sbx200v) oldCertificate;
        if (value != null)
        {
            decryptionCertificate = new sbx200v();
            value.bj().Clone(decryptionCertificate.bj(), true);
        }

    }

    /// <summary>
    /// Certificates used in the encryption.
    /// </summary>
    public sbx200t GetEncryptionCertificates()
    {
        sbx200t value = exposedEncryptionCertificates;
        return value;
    }

    /// <summary>
    /// Certificates used in the encryption.
    /// </summary>
    public void SetEncryptionCertificates(sbx200t value)
    {
        // Assigning the internal list or the currently exposed object is ignored; a non-null value
        // goes to encryptionCertificates.a and the getter then returns the internal list, while
        // null clears the list and makes the getter return null although the searches still see an
        // empty list.
        if (value != exposedEncryptionCertificates ? value != encryptionCertificates : false)
        {
            if (value != null)
            {
                encryptionCertificates.a(value);
                exposedEncryptionCertificates = encryptionCertificates;
            }
            else
            {
                encryptionCertificates.Clear();
                exposedEncryptionCertificates = null;
            }

        }

    }

    /// <summary>
    /// Retrieves a string configuration value. Handles HardenedKeyGeneration, RC4KeyBits and EncryptionHandlerName (case-insensitive); other names are passed on to the base class.
    /// </summary>
    /// <param name="name">A string value containing the configuration setting name.</param>
    protected override string a7(string name)
    {
        PDFDecryptionProcessor self = this;
        string result;
        // Each value comes from a Read helper that forwards to the public getter, so it reflects
        // the last ReadEncryptionProperties call or the constructor defaults, and is passed
        // through ai, f or bl.
        if (SBStrUtils.__Global.StringEquals(name, "HardenedKeyGeneration", true))
        {
            result = self.ai(self.ReadHardenedKeyGeneration());
        }
        else
        {
            if (SBStrUtils.__Global.StringEquals(name, "RC4KeyBits", true))
            {
                result = self.f(self.ReadRC4KeyBits());
            }
            else
            {
                if (SBStrUtils.__Global.StringEquals(name, "EncryptionHandlerName", true))
                {
                    result = self.bl(self.ReadEncryptionHandlerName());
                }
                else
                {
                    result = base.a7(name);
                }

            }

        }

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected string ReadEncryptionHandlerName()
    {
        PDFDecryptionProcessor self = this;
        return self.GetEncryptionHandlerName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected bool ReadHardenedKeyGeneration()
    {
        PDFDecryptionProcessor self = this;
        return self.GetHardenedKeyGeneration();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected int ReadRC4KeyBits()
    {
        PDFDecryptionProcessor self = this;
        return self.GetRC4KeyBits();
    }

    public PDFDecryptionProcessor(object owner, object context) : base(owner, context)
    {
        // Defaults before any document is read: type 1, algorithm code 28679, 128 key bits,
        // metadata encrypted, hardened key generation on, and an empty password and handler name.
        isEncrypted = false;
        encryptionType = 1;
        streamEncryptionAlgorithm = 28679;
        encryptMetadata = true;
        rc4KeyBits = 128;
        hardenedKeyGeneration = true;
        encryptionHandlerName = "";
        password = "";
        decryptionCertStorage = null;
        decryptionCertificate = null;
        encryptionCertificates = new sbx200t();
        // Both certificate fields start as the same list object, so the getter returns the list
        // the searches use.
        exposedEncryptionCertificates = encryptionCertificates;
        permissions = new PDFPermissions();
    }

    public override void a9()
    {
        // Each owned object field is passed through sbx200hu.a by reference and reassigned before
        // base.a9 runs; exposedEncryptionCertificates is only set to null, since it never holds
        // anything but encryptionCertificates or null.
        object obj = decryptionCertificate;
        sbx200hu.a(ref obj);
        decryptionCertificate = (sbx200v) obj;
        obj = encryptionCertificates;
        sbx200hu.a(ref obj);
        encryptionCertificates = (sbx200t) obj;
        exposedEncryptionCertificates = null;
        obj = decryptionCertStorage;
        sbx200hu.a(ref obj);
        decryptionCertStorage = (SBCustomCertStorage.TElCustomCertStorage) obj;
        obj = permissions;
        sbx200hu.a(ref obj);
        permissions = (PDFPermissions) obj;
        base.a9();
    }

    /// <summary>
    /// Configures the encryption handler using the handler instance.
    /// </summary>
    public void LoadEncryptionSettings(SBPDF.TElPDFSecurityHandler handler)
    {
        // rc4KeyBits comes from the handler only for algorithm code 28673 and is 0 for any other;
        // a handler reporting 28679, for example, makes GetRC4KeyBits return 0 instead of the
        // constructor's 128.
        streamEncryptionAlgorithm = handler.StreamEncryptionAlgorithm;
        if (streamEncryptionAlgorithm == 28673)
        {
            rc4KeyBits = handler.StreamEncryptionKeyBits;
        }
        else
        {
            rc4KeyBits = 0;
        }

        encryptMetadata = handler.EncryptMetadata;
        encryptionHandlerName = handler.CustomName;
        hardenedKeyGeneration = true;
    }

}
}
