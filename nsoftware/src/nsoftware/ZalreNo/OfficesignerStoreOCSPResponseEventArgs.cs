using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	public class OfficesignerStoreOCSPResponseEventArgs : EventArgs {
		internal string Charset;
		internal byte[] _OCSPResponse;
		internal string _URI;
		/// <summary>Specifies the OCSP reponse that the component wants to cache (or store).</summary>
		public byte[] OCSPResponse {
			get { return _OCSPResponse; } }
		/// <summary>The OCSP response URI may also have the wildcards. </summary>
		public string URI {
			get { return _URI; } set { _URI = value; } }

		// generic constructor 
		public OfficesignerStoreOCSPResponseEventArgs() {}

	}
}
#pragma warning restore 1591
