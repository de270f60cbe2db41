/*
 * Wraps a list of POP3 message records and a public-key crypto component so that callers see
 * public wrapper types while storage and work stay in core objects. POP3MessageInfoList keeps
 * Pop3MessageInfoCore items, or POP3MessageInfo copies made by Clone, in an underlying IList. It
 * wraps items on the way out, unwraps them on the way in, and refuses every change while its
 * read-only flag is set. Publickeycrypto forwards its settings and operations to one
 * PublickeycryptoCore, makes sure a license check has passed before each operation, and turns each
 * CoreException into a ZalreNoPublickeycryptoException. The core reaches the public events through
 * the Fire methods, which route handler failures to OnError and back to the core. The remaining
 * types are exceptions, type editors and event argument classes whose internal fields the raising
 * code fills.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace nsoftware.ZalreNo {

/// <summary>
///   The collection class.
/// </summary>
public sealed class POP3MessageInfoList : ICloneable, IList, ICollection, IEnumerable
{
  // List
  private IList m_List;

  // Underlying list
  private Pop3MessageInfoStore m_ListObj;

  // this list is read only
  private bool readOnly;

  // constructors
  public POP3MessageInfoList()
  {
    // The default list owns a fresh store and keeps it in both fields, so GetUnderlyingObject can
    // hand that store out while m_List serves all IList calls.
    m_ListObj=new Pop3MessageInfoStore();
    m_List=m_ListObj;
	readOnly = false;
  }

  /// <summary>
  /// Wraps an arbitrary IList, as Clone does; m_ListObj stays null, so GetUnderlyingObject returns
  /// null for lists built this way.
  /// </summary>
  internal POP3MessageInfoList(IList list, bool readOnly)
  {
    m_ListObj=null;
	m_List=list;
	this.readOnly = readOnly;
  }

  /// <summary>
  /// The list shares the given store rather than copying it, so changes made through this list and
  /// through other holders of the store show on both sides.
  /// </summary>
  internal POP3MessageInfoList(Pop3MessageInfoStore list, bool readOnly, int dummy)
  {
    m_ListObj=list;
    m_List=list;
	this.readOnly = readOnly;
  }

  // access to the underlying list
  internal object GetUnderlyingObject()
  {
    // Returns null unless the list was built from a Pop3MessageInfoStore.
    return m_ListObj;
  }

  // List related methods

  public int Add(object value)
  {
    // Every mutating member checks the read-only flag first and throws NotSupportedException
    // before touching m_List; reads such as Contains and IndexOf skip the check.
    if (readOnly)
    {
	  throw new NotSupportedException("Operation prohibited: list is read-only.");
    }

    // check class types and unwrap
	return m_List.Add(UnwrapHelper(value));
  }

  public bool Contains(object value)
  {
    // The argument is unwrapped first because the list stores cores, so the lookup compares core
    // against core rather than a wrapper against a core.
    return m_List.Contains(UnwrapHelper(value));
  }

  public int IndexOf(object value)
  {
    return m_List.IndexOf(UnwrapHelper(value));
  }

  public void Insert(int index, object value)
  {
    // Insert follows the same order as Add: read-only check, then unwrap; index validation is left
    // to the underlying list.
    if (readOnly)
    {
	  throw new NotSupportedException("Operation prohibited: list is read-only.");
    }

    // check class types and unwrap
    m_List.Insert(index, UnwrapHelper(value));
  }

  object IList.this[int index]
  {
    get
    {
      return WrapHelper(m_List[index]);
    }
    set
    {
      if (readOnly)
      {
	    throw new NotSupportedException("Operation prohibited: list is read-only.");
      }

      // check class types and unwrap
      m_List[index] = UnwrapHelper(value);
    }
  }

  public void Remove(object value)
  {
    if (readOnly)
    {
	  throw new NotSupportedException("Operation prohibited: list is read-only.");
    }

    // check class types and unwrap
    m_List.Remove(UnwrapHelper(value));
  }

  public void CopyTo(Array array, int index)
  {
	// Copying stops when either the items or the array run out, with no exception for a short
	// array: with 5 items, an array of length 4 and index 2, only the first two items land at
	// positions 2 and 3. Each copied item is wrapped.
	IEnumerator e=m_List.GetEnumerator();

	while (e.MoveNext() && index < array.Length) array.SetValue(WrapHelper(e.Current), index++);
  }

  private static object Wrap(object o) 
  {
    // Items already of the wrapper type, such as the copies a cloned list stores, pass through
    // unchanged.
    if (o is POP3MessageInfo)
    {
      return o;
    }

    // Any other item is cast to Pop3MessageInfoCore and wrapped in a new POP3MessageInfo, so two
    // reads of one index give two distinct wrapper objects. An item of another type makes the cast
    // throw InvalidCastException.
    return new POP3MessageInfo((Pop3MessageInfoCore)o);
  }

  private static object Unwrap(object o)
  {
    // Core objects pass through; anything else must be a POP3MessageInfo or the cast throws
    // InvalidCastException, which is how Add, Insert and the setters reject foreign types.
    if (o is Pop3MessageInfoCore)
    {
      return o;
    }
    
	return ((POP3MessageInfo)o).Unwrap();
  }
  
  private object WrapHelper(object o)
  {
    // Both helpers let null through unchanged, so a null argument reaches the underlying list as
    // null and a null item is read back as null.
    return o != null ? Wrap(o) : null;
  }

  private object UnwrapHelper(object o)
  {
    return o != null ? Unwrap(o) : null;
  }

  public int Count
  {
    get
	{
	  return m_List.Count;
	}
  }

  public bool IsSynchronized
  {
    get
	{
	  // Synchronization properties come straight from the underlying list, so locking on SyncRoot
	  // locks the same object other holders of that list see.
	  return m_List.IsSynchronized;
	}
  }

  public object SyncRoot
  {
    get
	{
	  return m_List.SyncRoot;
	}
  }

  // type-safe collection class methods

  // add a range of objects
  public void AddRange(POP3MessageInfoList coll)
  {
    // Each item of coll is cloned before Add, so the two lists share no item objects afterwards.
    // Because Add enforces the read-only flag, a read-only target throws on the first item, and an
    // empty coll changes nothing even then.
    foreach (POP3MessageInfo o in coll)
    {
      Add((POP3MessageInfo)o.Clone());
    }
  }

  // clears the collection
  public void Clear()
  {
    if (readOnly)
    {
	  throw new NotSupportedException("Operation prohibited: list is read-only.");
    }

    m_List.Clear();
  }

  // is fixed size
  public bool IsFixedSize
  {
    get
	{
      return m_List.IsFixedSize;
	}
  }

  // is read only
  public bool IsReadOnly
  {
    get
	{
	  // Reports this wrapper's flag, not the underlying list's; a list built over a writable IList
	  // with readOnly true still reports true and refuses changes.
	  return readOnly;
	}
  }

  // remove object at the specified index
  public void RemoveAt(int index)
  {
    if (readOnly)
    {
	  throw new NotSupportedException("Operation prohibited: list is read-only.");
    }

    m_List.RemoveAt(index);
  }

  // access specific object
  public POP3MessageInfo this[int index] 
  {
    get
    {
      // The typed indexer casts the wrapped item; a null item stays null.
      return (POP3MessageInfo)WrapHelper(m_List[index]);
    }
    set
    {
      if (readOnly)
      {
	    throw new NotSupportedException("Operation prohibited: list is read-only.");
      }

      // check class types and unwrap
      m_List[index] = UnwrapHelper(value);
    }
  }  
  
  // the enumerator wraps every item it returns
  IEnumerator IEnumerable.GetEnumerator()
  {
    // Enumeration goes through WrappingEnumerator with Wrap, so foreach yields POP3MessageInfo
    // wrappers rather than stored cores.
    return new WrappingEnumerator(m_List.GetEnumerator(),
  		new ItemWrapper(Wrap));
  }
  
  // create type-safe collection wrapper
  public Object Clone()
  {
    // create internal list
	ObjectList list = new ObjectList();
	
	// copy items from current object
    for (int i=0; i<Count; i++)
	{
      // Items are copied by cloning the wrappers, so the new list shares no item objects with this
      // one. It is built over an ObjectList through the IList constructor and keeps the read-only
      // flag, and its GetUnderlyingObject returns null.
      list.Add(this[i].Clone());
	}

    // return new collection with internal list.
    return new POP3MessageInfoList((IList)list, readOnly);
  }
}

/// <summary>
/// AboutPop3Client type editor.
/// </summary>
/// <exclude/>
[ComVisible(false)]
public class AboutPop3clientTypeEditor : AboutTypeEditorBase
{
	
	/// <summary>
	/// Constructs a new AboutPop3Client type editor.	
	/// </summary>
	public AboutPop3clientTypeEditor() : base()
	{
	}

}

/// <summary>
/// The exception that is thrown when a PublicKeyCrypto error occurs.
/// </summary>
[Serializable]  
public class ZalreNoPublickeycryptoException: ZalreNoException
{
  /// <summary>
  /// Initializes a new instance of the <see cref="ZalreNoPublickeycryptoException"/> class.
  /// </summary>
  public ZalreNoPublickeycryptoException() { }
  /// <summary>
  /// Initializes a new instance of the <see cref="ZalreNoPublickeycryptoException"/> class with a specified error message.
  /// </summary>
  /// <param name="msg">the message to display for this exception</param>
  public ZalreNoPublickeycryptoException(string msg) : base(msg) { }
  /// <summary>
  /// Initializes a new instance of the <see cref="ZalreNoPublickeycryptoException"/> class with a specified error message.
  /// </summary>
  /// <param name="msg">the message to display for this exception</param>
  /// <param name="e">the exception that caused this exception</param>
  public ZalreNoPublickeycryptoException(string msg, Exception e) : base(msg, e) {}

  /// <summary>
  /// Publickeycrypto uses this constructor to turn each CoreException from its core into the public
  /// exception type.
  /// </summary>
  internal ZalreNoPublickeycryptoException(CoreException e) : base(e) {}
}

    /// <summary>
    ///   Allows to work with the underlying component.
    /// </summary>
public class PublickeycryptoSupercoreInterceptEventArgs: EventArgs
{
  /// <summary>
  /// These fields are filled by Publickeycrypto.FireSupercoreIntercept before the event is raised;
  /// only Charset has a setter.
  /// </summary>
  internal string _charset;
  internal int _opId;
  internal string _id;
  internal object _obj;

public int OpId
{
  get {
      return _opId;
  }
}

public string Id
{
  get {
      return _id;
  }
}

public object Obj
{
  get {
      return _obj;
  }
}

public string Charset
{ 
  get 
  {
    return _charset;
  }
  set 
  {
    _charset = value;
  }
}
}

    /// <summary>
    ///   Reports error information during a crypto operation.
    /// </summary>
public class PublickeycryptoErrorEventArgs: EventArgs
{
  /// <summary>
  /// Filled by FireError, or by the catch blocks of the other Fire methods when a handler throws.
  /// </summary>
  internal string Charset;
  internal int _ErrorCode;
  internal string _Description;

public int ErrorCode
{ 
  get 
  {
    return _ErrorCode;
  }
}

public string Description
{ 
  get 
  {
    return _Description;
  }
}
}

    /// <summary>
    ///   Notifies the application about an underlying control flow event.
    /// </summary>
public class PublickeycryptoNotificationEventArgs: EventArgs
{
  /// <summary>
  /// Filled by FireNotification with the event and parameter strings exactly as the core passed
  /// them.
  /// </summary>
  internal string Charset;
  internal string _EventID;
  internal string _EventParam;

public string EventID
{ 
  get 
  {
    return _EventID;
  }
}

public string EventParam
{ 
  get 
  {
    return _EventParam;
  }
}
}

/// <summary>
///   Performs public-key encryption, decryption, signing and verification.
/// </summary>
public class Publickeycrypto : IDisposable, IPublickeycryptoEvents, ISupercoreHost
{
  /// <summary>
  /// obj is the core every member forwards to; syncObj is the lock object handed to it at
  /// construction.
  /// </summary>
  private PublickeycryptoCore obj;
  private object syncObj;
  /// <summary>
  /// rtk holds the runtime key string, rtk_pass records that a license check has passed or was not
  /// needed, and lob is released on dispose.
  /// </summary>
  private string rtk;
  private bool rtk_pass;
  private License lob;

  public delegate void OnErrorHandler(object sender, PublickeycryptoErrorEventArgs e);
  public delegate void OnNotificationHandler(object sender, PublickeycryptoNotificationEventArgs e);
  public delegate void OnSupercoreInterceptHandler(object sender, PublickeycryptoSupercoreInterceptEventArgs e);

  public Publickeycrypto() : this((IContainer)null, (string)null)
  {
  }

  public Publickeycrypto(string rtk) : this((IContainer)null, rtk)
  {
  }

  public Publickeycrypto(IContainer container) : this(container, (string)null)
  {
  }

  public Publickeycrypto(IContainer container, string rtk)
  {
    if (container != null)
    {
      container.Add(this as IComponent);
    }

    // The key registry is initialized before the core is created and before any key is stored in
    // it below.
    RuntimeKeyRegistry.Initialize();
    // A CoreException during setup is swallowed, so construction continues with whatever defaults
    // were applied; if the core constructor itself threw, obj stays null.
    try
    {
      syncObj = new object();
      // The core receives this component and the shared lock object.
      obj = new PublickeycryptoCore(this, syncObj);
      // These defaults match the DefaultValue attributes on HashAlgorithm, Scheme and
      // SchemeParams, so the designer treats fresh values as defaults and does not serialize them.
      obj.SetHashAlgorithm("SHA256");
      obj.SetInputEncoding(0);
      obj.SetOutputEncoding(0);
      obj.SetScheme("");
      obj.SetSchemeParams("");
    }
    catch (CoreException)
    {
    }

    // A pre-authorized environment skips key handling entirely: rtk stays null, and because
    // rtk_pass is true, EnsureLicense never checks.
    if (LicenseEnvironment.IsPreAuthorized())
    {
      rtk_pass = true;
      return;
    }

    // With a key given, it is checked at once and registered only after Check returns. With no
    // key, rtk_pass stays false and EnsureLicense checks on the first operation, using whatever
    // RuntimeLicense has stored by then.
    if (rtk != null)
    {
      this.rtk = rtk;
      LicenseManagerCore.Check(405, typeof(Publickeycrypto), rtk);
      rtk_pass = true;
      RuntimeKeyRegistry.SetKey(rtk);
      return;
    }
  }

  private void MyDispose()
  {
    // lob is nulled after release so a second dispose skips it.
    if (lob != null)
    {
      lob.Dispose();
      lob = null;
    }
    if (obj != null)
    {
      obj.Dispose();
    }
  }

  [Description("Runtime license key (derived automatically from the development license).")]
  [DefaultValue("")]
  [Category("PublicKeyCrypto")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Browsable(false)]
  public string RuntimeLicense
  {
    get
    {
      // A non-empty stored key is returned as is; otherwise the getter retrieves one and caches
      // and registers it when it is non-empty.
      if (rtk != null && rtk.Length > 0)
      {
        return rtk;
      }
      // Retrieval failures are swallowed, so when no key can be found the getter returns an empty
      // string rather than throwing.
      try
      {
        int flags = 0;
        rtk = LicenseManagerCore.Retrieve(405, typeof(Publickeycrypto), ref flags);
      }
      catch (Exception)
      {
      }
      if (!string.IsNullOrEmpty(rtk))
      {
        RuntimeKeyRegistry.SetKey(rtk);
      }
      return rtk != null ? rtk : "";
    }
    set
    {
      // The value "-" clears both the stored key and the registry, while null and empty values are
      // ignored, so assigning "" keeps an existing key. Setting a key does not reset rtk_pass, so
      // after a passed check a new key is registered but not checked again.
      if (value == "-")
      {
        rtk = null;
        RuntimeKeyRegistry.SetKey("");
        return;
      }
      if (value != null && value.Length > 0)
      {
        rtk = value;
        RuntimeKeyRegistry.SetKey(rtk);
      }
    }
  }

  protected virtual void Dispose(bool disposing)
  {
    // Only managed disposal does work; with disposing false nothing is released.
    if (disposing)
    {
      MyDispose();
    }
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  [Description("Allows to work with underlying SBB component.")]
  public event OnSupercoreInterceptHandler OnSupercoreIntercept;

  [Description("Reports error information during a crypto operation.")]
  public event OnErrorHandler OnError;

  [Description("This event notifies the application about an underlying control flow event.")]
  public event OnNotificationHandler OnNotification;

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  [Description("Gets or sets an object that can be used to synchronize access to this component.")]
  public object SyncRoot
  {
    get
    {
      // Both accessors go straight to the core without CoreException translation.
      return obj.GetSyncRoot();
    }
    set
    {
      obj.SetSyncRoot(value);
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireSupercoreIntercept(int opId, string id, object sbbObj)
  {
    // Arguments are built only when a handler is attached, so without subscribers the call does
    // nothing.
    if (OnSupercoreIntercept != null)
    {
      PublickeycryptoSupercoreInterceptEventArgs args = new PublickeycryptoSupercoreInterceptEventArgs();
      args.Charset = obj.GetCharset();
      args._opId = opId;
      args._id = id;
      args._obj = sbbObj;
      try
      {
        OnSupercoreIntercept(this, args);
      }
      catch (Exception ex)
      {
        // A handler exception becomes a CoreException with code -1. OnError subscribers see it
        // first, and then it is handed to the core through IErrorSink.
        CoreException err = new CoreException(ex, -1, "An unhandled error occurred in the SupercoreIntercept event handler: " + ex.Message);
        if (OnError != null)
        {
          PublickeycryptoErrorEventArgs errArgs = new PublickeycryptoErrorEventArgs();
          errArgs._ErrorCode = err.GetCode();
          errArgs._Description = err.GetDescription();
          OnError(this, errArgs);
        }
        ((IErrorSink)obj).RaiseError(err);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireError(int errorCode, string description)
  {
    // Same pattern as FireSupercoreIntercept, except that a failing OnError handler is reported
    // only to the core, so the failing handler is not called again for its own error.
    if (OnError != null)
    {
      PublickeycryptoErrorEventArgs args = new PublickeycryptoErrorEventArgs();
      args.Charset = obj.GetCharset();
      args._ErrorCode = errorCode;
      args._Description = description;
      try
      {
        OnError(this, args);
      }
      catch (Exception ex)
      {
        CoreException err = new CoreException(ex, -1, "An unhandled error occurred in the Error event handler: " + ex.Message);
        ((IErrorSink)obj).RaiseError(err);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public void FireNotification(string eventID, string eventParam)
  {
    // Notification handler failures take the same two routes as intercept failures: OnError first,
    // then the core.
    if (OnNotification != null)
    {
      PublickeycryptoNotificationEventArgs args = new PublickeycryptoNotificationEventArgs();
      args.Charset = obj.GetCharset();
      args._EventID = eventID;
      args._EventParam = eventParam;
      try
      {
        OnNotification(this, args);
      }
      catch (Exception ex)
      {
        CoreException err = new CoreException(ex, -1, "An unhandled error occurred in the Notification event handler: " + ex.Message);
        if (OnError != null)
        {
          PublickeycryptoErrorEventArgs errArgs = new PublickeycryptoErrorEventArgs();
          errArgs._ErrorCode = err.GetCode();
          errArgs._Description = err.GetDescription();
          OnError(this, errArgs);
        }
        ((IErrorSink)obj).RaiseError(err);
      }
    }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("PublicKeyCrypto")]
  [Browsable(true)]
  [ReadOnly(true)]
  [Description("Provides a container for JSON settings.")]
  public JWSettings JsonDetails
  {
    get
    {
      try
      {
        // Each read wraps the core settings in a new JWSettings, and a null core result gives
        // null.
        JWSettingsCore settings = obj.GetJsonDetails();
        return settings != null ? new JWSettings(settings) : null;
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeJsonDetails()
  {
    // Returning false keeps the designer from writing JsonDetails out, despite its Content
    // serialization visibility.
    return false;
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Description("The key to employ for the crypto operation.")]
  [Category("PublicKeyCrypto")]
  [Browsable(false)]
  public CryptoKey Key
  {
    get
    {
      try
      {
        CryptoKeyCore key = obj.GetKey();
        // A new CryptoKey wrapper is created on each read, so two reads never return the same
        // reference even for the same key.
        return key != null ? new CryptoKey(key) : null;
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        // The setter passes the key's core object to the component core, and null is passed as
        // null.
        obj.SetKey(value != null ? value.Unwrap() : null);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  private bool ShouldSerializeKey()
  {
    // Serialization is wanted only while a key is set. This calls the Key getter, so a core error
    // surfaces here as ZalreNoPublickeycryptoException.
    return Key != null;
  }

  [DefaultValue(false)]
  [Browsable(false)]
  [ReadOnly(true)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("PublicKeyCrypto")]
  [Description("Returns true if the crypto object can be used for encryption.")]
  public bool CanEncrypt
  {
    get
    {
      try
      {
        return obj.GetCanEncrypt();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [DefaultValue(false)]
  [Category("PublicKeyCrypto")]
  [ReadOnly(true)]
  [Description("Returns true if the crypto object is capable of data signing.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  public bool CanSign
  {
    get
    {
      try
      {
        return obj.GetCanSign();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [Category("PublicKeyCrypto")]
  [DefaultValue("SHA256")]
  [Description("The hash algorithm to be used during the crypto operation.")]
  [Browsable(true)]
  public string HashAlgorithm
  {
    get
    {
      try
      {
        return obj.GetHashAlgorithm();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        obj.SetHashAlgorithm(value);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [Category("PublicKeyCrypto")]
  [Browsable(true)]
  [DefaultValue(PublickeycryptoInputEncodings.cetDefault)]
  [Description("The encoding to apply to the input data.")]
  public PublickeycryptoInputEncodings InputEncoding
  {
    get
    {
      try
      {
        // The core stores encodings as integers and the enum is a direct cast, so enum members
        // must keep the core's numbering; the same holds for OutputEncoding and
        // SignatureValidationResult.
        return (PublickeycryptoInputEncodings)obj.GetInputEncoding();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        obj.SetInputEncoding((int)value);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Description("Indicates whether the input data contains the hash or the actual data.")]
  [Category("PublicKeyCrypto")]
  [Browsable(false)]
  [DefaultValue(false)]
  public bool InputIsHash
  {
    get
    {
      try
      {
        return obj.GetInputIsHash();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        obj.SetInputIsHash(value);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [Category("PublicKeyCrypto")]
  [Description("The encoding type to apply to the output data.")]
  [Browsable(true)]
  [DefaultValue(PublickeycryptoOutputEncodings.cetDefault)]
  public PublickeycryptoOutputEncodings OutputEncoding
  {
    get
    {
      try
      {
        return (PublickeycryptoOutputEncodings)obj.GetOutputEncoding();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        obj.SetOutputEncoding((int)value);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [Description("The algorithm scheme to use.")]
  [Category("PublicKeyCrypto")]
  [DefaultValue("")]
  [Browsable(true)]
  public string Scheme
  {
    get
    {
      try
      {
        return obj.GetScheme();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        obj.SetScheme(value);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [DefaultValue("")]
  [Description("The algorithm scheme parameters to employ.")]
  [Category("PublicKeyCrypto")]
  [Browsable(true)]
  public string SchemeParams
  {
    get
    {
      try
      {
        return obj.GetSchemeParams();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
    set
    {
      try
      {
        obj.SetSchemeParams(value);
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [ReadOnly(true)]
  [Description("The signature validation result.")]
  [DefaultValue(PublickeycryptoSignatureValidationResults.svtValid)]
  [Category("PublicKeyCrypto")]
  [Browsable(false)]
  public PublickeycryptoSignatureValidationResults SignatureValidationResult
  {
    get
    {
      try
      {
        return (PublickeycryptoSignatureValidationResults)obj.GetSignatureValidationResult();
      }
      catch (CoreException ex)
      {
        throw new ZalreNoPublickeycryptoException(ex);
      }
    }
  }

  // validates the runtime license once before the first operation
  private void EnsureLicense()
  {
    // rtk_pass is set only after Check returns, so a failed check leaves it false and the next
    // operation checks again; rtk may still be null here.
    if (!rtk_pass)
    {
      LicenseManagerCore.Check(405, typeof(Publickeycrypto), rtk);
      rtk_pass = true;
    }
  }

  public string Config(string configurationString)
  {
    EnsureLicense();
    // The exact, case-sensitive string "NodeID" is answered from NodeInfo without reaching the
    // core, but only after the license check.
    if (configurationString == "NodeID")
    {
      return NodeInfo.GetNodeId();
    }
    try
    {
      return obj.Config(configurationString);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public byte[] Decrypt(byte[] buffer)
  {
    EnsureLicense();
    try
    {
      // Every operation keeps the same order: license check, forward to the core, translate
      // CoreException; other exception types pass through unchanged.
      return obj.Decrypt(buffer);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void DecryptFile(string sourceFile, string destFile)
  {
    EnsureLicense();
    try
    {
      obj.DecryptFile(sourceFile, destFile);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void DecryptStream(Stream sourceStream, Stream destStream)
  {
    EnsureLicense();
    try
    {
      obj.DecryptStream(sourceStream, destStream);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public byte[] Encrypt(byte[] buffer)
  {
    EnsureLicense();
    try
    {
      return obj.Encrypt(buffer);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void EncryptFile(string sourceFile, string destFile)
  {
    EnsureLicense();
    try
    {
      obj.EncryptFile(sourceFile, destFile);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void EncryptStream(Stream sourceStream, Stream destStream)
  {
    EnsureLicense();
    try
    {
      obj.EncryptStream(sourceStream, destStream);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public byte[] Sign(byte[] buffer, bool detached)
  {
    EnsureLicense();
    try
    {
      // detached is passed to the core unchanged, as in SignFile and SignStream.
      return obj.Sign(buffer, detached);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void SignFile(string sourceFile, string destFile, bool detached)
  {
    EnsureLicense();
    try
    {
      obj.SignFile(sourceFile, destFile, detached);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void SignStream(Stream sourceStream, Stream destStream, bool detached)
  {
    EnsureLicense();
    try
    {
      obj.SignStream(sourceStream, destStream, detached);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public byte[] Verify(byte[] buffer)
  {
    EnsureLicense();
    try
    {
      // Verify returns the core's result bytes. VerifyDetached and the file and stream forms
      // return nothing, and SignatureValidationResult is the member that reads the core's
      // validation result.
      return obj.Verify(buffer);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void VerifyDetached(byte[] signedData, byte[] signature)
  {
    EnsureLicense();
    try
    {
      obj.VerifyDetached(signedData, signature);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void VerifyDetachedFile(string signedDataFile, string signatureFile)
  {
    EnsureLicense();
    try
    {
      obj.VerifyDetachedFile(signedDataFile, signatureFile);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void VerifyDetachedStream(Stream signedDataStream, Stream signatureStream)
  {
    EnsureLicense();
    try
    {
      obj.VerifyDetachedStream(signedDataStream, signatureStream);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void VerifyFile(string sourceFile, string destFile)
  {
    EnsureLicense();
    try
    {
      obj.VerifyFile(sourceFile, destFile);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }

  public void VerifyStream(Stream sourceStream, Stream destStream)
  {
    EnsureLicense();
    try
    {
      // Stream arguments are handed to the core as given; nothing here opens, rewinds or closes
      // them.
      obj.VerifyStream(sourceStream, destStream);
    }
    catch (CoreException ex)
    {
      throw new ZalreNoPublickeycryptoException(ex);
    }
  }
}

/// <summary>
/// AboutPublicKeyCrypto type editor.
/// </summary>
/// <exclude/>
[ComVisible(false)]
public class AboutPublickeycryptoTypeEditor : AboutTypeEditorBase
{
	
	/// <summary>
	/// Constructs a new AboutPublicKeyCrypto type editor.	
	/// </summary>
	public AboutPublickeycryptoTypeEditor() : base()
	{
	}

}

/// <summary>
/// The exception that is thrown when a RestClient error occurs.
/// </summary>
[Serializable]  
public class ZalreNoRestclientException: ZalreNoException
{
  /// <summary>
  /// Initializes a new instance of the <see cref="ZalreNoRestclientException"/> class.
  /// </summary>
  public ZalreNoRestclientException() { }
  /// <summary>
  /// Initializes a new instance of the <see cref="ZalreNoRestclientException"/> class with a specified error message.
  /// </summary>
  /// <param name="msg">the message to display for this exception</param>
  public ZalreNoRestclientException(string msg) : base(msg) { }
  /// <summary>
  /// Initializes a new instance of the <see cref="ZalreNoRestclientException"/> class with a specified error message.
  /// </summary>
  /// <param name="msg">the message to display for this exception</param>
  /// <param name="e">the exception that caused this exception</param>
  public ZalreNoRestclientException(string msg, Exception e) : base(msg, e) {}

  /// <summary>
  /// Converts a core failure into the public exception type, matching the crypto exception's
  /// internal constructor.
  /// </summary>
  internal ZalreNoRestclientException(CoreException e) : base(e) {}
}

// *************************************************************************
// Event handler delegates
// *************************************************************************

    /// <summary>
    ///   Standard debug and trace entry point.
    /// </summary>
public class RestclientSupercoreInterceptEventArgs: EventArgs
{
  /// <summary>
  /// As with the crypto intercept arguments, the fields are internal and only Charset has a setter.
  /// </summary>
  internal string _charset;
  internal int _opId;
  internal string _id;
  internal object _obj;

public int OpId
{
  get {
      return _opId;
  }
}

      /// <summary>
      ///   A descriptive string of the instance interacting with the component.
      /// </summary>
public string Id
{
  get {
      return _id;
  }
}

      /// <summary>
      ///   The underlying component (.NET).
      /// </summary>
public object Obj
{
  get {
      return _obj;
  }
}

      /// <summary>
      ///   The Charset value to be used during processing of strings.
      /// </summary>
public string Charset
{ 
  get 
  {
    return _charset;
  }
  set 
  {
    _charset = value;
  }
}
}

    /// <summary>
    ///   This event is fired to request or notify certificates validation problems.
    /// </summary>
public class RestclientCertificateValidateEventArgs: EventArgs
{
  internal string Charset;
  internal string _Address;
  /// <summary>
  /// Accept is the only member besides Charset that a handler can change, through its setter;
  /// Address is read-only.
  /// </summary>
  internal bool _Accept;

      /// <summary>
      ///   The address of the server to which this certificate belongs.
      /// </summary>
public string Address
{ 
  get 
  {
    return _Address;
  }
}
        
      /// <summary>
      ///   The result of the validation attempt.
      /// </summary>
      /// <remarks>
      ///   Certificate is considered trusted if <tt>Accept</tt> is set to True, and untrusted otherwise.
      /// </remarks>
public bool Accept
{ 
  get 
  {
    return _Accept;
  }
  set 
  {
    _Accept = value;
  }
}
}

    /// <summary>
    ///   This event is fired when a cookie is received.
    /// </summary>
public class RestclientCookieEventArgs: EventArgs
{
  internal string Charset;
  /// <summary>
  /// The cookie text is read-only to handlers; only code in this assembly can set _CookieText.
  /// </summary>
  internal string _CookieText;

      /// <summary>
      ///   Contains the cookie as received from the server.
      /// </summary>
public string CookieText
{ 
  get 
  {
    return _CookieText;
  }
}
}
}
