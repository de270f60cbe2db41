using System;

namespace nsoftware.ZalreNo {
public class WebsocketserverAuthAttemptEventArgs : System.EventArgs
{
  /// <summary>
  /// Every class in this file declares Charset, and none of the shown members read it.
  /// </summary>
  internal string Charset;

  /// <summary>
  /// The underscored fields are internal so code in the same assembly can fill them before raising
  /// the event, while outside handlers see only read-only properties, except where a setter is
  /// given.
  /// </summary>
  internal long _ConnectionID;
  internal string _Username;
  internal string _Password;
  /// <summary>
  /// Allow is false by default, so a handler that does not set it leaves the credentials
  /// unconfirmed.
  /// </summary>
  internal bool _Allow;

  /// <summary>
  ///   Identifies the connection where the authentication information arrives.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   Contains the supplied username.
  /// </summary>
  public String Username { get { return _Username; } }
  /// <summary>
  ///   Contains the supplied password.
  /// </summary>
  public String Password { get { return _Password; } }
  /// <summary>
  ///   Confirms the supplied credentials.
  /// </summary>
  public bool Allow { get { return _Allow; } set { _Allow = value; } }

  
  /// <summary>
  /// Every class has an empty public constructor, so all fields start at their defaults: zero, null
  /// or false.
  /// </summary>
  public WebsocketserverAuthAttemptEventArgs() {}
}

public class WebsocketserverBinaryDataEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  /// <summary>
  /// The getter returns this array itself rather than a copy, so a handler that writes into Buffer
  /// changes the very array this object holds.
  /// </summary>
  internal byte[] _Buffer;
  /// <summary>
  /// Last is true only on the final frame of a message, so a handler that gathers a fragmented
  /// message should append each Buffer until it sees Last.
  /// </summary>
  internal bool _Last;

  /// <summary>
  ///   Identifies the connection where the data has arrived.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   The frame data.
  /// </summary>
  public byte[] Buffer { get { return _Buffer; } }
  /// <summary>
  ///   Indicates whether the frame is the last frame in a series of frames forming a message.
  /// </summary>
  public bool Last { get { return _Last; } }

  
  public WebsocketserverBinaryDataEventArgs() {}
}

public class WebsocketserverCertificateValidateEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  /// <summary>
  /// Accept is false by default, so a handler that leaves it untouched does not accept the
  /// certificate.
  /// </summary>
  internal bool _Accept;

  /// <summary>
  ///   Identifies the connection where the certificate validation takes place.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   Set this parameter to true to accept the certificate and continue the connection handshake or false to abort the handshake in case the certificate cannot be automatically valicated.
  /// </summary>
  public bool Accept { get { return _Accept; } set { _Accept = value; } }

  
  public WebsocketserverCertificateValidateEventArgs() {}
}

public class WebsocketserverConnectEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  internal string _RemoteAddress;
  internal int _RemotePort;

  /// <summary>
  ///   The unique ID of the connection.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   Client's IP address.
  /// </summary>
  public String RemoteAddress { get { return _RemoteAddress; } }
  /// <summary>
  ///   Port on the client that is used for this connection.
  /// </summary>
  public int RemotePort { get { return _RemotePort; } }

  
  public WebsocketserverConnectEventArgs() {}
}

public class WebsocketserverDataEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  /// <summary>
  /// Unlike the binary and text data events, this class has no Last flag, so each Buffer arrives on
  /// its own with nothing marking a message end.
  /// </summary>
  internal byte[] _Buffer;

  /// <summary>
  ///   Identifies the connection where the data has arrived.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   The frame data.
  /// </summary>
  public byte[] Buffer { get { return _Buffer; } }

  
  public WebsocketserverDataEventArgs() {}
}

public class WebsocketserverDisconnectEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;

  /// <summary>
  ///   Identifies the connection where the shutdown has occurred.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }

  
  public WebsocketserverDisconnectEventArgs() {}
}

public class WebsocketserverErrorEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  internal int _ErrorCode;
  /// <summary>
  /// Description is set together with ErrorCode, and ConnectionID names the connection it came
  /// from.
  /// </summary>
  internal String _Description;

  /// <summary>
  ///   Identifies the connection where the exception occurred.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   An error code.
  /// </summary>
  public int ErrorCode { get { return _ErrorCode; } }
  /// <summary>
  ///   Textual description of the error.
  /// </summary>
  public String Description { get { return _Description; } }

  
  public WebsocketserverErrorEventArgs() {}
}

public class WebsocketserverExternalSignEventArgs : System.EventArgs
{
  internal string Charset;

  /// <summary>
  /// Unlike every other event in this file, ConnectionID here is a string rather than a long, so it
  /// cannot be compared directly with the numeric IDs from Connect or Disconnect without
  /// conversion.
  /// </summary>
  internal string _ConnectionID;
  internal string _OperationId;
  internal string _HashAlgorithm;
  internal string _Pars;
  internal string _Data;
  /// <summary>
  /// SignedData is the only value the handler passes back for a signing request; it stays null
  /// unless the handler assigns it.
  /// </summary>
  internal string _SignedData;

  /// <summary>
  ///   Identifies the connection where the signing request has originated.
  /// </summary>
  public String ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   The operation Id.
  /// </summary>
  public String OperationId { get { return _OperationId; } }
  /// <summary>
  ///   A string value representing the requested hash algorithm.
  /// </summary>
  public String HashAlgorithm { get { return _HashAlgorithm; } }
  /// <summary>
  ///   Specifies signature algorithm parameters.
  /// </summary>
  public String Pars { get { return _Pars; } }
  /// <summary>
  ///   The prehashed data to be signed.
  /// </summary>
  public String Data { get { return _Data; } }
  /// <summary>
  ///   The signed data to be returned by the event handler.
  /// </summary>
  public String SignedData { get { return _SignedData; } set { _SignedData = value; } }

  
  public WebsocketserverExternalSignEventArgs() {}
}

public class WebsocketserverGetRequestEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  internal string _URI;
  /// <summary>
  /// Handled is false by default; a handler that answers the request itself sets it to true.
  /// </summary>
  internal bool _Handled;

  /// <summary>
  ///   Identifies the connection where the request has arrived.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   The requested URI.
  /// </summary>
  public String URI { get { return _URI; } }
  /// <summary>
  ///   Indicates whether the request has been processed by the event handler.
  /// </summary>
  public bool Handled { get { return _Handled; } set { _Handled = value; } }

  
  public WebsocketserverGetRequestEventArgs() {}
}

public class WebsocketserverKeepAliveResponseEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;

  /// <summary>
  ///   Identifies the connection where the response has arrived.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }

  
  public WebsocketserverKeepAliveResponseEventArgs() {}
}

public class WebsocketserverNotificationEventArgs : System.EventArgs
{
  internal string Charset;

  /// <summary>
  /// This is the only class in the file without a ConnectionID, so a notice is not tied to any
  /// single connection.
  /// </summary>
  internal String _EventID;
  internal String _EventParam;

  /// <summary>
  ///   ID or name of the event.
  /// </summary>
  public String EventID { get { return _EventID; } }
  /// <summary>
  ///   Event parameter string.
  /// </summary>
  public String EventParam { get { return _EventParam; } }

  
  public WebsocketserverNotificationEventArgs() {}
}

public class WebsocketserverTextDataEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  internal String _Text;
  /// <summary>
  /// Text fragments follow the same rule as binary ones: join each Text in order until Last is true
  /// to rebuild the whole message.
  /// </summary>
  internal bool _Last;

  /// <summary>
  ///   Identifies the connection where the data has arrived.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   The frame data.
  /// </summary>
  public String Text { get { return _Text; } }
  /// <summary>
  ///   Indicates whether the frame is the last frame in a series of frames forming a message.
  /// </summary>
  public bool Last { get { return _Last; } }

  
  public WebsocketserverTextDataEventArgs() {}
}

public class WebsocketserverTLSEstablishedEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;

  /// <summary>
  ///   Identifies the connection where the handshake has completed.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }

  
  public WebsocketserverTLSEstablishedEventArgs() {}
}

public class WebsocketserverTLSPSKEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;
  internal String _Identity;
  /// <summary>
  /// PSK and Ciphersuite are the only members of this class the handler can write, and they carry
  /// the answer for the received identity.
  /// </summary>
  internal String _PSK;
  internal String _Ciphersuite;

  /// <summary>
  ///   Identifies the connection where the PSK is requested.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }
  /// <summary>
  ///   The PSK identity that needs to be resolved to a key.
  /// </summary>
  public String Identity { get { return _Identity; } }
  /// <summary>
  ///   Assign this parameter the key that matches the received PSK identity.
  /// </summary>
  public String PSK { get { return _PSK; } set { _PSK = value; } }
  /// <summary>
  ///   The ciphersuite that the parties agree to use.
  /// </summary>
  public String Ciphersuite { get { return _Ciphersuite; } set { _Ciphersuite = value; } }

  
  public WebsocketserverTLSPSKEventArgs() {}
}

public class WebsocketserverTLSShutdownEventArgs : System.EventArgs
{
  internal string Charset;

  internal long _ConnectionID;

  /// <summary>
  ///   Identifies the connection where the TLS shutdown has happened.
  /// </summary>
  public long ConnectionID { get { return _ConnectionID; } }

  
  public WebsocketserverTLSShutdownEventArgs() {}
}
}
