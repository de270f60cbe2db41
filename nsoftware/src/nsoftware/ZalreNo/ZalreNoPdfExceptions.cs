/*
 * Exception types for the encryptor and signer components, both derived from ZalreNoException.
 * Each has the usual public constructors plus an internal one that wraps an inner sbx200m, which
 * Pdfencryptor uses to convert failures.
 */
using System;

namespace nsoftware.ZalreNo{
  using System;

  [Serializable]
  public class ZalreNoPdfencryptorException : ZalreNoException {
    public ZalreNoPdfencryptorException() : base() {}
    public ZalreNoPdfencryptorException(string msg) : base(msg) { }
    public ZalreNoPdfencryptorException(string msg, System.Exception e) : base( msg, e) {}
    internal ZalreNoPdfencryptorException(sbx200m e) : base(e) {}
  }

  [Serializable]
  public class ZalreNoPdfsignerException : ZalreNoException {
    public ZalreNoPdfsignerException() : base() {}
    public ZalreNoPdfsignerException(string msg) : base(msg) { }
    public ZalreNoPdfsignerException(string msg, System.Exception e) : base( msg, e) {}
    internal ZalreNoPdfsignerException(sbx200m e) : base(e) {}
  }
}
