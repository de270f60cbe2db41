using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	public class OfficesignerStoreCertificateEventArgs : EventArgs {
		internal string Charset;
		internal byte[] _Cert;
		internal string _URI;
		/// <summary>Specifies the certificate that the component wants to cache or store.</summary>
		public byte[] Cert {
			get { return _Cert; } }
		/// <summary>The certificate URI also accepted wildcards. </summary>
		public string URI {
			// Handlers may replace the URI, and it is writable.
			get { return _URI; } set { _URI = value; } }

		// generic constructor 
		public OfficesignerStoreCertificateEventArgs() {}

	}
}
#pragma warning restore 1591
