/*
 * Gives a handler the connection, operation id, hash algorithm, parameters and data of an external
 * signing request. Only SignedData is writable, so the handler's result comes back through it.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverExternalSignEventArgs : EventArgs {
    internal String Charset;

    /// <summary>
    /// Unlike the long connection identifiers in the sibling event classes, this one is a string.
    /// </summary>
    internal string _ConnectionID;

    internal string _OperationId;

    internal string _HashAlgorithm;

    internal string _Pars;

    internal string _Data;

    internal string _SignedData;


    public string ConnectionID { get { return _ConnectionID; } }
    public string OperationId { get { return _OperationId; } }
    public string HashAlgorithm { get { return _HashAlgorithm; } }
    public string Pars { get { return _Pars; } }
    public string Data { get { return _Data; } }
    public string SignedData { get { return _SignedData; } set { _SignedData = value; } }


    public SamlidpserverExternalSignEventArgs() : base () { }
  }
}
