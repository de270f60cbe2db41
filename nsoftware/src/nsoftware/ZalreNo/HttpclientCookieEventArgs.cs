using System;
using System.Security;

namespace nsoftware.ZalreNo {
  /// <summary>
  /// The cookie arrives unparsed, so any splitting into name and attributes is left to the handler.
  /// </summary>
  public class HttpclientCookieEventArgs : EventArgs {
  /// <summary>Called every time the component receives a cookie.</summary>
    internal string Charset;
    internal string _CookieText;
  /// <summary>The value of the CookieText parameter contains the cookie value received from the server (unparsed).</summary>
  public string CookieText {
    get { return _CookieText; }
  }
  }
}
