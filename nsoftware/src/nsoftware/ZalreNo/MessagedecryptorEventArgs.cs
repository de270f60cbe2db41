using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace nsoftware.ZalreNo {
  public class MessagedecryptorSupercoreInterceptEventArgs : EventArgs {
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

  public class MessagedecryptorErrorEventArgs : EventArgs {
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

  /// <summary>
  /// Only Data is writable. A handler sets it to return the result of the decryption, and every
  /// other field is input supplied to the handler.
  /// </summary>
  public class MessagedecryptorExternalDecryptEventArgs : EventArgs {
    internal string Charset;
    
    internal string _OperationId;
    internal string _Algorithm;
    internal string _Pars;
    internal string _EncryptedData;
    /// <summary>
    /// Holds the handler's answer. It is returned to the component after the handler runs.
    /// </summary>
    internal string _Data;
    
    /// <summary>
    /// A unique ID of this particular operation.
    /// </summary>
    public string OperationId {
      get { return _OperationId; }
    }
    
    /// <summary>
    /// The S/MIME-style encryption algorithm in use.
    /// </summary>
    public string Algorithm {
      get { return _Algorithm; }
    }
    
    /// <summary>
    /// Encryption parameters (initialization vector), as provided in the message.
    /// </summary>
    public string Pars {
      get { return _Pars; }
    }
    
    /// <summary>
    /// The ciphertext encoded into a string using Base64 encoding.
    /// </summary>
    public string EncryptedData {
      get { return _EncryptedData; }
    }
    
    public string Data {
      get {return _Data;}
      set {_Data = value;}
    }
    
    
  }

  public class MessagedecryptorNotificationEventArgs : EventArgs {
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

  public class MessagedecryptorRecipientFoundEventArgs : EventArgs {
    internal string Charset;
    
    internal string _IssuerRDN;
    internal byte[] _SerialNumber;
    internal byte[] _SubjectKeyID;
    /// <summary>
    /// Only a getter is shown, so a handler cannot change CertFound through this class.
    /// </summary>
    internal bool _CertFound;
    
    /// <summary>
    /// Issuer of the certificate.
    /// </summary>
    public string IssuerRDN {
      get { return _IssuerRDN; }
    }
    
    /// <summary>
    /// Serial number of the certificate.
    /// </summary>
    public byte [] SerialNumber {
      get { return _SerialNumber; }
    }
    
    /// <summary>
    /// Subject key identifier of the certificate.
    /// </summary>
    public byte [] SubjectKeyID {
      get { return _SubjectKeyID; }
    }
    
    /// <summary>
    /// Is the certificate available? Set this event parameter to True to instruct the component to pick the certificate up from the local certificate store.
    /// </summary>
    public bool CertFound {
      get { return _CertFound; }
    }
    
  }

}
