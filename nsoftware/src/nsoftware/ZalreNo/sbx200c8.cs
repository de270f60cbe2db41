/*
 * Decrypts a password-protected Office document opened by the sbx200c9 base. ao() loads the input
 * with cf() and inspects the document's encryption handler to record the scheme number, algorithm
 * and parameters. It then checks the password and, while the password is wrong, asks the owning
 * sbx200c7 through DecryptionPasswordNeeded until the password is valid or the prompt cancels. The
 * decrypted data goes to a file or a stream, and cg() closes the document in every case. The
 * recorded parameters can be read back through getters and, by name, through a7.
 */
using System;
using SBOffice;
using SBUtils;
using SBOfficeSecurity;
using System.IO;
using SBStrUtils;

namespace nsoftware.ZalreNo {
    /// <summary>
    /// ao() fills the fields from f onward from the document. Any of them that the detected scheme
    /// does not set keep their earlier or default values.
    /// </summary>
    [sbx200hn("OfficeDecryptor", 4358, "")]
    public class sbx200c8: sbx200c9 {
        /// <summary>
        /// Owner used for the password prompt; null unless the owner passed in is an sbx200c7.
        /// </summary>
        protected sbx200c7 awf;
        
        /// <summary>
        /// Output file name. ao() rejects having both this and awh set, and a non-empty name takes
        /// precedence.
        /// </summary>
        protected string awg;
        
        /// <summary>
        /// Caller's output stream. It is written to but never released here.
        /// </summary>
        protected Stream awh;
        
        protected byte[] awi;
        
        /// <summary>
        /// Password tried against the document. Each retry re-reads this field, so a new password
        /// has to arrive through b(string) during the prompt.
        /// </summary>
        protected string awj;
        
        /// <summary>
        /// Scheme found by ao(): 1 binary RC4, 2 binary RC4 CryptoAPI, 3 Open XML standard, 4 Open
        /// XML agile, 5 OpenOffice. It is 0 before any run.
        /// </summary>
        protected int f;
        
        /// <summary>
        /// Algorithm id taken from the handler. While it is 0, m() returns empty text.
        /// </summary>
        protected int awk;
        
        protected bool h;
        
        protected bool awl;
        
        /// <summary>
        /// Key length in bits, default 128. Only the CryptoAPI scheme updates it.
        /// </summary>
        protected int j;
        
        /// <summary>
        /// Hash algorithm id. Only the agile scheme updates it.
        /// </summary>
        protected int k;
        
        protected int l;
        
        /// <summary>
        /// Spin count of the last password key encryptor tried by a(handler); default 100000.
        /// </summary>
        protected int awm;
        
        protected int awn;
        
        protected int awo;
        
        /// <summary>
        /// Asks the owner for a password and returns the cancel flag left in the box, which starts
        /// true. A handler must clear the flag to get another attempt. With no owner the result is
        /// always true, which ends the retry loop after one more check.
        /// </summary>
        protected bool b() {
            bool result;
            if ((this.awf == null)) {
                result = true;
                return result;
            }
            bool[] cancelBox = sbx200hu.a(true);
            this.awf.FireDecryptionPasswordNeeded(cancelBox);
            result = sbx200hu.a(cancelBox);
            return result;
        }
        
        public string c() {
            return this.awg;
        }
        
        public void a(string A_0) {
            this.awg = A_0;
        }
        
        public Stream d() {
            return this.awh;
        }
        
        public void a(Stream A_0) {
            this.awh = A_0;
        }
        
        public byte[] e() {
            return this.awi;
        }
        
        public string g() {
            return this.awj;
        }
        
        public void b(string A_0) {
            this.awj = A_0;
        }
        
        public int i() {
            return this.f;
        }
        
        public string m() {
            string result;
            if ((this.awk != 0)) {
                result = sbx200h2.e(this.awk);
            }
            else {
                result = "";
            }
            return result;
        }
        
        public bool n() {
            return this.h;
        }
        
        public int o() {
            return this.j;
        }
        
        public bool p() {
            return this.awl;
        }
        
        public string q() {
            return sbx200h2.d(this.k);
        }
        
        public int r() {
            return this.l;
        }
        
        public int s() {
            return this.awm;
        }
        
        public string t() {
            return sbx200h2.d(this.awn);
        }
        
        public string u() {
            return sbx200h2.d(this.awo);
        }
        
        /// <summary>
        /// Read access by name, matched ignoring case, to the recorded decryption parameters.
        /// Booleans go through ai, numbers through f and strings through bl. Unknown names fall to
        /// the base, which handles TempPath.
        /// </summary>
        protected override string a7(string name) {
            string result;
            if (SBStrUtils.__Global.StringEquals(name, "EncryptDocumentProperties", true)) {
                result = this.ai(this.v());
            }
            else {
                if (SBStrUtils.__Global.StringEquals(name, "HardenedKeyGeneration", true)) {
                    result = this.ai(this.w());
                }
                else {
                    if (SBStrUtils.__Global.StringEquals(name, "RC4KeyBits", true)) {
                        result = base.f(this.x());
                    }
                    else {
                        if (SBStrUtils.__Global.StringEquals(name, "HashAlgorithm", true)) {
                            result = this.bl(this.aa());
                        }
                        else {
                            if (SBStrUtils.__Global.StringEquals(name, "SaltSize", true)) {
                                result = base.f(this.ab());
                            }
                            else {
                                if (SBStrUtils.__Global.StringEquals(name, "SpinCount", true)) {
                                    result = base.f(this.ad());
                                }
                                else {
                                    if (SBStrUtils.__Global.StringEquals(name, "ChecksumAlgorithm", true)) {
                                        result = this.bl(this.ag());
                                    }
                                    else {
                                        if (SBStrUtils.__Global.StringEquals(name, "StartKeyGenerationAlgorithm", true)) {
                                            result = this.bl(this.an());
                                        }
                                        else {
                                            result = base.a7(name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// None of these settings can be written by name here; every write goes to the base.
        /// </summary>
        protected override void a8(string name, string value) {
            base.a8(name, value);
        }
        
        /// <summary>
        /// This and the protected accessors below only forward to the public getters, so that a7
        /// can read them.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected bool v() {
            return this.n();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected bool w() {
            return this.p();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected int x() {
            return this.o();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected string aa() {
            return this.q();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected int ab() {
            return this.r();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected int ad() {
            return this.s();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected string ag() {
            return this.t();
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected string an() {
            return this.u();
        }
        
        /// <summary>
        /// These defaults stand until ao() reads the document: both flags true, key length 128,
        /// salt size 16, spin count 100000, and the same algorithm id 28932 for hash, checksum and
        /// start key generation.
        /// </summary>
        public sbx200c8(object owner, object context) : 
                base(owner, context) {
            if (owner is sbx200c7) {
                this.awf = (sbx200c7)owner;
            }
            this.awg = "";
            this.awh = null;
            this.f = 0;
            this.awk = 0;
            this.awj = "";
            this.h = true;
            this.awl = true;
            this.j = 128;
            this.l = 16;
            this.awm = 100000;
            this.k = 28932;
            this.awn = 28932;
            this.awo = 28932;
            sbx200id.a().h();
        }
        
        public override void a9() {
            base.a9();
        }
        
        /// <summary>
        /// A non-empty output name together with a non-null output stream is rejected before
        /// anything is loaded. The output bytes field is reset and cf() opens the input. The outer
        /// finally runs cg() whether decryption succeeds, a password is refused or the format is
        /// unsupported.
        /// </summary>
        [sbx200hr("Decrypt")]
        public void ao() {
            if (!(sbx200hu.u(this.awg)) && !(this.awh == (Stream)null)) {
                sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");
            }
            this.awi = sbx200hu.g();
            this.cf();
            try {
                // An unencrypted document, or one without an encryption handler, is an error
                // before any scheme is inspected.
                if (!(this.awp.IsEncrypted)) {
                    sbx200hu.b(24117255, "The document is not encrypted");
                }
                if ((this.awp.EncryptionHandler == (TElOfficeDocumentEncryptionHandler)null)) {
                    sbx200hu.b(24117256, "Unsupported encryption type");
                }
                // Every branch follows one pattern: record the scheme, try the current password if
                // it is non-empty, then loop. Each pass prompts first, retries with whatever
                // password is now set, and fails only when the password is still invalid and the
                // prompt returned cancel. For example, with no owner and a wrong password, the
                // first pass gets cancel true and raises Invalid password. An owner that sets a
                // new password and clears cancel is asked again until one works.
                if ((this.awp.EncryptionHandler is TElOfficeBinaryRC4EncryptionHandler)) {
                    TElOfficeBinaryRC4EncryptionHandler rc4Handler = ((this.awp.EncryptionHandler) as SBOfficeSecurity.TElOfficeBinaryRC4EncryptionHandler );
                    // Both RC4 schemes record the fixed algorithm id 28673.
                    this.awk = 28673;
                    this.f = 1;
                    bool passwordValid;
                    if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                        rc4Handler.Password = this.awj;
                        passwordValid = rc4Handler.IsPasswordValid();
                    }
                    else {
                        passwordValid = false;
                    }
                    while (!(passwordValid)) {
                        bool cancel = this.b();
                        if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                            rc4Handler.Password = this.awj;
                            passwordValid = rc4Handler.IsPasswordValid();
                        }
                        if ((!(passwordValid) && cancel)) {
                            sbx200hu.b(24117257, "Invalid password");
                        }
                    }
                }
                else {
                    if ((this.awp.EncryptionHandler is TElOfficeBinaryRC4CryptoAPIEncryptionHandler)) {
                        TElOfficeBinaryRC4CryptoAPIEncryptionHandler cryptoApiHandler = ((this.awp.EncryptionHandler) as SBOfficeSecurity.TElOfficeBinaryRC4CryptoAPIEncryptionHandler );
                        this.awk = 28673;
                        this.f = 2;
                        // Only this scheme refreshes the key length and the two flags; other
                        // schemes leave the earlier or default values.
                        this.j = cryptoApiHandler.KeyLength;
                        this.h = cryptoApiHandler.EncryptDocumentProperties;
                        this.awl = cryptoApiHandler.HardenedKeyGeneration;
                        bool passwordValid;
                        if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                            cryptoApiHandler.Password = this.awj;
                            passwordValid = cryptoApiHandler.IsPasswordValid();
                        }
                        else {
                            passwordValid = false;
                        }
                        while (!(passwordValid)) {
                            bool cancel = this.b();
                            if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                                cryptoApiHandler.Password = this.awj;
                                passwordValid = cryptoApiHandler.IsPasswordValid();
                            }
                            if ((!(passwordValid) && cancel)) {
                                sbx200hu.b(24117257, "Invalid password");
                            }
                        }
                    }
                    else {
                        if ((this.awp.EncryptionHandler is TElOfficeOpenXMLStandardEncryptionHandler)) {
                            TElOfficeOpenXMLStandardEncryptionHandler standardHandler = ((this.awp.EncryptionHandler) as SBOfficeSecurity.TElOfficeOpenXMLStandardEncryptionHandler );
                            this.awk = standardHandler.EncryptionAlgorithm;
                            this.f = 3;
                            bool passwordValid;
                            if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                                standardHandler.Password = this.awj;
                                passwordValid = standardHandler.IsPasswordValid();
                            }
                            else {
                                passwordValid = false;
                            }
                            while (!(passwordValid)) {
                                bool cancel = this.b();
                                if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                                    standardHandler.Password = this.awj;
                                    passwordValid = standardHandler.IsPasswordValid();
                                }
                                if ((!(passwordValid) && cancel)) {
                                    sbx200hu.b(24117257, "Invalid password");
                                }
                            }
                        }
                        else {
                            if ((this.awp.EncryptionHandler is TElOfficeOpenXMLAgileEncryptionHandler)) {
                                TElOfficeOpenXMLAgileEncryptionHandler agileHandler = ((this.awp.EncryptionHandler) as SBOfficeSecurity.TElOfficeOpenXMLAgileEncryptionHandler );
                                this.awk = agileHandler.CipherAlgorithm;
                                this.f = 4;
                                // Hash and salt size come from the agile handler. The spin count
                                // is recorded per key encryptor inside a(handler).
                                this.k = agileHandler.HashAlgorithm;
                                this.l = agileHandler.SaltSize;
                                // Password checking is left to a(handler), which tries each
                                // password key encryptor in turn.
                                bool passwordValid = this.a(agileHandler);
                                while (!(passwordValid)) {
                                    bool cancel = this.b();
                                    passwordValid = this.a(agileHandler);
                                    if ((!(passwordValid) && cancel)) {
                                        sbx200hu.b(24117257, "Invalid password");
                                    }
                                }
                            }
                            else {
                                if ((this.awp.EncryptionHandler is TElOpenOfficeEncryptionHandler)) {
                                    TElOpenOfficeEncryptionHandler openOfficeHandler = ((this.awp.EncryptionHandler) as SBOfficeSecurity.TElOpenOfficeEncryptionHandler );
                                    this.awk = openOfficeHandler.EncryptionAlgorithm;
                                    this.f = 5;
                                    this.awn = openOfficeHandler.ChecksumAlgorithm;
                                    this.awo = openOfficeHandler.StartKeyGenerationAlgorithm;
                                    bool passwordValid;
                                    if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                                        openOfficeHandler.Password = this.awj;
                                        passwordValid = openOfficeHandler.IsPasswordValid();
                                    }
                                    else {
                                        passwordValid = false;
                                    }
                                    while (!(passwordValid)) {
                                        bool cancel = this.b();
                                        if (((this.awj != null) ? (this.awj).Length : 0) > 0) {
                                            openOfficeHandler.Password = this.awj;
                                            passwordValid = openOfficeHandler.IsPasswordValid();
                                        }
                                        if ((!(passwordValid) && cancel)) {
                                            sbx200hu.b(24117257, "Invalid password");
                                        }
                                    }
                                }
                                else {
                                    // Any other handler type is reported as unsupported.
                                    sbx200hu.b(24117256, "Unsupported encryption type");
                                }
                            }
                        }
                    }
                }
                // Exceptions from the hook or from decryption are passed to sbx200h1.a.
                try {
                    // The hook runs after the password is accepted and before any output is
                    // written.
                    this.a(0, "OfficeDecryptor.BeforeDecrypt.OfficeDocument", this.awp);
                    // A non-empty output name wins. sbx200h1.b creates the file stream, which is
                    // released after writing.
                    if (!(sbx200hu.u(this.awg))) {
                        Stream fileOutput = sbx200h1.b(this.awg);
                        try {
                            this.awp.DecryptTo(fileOutput);
                        }
                        finally {
                            object temp_obj = fileOutput;sbx200hu.a(ref temp_obj);
                            fileOutput = (Stream)temp_obj;
                        }
                    }
                    else {
                        Stream output;
                        // With neither a name nor a stream, the document is decrypted into a
                        // memory stream made here. Only streams created here are released, so the
                        // caller's stream stays open.
                        if ((this.awh == (Stream)null)) {
                            output = new System.IO.MemoryStream();
                        }
                        else {
                            output = this.awh;
                        }
                        try {
                            this.awp.DecryptTo(output);
                        }
                        finally {
                            if ((!(output == (Stream)null) && !(output == this.awh))) {
                                object temp_obj = output;sbx200hu.a(ref temp_obj);
                                output = (Stream)temp_obj;
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    sbx200h1.a(ex);
                }
            }
            finally {
                this.cg();
            }
        }
        
        /// <summary>
        /// Tries the password against each password-based key encryptor in turn and returns true at
        /// the first one that accepts it; other encryptor types are skipped. awm is overwritten
        /// with each tried encryptor's spin count, so after a failure it holds the last one's. An
        /// empty password returns false at once without touching any encryptor.
        /// </summary>
        public bool a(TElOfficeOpenXMLAgileEncryptionHandler handler) {
            bool result = false;
            if (((this.awj != null) ? (this.awj).Length : 0) <= 0) {
                return result;
            }
            int lastIndex = handler.KeyEncryptorCount - 1;
            int index = 0;
            if (index <= lastIndex) {
                lastIndex += 1;
                do {
                    if ((handler[index] is TElOfficeOpenXMLPasswordKeyEncryptor)) {
                        TElOfficeOpenXMLPasswordKeyEncryptor keyEncryptor = ((handler[index]) as SBOfficeSecurity.TElOfficeOpenXMLPasswordKeyEncryptor );
                        this.awm = keyEncryptor.SpinCount;
                        keyEncryptor.Password = this.awj;
                        if (keyEncryptor.IsPasswordValid()) {
                            result = true;
                            return result;
                        }
                    }
                    index++;
                } while (index != lastIndex);
            }
            return result;
        }
    }
}
