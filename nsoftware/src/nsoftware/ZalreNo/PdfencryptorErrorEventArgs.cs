using System;
using System.ComponentModel;

namespace nsoftware.ZalreNo{

  /// <summary>
  /// Arguments for OnError. Read-only to handlers; the component fills the internal fields.
  /// </summary>
  public class PdfencryptorErrorEventArgs : EventArgs{

    internal string Charset;
    internal int _ErrorCode;
    internal string _Description;

    /// <summary>Returns the error code (0 if no error).</summary>
    public int ErrorCode {
      get { 
        return _ErrorCode; 
      }
    }

    /// <summary>Returns a description of the error (empty if no error has occurred).</summary>
    public string Description {
      get { 
          return _Description; 
        }
    }
  }
}
