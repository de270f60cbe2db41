/*
 * Delivers an error code and a text description to handlers. Both are read-only and are set
 * through internal fields within the assembly.
 */
namespace nsoftware.ZalreNo {
  using System;

  public class SamlidpserverErrorEventArgs : EventArgs {
    internal String Charset;

    internal int _ErrorCode;

    internal string _Description;


    public int ErrorCode { get { return _ErrorCode; } }
    public string Description { get { return _Description; } }


    public SamlidpserverErrorEventArgs() : base () { }
  }
}
