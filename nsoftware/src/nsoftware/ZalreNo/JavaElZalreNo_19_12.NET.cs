/*
 * Wraps an SBPGPKeys keyring in an object whose key collections are exposed as cached lists of
 * sbx200d4 entries, with one entry per top-level key and one per subkey, kept apart for public and
 * secret keys. The keyring field doubles as the open flag: CreateNew or one of the Load methods
 * assigns it, Close and a9 release it, and most other public members first check that it is set.
 * Every method that changes the keyring then calls UpdateKeyLists, which reconciles the cached
 * lists against the keyring and empties the selection lists. Select fills those selection lists
 * from a filter, and AddPinned copies the key held in the pinned slot into the keyring.
 */
namespace nsoftware.ZalreNo {
    /// <summary>
    /// Keyring component. Cached entries are matched to keyring objects by comparing each entry
    /// key's Tag, by reference, with the keyring's own key or subkey object.
    /// </summary>
    [sbx200hn("PGPKeyring", 514, "")]
    public class sbx200d6 : sbx200hz {
        /// <summary>
        /// Assigned only in the constructor, and only when its first argument is an sbx200d5;
        /// otherwise it stays null.
        /// </summary>
        protected sbx200d5 owner;
        /// <summary>
        /// Null while closed. u() and m() test only this field, and every member that passes the
        /// open check dereferences it without a further null test.
        /// </summary>
        protected SBPGPKeys.TElPGPKeyring keyring;
        /// <summary>
        /// Entries for public keys and their subkeys, in keyring order. Subkeys follow their
        /// parent, and entries that survive a refresh keep their relative order.
        /// </summary>
        protected sbx200d7 publicKeys;
        protected sbx200d7 secretKeys;
        /// <summary>
        /// The two selected lists are written only by Select and emptied by ClearSelection, which
        /// UpdateKeyLists also calls.
        /// </summary>
        protected sbx200d7 selectedPublicKeys;
        protected sbx200d7 selectedSecretKeys;
        /// <summary>
        /// Holds an sbx200d4 built inside b(sbx200d4), never the caller's instance; AddPinned reads
        /// it.
        /// </summary>
        protected sbx200d4 pinnedKey;
        protected string tempPath;
        /// <summary>
        /// Empties only the two selection lists; the cached public and secret lists are untouched.
        /// </summary>
        protected void ClearSelection() {
            selectedPublicKeys.Clear();
            selectedSecretKeys.Clear();
        }
        /// <summary>
        /// Returns the position in the keyring's secret list of the key whose object equals
        /// key.Tag, or -1. With isSubkey false only top-level keys are compared and subkeyIndex
        /// stays -1; with isSubkey true only subkeys are compared, and subkeyIndex receives the
        /// subkey's position.
        /// </summary>
        protected int FindSecretKeyIndex(SBPGPKeys.TElPGPCustomSecretKey key, bool isSubkey, ref int subkeyIndex) {
            int i, s;
            bool found;
            int result = -1;
            subkeyIndex = -1;
            // For SecretCount 3, last becomes 2, then 3 after the increment, so the do/while
            // visits i = 0, 1, 2; with SecretCount 0 the guard skips the loop and -1 is returned.
            int last = keyring.SecretCount - 1;
            i = 0;
            if (i <= last) {
                last++;
                do {
                    if (isSubkey) {
                        found = false;
                        int lastSub = keyring.get_SecretKeys(i).SubkeyCount - 1;
                        s = 0;
                        if (s <= lastSub) {
                            lastSub++;
                            do {
                                // Reference comparison through object, so a different key object
                                // with equal content never matches.
                                if (key.Tag == (object)keyring.get_SecretKeys(i)[s]) {
                                    result = i;
                                    subkeyIndex = s;
                                    found = true;
                                    break;
                                }
                                s++;
                            } while (s != lastSub);
                        }
                        // The inner break leaves only the subkey loop, so this flag is needed to
                        // stop the outer loop at the first hit.
                        if (found) {
                            break;
                        }
                    } else if (key.Tag == (object)keyring.get_SecretKeys(i)) {
                        result = i;
                        break;
                    }
                    i++;
                } while (i != last);
            }
            return result;
        }
        /// <summary>
        /// Same search as FindSecretKeyIndex over public keys; keyring[i] is the i-th public key
        /// and keyring[i][s] its s-th subkey.
        /// </summary>
        protected int FindPublicKeyIndex(SBPGPKeys.TElPGPCustomPublicKey key, bool isSubkey, ref int subkeyIndex) {
            int i, s;
            bool found;
            int result = -1;
            subkeyIndex = -1;
            int last = keyring.PublicCount - 1;
            i = 0;
            if (i <= last) {
                last++;
                do {
                    if (isSubkey) {
                        found = false;
                        int lastSub = keyring[i].SubkeyCount - 1;
                        s = 0;
                        if (s <= lastSub) {
                            lastSub++;
                            do {
                                if (key.Tag == (object)keyring[i][s]) {
                                    result = i;
                                    subkeyIndex = s;
                                    found = true;
                                    break;
                                }
                                s++;
                            } while (s != lastSub);
                        }
                        if (found) {
                            break;
                        }
                    } else if (key.Tag == (object)keyring[i]) {
                        result = i;
                        break;
                    }
                    i++;
                } while (i != last);
            }
            return result;
        }
        /// <summary>
        /// Reverse lookup: finds the first cached secret entry whose bk() key carries key in its
        /// Tag, or -1. Entries whose bk() is null are skipped rather than dereferenced.
        /// </summary>
        protected int FindSecretKeyEntry(SBPGPKeys.TElPGPCustomSecretKey key) {
            int i;
            int result = -1;
            int last = secretKeys.get_Count() - 1;
            i = 0;
            if (i <= last) {
                last++;
                do {
                    if (secretKeys.b(i).bk() == null ? false : secretKeys.b(i).bk().Tag == (object)key) {
                        result = i;
                        break;
                    }
                    i++;
                } while (i != last);
            }
            return result;
        }
        /// <summary>
        /// Public counterpart of FindSecretKeyEntry, testing each entry's bl() key instead.
        /// </summary>
        protected int FindPublicKeyEntry(SBPGPKeys.TElPGPCustomPublicKey key) {
            int i;
            int result = -1;
            int last = publicKeys.get_Count() - 1;
            i = 0;
            if (i <= last) {
                last++;
                do {
                    if (publicKeys.b(i).bl() == null ? false : publicKeys.b(i).bl().Tag == (object)key) {
                        result = i;
                        break;
                    }
                    i++;
                } while (i != last);
            }
            return result;
        }
        /// <summary>
        /// Deletes from the keyring the key or subkey an entry stands for, then refreshes the
        /// cached lists. An entry with no match in the keyring is skipped silently, but the refresh
        /// still runs.
        /// </summary>
        protected void RemoveKey(sbx200d4 entry) {
            sbx200d6 self = this;
            int index;
            int subIndex = 0;
            // An entry with a non-null bk() is handled only as secret, even if bl() is also set.
            if (entry.bk() != null) {
                index = self.FindSecretKeyIndex(entry.bk(), entry.a6(), ref subIndex);
                if (index > -1) {
                    // subIndex is above -1 only when the subkey search matched, so a top-level
                    // match removes the whole key.
                    if (subIndex > -1) {
                        keyring.get_SecretKeys(index).RemoveSubkey(subIndex);
                    }
                    else {
                        keyring.RemoveSecretKey(index);
                    }
                }
            }
            else {
                index = self.FindPublicKeyIndex(entry.bl(), entry.a6(), ref subIndex);
                if (index > -1) {
                    if (subIndex > -1) {
                        keyring[index].RemoveSubkey(subIndex);
                    }
                    else if (!keyring.RemovePublicKey(index, false)) {
                        sbx200hu.b(27262978, "Cannot remove public keys with an associated secret key");
                    }
                }
            }
            // Runs on every path, so the removed entry drops out of the cached lists and any
            // current selection is discarded.
            self.UpdateKeyLists();
        }
        /// <summary>
        /// Brings the cached lists into line with the keyring in two passes per kind. First,
        /// entries whose key is no longer found are dropped. Then each keyring key and subkey
        /// either refreshes its existing entry in place or gets a new entry appended. A closed
        /// keyring empties both lists.
        /// </summary>
        protected void UpdateKeyLists() {
            sbx200d6 self = this;
            int i, s, index;
            int subIndex = 0;
            // The selection is discarded on every refresh, so Select results never outlive a
            // change to the keyring.
            self.ClearSelection();
            if (keyring == null) {
                secretKeys.Clear();
                publicKeys.Clear();
                return;
            }
            sbx200d4 entry;
            int last;
            object obj;
            int lastSub;
            // With no secret keys, every cached secret entry is stale, so the list is emptied
            // outright instead of searched.
            if (keyring.SecretCount == 0) {
                secretKeys.Clear();
            }
            else {
                i = 0;
                // i advances only when the entry is kept, because RemoveAt shifts the next entry
                // into slot i. With entries [A, B, C] and only B stale, the checks run on A, B,
                // then C (now at index 1), and the loop ends at count 2.
                while (i < secretKeys.get_Count()) {
                    entry = secretKeys.b(i);
                    // The entry's own a6() value picks top-level or subkey search, so a subkey
                    // entry survives only while that subkey is still under some key.
                    index = self.FindSecretKeyIndex(entry.bk(), entry.a6(), ref subIndex);
                    if (index > -1) {
                        i++;
                    }
                    else {
                        secretKeys.RemoveAt(i);
                    }
                }
                last = keyring.SecretCount - 1;
                i = 0;
                if (i <= last) {
                    last++;
                    do {
                        // Existing entries are refreshed in place and keep their index; only keys
                        // without an entry are appended at the end.
                        index = self.FindSecretKeyEntry((SBPGPKeys.TElPGPCustomSecretKey)keyring.get_SecretKeys(i));
                        if (index > -1) {
                            secretKeys.b(index).a(keyring.get_SecretKeys(i));
                        }
                        else {
                            entry = new sbx200d4();
                            // If populating a new entry fails, it goes through sbx200hu.a and the
                            // exception is rethrown, so the list never receives a half-built
                            // entry.
                            try {
                                entry.a(keyring.get_SecretKeys(i));
                            }
                            catch (System.Exception) {
                                obj = entry;
                                sbx200hu.a(ref obj);
                                entry = (sbx200d4)obj;
                                throw;
                            }
                            secretKeys.e((object)entry);
                        }
                        // Subkeys are processed right after their parent and receive the parent
                        // key as the second argument of a.
                        lastSub = keyring.get_SecretKeys(i).SubkeyCount - 1;
                        s = 0;
                        if (s <= lastSub) {
                            lastSub++;
                            do {
                                index = self.FindSecretKeyEntry((SBPGPKeys.TElPGPCustomSecretKey)keyring.get_SecretKeys(i)[s]);
                                if (index > -1) {
                                    secretKeys.b(index).a(keyring.get_SecretKeys(i)[s], keyring.get_SecretKeys(i));
                                }
                                else {
                                    entry = new sbx200d4();
                                    try {
                                        entry.a(keyring.get_SecretKeys(i)[s], keyring.get_SecretKeys(i));
                                    }
                                    catch (System.Exception) {
                                        obj = entry;
                                        sbx200hu.a(ref obj);
                                        entry = (sbx200d4)obj;
                                        throw;
                                    }
                                    secretKeys.e((object)entry);
                                }
                                s++;
                            } while (s != lastSub);
                        }
                        i++;
                    } while (i != last);
                }
            }
            // Same reconciliation for public keys. Top-level keys go through the entry's b(key)
            // overload, while subkeys use a(subkey, parent) as on the secret side.
            if (keyring.PublicCount == 0) {
                publicKeys.Clear();
            }
            else {
                i = 0;
                // Same pruning rule as the secret pass: i stays put after RemoveAt.
                while (i < publicKeys.get_Count()) {
                    entry = publicKeys.b(i);
                    index = self.FindPublicKeyIndex(entry.bl(), entry.a6(), ref subIndex);
                    if (index > -1) {
                        i++;
                    }
                    else {
                        publicKeys.RemoveAt(i);
                    }
                }
                last = keyring.PublicCount - 1;
                i = 0;
                if (i <= last) {
                    last++;
                    do {
                        index = self.FindPublicKeyEntry((SBPGPKeys.TElPGPCustomPublicKey)keyring[i]);
                        if (index > -1) {
                            publicKeys.b(index).b(keyring[i]);
                        }
                        else {
                            entry = new sbx200d4();
                            try {
                                entry.b(keyring[i]);
                            }
                            catch (System.Exception) {
                                obj = entry;
                                sbx200hu.a(ref obj);
                                entry = (sbx200d4)obj;
                                throw;
                            }
                            publicKeys.e((object)entry);
                        }
                        lastSub = keyring[i].SubkeyCount - 1;
                        s = 0;
                        if (s <= lastSub) {
                            lastSub++;
                            do {
                                index = self.FindPublicKeyEntry((SBPGPKeys.TElPGPCustomPublicKey)keyring[i][s]);
                                if (index > -1) {
                                    publicKeys.b(index).a(keyring[i][s], keyring[i]);
                                }
                                else {
                                    entry = new sbx200d4();
                                    try {
                                        entry.a(keyring[i][s], keyring[i]);
                                    }
                                    catch (System.Exception) {
                                        obj = entry;
                                        sbx200hu.a(ref obj);
                                        entry = (sbx200d4)obj;
                                        throw;
                                    }
                                    publicKeys.e((object)entry);
                                }
                                s++;
                            } while (s != lastSub);
                        }
                        i++;
                    } while (i != last);
                }
            }
        }
        /// <summary>
        /// Returns the live cached public list, not a copy, after the open check; later refreshes
        /// change what the caller holds.
        /// </summary>
        public sbx200d7 d() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            sbx200d7 result = publicKeys;
            return result;
        }
        /// <summary>
        /// Live cached secret list, behind the same open check.
        /// </summary>
        public sbx200d7 e() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            sbx200d7 result = secretKeys;
            return result;
        }
        /// <summary>
        /// Live selected-public list; it is emptied by any later keyring change.
        /// </summary>
        public sbx200d7 g() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            sbx200d7 result = selectedPublicKeys;
            return result;
        }
        /// <summary>
        /// Live selected-secret list; same lifetime as the selected-public list.
        /// </summary>
        public sbx200d7 i() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            sbx200d7 result = selectedSecretKeys;
            return result;
        }
        /// <summary>
        /// The only open test: true exactly when keyring is non-null.
        /// </summary>
        public bool m() {
            bool result = !(keyring == null);
            return result;
        }
        /// <summary>
        /// Returns the internal pinned object, which is not the instance that was passed to
        /// b(sbx200d4).
        /// </summary>
        public sbx200d4 n() {
            sbx200d4 result = pinnedKey;
            return result;
        }
        /// <summary>
        /// Setter for the pinned key. Passing the object already held (for example the value from
        /// n()) does nothing. Otherwise the old pinned object goes through sbx200hu.a and the field
        /// is nulled in finally, even if that call fails. A non-null value then produces a fresh
        /// sbx200d4 loaded through g; null leaves nothing pinned.
        /// </summary>
        public void b(sbx200d4 value) {
            if ((object)value != (object)pinnedKey) {
                if (pinnedKey != null) {
                    try {
                        object obj = pinnedKey;
                        sbx200hu.a(ref obj);
                        pinnedKey = (sbx200d4)obj;
                    }
                    finally {
                        pinnedKey = null;
                    }
                }
                if (value != null) {
                    pinnedKey = new sbx200d4();
                    // The field never aliases the caller's object, so a later change to value does
                    // not reach pinnedKey through the reference itself.
                    pinnedKey.g((sbx200ge)value);
                }
            }
        }
        public string o() {
            string result = tempPath;
            return result;
        }
        public void a(string value) {
            tempPath = value;
        }
        /// <summary>
        /// Named read hook. "TempPath" is matched via StringEquals with its flag set to true and
        /// converted through bl; any other name goes to the base class.
        /// </summary>
        protected override string a7(string name) {
            sbx200d6 self = this;
            string result;
            if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
                result = self.bl(self.GetTempPath());
            }
            else {
                result = base.a7(name);
            }
            return result;
        }
        /// <summary>
        /// Named write hook mirroring a7. The value passes through bm before it reaches
        /// SetTempPath; other names go to the base class.
        /// </summary>
        protected override void a8(string name, string value) {
            sbx200d6 self = this;
            if (SBStrUtils.__Global.StringEquals(name, "TempPath", true)) {
                self.SetTempPath(self.bm(value));
            }
            else {
                base.a8(name, value);
            }
        }
        /// <summary>
        /// Thin accessor pair over o() and a(string), used only by the named hooks above.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected string GetTempPath() {
            sbx200d6 self = this;
            return self.o();
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected void SetTempPath(string value) {
            sbx200d6 self = this;
            self.a(value);
        }
        /// <summary>
        /// Starts closed with keyring null and nothing pinned. All four lists are created here and
        /// never replaced until a9, so the methods above can use them without null checks.
        /// </summary>
        public sbx200d6(object A_0, object A_1) : base(A_0, A_1) {
            if (A_0 is sbx200d5) {
                owner = (sbx200d5)A_0;
            }
            keyring = null;
            publicKeys = new sbx200d7();
            secretKeys = new sbx200d7();
            selectedPublicKeys = new sbx200d7();
            selectedSecretKeys = new sbx200d7();
            pinnedKey = null;
        }
        /// <summary>
        /// Teardown. An open keyring is closed first, and the lists and pinned key are released in
        /// finally even if closing fails, before the base teardown runs.
        /// </summary>
        public override void a9() {
            sbx200d6 self = this;
            try {
                // r() must run while the lists still exist, because it ends in UpdateKeyLists,
                // which clears or rebuilds them.
                if (self.u()) {
                    self.r();
                }
            }
            finally {
                object obj = publicKeys;
                sbx200hu.a(ref obj);
                publicKeys = (sbx200d7)obj;
                obj = secretKeys;
                sbx200hu.a(ref obj);
                secretKeys = (sbx200d7)obj;
                obj = selectedPublicKeys;
                sbx200hu.a(ref obj);
                selectedPublicKeys = (sbx200d7)obj;
                obj = selectedSecretKeys;
                sbx200hu.a(ref obj);
                selectedSecretKeys = (sbx200d7)obj;
                obj = pinnedKey;
                sbx200hu.a(ref obj);
                pinnedKey = (sbx200d4)obj;
                base.a9();
            }
        }
        /// <summary>
        /// Creates an empty keyring, and so opens this object. Refused on an already open one, so
        /// an open keyring is never replaced without Close.
        /// </summary>
        [sbx200hr("CreateNew")]
        public void q() {
            sbx200d6 self = this;
            if (self.u()) {
                sbx200hu.b(1048579, "Cannot perform this operation on an open keyring");
            }
            keyring = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            self.UpdateKeyLists();
        }
        /// <summary>
        /// Opens by loading public and secret keyring files. Each name is checked for existence
        /// only when sbx200hu.u is false for it; the name is then handed to Load as given.
        /// </summary>
        [sbx200hr("Load")]
        public void a(string publicFile, string secretFile) {
            sbx200d6 self = this;
            if (self.u()) {
                sbx200hu.b(1048579, "Cannot perform this operation on an open keyring");
            }
            if (sbx200hu.u(publicFile) ? false : !System.IO.File.Exists(publicFile)) {
                sbx200hu.b(27262977, "The public keyring file does not exist or cannot be accessed");
            }
            if (sbx200hu.u(secretFile) ? false : !System.IO.File.Exists(secretFile)) {
                sbx200hu.b(27262977, "The secret keyring file does not exist or cannot be accessed");
            }
            // The field is set before Load, so u() already reports open during loading; the catch
            // below releases it on failure.
            keyring = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            try {
                keyring.Load(publicFile, secretFile, true);
                self.UpdateKeyLists();
            }
            catch (System.Exception ex) {
                object obj = keyring;
                sbx200hu.a(ref obj);
                keyring = (SBPGPKeys.TElPGPKeyring)obj;
                sbx200h1.a(ex, "Failed to load the keyring");
            }
        }
        /// <summary>
        /// Stream version of Load, with no existence checks. The streams go to Load unchanged, at
        /// whatever position the caller left them.
        /// </summary>
        [sbx200hr("LoadFromStreams")]
        public void a(System.IO.Stream publicStream, System.IO.Stream secretStream) {
            sbx200d6 self = this;
            if (self.u()) {
                sbx200hu.b(1048579, "Cannot perform this operation on an open keyring");
            }
            keyring = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            try {
                keyring.Load(publicStream, secretStream, true);
                self.UpdateKeyLists();
            }
            catch (System.Exception ex) {
                object obj = keyring;
                sbx200hu.a(ref obj);
                keyring = (SBPGPKeys.TElPGPKeyring)obj;
                sbx200h1.a(ex, "Failed to load the keyring");
            }
        }
        /// <summary>
        /// Loads from two byte arrays by wrapping each non-empty array in its own MemoryStream. A
        /// null or zero-length array leaves that stream null, and null is what Load receives for
        /// that side.
        /// </summary>
        [sbx200hr("LoadFromBytes")]
        public void a(byte[] publicData, byte[] secretData) {
            sbx200d6 self = this;
            System.IO.MemoryStream publicStream = null;
            System.IO.MemoryStream secretStream = null;
            if (self.u()) {
                sbx200hu.b(1048579, "Cannot perform this operation on an open keyring");
            }
            byte[] publicBytes = publicData;
            int publicLength;
            if (publicData != null) {
                publicLength = ((System.Array)publicBytes).Length;
            }
            else {
                publicLength = 0;
            }
            // For a 10-byte publicData and a null secretData, publicStream holds 10 bytes at
            // position 0 and secretStream stays null.
            if (publicLength > 0) {
                publicStream = new System.IO.MemoryStream();
                System.IO.MemoryStream publicTarget = publicStream;
                byte[] publicBuffer = publicData;
                int publicOffset = 0;
                byte[] publicSource = publicData;
                int publicCount;
                if (publicData != null) {
                    publicCount = ((System.Array)publicSource).Length;
                }
                else {
                    publicCount = 0;
                }
                publicTarget.Write(publicBuffer, publicOffset, publicCount);
                // Write leaves the position at the end; without this rewind Load would start
                // reading past the data.
                publicStream.Position = 0L;
            }
            object obj;
            try {
                byte[] secretBytes = secretData;
                int secretLength;
                if (secretData != null) {
                    secretLength = ((System.Array)secretBytes).Length;
                }
                else {
                    secretLength = 0;
                }
                if (secretLength > 0) {
                    secretStream = new System.IO.MemoryStream();
                    System.IO.MemoryStream secretTarget = secretStream;
                    byte[] secretBuffer = secretData;
                    int secretOffset = 0;
                    byte[] secretSource = secretData;
                    int secretCount;
                    if (secretData != null) {
                        secretCount = ((System.Array)secretSource).Length;
                    }
                    else {
                        secretCount = 0;
                    }
                    secretTarget.Write(secretBuffer, secretOffset, secretCount);
                    secretStream.Position = 0L;
                }
                // Nesting releases secretStream, then publicStream, on every path, including the
                // load-failure path handled by sbx200h1.a.
                try {
                    keyring = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
                    try {
                        keyring.Load((System.IO.Stream)publicStream, (System.IO.Stream)secretStream, true);
                        self.UpdateKeyLists();
                    }
                    catch (System.Exception ex) {
                        obj = keyring;
                        sbx200hu.a(ref obj);
                        keyring = (SBPGPKeys.TElPGPKeyring)obj;
                        sbx200h1.a(ex, "Failed to load the keyring");
                    }
                }
                finally {
                    obj = secretStream;
                    sbx200hu.a(ref obj);
                    secretStream = (System.IO.MemoryStream)obj;
                }
            }
            finally {
                obj = publicStream;
                sbx200hu.a(ref obj);
                publicStream = (System.IO.MemoryStream)obj;
            }
        }
        /// <summary>
        /// Closes after the open check: the keyring goes through sbx200hu.a, and the refresh
        /// empties both cached lists if the stored result is null.
        /// </summary>
        [sbx200hr("Close")]
        public void r() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            object obj = keyring;
            sbx200hu.a(ref obj);
            keyring = (SBPGPKeys.TElPGPKeyring)obj;
            self.UpdateKeyLists();
        }
        /// <summary>
        /// Writes both halves to files with false as Save's third argument.
        /// </summary>
        [sbx200hr("Save")]
        public void b(string publicFile, string secretFile) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            // The filename message comes only when sbx200hu.u is true for both names; if it holds
            // for just one, Save still receives both.
            if (!sbx200hu.u(publicFile) ? false : sbx200hu.u(secretFile)) {
                sbx200hu.b(1048577, "The filename is not set");
            }
            keyring.Save(publicFile, secretFile, false);
        }
        /// <summary>
        /// Serialises one half of the keyring into a new array: the secret keys when secret is
        /// true, otherwise the public keys.
        /// </summary>
        [sbx200hr("SaveToBytes")]
        public byte[] a(bool secret) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            byte[] result = default;
            try {
                // The other side is passed as null, so each call produces only one half.
                if (secret) {
                    keyring.Save((System.IO.Stream)null, (System.IO.Stream)stream, false);
                }
                else {
                    keyring.Save((System.IO.Stream)stream, (System.IO.Stream)null, false);
                }
                // Rewind after Save, which leaves the position at the end of what it wrote.
                stream.Position = 0L;
                // result starts as default and is sized by sbx200hu.a from the stream length, cast
                // to int.
                result = sbx200hu.a(result, (int)stream.Length);
                System.IO.MemoryStream source = stream;
                byte[] buffer = result;
                int offset = 0;
                byte[] target = result;
                int count;
                // count is the array's length, or 0 if result is null, and a single Read call
                // fills the array from offset 0.
                if (result != null) {
                    count = ((System.Array)target).Length;
                }
                else {
                    count = 0;
                }
                source.Read(buffer, offset, count);
            }
            finally {
                object obj = stream;
                sbx200hu.a(ref obj);
                stream = (System.IO.MemoryStream)obj;
            }
            return result;
        }
        /// <summary>
        /// Saves to caller streams; at least one must be non-null, and a null one means that half
        /// is not written.
        /// </summary>
        [sbx200hr("SaveToStreams")]
        public void b(System.IO.Stream publicStream, System.IO.Stream secretStream) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            if (publicStream != null ? false : secretStream == null) {
                sbx200hu.b(1048577, "No output stream provided");
            }
            keyring.Save(publicStream, secretStream, false);
        }
        /// <summary>
        /// Rebuilds the selection from keys that ListKeys returns for filter. Secret keys are
        /// always taken; public keys only when secretOnly is false. A maxCount of 0 or less means
        /// no limit; otherwise the scan stops once both selection lists together hold maxCount
        /// entries.
        /// </summary>
        [sbx200hr("Select")]
        public void a(string filter, bool secretOnly, int maxCount) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            // The earlier selection is dropped first, so each call replaces it rather than adding
            // to it.
            self.ClearSelection();
            int i;
            SBLists.ArrayList keys = new SBLists.ArrayList();
            sbx200d4 entry;
            int last;
            object obj;
            try {
                // ListKeys is called with false as its first argument and fills keys; the list is
                // released in finally whether or not the scan completes.
                keyring.ListKeys(false, filter, ref keys);
                last = keys.Count - 1;
                i = 0;
                if (i <= last) {
                    last++;
                    do {
                        if (keys[i] is SBPGPKeys.TElPGPSecretKey) {
                            entry = new sbx200d4();
                            try {
                                entry.a(keys[i] as SBPGPKeys.TElPGPSecretKey);
                            }
                            catch (System.Exception) {
                                obj = entry;
                                sbx200hu.a(ref obj);
                                entry = (sbx200d4)obj;
                                throw;
                            }
                            selectedSecretKeys.e((object)entry);
                            // With maxCount 2 and results [secret S1, public P1, secret S2], where
                            // secretOnly is false, the scan stops right after P1 is added, with
                            // one entry in each list.
                            if (maxCount <= 0 ? false : selectedSecretKeys.get_Count() + selectedPublicKeys.get_Count() >= maxCount) {
                                break;
                            }
                        }
                        // This test is separate from the secret test above, so an object that
                        // passes both type tests adds one entry to each list and counts twice
                        // toward maxCount.
                        if (secretOnly ? false : keys[i] is SBPGPKeys.TElPGPPublicKey) {
                            entry = new sbx200d4();
                            try {
                                entry.b(keys[i] as SBPGPKeys.TElPGPPublicKey);
                            }
                            catch (System.Exception) {
                                obj = entry;
                                sbx200hu.a(ref obj);
                                entry = (sbx200d4)obj;
                                throw;
                            }
                            selectedPublicKeys.e((object)entry);
                            if (maxCount <= 0 ? false : selectedSecretKeys.get_Count() + selectedPublicKeys.get_Count() >= maxCount) {
                                break;
                            }
                        }
                        i++;
                    } while (i != last);
                }
            }
            finally {
                obj = keys;
                sbx200hu.a(ref obj);
                keys = (SBLists.ArrayList)obj;
            }
        }
        /// <summary>
        /// Copies the pinned key into the open keyring as a top-level key, then refreshes. Requires
        /// a pinned key for which a6() is false.
        /// </summary>
        [sbx200hr("AddPinned")]
        public void s() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            if (pinnedKey == null) {
                sbx200hu.b(1048578, "This operation requires a key to be pinned");
            }
            if (pinnedKey.a6()) {
                sbx200hu.b(27262982, "The operation is not supported on a subkey");
            }
            // bk() takes priority; bl() is tried only when bk() is null, and the invalid-key
            // message is reached only when both are null.
            if (pinnedKey.bk() != null) {
                keyring.AddSecretKey((object)pinnedKey.bk() as SBPGPKeys.TElPGPSecretKey);
            }
            else if (pinnedKey.bl() != null) {
                keyring.AddPublicKey((object)pinnedKey.bl() as SBPGPKeys.TElPGPPublicKey);
            }
            else {
                sbx200hu.b(27262978, "Invalid locked key");
            }
            self.UpdateKeyLists();
        }
        /// <summary>
        /// Merges keys from one file into the open keyring. The file is loaded into a temporary
        /// keyring that is always released in finally, and its keys are exported into keyring.
        /// </summary>
        [sbx200hr("AddFromFile")]
        public void c(string fileName) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            SBPGPKeys.TElPGPKeyring source = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            try {
                source.Load(fileName, "", true);
                // ExportTo copies into the open keyring; the list refresh after it is what makes
                // the new keys visible through d() and e().
                source.ExportTo(keyring);
                self.UpdateKeyLists();
            }
            finally {
                object obj = source;
                sbx200hu.a(ref obj);
                source = (SBPGPKeys.TElPGPKeyring)obj;
            }
        }
        /// <summary>
        /// Same merge as AddFromFile, with separate public and secret files loaded into the
        /// temporary keyring.
        /// </summary>
        [sbx200hr("AddFromFiles")]
        public void c(string publicFile, string secretFile) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            SBPGPKeys.TElPGPKeyring source = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            try {
                source.Load(publicFile, secretFile, true);
                source.ExportTo(keyring);
                self.UpdateKeyLists();
            }
            finally {
                object obj = source;
                sbx200hu.a(ref obj);
                source = (SBPGPKeys.TElPGPKeyring)obj;
            }
        }
        /// <summary>
        /// Same merge, reading one stream as the public half with no secret stream.
        /// </summary>
        [sbx200hr("AddFromStream")]
        public void a(System.IO.Stream stream) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            SBPGPKeys.TElPGPKeyring source = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            try {
                source.Load(stream, (System.IO.Stream)null, true);
                source.ExportTo(keyring);
                self.UpdateKeyLists();
            }
            finally {
                object obj = source;
                sbx200hu.a(ref obj);
                source = (SBPGPKeys.TElPGPKeyring)obj;
            }
        }
        /// <summary>
        /// Same merge from two caller streams, either of which Load receives unchanged, null
        /// included.
        /// </summary>
        [sbx200hr("AddFromStreams")]
        public void c(System.IO.Stream publicStream, System.IO.Stream secretStream) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            SBPGPKeys.TElPGPKeyring source = new SBPGPKeys.TElPGPKeyring((SBBaseClasses.Component)null);
            try {
                source.Load(publicStream, secretStream, true);
                source.ExportTo(keyring);
                self.UpdateKeyLists();
            }
            finally {
                object obj = source;
                sbx200hu.a(ref obj);
                source = (SBPGPKeys.TElPGPKeyring)obj;
            }
        }
        /// <summary>
        /// index addresses the cached public list returned by d(), not the keyring's own order;
        /// RemoveKey maps the entry back through its Tag. Afterwards the refresh can shift later
        /// indices.
        /// </summary>
        [sbx200hr("RemovePublic")]
        public void a(int index) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            sbx200d4 entry = publicKeys.b(index);
            self.RemoveKey(entry);
        }
        /// <summary>
        /// Same as RemovePublic, with index taken from the cached secret list returned by e().
        /// </summary>
        [sbx200hr("RemoveSecret")]
        public void b(int index) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            sbx200d4 entry = secretKeys.b(index);
            self.RemoveKey(entry);
        }
        /// <summary>
        /// Removes one key matched by keyId, searching the cached secret entries before the public
        /// ones. No match in either list does nothing.
        /// </summary>
        [sbx200hr("RemoveByID")]
        public void d(string keyId) {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            // When both lists hold a matching entry, only the secret one is removed in this call.
            sbx200d4 entry = secretKeys.a(keyId);
            if (entry == null) {
                entry = publicKeys.a(keyId);
            }
            if (entry != null) {
                self.RemoveKey(entry);
            }
        }
        /// <summary>
        /// Empties the whole keyring after the open check, then refreshes, which leaves both cached
        /// lists empty.
        /// </summary>
        [sbx200hr("Clear")]
        public void t() {
            sbx200d6 self = this;
            if (!self.u()) {
                sbx200hu.b(1048579, "The keyring is not opened");
            }
            keyring.Clear();
            self.UpdateKeyLists();
        }
        /// <summary>
        /// Open flag used by every guard in the class; it delegates to m().
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool u() {
            sbx200d6 self = this;
            return self.m();
        }
    }
    /// <summary>
    /// Typed list of sbx200d4 entries that also implements IList; lookups cast what the base
    /// returns from g.
    /// </summary>
    [sbx200hq("PGPKeyList", "PGPKey")]
    public class sbx200d7 : sbx200hv, System.Collections.IList {
        /// <summary>
        /// Casts the base element at index to sbx200d4.
        /// </summary>
        public sbx200d4 a(int index) {
            sbx200d7 self = this;
            sbx200d4 result = (sbx200d4)self.g(index);
            return result;
        }
        public sbx200d7() {
        }
        public override void a9() {
            base.a9();
        }
        /// <summary>
        /// Delegates to the base c with source.
        /// </summary>
        public void a(sbx200d7 source) {
            base.c((sbx200hv)source);
        }
        /// <summary>
        /// Linear search returning the first entry whose av() value matches keyId under
        /// StringEquals with its flag set to true, or null when none match or the list is empty.
        /// </summary>
        public sbx200d4 a(string keyId) {
            sbx200d7 self = this;
            int i;
            sbx200d4 result = null;
            int last = self.get_Count() - 1;
            i = 0;
            if (i <= last) {
                last++;
                do {
                    if (SBStrUtils.__Global.StringEquals(self.a(i).av(), keyId, true)) {
                        result = self.a(i);
                        break;
                    }
                    i++;
                } while (i != last);
            }
            return result;
        }
        /// <summary>
        /// Same element access as a(int), used by the keyring class for its indexed reads.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public sbx200d4 b(int index) {
            sbx200d7 self = this;
            return self.a(index);
        }
    }
}
