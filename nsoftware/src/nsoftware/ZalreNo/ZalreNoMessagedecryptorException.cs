/*
 * Exception type for a message decryptor, with the standard constructors and an internal one that
 * wraps an sbx200m.
 */
using System;

namespace nsoftware.ZalreNo {
  [Serializable()]
  public class ZalreNoMessagedecryptorException : ZalreNoException {
    public ZalreNoMessagedecryptorException() : base() {}
    public ZalreNoMessagedecryptorException(string msg) : base(msg) {}
    public ZalreNoMessagedecryptorException(string msg, Exception e) : base(msg, e) {}
    internal ZalreNoMessagedecryptorException(sbx200m e) : base(e) {}
  }
}
