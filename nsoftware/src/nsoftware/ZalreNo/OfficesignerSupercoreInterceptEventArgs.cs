using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Values are set by the component through internal fields. Only Charset can be set by the
	/// caller.
	/// </summary>
	public class OfficesignerSupercoreInterceptEventArgs : EventArgs {
		internal string _charset;
		internal int _opId;
		internal string _id;
		internal object _obj;
		/// <summary>Identification of the operation being intercepted. OpId constants are defined in appsupport.h.</summary>
		public int OpId {
			get { return _opId; } }
		/// <summary>Path of the object being intercepted.</summary>
		public string Id {
			get { return _id; } }
		/// <summary>Reference to the object (in Delphi class) being intercepted. The PascalInterfaces property of the underlying component must be enabled, before the referenced class (TElCertificate for example) will be available.</summary>
		public object Obj {
			// This is the raw underlying object with no wrapper, so the handler has to cast it
			// itself.
			get { return _obj; } }
		/// <summary>In Delphi this is the Charset string, which indicates the character set of strings used while parameter passing.</summary>
		/// <include file='../include/general.xml' path='description[@name="charset"]/*'/>
		public string Charset {
			get { return _charset; } set { _charset = value; } }

		// generic constructor 
		public OfficesignerSupercoreInterceptEventArgs() {}

	}
}
#pragma warning restore 1591
