using System;

#pragma warning disable 1591
namespace nsoftware.ZalreNo {

	#region ZalreNoOfficesignerException

	/// <summary>
	/// Exception thrown under various error conditions.
	/// </summary>
	[Serializable()]
	public class ZalreNoOfficesignerException : ZalreNoException {
		/// <summary>
		/// Initializes a new ZalreNoOfficesignerException object with default values.
		/// </summary>
		public ZalreNoOfficesignerException() : base() {}

		/// <summary>
		/// Initializes a new ZalreNoOfficesignerException object with a specified message.
		/// </summary>
		public ZalreNoOfficesignerException(string msg) : base(msg) {}

		/// <summary>
		/// Initializes a new ZalreNoOfficesignerException object with a specified message and inner exception.
		/// </summary>
		public ZalreNoOfficesignerException(string msg, Exception e) : base(msg, e) {}
		/// <summary>
		/// Internal, so only library code can wrap a CoreException.
		/// </summary>
		internal ZalreNoOfficesignerException(CoreException ex) : base(ex) {}
	}
	#endregion
}
#pragma warning restore 1591
