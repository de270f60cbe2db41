/*
 * Defines the argument objects for an OCSP manager's four events. Each holds internal fields, set
 * from inside the assembly, behind getter-only properties. Only two members are writable from
 * outside: Charset on the intercept arguments and Accept on the certificate-validate arguments.
 */
using System;

namespace nsoftware.ZalreNo {
/*
--------------------------------------------------
| Class OcspmanagerSupercoreInterceptEventArgs |
--------------------------------------------------
*/
public class OcspmanagerSupercoreInterceptEventArgs : EventArgs {
  internal string _charset;
  public string Charset { get { return _charset; } set { _charset = value; } }
  internal int _opId;
  internal string _id;
  internal object _obj;
  public int OpId { get { return _opId; } }

  public string Id { get { return _id; } }

  public object Obj { get { return _obj; } }

}/* SupercoreInterceptEventArgs */

/*
---------------------------------------------------------
| Class OcspmanagerCertificateValidateEventArgs |
---------------------------------------------------------
*/
public class OcspmanagerCertificateValidateEventArgs : EventArgs {
  /// <summary>
  /// Here Charset is an internal field, not a public property as in the intercept arguments, so
  /// code outside the assembly cannot read it.
  /// </summary>
  internal string Charset;
  internal string _Address;
  internal bool _Accept;
  public string Address { get { return _Address; } }

  /// <summary>
  /// Readable and writable, so a handler's choice stays in _Accept after the handler returns.
  /// </summary>
  public bool Accept { get { return _Accept; } set { _Accept = value; } }

}/* CertificateValidateEventArgs */

/*
-------------------------------------------------
| Class OcspmanagerErrorEventArgs |
-------------------------------------------------
*/
public class OcspmanagerErrorEventArgs : EventArgs {
  internal string Charset;
  internal int _ErrorCode;
  internal string _Description;
  public int ErrorCode { get { return _ErrorCode; } }

  public string Description { get { return _Description; } }

}/* ErrorEventArgs */

/*
--------------------------------------------------
| Class OcspmanagerNotificationEventArgs |
--------------------------------------------------
*/
public class OcspmanagerNotificationEventArgs : EventArgs {
  internal string Charset;
  internal string _EventID;
  internal string _EventParam;
  public string EventID { get { return _EventID; } }

  public string EventParam { get { return _EventParam; } }

}/* NotificationEventArgs */
}
