using System;


namespace nsoftware.ZalreNo{
  #region PdfencryptorSupercoreInterceptEventArgs
/// <summary>
/// Carries the operation ID, the object ID and the raw object for OnSupercoreIntercept. Only
/// Charset is settable by the handler.
/// </summary>
public class PdfencryptorSupercoreInterceptEventArgs : EventArgs{

    internal string _charset;

    internal int _opId;
    internal String _id;
    internal object _obj;

    public int OpId {
      get {
        return _opId;
      }
    }

    public String Id {
      get {
        return _id;
      }
    }

    public object Obj {
      get {
        return _obj;
      }
    }

  /// <summary>A character set name. This can be any valid character set name according to the MIME specification.</summary>
    public string Charset {
      get {
        return _charset;
      }
      set {
        _charset = value;
      }
    }
  }
  #endregion

#region PdfencryptorNotificationEventArgs
  /// <summary>
  /// Read-only notification payload; its ID and parameter are copied straight from
  /// FireNotification.
  /// </summary>
  public class PdfencryptorNotificationEventArgs : EventArgs{

    internal string Charset;
    internal string _EventID;
    internal string _EventParam;

    /// <summary>
    /// ID of the event.
    /// </summary>
    public string EventID {
      get { 
        return _EventID; 
      }
    }

    /// <summary>Any provided parameter regarding the event.</summary>
    public string EventParam {
      get { 
        return _EventParam; 
      }
    }
  }
  #endregion
}
