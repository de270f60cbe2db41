/*
 * Two event-argument types identify a certificate by issuer RDN, serial number and subject key ID,
 * each through a read-only property over an internal field, so only code in the same assembly can
 * fill them. The first adds a found flag and two settable validation flags. The second adds an
 * integer validation result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
namespace nsoftware.ZalreNo {
public class MailreaderSignatureFoundEventArgs : System.EventArgs {
  internal string Charset;
  internal string _IssuerRDN;

  public string IssuerRDN {
    get { return this._IssuerRDN; }
  }
  internal byte[] _SerialNumber;

  public byte[] SerialNumber {
    // The getter returns the stored array itself, so a caller that changes its elements changes
    // this event's data.
    get { return this._SerialNumber; }
  }
  internal byte[] _SubjectKeyID;

  public byte[] SubjectKeyID {
    get { return this._SubjectKeyID; }
  }
  internal bool _CertFound;

  public bool CertFound {
    get { return this._CertFound; }
  }
  internal bool _ValidateSignature;

  /// <summary>
  /// ValidateSignature and ValidateChain are the only settable members here, so a handler can
  /// change them on the instance it receives.
  /// </summary>
  public bool ValidateSignature {
    get { return this._ValidateSignature; }
    set { this._ValidateSignature = value; }
  }
  internal bool _ValidateChain;

  public bool ValidateChain {
    get { return this._ValidateChain; }
    set { this._ValidateChain = value; }
  }
  /// <summary>
  /// Creates a new MailreaderSignatureFoundEventArgs type.
  /// </summary>
  public MailreaderSignatureFoundEventArgs()
    : base()
  {
  }
}
public class MailreaderSignatureValidatedEventArgs : System.EventArgs {
  internal string Charset;
  internal string _IssuerRDN;

  public string IssuerRDN {
    get { return this._IssuerRDN; }
  }
  internal byte[] _SerialNumber;

  public byte[] SerialNumber {
    get { return this._SerialNumber; }
  }
  internal byte[] _SubjectKeyID;

  public byte[] SubjectKeyID {
    get { return this._SubjectKeyID; }
  }
  internal int _ValidationResult;

  /// <summary>
  /// Like every other public member of this class, it is read-only to handlers.
  /// </summary>
  public int ValidationResult {
    get { return this._ValidationResult; }
  }
  /// <summary>
  /// Creates a new MailreaderSignatureValidatedEventArgs type.
  /// </summary>
  public MailreaderSignatureValidatedEventArgs()
    : base()
  {
  }
}
} // end of namespace
