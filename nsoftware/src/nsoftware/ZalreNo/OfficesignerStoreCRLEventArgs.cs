using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	public class OfficesignerStoreCRLEventArgs : EventArgs {
		internal string Charset;
		internal byte[] _CRL;
		internal string _URI;
		/// <summary>Specifies the CRL that the component wants to cache (or store).</summary>
		public byte[] CRL {
			get { return _CRL; } }
		/// <summary>The CRL URI may also contain the wildcards. </summary>
		public string URI {
			get { return _URI; } set { _URI = value; } }

		// generic constructor 
		public OfficesignerStoreCRLEventArgs() {}

	}
}
#pragma warning restore 1591
