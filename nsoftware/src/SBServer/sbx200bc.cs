/*
 * Manages a key storage opened in memory, in a file or through a PKCS#11 module, and mirrors its
 * keys as CryptoKey objects in the keys list. Open or CreateNew must run first: Refresh,
 * AddPinned, the Import methods, Remove, Clear and Close check IsOpen, which only tests that
 * keyStorage is non-null. Each list entry's material Tag holds the storage's material object, and
 * that object's Tag holds the list entry; RebuildKeyList, SyncKeyList and Remove match entries by
 * comparing these references. Mutating calls clear selectedKeys, change the storage, then rebuild
 * or sync the list. CryptoKeyList, at the end, is the typed list used for both lists.
 */
using System;
using System.Collections;
using System.IO;

using SBConstants;
using SBUtils;
using SBPKCS11Base;
using SBCryptoProvPKCS11;
using SBCryptoProv;
using SBUniversalKeyStorage;
using SBJWCrypto;
using SBPublicKeyCrypto;
using SBSymmetricCrypto;
using SBCustomCrypto;
using SBServer;

namespace SBServer
{
[sbx200hn("CryptoKeyStorage", 5379, "")]
public class CryptoKeyStorage : sbx200hz
{
    /// <summary>
    /// Set only when the owner is an sbx200bb; without it, RequestPassword returns an empty
    /// password.
    /// </summary>
    protected sbx200bb component;
    protected String storageLocation;
    protected String storageId;
    protected SBUniversalKeyStorage.TElUniversalKeyStorage keyStorage;
    /// <summary>
    /// Non-null only after a PKCS#11 open; FreeStorage handles it after keyStorage.
    /// </summary>
    protected SBCryptoProv.TElCustomCryptoProvider pkcs11Provider;
    /// <summary>
    /// Passed to the key material objects ImportJWKeySet creates; the constructor sets it to null.
    /// </summary>
    protected SBCryptoProv.TElCustomCryptoProvider cryptoProvider;
    protected CryptoKeyList keys;
    protected CryptoKeyList selectedKeys;
    /// <summary>
    /// A separate CryptoKey built by SetPinnedKey from the caller's key; AddPinned adds its
    /// material to the storage.
    /// </summary>
    protected CryptoKey pinnedKey;
    protected String tempPath;

    protected void ClearSelectedKeys()
    {
        selectedKeys.Clear();
    }

    /// <summary>
    /// Both fields go through sbx200hu.a by reference, the provider only when it is set. The
    /// finally block nulls both even if that fails, so IsOpen reports false afterwards.
    /// </summary>
    protected void FreeStorage()
    {
        try
        {
            object released = keyStorage;
            sbx200hu.a(ref released);
            keyStorage = (SBUniversalKeyStorage.TElUniversalKeyStorage)released;
            if (pkcs11Provider != null)
            {
                released = pkcs11Provider;
                sbx200hu.a(ref released);
                pkcs11Provider = (SBCryptoProv.TElCustomCryptoProvider)released;
            }
        }
        finally
        {
            keyStorage = null;
            pkcs11Provider = null;
        }
    }

    protected void ClearKeyList()
    {
        keys.Clear();
    }

    protected void CreateMemoryStorage()
    {
        keyStorage = new SBUniversalKeyStorage.TElUniversalKeyStorage();
        keyStorage.CreateNew(false);
    }

    protected void CreateFileStorage(String path)
    {
        keyStorage = new SBUniversalKeyStorage.TElUniversalKeyStorage();
        keyStorage.CreateNew(true, path);
    }

    protected void OpenMemoryStorage()
    {
        keyStorage = new SBUniversalKeyStorage.TElUniversalKeyStorage();
        keyStorage.Open();
    }

    protected void OpenFileStorage(String path)
    {
        keyStorage = new SBUniversalKeyStorage.TElUniversalKeyStorage();
        try
        {
            keyStorage.Open(path);
        }
        catch (Exception e)
        {
            object released = keyStorage;
            sbx200hu.a(ref released);
            keyStorage = (SBUniversalKeyStorage.TElUniversalKeyStorage)released;
            sbx200h1.a(e, "Failed to open the key storage");
        }
    }

    protected void OpenPKCS11Storage(String location)
    {
        CryptoKeyStorage self = this;
        int i;
        String url;
        String protocol = null;
        String user = null;
        String password = null;
        String host = null;
        String path = null;
        String anchor = null;
        String query = null;
        ushort port = (ushort)0;
        int userType = 0;
        int requestedSlot, slot;
        bool readOnly;
        String modulePath = null;
        url = "pkcs11://" + location;
        SBStrUtils.__Global.ParseURL(url, true, ref protocol, ref user, ref password, ref host, ref port, ref path, ref anchor, ref query);
        // An empty user or "user" logs in with type 1, and "so" or "admin" with type 0; any other
        // name goes to sbx200hu.b.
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
        requestedSlot = -1;
        readOnly = true;
        // Example: query "?slot=2&readonly=0" loses its "?", splits into "slot=2" and
        // "readonly=0", and yields requestedSlot 2 and readOnly false. A part without '=' is taken
        // as a name with an empty value, so a bare "readonly" gives StrToIntDef("", 1) = 1 and the
        // session stays read-only. A non-numeric slot becomes -1, the same as giving no slot.
        String parameters = query;
        if (SBStrUtils.__Global.StringStartsWith(parameters, "?"))
        {
            parameters = SBStrUtils.__Global.StringSubstring(parameters, 1);
        }
        String[] parameterList = SBStrUtils.__Global.StringSplit(parameters, '&', true);
        String parameter, parameterValue;
        if (parameterList != null)
        for (i = 0; i < parameterList.Length; i++)
        {
            if (!SBStrUtils.__Global.StringSplitPV(parameterList[i], out parameter, out parameterValue, '='))
            {
                parameter = parameterList[i];
                parameterValue = "";
            }
            if (parameter == "slot")
            {
                requestedSlot = SBStrUtils.__Global.StrToIntDef(parameterValue, -1);
            }
            else if (parameter == "readonly")
            {
                readOnly = !(SBStrUtils.__Global.StrToIntDef(parameterValue, 1) == 0);
            }
        }
        // The URL path becomes the module file path passed to LoadModule and later stored in the
        // provider as UTF-8.
        modulePath = path;
        int pathLength = modulePath != null ? modulePath.Length : 0;
        if (pathLength > 0)
        {
            modulePath = SBStrUtils.__Global.PathNormalizeSlashes(modulePath);
            if (modulePath[sbx200hu.j()] == '/' || modulePath[sbx200hu.j()] == '\\')
            {
                modulePath = SBStrUtils.__Global.StringSubstring(modulePath, 1);
            }
        }
        pathLength = modulePath != null ? modulePath.Length : 0;
        if (pathLength > 0 && (modulePath[pathLength - sbx200hu.i()] == '/' || modulePath[pathLength - sbx200hu.i()] == '\\'))
        {
            modulePath = SBStrUtils.__Global.StringSubstring(modulePath, 0, pathLength - 1);
        }
        SBPKCS11Base.TElPKCS11Module module = SBPKCS11Base.__Global.ModuleList.LoadModule(modulePath, SBPKCS11Base.TSBPKCS11ProcAccess.ppaAuto, true, false, true, false, true);
        if (module == null)
        {
            sbx200hu.b(28311576, "The module has not been found");
        }
        try
        {
            slot = -1;
            SBPKCS11Base.TElPKCS11SessionInfo session;
            // With no slot requested, the first slot with a token present is taken; with a slot
            // requested, only that index matches. Example: requestedSlot 5 on a module with 3
            // slots leaves slot at -1, and a requested slot without a token fails the check below.
            int lastSlot = module.SlotCount - 1;
            i = 0;
            if (i <= lastSlot)
                do
                {
                    if (requestedSlot == -1 && module.get_Slot(i).TokenPresent || requestedSlot == i)
                    {
                        slot = i;
                        break;
                    }
                    i++;
                }
                while (i != (lastSlot + 1));
            if (slot == -1 || !module.get_Slot(slot).TokenPresent)
            {
                sbx200hu.b(28311559, "The slot has not been found or is empty");
            }
            try
            {
                session = module.OpenSessionEx(slot, readOnly, null, false);
                // A password from the URL is used as is; only an empty one calls RequestPassword,
                // and a cancelled request logs in with an empty password.
                int passwordLength = password != null ? password.Length : 0;
                if (passwordLength == 0)
                {
                    password = self.RequestPassword("PKCS#11 session");
                }
                session.Login(userType, password);
                pkcs11Provider = new SBCryptoProvPKCS11.TElPKCS11CryptoProvider();
                // The provider gets the module file and the handle of the session already logged
                // in, so the storage opened through it works inside that session.
                pkcs11Provider.SetProviderProp((byte[])SBCryptoProv.__Global.SB_PROVPROP_DLL_PATH, SBStrUtils.__Global.StrToUTF8(modulePath));
                pkcs11Provider.SetProviderProp((byte[])SBCryptoProv.__Global.SB_PROVPROP_SESSION_HANDLE, SBCryptoProvUtils.__Global.GetBufferFromInt64((long)(ulong)session.Handle));
                keyStorage = new SBUniversalKeyStorage.TElUniversalKeyStorage();
                keyStorage.CryptoProvider = pkcs11Provider;
                keyStorage.Open();
            }
            catch (Exception e)
            {
                object released = keyStorage;
                sbx200hu.a(ref released);
                keyStorage = (SBUniversalKeyStorage.TElUniversalKeyStorage)released;
                released = pkcs11Provider;
                sbx200hu.a(ref released);
                pkcs11Provider = (SBCryptoProv.TElCustomCryptoProvider)released;
                sbx200h1.a(e, "Failed to open the key storage");
            }
        }
        finally
        {
            SBPKCS11Base.__Global.ModuleList.UnloadModule(module);
        }
    }

    /// <summary>
    /// The value and the cancel flag travel through one-element holders that FirePasswordNeeded can
    /// change. A set cancel flag turns the answer into an empty string, as does a missing
    /// component.
    /// </summary>
    protected String RequestPassword(String purpose)
    {
        bool cancel;
        String[] passwordHolder;
        bool[] cancelHolder;
        String password = "";
        cancel = false;
        if (component != null)
        {
            passwordHolder = sbx200hu.o(password);
            cancelHolder = sbx200hu.a(cancel);
            component.FirePasswordNeeded(purpose, passwordHolder, cancelHolder);
            password = sbx200hu.a(passwordHolder);
            cancel = sbx200hu.a(cancelHolder);
        }
        if (cancel)
        {
            password = "";
        }
        return password;
    }

    /// <summary>
    /// Wraps storage key index in a new CryptoKey, whose SetKey builds its own material, and
    /// appends it via keys.e, whose return value is used as the entry's position. The two Tags are
    /// then linked both ways. If SetKey fails, the wrapper goes through sbx200hu.a and the
    /// exception is rethrown before anything is appended.
    /// </summary>
    protected void AddKeyToList(int index)
    {
        CryptoKeyStorage self = this;
        int listIndex;
        CryptoKey key = new CryptoKey();
        try
        {
            key.SetKey(self.GetStorageKey(index));
        }
        catch (Exception)
        {
            object released = key;
            sbx200hu.a(ref released);
            key = (CryptoKey)released;
            throw;
        }
        listIndex = keys.e(key);
        keys.Item(listIndex).Key().Tag = self.GetStorageKey(index);
        self.GetStorageKey(index).Tag = keys.Item(listIndex);
    }

    /// <summary>
    /// Clears the list and adds every storage key in storage order, so afterwards list index i
    /// matches storage index i; an empty storage gives an empty list.
    /// </summary>
    protected void RebuildKeyList()
    {
        CryptoKeyStorage self = this;
        int i, last;
        self.ClearKeyList();
        last = self.GetStorageKeyCount() - 1;
        i = 0;
        if (i <= last)
            do
            {
                self.AddKeyToList(i);
                i++;
            }
            while (i != (last + 1));
    }

    /// <summary>
    /// Brings the list in line with the storage without rebuilding it. The first pass drops entries
    /// whose Tag matches no current storage material by reference; i does not advance after a
    /// removal because the next entry moves into that slot. The second pass appends storage keys
    /// that no entry points to, so list and storage order can differ afterwards. Each pass compares
    /// every entry with every storage key.
    /// </summary>
    protected void SyncKeyList()
    {
        CryptoKeyStorage self = this;
        int i = 0;
        int k;
        bool found;
        Object tag;
        int last;
        while (i < keys.get_Count())
        {
            tag = keys.Item(i).Key().Tag;
            found = false;
            last = self.GetStorageKeyCount() - 1;
            k = 0;
            if (k <= last)
                do
                {
                    if (tag == self.GetStorageKey(k))
                    {
                        found = true;
                        break;
                    }
                    k++;
                }
                while (k != (last + 1));
            if (!found)
            {
                keys.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        last = self.GetStorageKeyCount() - 1;
        i = 0;
        if (i <= last)
            do
            {
                found = false;
                int lastListed = keys.get_Count() - 1;
                k = 0;
                if (k <= lastListed)
                    do
                    {
                        if (keys.Item(k).Key().Tag == self.GetStorageKey(i))
                        {
                            found = true;
                            break;
                        }
                        k++;
                    }
                    while (k != (lastListed + 1));
                if (!found)
                {
                    self.AddKeyToList(i);
                }
                i++;
            }
            while (i != (last + 1));
    }

    protected int GetStorageKeyCount()
    {
        int count = keyStorage.KeyCount;
        return count;
    }

    protected SBCustomCrypto.TElKeyMaterial GetStorageKey(int index)
    {
        SBCustomCrypto.TElKeyMaterial material = keyStorage[index];
        return material;
    }

    /// <summary>
    /// Adds the material under its own KeyID and lists the new storage entry at once.
    /// </summary>
    protected void AddKeyToStorage(SBCustomCrypto.TElKeyMaterial material)
    {
        CryptoKeyStorage self = this;
        int i, index;
        index = keyStorage.AddKey(material, true, material.KeyID);
        self.AddKeyToList(index);
        // For public-key material holding both the public and the secret part, the storage is
        // scanned backwards from the new index to 0. The scan looks for a key whose Tag equals
        // sbx200in.a() and whose KeyID matches the new key's; the first one found is listed and
        // the scan stops.
        if (material is SBPublicKeyCrypto.TElPublicKeyMaterial && (material as SBPublicKeyCrypto.TElPublicKeyMaterial).PublicKey && (material as SBPublicKeyCrypto.TElPublicKeyMaterial).SecretKey)
        {
            int first = 0;
            i = index;
            if (i >= first)
                do
                {
                    if (self.GetStorageKey(i).Tag == sbx200in.a() && SBUtils.__Global.CompareMem(self.GetStorageKey(index).KeyID, self.GetStorageKey(i).KeyID))
                    {
                        self.AddKeyToList(i);
                        break;
                    }
                    i--;
                }
                while (i != first - 1);
        }
    }

    protected void RemoveStorageKey(int index)
    {
        keyStorage.RemoveKey(index);
    }

    protected void ClearStorageKeys()
    {
        keyStorage.ClearKeys();
    }

    /// <summary>
    /// Loads data as a JSON Web Key set and adds each key to storage: KeyType 3 goes into RSA
    /// material, 1 into EC material, and any other value into symmetric material, all on
    /// cryptoProvider. Returns true only when the set had at least one key and every key was added.
    /// An empty set or any exception gives false, and callers then try the general importer; keys
    /// added before a failure stay in storage.
    /// </summary>
    protected bool ImportJWKeySet(String data)
    {
        CryptoKeyStorage self = this;
        int i;
        SBJWCrypto.TElJWKeySet keySet;
        SBCustomCrypto.TElKeyMaterial material;
        bool imported = false;
        keySet = new SBJWCrypto.TElJWKeySet(null);
        try
        {
            try
            {
                keySet.LoadFromString(data, "", SBJWCrypto.TSBJWKeyUse.jwuseUnknown);
                if (keySet.Count > 0)
                {
                    int last = keySet.Count - 1;
                    i = 0;
                    if (i <= last)
                        do
                        {
                            if ((int)keySet.GetKey(i).KeyType == 3)
                            {
                                material = new SBPublicKeyCrypto.TElRSAKeyMaterial(cryptoProvider);
                            }
                            else if ((int)keySet.GetKey(i).KeyType == 1)
                            {
                                material = new SBPublicKeyCrypto.TElECKeyMaterial(cryptoProvider);
                            }
                            else
                            {
                                material = new SBSymmetricCrypto.TElSymmetricKeyMaterial(cryptoProvider);
                            }
                            keySet.GetKey(i).SaveToKeyMaterial(material, false);
                            self.AddKeyToStorage(material);
                            i++;
                        }
                        while (i != last + 1);
                    // SyncKeyList runs once after the loop to list any storage keys that the
                    // per-key AddKeyToStorage calls did not.
                    imported = true;
                    self.SyncKeyList();
                }
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            object released = keySet;
            sbx200hu.a(ref released);
            keySet = (SBJWCrypto.TElJWKeySet)released;
        }
        return imported;
    }

    public String GetStorageId()
    {
        String value = storageId;
        return value;
    }

    public String GetStorageLocation()
    {
        String value = storageLocation;
        return value;
    }

    public bool GetIsOpen()
    {
        bool open = keyStorage != null;
        return open;
    }

    public CryptoKeyList GetKeys()
    {
        CryptoKeyList list = keys;
        return list;
    }

    public CryptoKeyList GetSelectedKeys()
    {
        CryptoKeyList list = selectedKeys;
        return list;
    }

    public CryptoKey GetPinnedKey()
    {
        CryptoKey key = pinnedKey;
        return key;
    }

    /// <summary>
    /// Passing the current pinned object again does nothing. Otherwise the old pinned key goes
    /// through sbx200hu.a and the field is nulled even on failure. A non-null key is then copied
    /// via g into a new CryptoKey with its own material built by SetKey; null only unpins.
    /// </summary>
    public void SetPinnedKey(CryptoKey key)
    {
        if (key != pinnedKey)
        {
            if (pinnedKey != null)
            {
                try
                {
                    object released = pinnedKey;
                    sbx200hu.a(ref released);
                    pinnedKey = (CryptoKey)released;
                }
                finally
                {
                    pinnedKey = null;
                }
            }
            if (key != null)
            {
                pinnedKey = new CryptoKey();
                pinnedKey.g(key);
            }
        }
    }

    public String GetTempPath()
    {
        String value = this.tempPath;
        return value;
    }

    public void SetTempPath(String value)
    {
        this.tempPath = value;
    }

    /// <summary>
    /// "TempPath" is answered from tempPath through bl, and every other name goes to the base
    /// class; a8 below mirrors this for writes, passing the value through bm.
    /// </summary>
    protected override String a7(String name)
    {
        CryptoKeyStorage self = this;
        String value;
        if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
        {
            value = self.bl(self.TempPath());
        }
        else
        {
            value = base.a7(name);
        }
        return value;
    }

    protected override void a8(String name, String value)
    {
        CryptoKeyStorage self = this;
        if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
        {
            self.TempPath(self.bm(value));
        }
        else
        {
            base.a8(name, value);
        }
    }

    protected String TempPath()
    {

        CryptoKeyStorage self = this;
        String value = self.GetTempPath();
        return value;
    }

    protected void TempPath(String value)
    {

        CryptoKeyStorage self = this;
        self.SetTempPath(value);
    }

    /// <summary>
    /// Starts closed, with empty key and selection lists and no pinned key or provider.
    /// </summary>
    public CryptoKeyStorage(Object owner, Object context) : base(owner, context)
    {
        if (owner is sbx200bb)
        {
            component = (sbx200bb)owner;
        }
        keyStorage = null;
        keys = new CryptoKeyList();
        selectedKeys = new CryptoKeyList();
        pinnedKey = null;
        cryptoProvider = null;
        sbx200id.a().h();
    }

    /// <summary>
    /// Both lists are emptied and the storage released before the list objects and the pinned key
    /// go through sbx200hu.a; the base class runs last.
    /// </summary>
    public override void a9()
    {
        CryptoKeyStorage self = this;
        self.ClearSelectedKeys();
        self.ClearKeyList();
        self.FreeStorage();
        object released = keys;
        sbx200hu.a(ref released);
        keys = (CryptoKeyList)released;
        released = selectedKeys;
        sbx200hu.a(ref released);
        selectedKeys = (CryptoKeyList)released;
        released = pinnedKey;
        sbx200hu.a(ref released);
        pinnedKey = (CryptoKey)released;
        base.a9();
    }

    /// <summary>
    /// Creates a new storage: in memory for "memory" or an empty location, and in a file at path
    /// for "file", compared without case; PKCS#11 is not offered here. storageId becomes path,
    /// while Open stores the full identifier.
    /// </summary>
    [sbx200hr("CreateNew")]
    public void CreateNew(String location, String path)
    {
        CryptoKeyStorage self = this;
        if (self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is already open");
        }
        if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "memory") == 0 || SBStrUtils.__Global.StringCompareIgnoreCase(location, "") == 0)
        {
            self.CreateMemoryStorage();
        }
        else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "file") == 0)
        {
            self.CreateFileStorage(path);
        }
        else
        {
            sbx200hu.b(28311561, "Unsupported storage location");
        }
        self.RebuildKeyList();
        this.storageLocation = location;

        this.storageId = path;
    }

    [sbx200hr("Open")]
    public void Open(String storageId)
    {
        CryptoKeyStorage self = this;
        String location;
        String path;
        if (self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is already open");
        }
        self.ClearSelectedKeys();
        if (sbx200hu.u(storageId))
        {
            location = "memory";
            path = "";
        }
        else
        {
            int separator = SBStrUtils.__Global.StringIndexOf(storageId, "://");
            if (separator >= 0)
            {
                location = SBStrUtils.__Global.StringSubstring(storageId, 0, separator - 0);
                path = SBStrUtils.__Global.StringSubstring(storageId, separator + 3);
            }
            else
            {
                location = "file";
                path = storageId;
            }
        }
        if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "memory") == 0 || SBStrUtils.__Global.StringCompareIgnoreCase(location, "") == 0)
        {
            self.OpenMemoryStorage();
        }
        else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "file") == 0)
        {
            self.OpenFileStorage(path);
        }
        else if (SBStrUtils.__Global.StringCompareIgnoreCase(location, "pkcs11") == 0)
        {
            self.OpenPKCS11Storage(path);
        }
        else
        {
            sbx200hu.b(28311561, "Unsupported storage location");
        }
        self.RebuildKeyList();
        this.storageLocation = location;

        this.storageId = storageId;
    }

    /// <summary>
    /// Commit runs before Close, and only when save is true; a failure in either goes to
    /// sbx200h1.a. The lists are then cleared and the storage released, with keyStorage nulled in
    /// the finally block.
    /// </summary>
    [sbx200hr("Close")]
    public void Close(bool save)
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        try
        {
            if (save)
            {
                keyStorage.Commit();
            }
            keyStorage.Close();
        }
        catch (Exception e)
        {
            sbx200h1.a(e, "Failed to close the key storage");
        }
        try
        {
            self.ClearSelectedKeys();
            self.ClearKeyList();
            self.FreeStorage();
        }
        finally
        {
            keyStorage = null;
        }
    }

    /// <summary>
    /// Rebuilds the whole list from storage, so entries created by earlier syncs are replaced by
    /// new CryptoKey objects.
    /// </summary>
    [sbx200hr("Refresh")]
    public void Refresh()
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        self.ClearSelectedKeys();
        self.RebuildKeyList();
    }

    [sbx200hr("Select")]
    public void Select(String filter, bool flag, int count)
    {
        throw new sbx200m("The method is not yet implemented");
    }

    /// <summary>
    /// Adds the pinned key's own material, as returned by Key(), to the storage, then syncs the
    /// list.
    /// </summary>
    [sbx200hr("AddPinned")]
    public void AddPinned()
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        if (self.PinnedKey() == null)
        {
            sbx200hu.b(1048578, "This operation requires a key to be pinned");
        }
        self.ClearSelectedKeys();
        self.AddKeyToStorage(self.PinnedKey().Key());
        self.SyncKeyList();
    }

    /// <summary>
    /// Format 4 with an empty password is first tried as a JSON Web Key set decoded from UTF-8. If
    /// that imports nothing, data goes to a new sbx200a9 importer; its m().Key() material is added
    /// and the list synced. The importer passes through sbx200hu.a in the finally block whether or
    /// not the import succeeded.
    /// </summary>
    [sbx200hr("Import")]
    public void Import(byte[] data, int format, String password, String algorithm, String scheme, int keyType)
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        self.ClearSelectedKeys();
        sbx200a9 importer;
        bool imported = false;
        if (format == 4 && SBStrUtils.__Global.StringIsEmpty(password))
        {
            imported = self.ImportJWKeySet(SBStrUtils.__Global.UTF8ToStr(data));
        }
        if (!imported)
        {
            importer = new sbx200a9(null, null);
            try
            {
                importer.a(data, format, password, algorithm, scheme, keyType);
                self.AddKeyToStorage(importer.m().Key());
                self.SyncKeyList();
            }
            finally
            {
                object released = importer;
                sbx200hu.a(ref released);
                importer = (sbx200a9)released;
            }
        }
    }

    /// <summary>
    /// Same flow as Import. In the JSON Web Key case the file is read once as text through the
    /// stream from sbx200h1.d, and the fallback importer is given the file name, not that text.
    /// </summary>
    [sbx200hr("ImportFromFile")]
    public void ImportFromFile(String fileName, int format, String password, String algorithm, String scheme, int keyType)
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        self.ClearSelectedKeys();
        sbx200a9 importer;
        Stream stream;
        String text;
        bool imported = false;
        object released;
        if (format == 4 && SBStrUtils.__Global.StringIsEmpty(password))
        {
            stream = sbx200h1.d(fileName);
            try
            {
                text = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAllFromCurrentPosition(stream));
            }
            finally
            {
                released = stream;
                sbx200hu.a(ref released);
                stream = (Stream)released;
            }
            imported = self.ImportJWKeySet(text);
        }
        if (!imported)
        {
            importer = new sbx200a9(null, null);
            try
            {
                importer.a(fileName, format, password, algorithm, scheme, keyType);
                self.AddKeyToStorage(importer.m().Key());
                self.SyncKeyList();
            }
            finally
            {
                released = importer;
                sbx200hu.a(ref released);
                importer = (sbx200a9)released;
            }
        }
    }

    /// <summary>
    /// Same flow as Import, reading from source. On a non-seekable stream, startPosition stays -1,
    /// so the fallback importer receives the stream at the position the JSON attempt left it.
    /// </summary>
    [sbx200hr("ImportFromStream")]
    public void ImportFromStream(Stream source, int format, String password, String algorithm, String scheme, int keyType)
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        self.ClearSelectedKeys();
        sbx200a9 importer;
        Stream stream;
        String text;
        bool imported = false;
        long startPosition = -1;
        if (format == 4 && SBStrUtils.__Global.StringIsEmpty(password))
        {
            stream = source;
            // The stream is read from its current position to the end. A seekable stream is
            // rewound to that position for the fallback importer.
            if (stream.CanSeek)
            {
                startPosition = stream.Position;
            }
            text = SBStrUtils.__Global.UTF8ToStr(SBStreams.__Global.StreamReadAllFromCurrentPosition(stream));
            imported = self.ImportJWKeySet(text);
        }
        if (!imported)
        {
            if (startPosition >= 0)
            {
                source.Position = startPosition;
            }
            importer = new sbx200a9(null, null);
            try
            {
                importer.a(source, format, password, algorithm, scheme, keyType);
                self.AddKeyToStorage(importer.m().Key());
                self.SyncKeyList();
            }
            finally
            {
                object released = importer;
                sbx200hu.a(ref released);
                importer = (sbx200a9)released;
            }
        }
    }

    /// <summary>
    /// index is checked against the storage count but used on the keys list. The storage key is
    /// found by comparing each storage material with the entry's Tag. The list entry is removed in
    /// the finally block even if removing the storage key fails, and SyncKeyList then corrects any
    /// remaining mismatch.
    /// </summary>
    [sbx200hr("Remove")]
    public void Remove(int index)
    {
        CryptoKeyStorage self = this;
        int i;
        Object tag;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        if (index < 0 || index >= self.GetStorageKeyCount())
        {
            sbx200hu.a(index, "Certificate index is out of bounds");
        }
        self.ClearSelectedKeys();
        tag = keys.Item(index).Key().Tag;
        try
        {
            int last = self.GetStorageKeyCount() - 1;
            i = 0;
            if (i <= last)
                do
                {
                    if (self.GetStorageKey(i) == tag)
                    {
                        self.RemoveStorageKey(i);
                        break;
                    }
                    i++;
                }
                while (i != (last + 1));
        }
        finally
        {
            keys.RemoveAt(index);
        }
        self.SyncKeyList();
    }

    /// <summary>
    /// After ClearStorageKeys and ClearKeyList, RebuildKeyList relists whatever keys the storage
    /// still reports.
    /// </summary>
    [sbx200hr("Clear")]
    public void Clear()
    {
        CryptoKeyStorage self = this;
        if (!self.IsOpen())
        {
            sbx200hu.b(1048579, "The storage is not opened");
        }
        self.ClearSelectedKeys();
        self.ClearStorageKeys();
        self.ClearKeyList();
        self.RebuildKeyList();
    }

    public bool IsOpen()
    {

        CryptoKeyStorage self = this;
        bool open = self.GetIsOpen();
        return open;
    }

    public CryptoKey PinnedKey()
    {

        CryptoKeyStorage self = this;
        CryptoKey key = self.GetPinnedKey();
        return key;
    }
}

/// <summary>
/// Typed list of CryptoKey objects; GetCryptoKey and Item cast the result of the base g(index) to
/// CryptoKey.
/// </summary>
[sbx200hq("CryptoKeyList", "CryptoKey")]
public class CryptoKeyList : sbx200hv, System.Collections.IList
{
    public CryptoKey GetCryptoKey(int index)
    {
        CryptoKeyList self = this;
        CryptoKey key = (CryptoKey)self.g(index);
        return key;
    }

    public CryptoKeyList() : base()
    {
    }

    public override void a9()
    {
        base.a9();
    }

    public CryptoKey Item(int index)
    {

        CryptoKeyList self = this;
        CryptoKey key = self.GetCryptoKey(index);
        return key;
    }
}
}
