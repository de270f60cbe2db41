/*
 * Declares the argument types for a TLS server component's events, one class per event. Values sit
 * in internal fields that code in this assembly fills before raising the event, and public
 * properties expose them read-only. Accept, SignedData, PSK and Ciphersuite are the settable ones,
 * letting a handler hand a value back. Most classes carry a long ConnectionID; ExternalSign uses a
 * string, and SupercoreIntercept, Accept and Notification carry none.
 */
using System;

namespace nsoftware.ZalreNo {
	public class TlsserverSupercoreInterceptEventArgs: EventArgs {
		/// <summary>
		/// Only this class wraps Charset in a public get/set property over an internal field. In
		/// every other class here, Charset is itself an internal field invisible outside the
		/// assembly.
		/// </summary>
		internal string _charset;
		internal int _opId;
		internal string _id;
		internal object _obj;

		public int OpId {
			get {return _opId;}
		}

		public string Id {
			get {return _id;}
		}

		public object Obj {
			get {return _obj;}
		}

		public string Charset {
			get { return _charset; }
			set { _charset = value; }
		}

	}

	public class TlsserverAcceptEventArgs: EventArgs {
		internal string Charset;
		internal string _RemoteAddress;
		internal int _RemotePort;
		internal bool _Accept;


		public string RemoteAddress {
			get {return _RemoteAddress;}
		}

		public int RemotePort {
			get {return _RemotePort;}
		}

		/// <summary>
		/// The only writable member here: a handler's assignment is stored in _Accept for the code
		/// that raised the event.
		/// </summary>
		public bool Accept {
			get {return _Accept;}
			set {_Accept = value;}
		}

	}

	public class TlsserverCertificateValidateEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;
		internal bool _Accept;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

		public bool Accept {
			get {return _Accept;}
			set {_Accept = value;}
		}

	}

	public class TlsserverConnectEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;
		internal string _RemoteAddress;
		internal int _RemotePort;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

		public string RemoteAddress {
			get {return _RemoteAddress;}
		}

		public int RemotePort {
			get {return _RemotePort;}
		}

	}

	public class TlsserverDataEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;
		/// <summary>
		/// Buffer returns the stored array itself and not a copy, so a handler that changes its
		/// elements changes _Buffer.
		/// </summary>
		internal byte [] _Buffer;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

		public byte [] Buffer {
			get {return _Buffer;}
		}

	}

	public class TlsserverDisconnectEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

	}

	public class TlsserverErrorEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;
		internal int _ErrorCode;
		internal string _Description;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

		public int ErrorCode {
			get {return _ErrorCode;}
		}

		public string Description {
			get {return _Description;}
		}

	}

	public class TlsserverExternalSignEventArgs: EventArgs {
		internal string Charset;
		internal string _ConnectionID;
		internal string _OperationId;
		internal string _HashAlgorithm;
		internal string _Pars;
		internal string _Data;
		internal string _SignedData;


		public string ConnectionID {
			get {return _ConnectionID;}
		}

		public string OperationId {
			get {return _OperationId;}
		}

		public string HashAlgorithm {
			get {return _HashAlgorithm;}
		}

		public string Pars {
			get {return _Pars;}
		}

		public string Data {
			get {return _Data;}
		}

		/// <summary>
		/// SignedData starts with whatever the raiser put in _SignedData, and a handler can replace
		/// it.
		/// </summary>
		public string SignedData {
			get {return _SignedData;}
			set {_SignedData = value;}
		}

	}

	public class TlsserverNotificationEventArgs: EventArgs {
		internal string Charset;
		internal string _EventID;
		internal string _EventParam;


		public string EventID {
			get {return _EventID;}
		}

		public string EventParam {
			get {return _EventParam;}
		}

	}

	public class TlsserverTLSEstablishedEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

	}

	public class TlsserverTLSPSKEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;
		internal string _Identity;
		internal string _PSK;
		internal string _Ciphersuite;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

		public string Identity {
			get {return _Identity;}
		}

		/// <summary>
		/// PSK and Ciphersuite are both writable, so a handler can supply a key and a cipher suite
		/// for the connection whose Identity it reads.
		/// </summary>
		public string PSK {
			get {return _PSK;}
			set {_PSK = value;}
		}

		public string Ciphersuite {
			get {return _Ciphersuite;}
			set {_Ciphersuite = value;}
		}

	}

	public class TlsserverTLSShutdownEventArgs: EventArgs {
		internal string Charset;
		internal long _ConnectionID;


		public long ConnectionID {
			get {return _ConnectionID;}
		}

	}
}
