/*
 * Two event-argument classes hold progress counts and redirection URLs in internal fields, which
 * code in the same assembly fills in. Public properties expose those fields, and only Cancel,
 * NewURL and AllowRedirection can be changed by a handler on the shared instance.
 */
namespace nsoftware.ZalreNo {
	using System;

	/* HttpclientProgressEventArgs carries the parameters of the Progress event of Httpclient */
	public class HttpclientProgressEventArgs : EventArgs  {
		/// <summary>
		/// No property exposes Charset, so only code in this assembly can read it.
		/// </summary>
		internal string Charset;

		internal long _Total;

		internal long _Current;

		internal bool _Cancel;

		public long Total { get {
				return _Total;
			}
			 }
		public long Current { get {
				return _Current;
			}
			 }
		public bool Cancel { get {
				return _Cancel;
			}
			set {
				_Cancel = value;
			}
			 }

		public HttpclientProgressEventArgs() {}
	}

	/* HttpclientRedirectionEventArgs carries the parameters of the Redirection event of Httpclient */
	public class HttpclientRedirectionEventArgs : EventArgs  {
		internal string Charset;

		internal string _OldURL;

		internal string _NewURL;

		/// <summary>
		/// This is false unless set before the event is raised, because bool fields default to
		/// false.
		/// </summary>
		internal bool _AllowRedirection;

		public string OldURL { get {
				return _OldURL;
			}
			 }
		public string NewURL { get {
				return _NewURL;
			}
			set {
				_NewURL = value;
			}
			 }
		public bool AllowRedirection { get {
				return _AllowRedirection;
			}
			set {
				_AllowRedirection = value;
			}
			 }

		public HttpclientRedirectionEventArgs() {}
	}
}
