/*
 * Event argument types for the signer component. Each class keeps its values in internal fields
 * that are set from inside the assembly, and exposes them through getters. A few members also have
 * public setters, so a handler can write a value back into the same object: CancelDecryption, Data
 * on external decrypt, SignedData on external sign, Accept on TLS validation, and Charset on
 * intercept.
 */
using System;
using System.ComponentModel;


namespace nsoftware.ZalreNo{
  #region PdfsignerSupercoreInterceptEventArgs
  /// <summary>
  /// Same shape as PdfencryptorSupercoreInterceptEventArgs: operation id, object id and object,
  /// plus a settable Charset property.
  /// </summary>
  public class PdfsignerSupercoreInterceptEventArgs : EventArgs{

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

  #region PdfsignerDecryptionInfoNeededEventArgs
  public class PdfsignerDecryptionInfoNeededEventArgs : EventArgs{

    internal string Charset;
    /// <summary>
    /// Starts false like any bool field, and it is the one value a handler can change here.
    /// </summary>
    internal bool _CancelDecryption;

    public bool CancelDecryption {
      get {
        return _CancelDecryption;
      }
      set {
        _CancelDecryption = value;
      }
    }
  }
  #endregion

  #region PdfsignerErrorEventArgs
  /// <summary>
  /// Carries an error code and description, in the same form as the encryptor's error arguments.
  /// </summary>
  public class PdfsignerErrorEventArgs : EventArgs{

    internal string Charset;
    internal int _ErrorCode;
    internal string _Description;

    public int ErrorCode {
      get {
        return _ErrorCode;
      }
    }

    public string Description {
      get {
        return _Description;
      }
    }
  }
  #endregion

  #region PdfsignerExternalDecryptEventArgs
  public class PdfsignerExternalDecryptEventArgs : EventArgs{

    internal string Charset;
    internal string _OperationId;
    internal string _Algorithm;
    internal string _Pars;
    /// <summary>
    /// The input values are read-only; Data is the only member a handler can set, and it stays null
    /// unless the assembly fills it.
    /// </summary>
    internal string _EncryptedData;
    internal string _Data;

    public string OperationId {
      get {
        return _OperationId;
      }
    }

    public string Algorithm {
      get {
        return _Algorithm;
      }
    }

    public string Pars {
      get {
        return _Pars;
      }
    }

    public string EncryptedData {
      get {
        return _EncryptedData;
      }
    }

    public string Data {
      get {
        return _Data;
      }
      set {
        _Data = value;
      }
    }
  }
  #endregion

  #region PdfsignerExternalSignEventArgs
  public class PdfsignerExternalSignEventArgs : EventArgs{

    internal string Charset;
    internal string _OperationId;
    internal string _HashAlgorithm;
    internal string _Pars;
    internal string _Data;
    /// <summary>
    /// SignedData is the only settable member; Data and the other inputs are read-only.
    /// </summary>
    internal string _SignedData;

    public string OperationId {
      get {
        return _OperationId;
      }
    }

    public string HashAlgorithm {
      get {
        return _HashAlgorithm;
      }
    }

    public string Pars {
      get {
        return _Pars;
      }
    }

    public string Data {
      get {
        return _Data;
      }
    }

    public string SignedData {
      get {
        return _SignedData;
      }
      set {
        _SignedData = value;
      }
    }
  }
  #endregion

  #region PdfsignerNotificationEventArgs
  public class PdfsignerNotificationEventArgs : EventArgs{

    internal string Charset;
    internal string _EventID;
    internal string _EventParam;

    public string EventID {
      get {
        return _EventID;
      }
    }

    public string EventParam {
      get {
        return _EventParam;
      }
    }
  }
  #endregion

  #region PdfsignerRecipientFoundEventArgs
  public class PdfsignerRecipientFoundEventArgs : EventArgs{

    internal string Charset;
    internal string _IssuerRDN;
    /// <summary>
    /// The byte arrays are returned as stored, not copied, so changes made through the getters'
    /// results affect this object.
    /// </summary>
    internal byte[] _SerialNumber;
    internal byte[] _SubjectKeyID;
    internal bool _CertFound;

    public string IssuerRDN {
      get {
        return _IssuerRDN;
      }
    }

    public byte[] SerialNumber {
      get {
        return _SerialNumber;
      }
    }

    public byte[] SubjectKeyID {
      get {
        return _SubjectKeyID;
      }
    }

    public bool CertFound {
      get {
        return _CertFound;
      }
    }
  }
  #endregion

  #region PdfsignerTLSCertValidateEventArgs
  public class PdfsignerTLSCertValidateEventArgs : EventArgs{

    internal string Charset;
    internal string _ServerHostname;
    internal string _ServerIP;
    /// <summary>
    /// Accept is the only value a handler can write; the host name and IP are read-only.
    /// </summary>
    internal bool _Accept;

    public string ServerHostname {
      get {
        return _ServerHostname;
      }
    }

    public string ServerIP {
      get {
        return _ServerIP;
      }
    }

    public bool Accept {
      get {
        return _Accept;
      }
      set {
        _Accept = value;
      }
    }
  }
  #endregion
}
