using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Filled in only by FireSupercoreIntercept. OpId, Id and Obj are read-only to handlers.
  /// </summary>
  public class MessagedecompressorSupercoreInterceptEventArgs : EventArgs {
    internal string _charset;
    internal int _opId;
    internal string _id;
    internal object _obj;
    
    public int OpId {
      get { return _opId; }
    }
    public string Id {
      get { return _id; }
    }
    public object Obj {
      get { return _obj; }
    }
    
    /// <summary>
    /// Character set to use when returning string event parameters.
    /// </summary>
    public string Charset {
      get {return _charset;}
      set {_charset = value;}
    }
    
    
  }

  public class MessagedecompressorErrorEventArgs : EventArgs {
    /// <summary>
    /// Charset is internal, so handlers cannot read it. Only ErrorCode and Description are exposed.
    /// </summary>
    internal string Charset;
    
    internal int _ErrorCode;
    internal string _Description;
    
    /// <summary>
    /// Error code (see Error Codes for details).
    /// </summary>
    public int ErrorCode {
      get { return _ErrorCode; }
    }
    
    /// <summary>
    /// Error description.
    /// </summary>
    public string Description {
      get { return _Description; }
    }
    
  }

  public class MessagedecompressorNotificationEventArgs : EventArgs {
    /// <summary>
    /// Notification data is read-only. EventParam may be empty when a notification carries no
    /// parameter.
    /// </summary>
    internal string Charset;
    
    internal string _EventID;
    internal string _EventParam;
    
    /// <summary>
    /// Notification ID.
    /// </summary>
    public string EventID {
      get { return _EventID; }
    }
    
    /// <summary>
    /// Notification parameter, if any.
    /// </summary>
    public string EventParam {
      get { return _EventParam; }
    }
    
  }

}
