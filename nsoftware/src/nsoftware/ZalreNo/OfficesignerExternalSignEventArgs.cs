using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	public class OfficesignerExternalSignEventArgs : EventArgs {
		internal string Charset;
		internal string _OperationId;
		internal string _HashAlgorithm;
		internal string _Pars;
		internal string _Data;
		internal string _SignedData;
		/// <summary>Holds an operation identifier.</summary>
		public string OperationId {
			get { return _OperationId; } }
		/// <summary>Holds a hash algorithm that was used to produce the signature.</summary>
		public string HashAlgorithm {
			get { return _HashAlgorithm; } }
		/// <summary>Holds the additional parameters that were used to produce the signature.</summary>
		public string Pars {
			get { return _Pars; } }
		/// <summary>Holds the data that was signed.</summary>
		public string Data {
			get { return _Data; } }
		/// <summary>Contains the generated signed data.</summary>
		public string SignedData {
			get { return _SignedData; } set { _SignedData = value; }
		}

		// generic constructor 
		public OfficesignerExternalSignEventArgs() {}

	}
}
#pragma warning restore 1591
