using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Every input is read-only. SignedData is the only value returned, and the component reads it
  /// after the handler returns.
  /// </summary>
  public class HttpclientExternalSignEventArgs : EventArgs {
  /// <summary>Allows the application to override the component's signing routines.</summary>
    internal string Charset;
    internal string _OperationId;
  /// <summary>Specifies an opration identifier. Currently only one operation ID is defined: "sign".</summary>
  public string OperationId {
    get { return _OperationId; }
  }
    internal string _HashAlgorithm;
  /// <summary>Contains the name of the digest algorithm for the OpSign operation.</summary>
  public string HashAlgorithm {
    get { return _HashAlgorithm; }
  }
    internal string _Pars;
  /// <summary>Contains the operation's parameters.</summary>
  public string Pars {
    get { return _Pars; }
  }
    /// <summary>
    /// Data and SignedData are passed as strings, so both sides have to agree on how the bytes are
    /// encoded in them.
    /// </summary>
    internal string _Data;
  /// <summary>Contains the data to sign (for the OpSign operation).</summary>
  public string Data {
    get { return _Data; }
  }
    /// <summary>
    /// If the handler leaves this unset, the component reads back whatever value it set before the
    /// event.
    /// </summary>
    internal string _SignedData;
    /// <summary>
    /// Allows to return a signed data to the component.
    /// </summary>
    public string SignedData {
      get { return _SignedData; }
        set { _SignedData = value; }
    }
  }
}
