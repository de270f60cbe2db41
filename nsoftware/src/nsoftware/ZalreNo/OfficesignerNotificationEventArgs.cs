using System;
#pragma warning disable 1591

namespace nsoftware.ZalreNo {
	/// <summary>
	/// Both values are read-only strings set before the event is raised.
	/// </summary>
	public class OfficesignerNotificationEventArgs : EventArgs {
		internal string Charset;
		internal string _EventID;
		internal string _EventParam;
		/// <summary>This value defines the type of event being reported.</summary>
		public string EventID {
			get { return _EventID; } }
		/// <summary>This parameter holds additional details about the event.</summary>
		public string EventParam {
			get { return _EventParam; } }

		// generic constructor 
		public OfficesignerNotificationEventArgs() {}

	}
}
#pragma warning restore 1591
