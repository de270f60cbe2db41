/*
 * Wraps a PGP reader so callers can decrypt and verify files, streams, strings and byte arrays,
 * and passes the reader's callbacks on to an owning component. Each public decrypt or verify
 * method first checks its inputs and points the reader at an output. It then calls b() to rebuild
 * the decrypting and verifying keyrings from the current key lists, runs the reader, and resets
 * the output. While the reader runs, it raises events that the protected a(...) overloads handle:
 * they fill the signature list, count passphrase attempts, and relay prompts and progress to the
 * owner. Settings can also be read and written by name through a7 and a8.
 */
namespace nsoftware.ZalreNo.NetStd.PGP.PGPReader;
using System;
using SBPGPStreams;
#pragma warning disable 1591

/// <summary>
/// Holds the reader, its two keyrings and the key lists they are built from, and keeps
/// per-operation state such as attempt counters and the last prompted key ID across the reader's
/// callbacks.
/// </summary>
[sbx200hn("PGPReader", 517, "")]
public class sbx200d9 : sbx200hz {
    /// <summary>
    /// Set only when the constructing component is an sbx200d8; while it is null, every event
    /// handler that notifies the owner does nothing, so prompts are not answered and nothing is
    /// cancelled.
    /// </summary>
    protected sbx200d8 owner;
    /// <summary>
    /// Created once in the constructor with both keyrings and all event handlers attached, and
    /// reused for every operation.
    /// </summary>
    protected SBPGP.TElPGPReader reader;
    protected sbx200aa extraInfo;
    /// <summary>
    /// The plain fields are the owned collections; the Ref fields are what the getters return, and
    /// a Ref field is null after null was assigned through a setter, even though the owned
    /// collection still exists.
    /// </summary>
    protected sbx200d7 decryptionKeys, decryptionKeysRef, verificationKeys, verificationKeysRef;
    /// <summary>
    /// Attached to the reader as DecryptingKeys and VerifyingKeys; b() clears and refills them in
    /// place, so the reader sees the current key lists without being reassigned.
    /// </summary>
    protected SBPGPKeys.TElPGPKeyring decryptingKeyring, verifyingKeyring;
    protected sbx200ea signatures;
    protected string tempPath;
    /// <summary>
    /// Allowed passphrase prompts per key and for the symmetric passphrase; 0 means no limit, and
    /// the constructor sets it to 3.
    /// </summary>
    protected int passwordAttempts;
    /// <summary>
    /// Key ID string of the last key whose passphrase was requested; a change of key ID resets
    /// keyAttemptsLeft.
    /// </summary>
    protected string lastKeyId;
    protected int keyAttemptsLeft, passphraseAttemptsLeft;
    protected string customData;
    /// <summary>
    /// Runs before every operation. It resets the prompt counters, rebuilds both keyrings, and then
    /// hands the reader to the base class under a named notification. Setting lastKeyId to an empty
    /// string means the first key passphrase request of the new operation resets keyAttemptsLeft.
    /// </summary>
    protected void b() {
        sbx200d9 self = this;
        lastKeyId = "";
        passphraseAttemptsLeft = passwordAttempts;
        decryptingKeyring.Clear();
        verifyingKeyring.Clear();
        int index;
        int last = decryptionKeys.get_Count() - 1;
        for (index = 0; index <= last; index++) {
            // For a secret subkey, the subkey's primary key (Supkey) is added, so the keyring
            // always holds whole keys.
            if ((object)decryptionKeys.b(index).bk() is SBPGPKeys.TElPGPSecretKey) {
                decryptingKeyring.AddSecretKey((object)decryptionKeys.b(index).bk() as SBPGPKeys.TElPGPSecretKey);
            }
            else if ((object)decryptionKeys.b(index).bk() is SBPGPKeys.TElPGPSecretSubkey) {
                decryptingKeyring.AddSecretKey(((object)decryptionKeys.b(index).bk() as SBPGPKeys.TElPGPSecretSubkey).Supkey);
            }
        }
        last = verificationKeys.get_Count() - 1;
        // Verification entries are tried as public keys first through bl(); only if neither public
        // form matches are they tried as secret keys through bk(). Subkeys are again replaced by
        // their primary key.
        for (index = 0; index <= last; index++) {
            if ((object)verificationKeys.b(index).bl() is SBPGPKeys.TElPGPPublicKey) {
                verifyingKeyring.AddPublicKey((object)verificationKeys.b(index).bl() as SBPGPKeys.TElPGPPublicKey);
            }
            else if ((object)verificationKeys.b(index).bl() is SBPGPKeys.TElPGPPublicSubkey) {
                verifyingKeyring.AddPublicKey(((object)verificationKeys.b(index).bl() as SBPGPKeys.TElPGPPublicSubkey).Supkey);
            }
            else if ((object)verificationKeys.b(index).bk() is SBPGPKeys.TElPGPSecretKey) {
                verifyingKeyring.AddSecretKey((object)verificationKeys.b(index).bk() as SBPGPKeys.TElPGPSecretKey);
            }
            else if ((object)verificationKeys.b(index).bk() is SBPGPKeys.TElPGPSecretSubkey) {
                verifyingKeyring.AddSecretKey(((object)verificationKeys.b(index).bk() as SBPGPKeys.TElPGPSecretSubkey).Supkey);
            }
        }
        self.a(0, "PGPReader.AfterPrepareReader.PGPReader", (object)reader);
    }
    /// <summary>
    /// Signatures event: replaces the contents of the signature list with one entry per reported
    /// signature. The validity at the same index is converted through sbx200ja. This relies on
    /// validities being at least as long as pgpSignatures.
    /// </summary>
    protected void a(object sender, SBPGPKeys.TElPGPSignature[] pgpSignatures, SBPGPStreams.TSBPGPSignatureValidity[] validities) {
        signatures.Clear();
        if (pgpSignatures != null) {
            for (int i = 0; i < pgpSignatures.Length; i++) {
                sbx200ha info = new sbx200ha();
                try {
                    info.a(pgpSignatures[i]);
                    info.cfb = sbx200ja.a(validities[i]);
                }
                catch (System.Exception) {
                    object obj = info;
                    sbx200hu.a(ref obj);
                    info = (sbx200ha)obj;
                    throw;
                }
                signatures.e((object)info);
            }
        }
    }
    /// <summary>
    /// Encrypted event: joins the recipient key IDs into one string with ';' between them. With
    /// three IDs the result is "id0;id1;id2", with one ID it is that ID alone, and with null or no
    /// IDs it is an empty string. The string is then sent to the owner with the integrity and
    /// passphrase flags.
    /// </summary>
    protected void a(object sender, byte[][] keyIds, bool integrityProtected, bool passphraseUsed) {
        if (owner != null) {
            byte[][] ids = keyIds;
            int count = ids != null ? ((System.Array)ids).Length : 0;
            string keyId, keyIdList;
            if (count > 0) {
                keyIdList = SBPGPUtils.__Global.KeyID2Str(keyIds[0], true);
                byte[][] idsAgain = keyIds;
                int countAgain = idsAgain != null ? ((System.Array)idsAgain).Length : 0;
                int lastIndex = countAgain - 1;
                int i;
                for (i = 1; i <= lastIndex; i++) {
                    keyId = SBPGPUtils.__Global.KeyID2Str(keyIds[i], true);
                    keyIdList = keyIdList + (';' + keyId);
                }
            }
            else
                keyIdList = "";
            owner.FireEncryptionInfo(keyIdList, integrityProtected, passphraseUsed);
        }
    }
    /// <summary>
    /// File extraction event: forwards the file name and the timestamp, converted by sbx200hu.b, to
    /// the owner.
    /// </summary>
    protected void a(object sender, string fileName, System.DateTime timestamp) {
        if (owner != null) {
            owner.FireFileExtractionStart(fileName, sbx200hu.b(timestamp));
        }
    }
    /// <summary>
    /// Key passphrase event: limits prompts per key. For example, with passwordAttempts 3, the
    /// first request for key K sets keyAttemptsLeft to 3 and then lowers it to 2. The second and
    /// third requests lower it to 1 and 0. A fourth request for K finds 0 and sets cancel without
    /// asking the owner. A request for another key resets the count.
    /// </summary>
    protected void a(object sender, SBPGPKeys.TElPGPCustomSecretKey key, ref string passphrase, ref bool cancel) {
        if (owner != null) {
            string s = SBPGPUtils.__Global.KeyID2Str(key.KeyID(), true);
            if (!SBStrUtils.__Global.StringEquals(lastKeyId, s, true)) {
                lastKeyId = s;
                keyAttemptsLeft = passwordAttempts;
            }
            // With passwordAttempts 0 the first test is always true, so prompting is unlimited
            // while the counter keeps falling below zero.
            if (passwordAttempts == 0 || keyAttemptsLeft > 0) {
                keyAttemptsLeft--;
                string name;
                // The display name is the first user ID of the key's public part, or of the
                // primary key's public part for a subkey; it is empty when there is none.
                if (((object)key is SBPGPKeys.TElPGPSecretKey && ((object)key as SBPGPKeys.TElPGPSecretKey).PublicKey != null && ((object)key as SBPGPKeys.TElPGPSecretKey).PublicKey.UserIDCount > 0))
                    name = ((object)key as SBPGPKeys.TElPGPSecretKey).PublicKey.get_UserIDs(0).Name;
                else if (((object)key is SBPGPKeys.TElPGPSecretSubkey && ((object)key as SBPGPKeys.TElPGPSecretSubkey).Supkey != null && ((object)key as SBPGPKeys.TElPGPSecretSubkey).Supkey.PublicKey != null && ((object)key as SBPGPKeys.TElPGPSecretSubkey).Supkey.PublicKey.UserIDCount > 0))
                    name = ((object)key as SBPGPKeys.TElPGPSecretSubkey).Supkey.PublicKey.get_UserIDs(0).Name;
                else
                    name = "";
                // The current passphrase and cancel flag are wrapped into arrays so the owner's
                // handler can change them; the values are read back afterwards into the ref
                // parameters the reader sees.
                string[] skeys = sbx200hu.o(passphrase);
                bool[] accepters = sbx200hu.a(cancel);
                // The third argument tells the owner whether the key is a primary secret key
                // rather than a subkey.
                owner.FireKeyPassphraseNeeded(s, name, (object)key is SBPGPKeys.TElPGPSecretKey, skeys, accepters);
                passphrase = sbx200hu.a(skeys);
                cancel = sbx200hu.a(accepters);
            }
            else {
                cancel = true;
            }
        }
    }
    /// <summary>
    /// Symmetric passphrase event: same counting as for keys, but with one counter per operation.
    /// That counter is reset only by b(), not by a change of key.
    /// </summary>
    protected void a(object sender, ref string passphrase, ref bool cancel) {
        if (owner != null) {
            if (passwordAttempts == 0 || passphraseAttemptsLeft > 0) {
                passphraseAttemptsLeft--;
                string[] skeys = sbx200hu.o(passphrase);
                bool[] accepters = sbx200hu.a(cancel);
                owner.FirePassphraseNeeded(skeys, accepters);
                passphrase = sbx200hu.a(skeys);
                cancel = sbx200hu.a(accepters);
            }
            else {
                cancel = true;
            }
        }
    }
    /// <summary>
    /// Progress event: lets the owner set cancel through the wrapped flag.
    /// </summary>
    protected void a(object sender, long processed, long total, ref bool cancel) {
        if (owner != null) {
            bool[] accepters = sbx200hu.a(cancel);
            owner.FireProgress(processed, total, accepters);
            cancel = sbx200hu.a(accepters);
        }
    }
    /// <summary>
    /// Signed event: builds the same ';'-joined key ID list as the encrypted event and passes the
    /// signature type, converted by sbx200ja, to the owner.
    /// </summary>
    protected void a(object sender, byte[][] keyIds, SBPGPUtils.TSBPGPSignatureType signatureType) {
        if (owner != null) {
            byte[][] ids = keyIds;
            int count = ids != null ? ((System.Array)ids).Length : 0;
            string keyId, keyIdList;
            if (count > 0) {
                keyIdList = SBPGPUtils.__Global.KeyID2Str(keyIds[0], true);
                byte[][] idsAgain = keyIds;
                int countAgain = idsAgain != null ? ((System.Array)idsAgain).Length : 0;
                int lastIndex = countAgain - 1;
                int i;
                for (i = 1; i <= lastIndex; i++) {
                    keyId = SBPGPUtils.__Global.KeyID2Str(keyIds[i], true);
                    keyIdList = keyIdList + (';' + keyId);
                }
            }
            else
                keyIdList = "";
            owner.FireSigned(keyIdList, sbx200ja.a(signatureType));
        }
    }
    /// <summary>
    /// Raised when the data holds several files; the owner's answer decides whether extract stays
    /// set.
    /// </summary>
    protected void a(object sender, string tarFileName, ref bool extract) {
        if (owner != null) {
            bool[] accepters = sbx200hu.a(extract);
            owner.FireMultipleFilesFound(tarFileName, accepters);
            extract = sbx200hu.a(accepters);
        }
    }
    /// <summary>
    /// Supplies the reader with a scratch stream on a file named temp.tar under tempPath. With an
    /// empty tempPath, the concatenated path depends on PathConcatenate. freeOnExit is set so the
    /// stream is handed over to the reader.
    /// </summary>
    protected void a(object sender, ref System.IO.Stream stream, ref bool freeOnExit) {
        stream = sbx200h1.c(SBStrUtils.__Global.PathConcatenate(tempPath, "temp.tar"));
        freeOnExit = true;
    }
    public sbx200d7 c() {
        sbx200d7 result = decryptionKeysRef;
        return result;
    }
    /// <summary>
    /// Setter for the decryption key list. Assigning the collection already returned by c() does
    /// nothing. Assigning another collection loads it into the owned one through a(keys). Assigning
    /// null empties the owned collection, and c() then returns null until a non-null list is
    /// assigned.
    /// </summary>
    public void a(sbx200d7 keys) {
        if ((object)keys != (object)decryptionKeysRef) {
            if (keys != null) {
                decryptionKeys.a(keys);
                decryptionKeysRef = decryptionKeys;
            }
            else {
                decryptionKeys.Clear();
                decryptionKeysRef = null;
            }
        }
    }
    public sbx200d7 d() {
        sbx200d7 result = verificationKeysRef;
        return result;
    }
    /// <summary>
    /// Setter for the verification key list, with the same reference, copy and null rules as the
    /// decryption key setter.
    /// </summary>
    public void b(sbx200d7 keys) {
        if ((object)keys != (object)verificationKeysRef) {
            if (keys != null) {
                verificationKeys.a(keys);
                verificationKeysRef = verificationKeys;
            }
            else {
                verificationKeys.Clear();
                verificationKeysRef = null;
            }
        }
    }
    /// <summary>
    /// KeyPassphrase and Passphrase are stored on the reader itself, so they carry over between
    /// operations.
    /// </summary>
    public string e() {
        string result = reader.KeyPassphrase;
        return result;
    }
    public void a(string value) {
        reader.KeyPassphrase = value;
    }
    public string g() {
        string result = reader.Passphrase;
        return result;
    }
    public void b(string value) {
        reader.Passphrase = value;
    }
    public long i() {
        long result = reader.ProcessedLength;
        return result;
    }
    /// <summary>
    /// True when the last processed message had any protection, that is, reader.Protection is
    /// nonzero.
    /// </summary>
    public bool m() {
        bool result = !(reader.Protection == 0);
        return result;
    }
    /// <summary>
    /// True when the reader reports a nonzero compression algorithm.
    /// </summary>
    public bool n() {
        bool result = !(reader.CompressionAlgorithm == 0);
        return result;
    }
    public sbx200ea o() {
        sbx200ea result = signatures;
        return result;
    }
    /// <summary>
    /// True only for the greedy strategy; any other value of the reader reads as false.
    /// </summary>
    public bool p() {
        bool result = reader.MemoryConsumptionStrategy == SBPGP.TSBPGPMemoryConsumptionStrategy.mcsGreedy;
        return result;
    }
    /// <summary>
    /// Maps true to mcsGreedy and false to mcsDefault.
    /// </summary>
    public void a(bool value) {
        if (value)
            reader.MemoryConsumptionStrategy = SBPGP.TSBPGPMemoryConsumptionStrategy.mcsGreedy;
        else
            reader.MemoryConsumptionStrategy = SBPGP.TSBPGPMemoryConsumptionStrategy.mcsDefault;
    }
    public bool q() {
        bool result = reader.IgnoreDataPacketLengths;
        return result;
    }
    public void b(bool value) {
        reader.IgnoreDataPacketLengths = value;
    }
    public bool r() {
        bool result = reader.UndefInputLength;
        return result;
    }
    public void c(bool value) {
        reader.UndefInputLength = value;
    }
    public string s() {
        string result = tempPath;
        return result;
    }
    /// <summary>
    /// Read by the temporary stream handler each time the reader asks for a scratch stream.
    /// </summary>
    public void c(string value) {
        tempPath = value;
    }
    public int t() {
        int result = passwordAttempts;
        return result;
    }
    public void a(int value) {
        passwordAttempts = value;
    }
    public sbx200aa u() {
        sbx200aa result = extraInfo;
        return result;
    }
    public string v() {
        string result = customData;
        return result;
    }
    public void d(string value) {
        customData = value;
    }
    /// <summary>
    /// Reads a setting by name and converts it to a string through base helpers. The supported
    /// names are UseGreedyMemoryConsumption, IgnoreDataPacketLengths, UndefInputLength, TempPath
    /// and PasswordAttempts; any other name goes to base.a7.
    /// </summary>
    protected override string a7(string name) {
        sbx200d9 self = this;
        string result;
        if (SBStrUtils.__Global.StringEquals(name, "UseGreedyMemoryConsumption", true)) {
            result = self.ai(self.w());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "IgnoreDataPacketLengths", true)) {
            result = self.ai(self.x());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "UndefInputLength", true)) {
            result = self.ai(self.aa());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
            result = self.bl(self.ab());
        }
        else if (SBStrUtils.__Global.StringEquals(name, "PasswordAttempts", true)) {
            result = self.f(self.ad());
        }
        else
            result = base.a7(name);
        return result;
    }
    /// <summary>
    /// Writes a setting by name. The parse helpers receive the current value as a second argument.
    /// PasswordAttempts is parsed as a long and cast to int, so a value outside the int range
    /// wraps.
    /// </summary>
    protected override void a8(string name, string value) {
        sbx200d9 self = this;
        if (SBStrUtils.__Global.StringEquals(name, "UseGreedyMemoryConsumption", true)) {
            self.d(self.b(value, self.w()));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "IgnoreDataPacketLengths", true)) {
            self.e(self.b(value, self.x()));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "UndefInputLength", true)) {
            self.f(self.b(value, self.aa()));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
            self.e(self.bm(value));
        }
        else if (SBStrUtils.__Global.StringEquals(name, "PasswordAttempts", true)) {
            self.b((int)self.a(value, (long)self.ad()));
        }
        else
            base.a8(name, value);
    }
    /// <summary>
    /// These protected accessors only forward to the public ones and are what a7 and a8 call.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected bool w() {
        sbx200d9 self = this;
        return self.p();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected void d(bool value) {
        sbx200d9 self = this;
        self.a(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected bool x() {
        sbx200d9 self = this;
        return self.q();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected void e(bool value) {
        sbx200d9 self = this;
        self.b(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected bool aa() {
        sbx200d9 self = this;
        return self.r();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected void f(bool value) {
        sbx200d9 self = this;
        self.c(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected string ab() {
        sbx200d9 self = this;
        return self.s();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected void e(string value) {
        sbx200d9 self = this;
        self.c(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected int ad() {
        sbx200d9 self = this;
        return self.t();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected void b(int value) {
        sbx200d9 self = this;
        self.a(value);
    }
    /// <summary>
    /// Creates the owned lists, keyrings and reader, attaches the keyrings and every event handler
    /// once, and sets the defaults: empty temp path, empty custom data and three password attempts.
    /// </summary>
    public sbx200d9(object component, object container) : base(component, container) {
        if (component is sbx200d8) {
            owner = (sbx200d8)component;
        }
        decryptionKeys = new sbx200d7();
        verificationKeys = new sbx200d7();
        // Both Ref fields start as the owned collections, so the getters return non-null lists
        // until null is assigned.
        decryptionKeysRef = decryptionKeys;
        verificationKeysRef = verificationKeys;
        decryptingKeyring = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
        verifyingKeyring = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
        reader = new SBPGP.TElPGPReader(null);
        reader.DecryptingKeys = decryptingKeyring;
        reader.VerifyingKeys = verifyingKeyring;
        reader.OnSignatures += new SBPGPStreams.TSBPGPSignaturesEvent(a);
        reader.OnEncrypted += new SBPGP.TSBPGPEncryptedEvent(a);
        reader.OnFileExtractionStart += new SBPGP.TSBPGPFileExtractionStartEvent(a);
        reader.OnKeyPassphrase += new SBPGPStreams.TSBPGPKeyPassphraseEvent(a);
        reader.OnPassphrase += new SBPGPStreams.TSBPGPPassphraseEvent(a);
        reader.OnProgress += new SBPGP.TSBPGPProgressEvent(a);
        reader.OnSigned += new SBPGP.TSBPGPSignedEvent(a);
        reader.OnMultipleFilesFound += new SBPGP.TSBPGPMultipleFilesFoundEvent(a);
        reader.OnTemporaryStream += new SBPGPEntities.TSBPGPTemporaryStreamEvent(a);
        signatures = new sbx200ea();
        extraInfo = new sbx200aa();
        tempPath = "";
        passwordAttempts = 3;
        customData = "";
    }
    /// <summary>
    /// Passes each owned object (reader, key lists, keyrings, signature list and extra info) to
    /// sbx200hu.a by reference and stores back what it leaves, then lets the base class do the same
    /// for its own state.
    /// </summary>
    public override void a9() {
        object obj = reader;
        sbx200hu.a(ref obj);
        reader = (SBPGP.TElPGPReader)obj;
        obj = decryptionKeys;
        sbx200hu.a(ref obj);
        decryptionKeys = (sbx200d7)obj;
        obj = verificationKeys;
        sbx200hu.a(ref obj);
        verificationKeys = (sbx200d7)obj;
        obj = decryptingKeyring;
        sbx200hu.a(ref obj);
        decryptingKeyring = (SBPGPKeys.TElPGPKeyring)obj;
        obj = verifyingKeyring;
        sbx200hu.a(ref obj);
        verifyingKeyring = (SBPGPKeys.TElPGPKeyring)obj;
        obj = signatures;
        sbx200hu.a(ref obj);
        signatures = (sbx200ea)obj;
        obj = extraInfo;
        sbx200hu.a(ref obj);
        extraInfo = (sbx200aa)obj;
        base.a9();
    }
    [sbx200hr("DecryptAndVerifyFile")]
    public void a(string sourceFile, string destinationFile) {
        sbx200d9 self = this;
        if (sbx200hu.u(sourceFile)) {
            sbx200hu.b(1048577, "The source filename is empty");
        }
        if (sbx200hu.u(destinationFile)) {
            sbx200hu.b(1048577, "The destination filename is not set");
        }
        if (!System.IO.File.Exists(sourceFile)) {
            sbx200hu.b(27262977, "The source file does not exist");
        }
        reader.OutputFile = destinationFile;
        try {
            try {
                self.b();
                reader.DecryptAndVerifyFile(sourceFile);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, "Failed to decrypt and verify the file");
            }
        }
        finally {
            // Resets OutputFile even on failure, so a later stream or string operation does not
            // write into this file.
            reader.OutputFile = "";
        }
    }
    [sbx200hr("VerifyDetachedFile")]
    public void b(string dataFile, string signatureFile) {
        sbx200d9 self = this;
        if (sbx200hu.u(dataFile)) {
            sbx200hu.b(1048577, "The source filename is empty");
        }
        if (!System.IO.File.Exists(dataFile)) {
            sbx200hu.b(27262977, "The source file does not exist");
        }
        if (sbx200hu.u(signatureFile)) {
            sbx200hu.b(1048577, "No signature filename is specified");
        }
        if (!System.IO.File.Exists(signatureFile)) {
            sbx200hu.b(27262977, "The signature file does not exist");
        }
        try {
            self.b();
            reader.VerifyDetachedFile(dataFile, signatureFile);
        }
        catch (System.Exception ex) {
            sbx200h1.a(ex, "Failed to verify the file");
        }
    }
    [sbx200hr("DecryptAndVerifyStream")]
    public void a(System.IO.Stream input, System.IO.Stream output) {
        sbx200d9 self = this;
        if (input == null) {
            sbx200hu.b(1048577, "No input stream provided");
        }
        if (output == null) {
            sbx200hu.b(1048577, "No output stream provided");
        }
        System.IO.Stream source = input;
        System.IO.Stream destination = output;
        reader.OutputStream = destination;
        try {
            try {
                self.b();
                reader.DecryptAndVerify(source, 0L);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, "Failed to decrypt and verify data");
            }
        }
        finally {
            reader.OutputStream = null;
        }
    }
    [sbx200hr("VerifyDetachedStream")]
    public void b(System.IO.Stream input, System.IO.Stream signature) {
        sbx200d9 self = this;
        if (input == null) {
            sbx200hu.b(1048577, "No input stream provided");
        }
        if (signature == null) {
            sbx200hu.b(1048577, "No signature stream is provided");
        }
        try {
            self.b();
            System.IO.Stream source = input;
            System.IO.Stream signatureSource = signature;
            reader.VerifyDetached(source, signatureSource, 0L, 0L);
        }
        catch (System.Exception ex) {
            sbx200h1.a(ex, "Failed to verify the file");
        }
    }
    [sbx200hr("DecryptAndVerifyString")]
    public string f(string text) {
        sbx200d9 self = this;
        byte[] bytes;
        System.IO.MemoryStream inputStream = new System.IO.MemoryStream();
        System.IO.MemoryStream outputStream = new System.IO.MemoryStream();
        reader.OutputStream = outputStream;
        try {
            bytes = SBStrUtils.__Global.StrToUTF8(text);
            SBStreams.__Global.StreamWrite((System.IO.Stream)inputStream, bytes);
            SBStreams.__Global.SetStreamPosition(inputStream, 0L);
            try {
                self.b();
                reader.DecryptAndVerify(inputStream, 0L);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, "Failed to decrypt and verify data");
            }
            return SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAll(outputStream));
        }
        finally {
            reader.OutputStream = null;
            object obj = inputStream;
            sbx200hu.a(ref obj);
            inputStream = (System.IO.MemoryStream)obj;
            obj = outputStream;
            sbx200hu.a(ref obj);
            outputStream = (System.IO.MemoryStream)obj;
        }
    }
    [sbx200hr("VerifyDetachedString")]
    public void c(string text, string signature) {
        sbx200d9 self = this;
        byte[] dataBytes, signatureBytes;
        System.IO.MemoryStream dataStream = new System.IO.MemoryStream();
        System.IO.MemoryStream signatureStream = new System.IO.MemoryStream();
        try {
            dataBytes = SBStrUtils.__Global.StrToUTF8(text);
            SBStreams.__Global.StreamWrite((System.IO.Stream)dataStream, dataBytes);
            SBStreams.__Global.SetStreamPosition(dataStream, 0L);
            signatureBytes = SBStrUtils.__Global.StrToUTF8(signature);
            SBStreams.__Global.StreamWrite((System.IO.Stream)signatureStream, signatureBytes);
            SBStreams.__Global.SetStreamPosition(signatureStream, 0L);
            try {
                self.b();
                reader.VerifyDetached(dataStream, signatureStream, 0L, 0L);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, "Failed to verify data");
            }
        }
        finally {
            reader.OutputStream = null;
            object obj = dataStream;
            sbx200hu.a(ref obj);
            dataStream = (System.IO.MemoryStream)obj;
            obj = signatureStream;
            sbx200hu.a(ref obj);
            signatureStream = (System.IO.MemoryStream)obj;
        }
    }
    [sbx200hr("DecryptAndVerify")]
    public byte[] a(byte[] buffer, int offset, int count) {
        sbx200d9 self = this;
        System.IO.MemoryStream inputStream = new System.IO.MemoryStream();
        System.IO.MemoryStream outputStream = new System.IO.MemoryStream();
        reader.OutputStream = outputStream;
        try {
            SBStreams.__Global.StreamWrite((System.IO.Stream)inputStream, buffer, offset, count);
            SBStreams.__Global.SetStreamPosition(inputStream, 0L);
            try {
                self.b();
                reader.DecryptAndVerify(inputStream, 0L);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, "Failed to decrypt and verify data");
            }
            return SBStreams.__Global.StreamReadAll(outputStream);
        }
        finally {
            reader.OutputStream = null;
            object obj = inputStream;
            sbx200hu.a(ref obj);
            inputStream = (System.IO.MemoryStream)obj;
            obj = outputStream;
            sbx200hu.a(ref obj);
            outputStream = (System.IO.MemoryStream)obj;
        }
    }
    [sbx200hr("VerifyDetached")]
    public void a(byte[] data, byte[] signature) {
        sbx200d9 self = this;
        System.IO.MemoryStream dataStream = new System.IO.MemoryStream();
        System.IO.MemoryStream signatureStream = new System.IO.MemoryStream();
        try {
            SBStreams.__Global.StreamWrite((System.IO.Stream)dataStream, data, 0, data != null ? ((System.Array)data).Length : 0);
            SBStreams.__Global.SetStreamPosition(dataStream, 0L);
            SBStreams.__Global.StreamWrite((System.IO.Stream)signatureStream, signature, 0, signature != null ? ((System.Array)signature).Length : 0);
            SBStreams.__Global.SetStreamPosition(signatureStream, 0L);
            try {
                self.b();
                reader.VerifyDetached(dataStream, signatureStream, 0L, 0L);
            }
            catch (System.Exception ex) {
                sbx200h1.a(ex, "Failed to verify data");
            }
        }
        finally {
            reader.OutputStream = null;
            object obj = dataStream;
            sbx200hu.a(ref obj);
            dataStream = (System.IO.MemoryStream)obj;
            obj = signatureStream;
            sbx200hu.a(ref obj);
            signatureStream = (System.IO.MemoryStream)obj;
        }
    }
}
/// <summary>
/// Collection of signature entries filled by the signatures event and returned by o().
/// </summary>
[sbx200hq("PGPSignatureList", "PGPSignature")]
public class sbx200ea : sbx200hv, System.Collections.IList {
    public sbx200ea() : base() {
    }
    public override void a9() {
        base.a9();
    }
}
#pragma warning restore 1591
