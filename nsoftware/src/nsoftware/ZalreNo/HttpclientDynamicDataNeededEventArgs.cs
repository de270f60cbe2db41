using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// BytesNeeded is read-only; the handler supplies the data through the component.
  /// </summary>
  public class HttpclientDynamicDataNeededEventArgs : EventArgs {
  /// <summary>The component fires this event to request additional data from the application. This event is used to upload chunked documents or perform probing TLS handshakes.</summary>
    internal string Charset;
    /// <summary>
    /// Set by the component before the event is raised.
    /// </summary>
    internal int _BytesNeeded;
  /// <summary>Specifies the amount of bytes to upload.</summary>
  public int BytesNeeded {
    get { return _BytesNeeded; }
  }
  }
}
