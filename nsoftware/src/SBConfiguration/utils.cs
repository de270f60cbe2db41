/*
 * Provides the base plumbing that components and lists build on. DisposableBase runs a one-time
 * release step and routes it to ReleaseManaged or ReleaseUnmanaged. ComponentCore adds a text
 * configuration channel in which Config either sends a "name=value" command to SetConfig or treats
 * a bare name as a GetConfig query. It also has converters between strings and booleans, integers,
 * byte arrays and integer arrays, keeps a single last error under a lock, and forwards intercepts
 * to an sbx200o owner. ObjectList wraps an sbx200gh store and surrounds each operation with
 * overridable Before/After hooks; CertificateList and ArchivedFileList specialise it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBUtils;
using SBPDF;
using SBJSON;
using SBHTTPConnectionGroup;
using SBSSLCommon;
using SBCryptocore;
using SBPGPKeys;
using SBPGPMessages;

namespace SBConfiguration
{
    public class CoreFlags
    {
        /// <summary>
        /// Returns false on every call and holds no state.
        /// </summary>
        public static bool IsSet()
        {
            return false;
        }
    }

    public class DisposableBase : System.IDisposable
    {
        protected bool disposed;

        /// <summary>
        /// The disposed flag makes the release run at most once per object. A true argument calls
        /// ReleaseManaged and a false one calls ReleaseUnmanaged, so only one of the two runs in a
        /// given call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        ReleaseManaged();
                    }
                    else
                    {
                        ReleaseUnmanaged();
                    }
                }
                finally
                {
                    // This is set in finally, so a release step that throws still marks the object
                    // disposed, and a later Dispose call skips the release.
                    disposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Runs after the release so the runtime skips any finalizer a subclass declares. A
            // repeated Dispose still reaches this line, but the flag blocks a second release.
            System.GC.SuppressFinalize(this);
        }

        public DisposableBase()
        {
            disposed = false;
        }

        public virtual void ReleaseManaged()
        {
        }

        public virtual void ReleaseUnmanaged()
        {
        }

        public void Free()
        {
            Dispose();
        }
    }

    public class ComponentCore : DisposableBase
    {
        protected object owner;
        protected object syncObject;
        protected System.Exception lastError;
        /// <summary>
        /// Assigned only by the constructor, and only when the owner is an sbx200o. FireIntercept
        /// checks it for null, so with any other owner intercepts do nothing.
        /// </summary>
        protected sbx200o interceptTarget;
        protected object stateObject;
        protected int stateValue;
        protected bool primaryFlag;
        protected int codePage;
        protected bool secondaryFlag;
        protected bool tertiaryFlag;

        /// <summary>
        /// The base lookup knows only the exact, case-sensitive name CodePage. Any other name
        /// yields an empty string rather than an error, which lets subclasses fall back to it last.
        /// </summary>
        protected virtual string GetConfig(string name)
        {
            string result;
            if (name == "CodePage")
            {
                result = IntToStr(codePage);
            }
            else
            {
                result = "";
            }
            return result;
        }

        protected virtual void SetConfig(string name, string value)
        {
            if (name == "CodePage")
            {
                // The fallback passed to StrToInt is 0, not the current code page, unlike the
                // global settings, which keep their current value as the default.
                codePage = (int)StrToInt(value, 0L);
            }
        }

        protected string IntToStr(long value)
        {
            return sbx200hu.a(value);
        }

        protected string BoolToStr(bool value)
        {
            return value ? "True" : "False";
        }

        protected string StrToConfigStr(string value)
        {
            return value;
        }

        protected string BytesToStr(byte[] value)
        {
            // A null array is passed on with length 0 instead of being dereferenced.
            int length = value != null ? value.Length : 0;
            return sbx200hu.a(value, 0, length);
        }

        protected string IntArrayToStr(int[] values)
        {
            // Each value is appended followed by a comma, so the built text ends with a comma. The
            // step below passes length - 1 to leave that last comma out. Null or empty input stays
            // an empty string and skips that step.
            string result = "";
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    result = string.Concat(result, sbx200hu.a(values[i]), ",");
                }
            }
            int length = result != null ? result.Length : 0;
            if (length > 0)
            {
                result = sbx200hu.a(result, sbx200hu.j(), length - 1);
            }
            return result;
        }

        protected long StrToInt(string value, long defaultValue)
        {
            return sbx200hu.a(value, defaultValue);
        }

        protected bool StrToBool(string value, bool defaultValue)
        {
            // The converted text is compared with lowercase literals: true, 1 and yes give true;
            // false, 0 and no give false. Anything else returns defaultValue, so setters that pass
            // the current value as the default ignore unrecognised text.
            string lowered = sbx200hu.f(value);
            bool result;
            if (lowered == "true" || lowered == "1" || lowered == "yes")
            {
                result = true;
            }
            else if (lowered == "false" || lowered == "0" || lowered == "no")
            {
                result = false;
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        protected string ConfigStrToStr(string value)
        {
            return value;
        }

        protected byte[] StrToBytes(string value, byte[] defaultValue)
        {
            // Any exception from the conversion is swallowed and defaultValue is returned, so
            // malformed input never raises an error to the caller.
            try
            {
                return sbx200hu.e(value);
            }
            catch (System.Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Builds the array one element at a time. Each pass takes the text before the next comma
        /// as a part and keeps the text after it for the following pass, and a remainder with no
        /// comma becomes the last part. The array is resized to count + 1 before each element is
        /// written. If any step throws, the partial result is dropped and defaultValue is returned,
        /// so one bad entry discards the whole list.
        /// </summary>
        protected int[] StrToIntArray(string value, int[] defaultValue)
        {
            int[] result = null;
            result = sbx200hu.a(result, 0);
            try
            {
                string rest = value;
                // For a null or empty value this loop never runs, and the array from the initial
                // sbx200hu.a(result, 0) call is returned.
                while ((rest != null ? rest.Length : 0) > 0)
                {
                    int commaPos = sbx200hu.a(rest, ",");
                    string part;
                    if (commaPos >= sbx200hu.j())
                    {
                        part = sbx200hu.a(rest, sbx200hu.j(), commaPos - sbx200hu.j());
                        rest = sbx200hu.a(rest, commaPos + 1);
                    }
                    else
                    {
                        part = rest;
                        rest = "";
                    }
                    int count = result != null ? result.Length : 0;
                    result = sbx200hu.a(result, count + 1);
                    result[count] = (int)sbx200hu.h(part);
                }
            }
            catch (System.Exception)
            {
                result = defaultValue;
            }
            return result;
        }

        protected void FireIntercept(int code, string name, object data)
        {
            // Forwards only when the owner was an sbx200o at construction; otherwise the call is
            // dropped silently.
            if (interceptTarget != null)
            {
                interceptTarget.FireSupercoreIntercept(code, name, data);
            }
        }

        public ComponentCore(object owner, object syncObject)
        {
            this.owner = owner;
            this.syncObject = syncObject;
            stateObject = null;
            stateValue = 0;
            primaryFlag = true;
            codePage = 0;
            secondaryFlag = false;
            tertiaryFlag = true;
            if (this.owner is sbx200o)
            {
                interceptTarget = (sbx200o)this.owner;
            }
        }

        public string Config(string command)
        {
            // When the "=" lookup gives a position of at least sbx200hu.j(), the text before it is
            // the name and the text after it is the value. So "CodePage=1252" is a write that
            // returns an empty string, while a plain "CodePage" is a read that returns the current
            // value from GetConfig.
            int separatorPos = sbx200hu.a(command, "=");
            string result;
            if (separatorPos >= sbx200hu.j())
            {
                SetConfig(sbx200hu.a(command, sbx200hu.j(), separatorPos - sbx200hu.j()), sbx200hu.a(command, separatorPos + 1));
                result = "";
            }
            else
            {
                result = GetConfig(command);
            }
            return result;
        }

        public virtual void SetSyncObject(object value)
        {
            syncObject = value;
        }

        public virtual object GetSyncObject()
        {
            return syncObject;
        }

        public virtual string GetComponentInfo()
        {
            return "";
        }

        /// <summary>
        /// Keeps the first error. A null argument clears the slot, and a non-null one is stored
        /// only when the slot is empty, so later errors are ignored until it is cleared. Errors
        /// that are not already sbx200m are passed to a new sbx200m before they are stored. The
        /// update is locked with Monitor on syncObject when one is set; with a null syncObject
        /// there is no locking.
        /// </summary>
        public virtual void SetLastError(System.Exception error)
        {
            if (syncObject != null)
            {
                System.Threading.Monitor.Enter(syncObject);
            }
            try
            {
                if (error == null)
                {
                    lastError = null;
                }
                else if (lastError == null)
                {
                    if (error is sbx200m)
                    {
                        lastError = error as sbx200m;
                    }
                    else
                    {
                        lastError = new sbx200m(error);
                    }
                }
            }
            finally
            {
                if (syncObject != null)
                {
                    System.Threading.Monitor.Exit(syncObject);
                }
            }
        }

        /// <summary>
        /// Singleton built once by the static constructor. The protected constructor means only
        /// subclasses, such as GlobalSettingsCore.GlobalConfigKind, can create further instances.
        /// </summary>
        public class ConfigKind
        {
            public static readonly ConfigKind Instance;

            protected ConfigKind()
            {
            }

            static ConfigKind()
            {
                Instance = new ConfigKind();
            }
        }
    }

    [sbx200hq("CertificateList", "Certificate")]
    public class CertificateList : ObjectList, System.Collections.IList
    {
        public sbx200v GetCertificate(int index)
        {
            return (sbx200v)GetItem(index);
        }

        public CertificateList()
        {
        }

        public override void ReleaseManaged()
        {
            base.ReleaseManaged();
        }

        public void Assign(CertificateList source)
        {
            base.Assign(source);
        }

        /// <summary>
        /// A linear scan that returns the index of the first matching certificate, or -1 when none
        /// match or the list is empty. For itIssuerAndSerialNumber, both the issuer RDN and the
        /// serial number must match. For any other issuer type, the subject key identifiers are
        /// compared, and only after checking bit value 2 of Extensions.Included.
        /// </summary>
        public int FindByIssuer(SBPKCS7Utils.TElPKCS7Issuer issuer)
        {
            int result = -1;
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                // GetCertificate goes through GetItem, so the ObjectList item hooks run for each
                // certificate examined.
                SBX509.TElX509Certificate certificate = GetCertificate(i).bj();
                if (issuer.IssuerType == SBPKCS7Utils.TSBPKCS7IssuerType.itIssuerAndSerialNumber)
                {
                    if (SBRDN.__Global.CompareRDN(issuer.Issuer, certificate.IssuerRDN) && SBUtils.__Global.CompareContent(certificate.SerialNumber, issuer.SerialNumber))
                    {
                        result = i;
                        break;
                    }
                }
                else if ((2 & certificate.Extensions.Included) == 2 && SBUtils.__Global.CompareContent(issuer.SubjectKeyIdentifier, certificate.Extensions.SubjectKeyIdentifier.KeyIdentifier))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Hides the object-typed ObjectList indexer with a typed getter. It has no setter, so
        /// writes must go through the base indexer.
        /// </summary>
        public new sbx200v this[int index]
        {
            get
            {
                return GetCertificate(index);
            }
        }
    }

    public class ObjectList : DisposableBase, System.Collections.IList
    {
        /// <summary>
        /// Backing store for the list; each public operation reads or writes it between a Before
        /// and After hook pair.
        /// </summary>
        protected internal sbx200gh items;
        protected internal object syncRoot;

        /// <summary>
        /// Calls eg on each sbx200ge item and nulls its slot in finally, so a throwing eg still
        /// clears that slot. The outer finally empties the store even when an exception escapes,
        /// and that exception then propagates. Items of other types are just dropped.
        /// </summary>
        protected internal void FreeItems()
        {
            try
            {
                int count = items.Count;
                for (int i = 0; i < count; i++)
                {
                    if (items[i] is sbx200ge)
                    {
                        try
                        {
                            sbx200ge item = items[i] as sbx200ge;
                            item.eg();
                        }
                        finally
                        {
                            items[i] = null;
                        }
                    }
                }
            }
            finally
            {
                items.Clear();
            }
        }

        /// <summary>
        /// These empty hooks are meant to be overridden. A Before hook can stop an operation by
        /// throwing before the store changes, and the After hooks of Add, Insert and SetItem
        /// receive the item as stored, not as passed in.
        /// </summary>
        protected internal virtual void BeforeAssign(ObjectList source)
        {
        }

        protected internal virtual void AfterAssign(ObjectList source)
        {
        }

        protected internal virtual void BeforeClear()
        {
        }

        protected internal virtual void AfterClear()
        {
        }

        protected internal virtual void BeforeGetCount()
        {
        }

        protected internal virtual void AfterGetCount(int count)
        {
        }

        protected internal virtual void BeforeGetItem(int index)
        {
        }

        protected internal virtual void AfterGetItem(int index, object item)
        {
        }

        protected internal virtual void BeforeSetItem(int index, object item)
        {
        }

        protected internal virtual void AfterSetItem(int index, object item)
        {
        }

        protected internal virtual void BeforeAdd(object item)
        {
        }

        protected internal virtual void AfterAdd(int index, object item)
        {
        }

        protected internal virtual void BeforeContains(object item)
        {
        }

        protected internal virtual void AfterContains(object item, bool found)
        {
        }

        protected internal virtual void BeforeIndexOf(object item)
        {
        }

        protected internal virtual void AfterIndexOf(object item, int index)
        {
        }

        protected internal virtual void BeforeInsert(int index, object item)
        {
        }

        protected internal virtual void AfterInsert(int index, object item)
        {
        }

        protected internal virtual void BeforeRemove(object item)
        {
        }

        protected internal virtual void AfterRemove()
        {
        }

        protected internal virtual void BeforeRemoveAt(int index)
        {
        }

        protected internal virtual void AfterRemoveAt(int index)
        {
        }

        public int GetCount()
        {
            BeforeGetCount();
            int count = items.Count;
            AfterGetCount(count);
            return count;
        }

        public object GetItem(int index)
        {
            BeforeGetItem(index);
            object item = items[index];
            AfterGetItem(index, item);
            return item;
        }

        public void SetItem(int index, object value)
        {
            BeforeSetItem(index, value);
            // An occupied slot has eg called on its old item first, and the slot is nulled in
            // finally so it never keeps that item. The new value is stored as returned by its ee
            // call, and a null value leaves the slot null.
            if (items[index] != null)
            {
                try
                {
                    (items[index] as sbx200ge).eg();
                }
                finally
                {
                    items[index] = null;
                }
            }
            if (value != null)
            {
                items[index] = (value as sbx200ge).ee();
            }
            AfterSetItem(index, items[index]);
        }

        public bool GetIsReadOnly()
        {
            return false;
        }

        public bool GetIsFixedSize()
        {
            return false;
        }

        public object GetSyncRoot()
        {
            return syncRoot;
        }

        public bool GetIsSynchronized()
        {
            return false;
        }

        /// <summary>
        /// Null is stored as is. Any other value must be an sbx200ge, and the store receives what
        /// its ee call returns rather than the caller's object, which is why AfterAdd gets
        /// items[index]. BeforeAdd still sees the caller's object.
        /// </summary>
        public int Add(object Value)
        {
            BeforeAdd(Value);
            int index;
            if (Value == null)
            {
                index = items.Add(Value);
            }
            else
            {
                sbx200ge copy = ((sbx200ge)Value).ee() as sbx200ge;
                index = items.Add(copy);
            }
            AfterAdd(index, items[index]);
            return index;
        }

        public void Remove(object value)
        {
            // Passes the value straight to the store's Remove and, unlike RemoveAt, calls no eg on
            // the entry.
            BeforeRemove(value);
            items.Remove(value);
            AfterRemove();
        }

        /// <summary>
        /// Stores the given object itself with no ee call, but still runs the add hooks, so
        /// subclass checks such as duplicate names still apply.
        /// </summary>
        public int AddWithoutCopy(object item)
        {
            BeforeAdd(item);
            int index = items.Add(item);
            AfterAdd(index, items[index]);
            return index;
        }

        public bool Contains(object value)
        {
            BeforeContains(value);
            bool found = items.IndexOf(value) >= 0;
            AfterContains(value, found);
            return found;
        }

        public int IndexOf(object value)
        {
            BeforeIndexOf(value);
            int index = items.IndexOf(value);
            AfterIndexOf(value, index);
            return index;
        }

        public void Insert(int Idx, object value)
        {
            BeforeInsert(Idx, value);
            if (value == null)
            {
                items.Insert(Idx, value);
            }
            else
            {
                sbx200ge copy = (value as sbx200ge).ee() as sbx200ge;
                items.Insert(Idx, copy);
            }
            AfterInsert(Idx, items[Idx]);
        }

        public void RemoveAt(int idx)
        {
            BeforeRemoveAt(idx);
            if (items[idx] != null)
            {
                try
                {
                    (items[idx] as sbx200ge).eg();
                }
                finally
                {
                    items[idx] = null;
                }
            }
            items.RemoveAt(idx);
            AfterRemoveAt(idx);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void CopyTo(System.Array Arr, int Idx)
        {
            // Writes element i to Arr at Idx + i. It reads the store directly, so no GetItem hooks
            // run, though Count still goes through GetCount.
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                Arr.SetValue(items[i], Idx + i);
            }
        }

        public object this[int Index]
        {
            get
            {
                return GetItem(Index);
            }
            set
            {
                SetItem(Index, value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return GetIsReadOnly();
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return GetIsFixedSize();
            }
        }

        public object SyncRoot
        {
            get
            {
                return GetSyncRoot();
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return GetIsSynchronized();
            }
        }

        public int Count
        {
            get
            {
                return GetCount();
            }
        }

        public ObjectList()
        {
            items = new sbx200gh();
            syncRoot = new object();
        }

        public override void ReleaseManaged()
        {
            // Clear runs first so its hooks and eg calls happen while the store still exists. The
            // store and syncRoot are then passed by reference to sbx200hu.a, and whatever comes
            // back is kept.
            Clear();
            object reference = items;
            sbx200hu.a(ref reference);
            items = (sbx200gh)reference;
            reference = syncRoot;
            sbx200hu.a(ref reference);
            syncRoot = reference;
            base.ReleaseManaged();
        }

        public void Clear()
        {
            BeforeClear();
            FreeItems();
            AfterClear();
        }

        public virtual void Assign(ObjectList source)
        {
            // Self-assignment returns early. Otherwise FreeItems would empty this list, which is
            // also the source, before anything had been read from it.
            if ((object)source == (object)this)
            {
                return;
            }
            BeforeAssign(source);
            FreeItems();
            int count = source.items.Count;
            for (int i = 0; i < count; i++)
            {
                // Each source entry is expected to be an sbx200ge; sbx200hu.b() is called before
                // the cast when one is not.
                if (!(source.items[i] is sbx200ge))
                {
                    sbx200hu.b();
                }
                // Entries go into the store as the results of their ee calls, directly, so
                // BeforeAdd/AfterAdd never run during Assign; only the Assign hooks do.
                sbx200ge copy = (source.items[i] as sbx200ge).ee() as sbx200ge;
                items.Add(copy);
            }
            AfterAssign(source);
        }
    }

    [sbx200hq("ArchivedFileList", "ArchivedFile")]
    public class ArchivedFileList : ObjectList, System.Collections.IList
    {
        /// <summary>
        /// AfterAdd copies this into the ccp field of each added file.
        /// </summary>
        protected internal bool fileFlag;
        /// <summary>
        /// When true, BeforeClear, BeforeRemove and BeforeRemoveAt skip their ccq checks and the
        /// directory cleanup. BeforeAdd ignores this flag.
        /// </summary>
        protected internal bool skipChecks;

        /// <summary>
        /// Acts only when directory.ao() is true. Then each file whose aa() starts with the
        /// directory's aa() plus a backslash, after ZipPathNormalizeSlashes, has c() called on it.
        /// The appended separator stops a sibling that merely shares leading characters from
        /// matching. GetCount is re-read on every pass instead of being cached.
        /// </summary>
        protected internal void RemoveDirectoryContents(sbx200gj directory)
        {
            if (directory.ao())
            {
                for (int i = 0; i < GetCount(); i++)
                {
                    if (SBStrUtils.__Global.StringStartsWith(GetFile(i).aa(), SBStrUtils.__Global.ZipPathNormalizeSlashes(directory.aa() + "\\")))
                    {
                        // When the matched file's ccq is false, the index steps back one so the
                        // loop increment revisits position i; when ccq is set, the loop moves past
                        // it.
                        int next = i;
                        if (!GetFile(i).ccq)
                        {
                            next--;
                        }
                        GetFile(i).c();
                        i = next;
                    }
                }
            }
        }

        /// <summary>
        /// Refuses to clear while any file has ccq set, calling sbx200hu.b with code 40894470. The
        /// scan runs before FreeItems, so no item has been released at that point.
        /// </summary>
        protected internal override void BeforeClear()
        {
            if (skipChecks)
            {
                return;
            }
            int count = GetCount();
            for (int i = 0; i < count; i++)
            {
                if (GetFile(i).ccq)
                {
                    sbx200hu.b(40894470, "Cannot delete file in archive");
                }
            }
        }

        /// <summary>
        /// Rejects a name that equals an existing file's aa() under StringEquals with the true
        /// flag. It checks the caller's object, before Add replaces it with the ee result, and it
        /// runs for AddWithoutCopy too, whatever skipChecks says.
        /// </summary>
        protected internal override void BeforeAdd(object item)
        {
            int count = GetCount();
            for (int i = 0; i < count; i++)
            {
                if (SBStrUtils.__Global.StringEquals((item as sbx200gj).aa(), GetFile(i).aa(), true))
                {
                    sbx200hu.b(40894471, "The archive already contains file with this name");
                }
            }
        }

        protected internal override void AfterAdd(int index, object item)
        {
            // Links the stored file back to this list through ccd and copies fileFlag into ccp;
            // items that are not sbx200gj are left untouched.
            if (item is sbx200gj)
            {
                (item as sbx200gj).ccd = this;
                (item as sbx200gj).ccp = fileFlag;
            }
        }

        protected internal override void BeforeRemove(object item)
        {
            if (skipChecks)
            {
                return;
            }
            // Applies the same ccq guard as BeforeClear, then clears the directory's contents
            // before the entry itself is removed; for entries whose ao() is false the cleanup does
            // nothing.
            if (item is sbx200gj && (item as sbx200gj).ccq)
            {
                sbx200hu.b(40894470, "Cannot delete file in archive");
            }
            if (item is sbx200gj)
            {
                RemoveDirectoryContents(item as sbx200gj);
            }
        }

        protected internal override void BeforeRemoveAt(int index)
        {
            if (skipChecks)
            {
                return;
            }
            // Same guard and cleanup as BeforeRemove, but applied to the entry at the index, read
            // through GetFile and its GetItem hooks.
            if (GetFile(index).ccq)
            {
                sbx200hu.b(40894470, "Cannot delete file in archive");
            }
            RemoveDirectoryContents(GetFile(index));
        }

        public sbx200gj GetFile(int index)
        {
            return (sbx200gj)GetItem(index);
        }

        public ArchivedFileList()
        {
            skipChecks = false;
            fileFlag = false;
        }

        public override void ReleaseManaged()
        {
            base.ReleaseManaged();
        }
    }
}
