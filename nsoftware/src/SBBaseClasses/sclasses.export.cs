/*
 * Declares a base control with a free-form Tag slot, a family of exception types that mostly pass
 * their constructor arguments straight to EZalreNoError, a one-shot disposal helper, a byte array
 * record, an abstract transport base and two exception handlers. The disposal helper forwards to a
 * target at most once, choosing the managed or unmanaged path by its flag. The handlers answer
 * whether an exception belongs to a fixed set of kinds, and the standard handler's set includes
 * the non-catchable and license errors declared here.
 */
using System;

using SBBaseClasses;

namespace SBBaseClasses {
  public class TSBControlBase : TSBDisposableBase {
    /// <summary>
    /// Holds whatever object a caller attaches; nothing in this class reads it.
    /// </summary>
    private Object FTag;
    public Object Tag { /* TObject */
      get {
        return FTag;
      }
      set {
        FTag = value;
      }
    }
  }
  /// <summary>
  /// Inherits from EElNonCatchableError, so any type check or catch for that class also matches
  /// this one.
  /// </summary>
  public class EElLicenseError : EElNonCatchableError  {
    public EElLicenseError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
    public EElLicenseError /* .ctor */ (int /* Integer */ AErrorCode, String /* String */ AMessage) : base (AErrorCode, AMessage) {
    }
  }
  public class EElNonCatchableError : EZalreNoError {
    public EElNonCatchableError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
    public EElNonCatchableError /* .ctor */ (int /* Integer */ AErrorCode, String /* String */ AMessage) : base (AErrorCode, AMessage) {
    }
  }
  public class EElOutOfBoundsError : EZalreNoError  {
    /// <summary>
    /// Both constructors hand a format string and two or three integers to the base unchanged; how
    /// they are formatted is decided there.
    /// </summary>
    public EElOutOfBoundsError /* .ctor */ (int /* Integer */ AErrorCode, String /* String */ AMessageFormat, int /* Integer */ Param1, int /* Integer */ Param2) : base (AErrorCode, AMessageFormat, Param1, Param2) {
    }
    public EElOutOfBoundsError /* .ctor */ (int /* Integer */ AErrorCode, String /* String */ AMessageFormat, int /* Integer */ Param1, int /* Integer */ Param2, int /* Integer */ Param3) : base (AErrorCode, AMessageFormat, Param1, Param2, Param3) {
    }
  }
  public class EElEncryptionError : EZalreNoError  {
    public EElEncryptionError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
  }
  public class EElBasicCryptoError : EZalreNoError  {
    public EElBasicCryptoError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
  }
  public class EElCertificateError : EZalreNoError  {
    public EElCertificateError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
    public EElCertificateError /* .ctor */ (int /* Integer */ AErrorCode, String /* String */ AMessage) : base (AErrorCode, AMessage) {
    }
  }
  public class EElOIDError : EZalreNoError  {
    public EElOIDError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
  }
  public class EElUnicodeError : EZalreNoError  {
    public EElUnicodeError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
  }
  public class EElOperationCancelledError : EZalreNoError  {
    public EElOperationCancelledError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
  }
  public class EElNotImplementedError : EZalreNoError  {
    public EElNotImplementedError /* .ctor */ (String /* String */ AMessage) : base (AMessage) {
    }
  }
  /// <summary>
  /// Derives from System.Exception rather than EZalreNoError, so handlers catching
  /// EZalreNoError do not see it.
  /// </summary>
  public class EConvertError : System.Exception {
    public EConvertError /* .ctor */ (String /* String */ message) : base (message) {
    }
    public EConvertError /* .ctor */ () {
    }
  }
  public class TElDisposalHelper /* TObject */ {
    /// <summary>
    /// Latches true after the first call that has a non-null target, so every later call does
    /// nothing, even with a different target.
    /// </summary>
    private bool FDisposed;
    public TElDisposalHelper /* .ctor */ () {
      FDisposed = false;
    }
    public void DisposeOfMe /* procedure DisposeOfMe(Target: IElDisposalTarget; Disposing: Boolean); */(IElDisposalTarget /* IElDisposalTarget */ Target, bool /* Boolean */ Disposing) {
      // A null target leaves the flag unset, so the helper can still dispose a real target later.
      if (!FDisposed && !(Target == null)) {
        try {
          // True calls Destroy. False calls DestroyUnmanaged only when the target implements
          // IElDisposalTargetEx; otherwise no call is made, but the helper still counts as
          // disposed.
          if (Disposing) {
            Target.Destroy();
          }
          else if (Disposing == false && Target is IElDisposalTargetEx) {
            ((IElDisposalTargetEx)Target).DestroyUnmanaged();
          }
        } finally {
          // Set in finally, so an exception thrown by Destroy or DestroyUnmanaged still marks the
          // helper as disposed, and the call is not retried.
          FDisposed = true;
        }
      }
    }
  }
  /// <summary>
  /// Plain field record with no behaviour of its own.
  /// </summary>
  internal class TElByteArrayInfo : TSBDisposableBase {
    protected internal TElByteArrayManager FOwner;
    protected internal byte[] FArray;
    protected internal int FLength;
    protected internal bool FVacant;
  }
  public abstract class TElTransportControlBase : TSBControlBase, IElTransport {
    public abstract void Open();
    public abstract void DataAvailable();
    public abstract void Close(bool /* Boolean */ Silent);
    public abstract bool GetActive();
  }
  public class TElCustomExceptionHandler /* TObject */ {
    /// <summary>
    /// The base handler returns true for every exception, whatever its type.
    /// </summary>
    public virtual bool HandleException /* function(Exception: Exception): Boolean; virtual */(System.Exception /* Exception */ Exception) {
      bool result = false;
      result = true;
      return result;
    }
  }
  public class TElStandardExceptionHandler : TElCustomExceptionHandler  {
    public override bool HandleException /* function(Exception: Exception): Boolean; override */(System.Exception /* Exception */ Exception) {
      bool result = false;
      // The `is` checks also match subclasses. An EElLicenseError, for example, satisfies both the
      // EElNonCatchableError test and its own test. Any exception type outside these four families
      // yields false.
      result = Exception is System.NullReferenceException || Exception is System.OutOfMemoryException || Exception is EElNonCatchableError || Exception is EElLicenseError;
      return result;
    }
  }
}
