/*
 * Passes a request's hash algorithm, issuer name and key hashes and certificate serial to a
 * handler as read-only values, and takes the reply back through the five settable properties
 * CertStatus, Reason, RevocationTime, ThisUpdate and NextUpdate.
 */
using System;

namespace nsoftware.ZalreNo {
	public class OcspserverStatusRequestEventArgs : System.EventArgs {
	

		internal string Charset;
		


		
		internal long _ConnectionId;
		
		internal string _HashAlgorithm;
		
		/// <summary>
		/// The getter returns this array itself, not a copy, so a handler that changes its bytes
		/// changes the field's contents.
		/// </summary>
		internal byte[] _IssuerNameHash;
		
		internal byte[] _IssuerKeyHash;
		
		internal byte[] _CertificateSerial;
		
		/// <summary>
		/// Status and reason are plain ints, and the times are strings that nothing here parses or
		/// checks.
		/// </summary>
		internal int _CertStatus;
		
		internal int _Reason;
		
		internal string _RevocationTime;
		
		internal string _ThisUpdate;
		
		internal string _NextUpdate;
        

        public long ConnectionId {
			get { return _ConnectionId; }
		}
		

        public string HashAlgorithm {
			get { return _HashAlgorithm; }
		}
		

        public byte[] IssuerNameHash {
			get { return _IssuerNameHash; }
		}
		

        public byte[] IssuerKeyHash {
			get { return _IssuerKeyHash; }
		}
		

        public byte[] CertificateSerial {
			get { return _CertificateSerial; }
		}
		

        public int CertStatus {
			get { return _CertStatus; }
			set { _CertStatus = value; }
		}
		

        public int Reason {
			get { return _Reason; }
			set { _Reason = value; }
		}
		

        public string RevocationTime {
			get { return _RevocationTime; }
			set { _RevocationTime = value; }
		}
		

        public string ThisUpdate {
			get { return _ThisUpdate; }
			set { _ThisUpdate = value; }
		}
		

        public string NextUpdate {
			get { return _NextUpdate; }
			set { _NextUpdate = value; }
		}
		

		public OcspserverStatusRequestEventArgs() {
		}

	}

}
