using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Accept is the handler's decision. Its default is false, because that is the default for a
	/// bool field.
	/// </summary>
	public class OfficesignerTLSCertValidateEventArgs : EventArgs {
		internal string Charset;
		internal string _ServerHostname;
		internal string _ServerIP;
		internal bool _Accept;
		/// <summary>Specifies the hostname of the server that has sent the certificate subject to validation.</summary>
		public string ServerHostname {
			get { return _ServerHostname; } }
		/// <summary>Specifies the IP address of the server that has sent the certificate subject to validation.</summary>
		public string ServerIP {
			get { return _ServerIP; } }
		/// <summary>Indicates whether to accept the certificate.</summary>
		public bool Accept {
			get { return _Accept; } set { _Accept = value; }
		}

		// generic constructor 
		public OfficesignerTLSCertValidateEventArgs() {}

	}
}
#pragma warning restore 1591
