/*
 * Supplies an exception type for OCSP manager errors that adds no members. Each constructor
 * forwards its arguments to the matching ZalreNoException constructor, and the internal sbx200m
 * overload can only be used within this assembly.
 */
using System;
using System.Data.Common;
using System.Security;

namespace nsoftware.ZalreNo {
/*
-------------------------------------------------
| Class ZalrenoOCSPManagerException |
-------------------------------------------------
*/
[Serializable]
public class ZalreNoOcspmanagerException : ZalreNoException {
  public ZalreNoOcspmanagerException() {
  }

  public ZalreNoOcspmanagerException(string msg): base(msg) {
  }

  public ZalreNoOcspmanagerException(string msg, Exception e): base(msg, e) {
  }

  internal ZalreNoOcspmanagerException(sbx200m e): base(e) {
  }
}
}
