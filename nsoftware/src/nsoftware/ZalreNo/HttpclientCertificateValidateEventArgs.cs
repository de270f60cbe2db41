using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// Accept is the only value a handler can write back; the component reads it after the handler
  /// returns.
  /// </summary>
  public class HttpclientCertificateValidateEventArgs : EventArgs {
  /// <summary>Validates the server certificate.</summary>
    internal string Charset;
    internal string _Address;
  /// <summary>The certificate, for which an event has been fired.</summary>
  public string Address {
    get { return _Address; }
  }
    /// <summary>
    /// The initial value is whatever the component sets before raising the event.
    /// </summary>
    internal bool _Accept;
    /// <summary>
    /// A parameter where the application can specify whether the component should accept the certificate.
    /// </summary>
    public bool Accept {
      get { return _Accept; }
        set { _Accept = value; }
    }
  }
}
