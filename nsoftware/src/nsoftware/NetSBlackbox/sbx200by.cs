/*
 * Adapts a TElSimpleHTTPSServer, held in ajr, to a component that exposes the server's settings in
 * two ways: as getter/setter pairs, and as named string settings that a7 reads and a8 writes. The
 * server's request, file-error and authentication events are forwarded to an owning sbx200bw kept
 * in ajw. h creates the server, and the constructor subscribes to its events through ac. Users are
 * kept in ajs and are only copied into the server's own user list by j, just before the server
 * starts. Per-connection methods check ajr.Active first, then read request data or set the
 * response through ajr.
 */
using System;
using SBUtils;
using SBConstants;
using SBHTTPConstants;

#pragma warning disable  1574, 1587

namespace nsoftware.NetSBlackbox {
	public class sbx200by: sbx200bz {
		/// <summary>
		/// Typed reference to the server that h creates; every accessor, event hook and
		/// per-connection call below goes through it.
		/// </summary>
		protected SBHTTPSServer.TElSimpleHTTPSServer ajr;
		/// <summary>
		/// The user list this component owns; it is replaced only in a9 and is the list j copies
		/// into the server.
		/// </summary>
		protected sbx200bn ajs;
		/// <summary>
		/// What the users getter returns: either ajs itself or null, never a caller's object.
		/// </summary>
		protected sbx200bn ajt;

		/// <summary>
		/// Copies the whole remaining content of source into destination in 10240-byte chunks until
		/// Read returns 0. Because source.Position is set back, source must be seekable.
		/// </summary>
		protected void a(System.IO.Stream source, System.IO.Stream destination) {
			
			byte[] buffer = null;
			SBUtils.__Global.SetLength(ref buffer, 10240);
			int startPosition = (int) source.Position;
			
			try {
				int bytesRead;
				do {
					bytesRead = source.Read(buffer, 0, buffer == null ? 0 : buffer.Length);
					if (bytesRead > 0) {
						destination.Write(buffer, 0, bytesRead);
					}
				} while (bytesRead > 0);
			} finally {
				 // Restores the start position even if a read or write throws, so the same request
				 // stream can be read again later.
				 source.Position = startPosition;
			} 
		}
		
		/// <summary>
		/// Returns the new server to the base class and also keeps it as the HTTPS type in ajr. ac
		/// dereferences ajr from the constructor, so ajr has to be assigned by then, and this is
		/// the only place shown that assigns it.
		/// </summary>
		protected override SBSSLServer.TElSimpleSSLServer h() {
			SBSSLServer.TElSimpleSSLServer server = new SBHTTPSServer.TElSimpleHTTPSServer();
			this.ajr = server as SBHTTPSServer.TElSimpleHTTPSServer;
			return server;
		}
		
		/// <summary>
		/// ajw is set only when owner is an sbx200bw. With any other owner it stays unset, and the
		/// event handlers below make no Fire calls.
		/// </summary>
		protected override void i(object owner, object param) {
			if (owner is sbx200bw) {
				this.ajw = (sbx200bw) owner;
			}
		}
		
		/// <summary>
		/// Hooks the server's request, file-error and auth-attempt events to w, u and v. It is
		/// called once from the constructor, so a second call would attach each handler twice.
		/// </summary>
		protected virtual void ac() {
			this.ajr.OnRequest += this.w;
			this.ajr.OnFileError += this.u;
			this.ajr.OnAuthAttempt += this.v;
		}
		
		/// <summary>
		/// Reads one indexed filter for a name such as "RequestFilter[2]". If e yields a negative
		/// index, the value from sbx200hu.h() is returned instead of asking the server.
		/// </summary>
		protected string d(string name) {
			int index;
			string filter = sbx200hu.h();
			index = this.e(name);
			if (index < 0) {
				return filter;
			}
			
			try {
				filter = this.ajr.GetRequestFilter(index);
			} catch (System.Exception ex) {
				// Any failure from the server lookup is wrapped with code 19922946 and the
				// original exception kept as the inner cause.
				throw new sbx200m(ex, 19922946, "Wrong request filter string format");
			}
			return filter;
		}
		
		/// <summary>
		/// Writes one indexed filter; a negative index from e makes this a silent no-op.
		/// </summary>
		protected void a(string name, string filter) {
			int index = this.e(name);
			if (index < 0) {
				return;
			}
			
			try {
				this.ajr.SetRequestFilter(index, filter);
			} catch (System.Exception ex) {
				throw new sbx200m(ex, 19922946, "Wrong request filter string format");
			}
		}
		
		/// <summary>
		/// Extracts the text between the first '[' and the first ']' of name and hands it to
		/// sbx200hu.i. For "RequestFilter[2]" the substring is "2". The result stays -1 unless that
		/// call returns.
		/// </summary>
		protected int e(string name) {
			int openIndex;
			int closeIndex;
			string indexText;
			int index = -1;
			openIndex = SBStrUtils.__Global.StringIndexOf(name, '[');
			closeIndex = SBStrUtils.__Global.StringIndexOf(name, ']');
			// A ']' that is missing, or that comes right after or before the '[', such as
			// "RequestFilter[]", gives a difference below 1 and is reported as a format error.
			if (closeIndex - openIndex < 1) {
				sbx200hu.b(19922946, "Wrong request filter string format");
			}
			try {
				indexText = SBStrUtils.__Global.StringSubstring(name, openIndex + 1, closeIndex - openIndex - 1);
				index = sbx200hu.i(indexText);
			} catch (System.Exception) {
				sbx200hu.b(19922946, "Wrong request filter string format");
			}
			
			return index;
		}
		
		/// <summary>
		/// handled is moved into handledBox before dispatch and read back afterwards, so the
		/// owner's Fire call can change it. Each HTTP method has two enum values (for example Get
		/// and hmGet) routed to the same Fire call. Methods not listed, or a missing ajw, produce
		/// no Fire call.
		/// </summary>
		protected virtual void w(object sender, long connectionId, SBHTTPSServer.TElHTTPServerRequestParams requestParams, SBHTTPSServer.TElHTTPServerResponseParams responseParams, ref bool handled) {
			bool[] handledBox = sbx200hu.a(handled);
			if (this.ajw != null) {
				SBHTTPSCommon.TSBHTTPMethod method = requestParams.Method;
				switch (method) {
					case SBHTTPSCommon.TSBHTTPMethod.Get:
					case SBHTTPSCommon.TSBHTTPMethod.hmGet:
						(this.ajw as sbx200bw).FireGetRequest(connectionId, requestParams.URL, handledBox);
						break;
					case SBHTTPSCommon.TSBHTTPMethod.Post:
					case SBHTTPSCommon.TSBHTTPMethod.hmPost:
						(this.ajw as sbx200bw).FirePostRequest(connectionId, requestParams.URL, handledBox);
						break;
					case SBHTTPSCommon.TSBHTTPMethod.Head:
					case SBHTTPSCommon.TSBHTTPMethod.hmHead:
						(this.ajw as sbx200bw).FireHeadRequest(connectionId, requestParams.URL, handledBox);
						break;
					case SBHTTPSCommon.TSBHTTPMethod.Options:
					case SBHTTPSCommon.TSBHTTPMethod.hmOptions:
						(this.ajw as sbx200bw).FireOptionsRequest(connectionId, requestParams.URL, handledBox);
						break;
					case SBHTTPSCommon.TSBHTTPMethod.Delete:
					case SBHTTPSCommon.TSBHTTPMethod.hmDelete:
						(this.ajw as sbx200bw).FireDeleteRequest(connectionId, requestParams.URL, handledBox);
						break;
					case SBHTTPSCommon.TSBHTTPMethod.Trace:
					case SBHTTPSCommon.TSBHTTPMethod.hmTrace:
						(this.ajw as sbx200bw).FireTraceRequest(connectionId, requestParams.URL, handledBox);
						break;
					case SBHTTPSCommon.TSBHTTPMethod.Put:
					case SBHTTPSCommon.TSBHTTPMethod.hmPut:
						(this.ajw as sbx200bw).FirePutRequest(connectionId, requestParams.URL, handledBox);
						break;
				}
			}
			
			handled = sbx200hu.a(handledBox);
		}
		
		protected virtual void u(object sender, long connectionId, string fileName, int errorCode) {
			if (this.ajw != null) {
				(this.ajw as sbx200bw).FireFileError(connectionId, fileName, errorCode);
			}
		}
		
		/// <summary>
		/// Same pattern as w: allow goes into allowBox so FireAuthAttempt can decide it, and is
		/// read back from the box after the call.
		/// </summary>
		protected virtual void v(object sender, long connectionId, string userName, string password, ref bool allow) {
			bool[] allowBox = sbx200hu.a(allow);
			if (this.ajw != null) {
				(this.ajw as sbx200bw).FireAuthAttempt(connectionId, userName, password, allowBox);
			}
			allow = sbx200hu.a(allowBox);
		}
		
		public sbx200bn p() {
			sbx200bn users = this.ajt;
			return users;
		}
		
		/// <summary>
		/// Assigning the reference p already returns does nothing. A non-null value is passed to
		/// ajs.a and ajt then points at ajs, so the getter hands back ajs rather than value. Null
		/// clears ajs and makes the getter return null.
		/// </summary>
		public void a(sbx200bn value) {
			if (value != this.ajt) {
				if (value != null) {
					this.ajs.a(value);
					this.ajt = this.ajs;
				} else {
					this.ajs.Clear();
					this.ajt = null;
				}
			}
		}
		
		/// <summary>
		/// The getter/setter pairs from here on map directly onto properties of ajr, with no checks
		/// or state of their own.
		/// </summary>
		public string q() {
			string value = this.ajr.DocumentRoot;
			return value;
		}
		
		public void f(string value) {
			this.ajr.DocumentRoot = value;
		}
		
		public string r() {
			string value = this.ajr.TempDir;
			return value;
		}
		
		public void g(string value) {
			this.ajr.TempDir = value;
		}
		
		public string s() {
			string value = this.ajr.AuthRealm;
			return value;
		}
		
		public void h(string value) {
			this.ajr.AuthRealm = value;
		}
		
		public bool t() {
			bool value = this.ajr.AllowKeepAlive;
			return value;
		}
		
		public void a(bool value) {
			this.ajr.AllowKeepAlive = value;
		}
		
		public bool u() {
			bool value = this.ajr.AuthBasic;
			return value;
		}
		
		public void b(bool value) {
			this.ajr.AuthBasic = value;
		}
		
		public bool v() {
			bool value = this.ajr.AuthDigest;
			return value;
		}
		
		public void c(bool value) {
			this.ajr.AuthDigest = value;
		}
		
		public bool w() {
			bool value = this.ajr.UseChunkedTransfer;
			return value;
		}
		
		public void d(bool value) {
			this.ajr.UseChunkedTransfer = value;
		}
		
		public bool x() {
			bool value = this.ajr.UseCompression;
			return value;
		}
		
		public void e(bool value) {
			this.ajr.UseCompression = value;
		}
		
		public int aa() {
			int value = this.ajr.AuthDigestExpire;
			return value;
		}
		
		public void b(int value) {
			this.ajr.AuthDigestExpire = value;
		}
		
		public int ab() {
			int value = this.ajr.CompressionLevel;
			return value;
		}
		
		public void c(int value) {
			this.ajr.CompressionLevel = value;
		}
		
		/// <summary>
		/// Returns the named setting as text. Plain "RequestFilter" is tested before the
		/// "RequestFilter[" prefix, so only the bracketed form reaches d. Any unmatched name goes
		/// to base.a7.
		/// </summary>
		protected override string a7(string name) {
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "DocumentRoot", true)) {
				result = bl(q());
			} else if (SBStrUtils.__Global.StringEquals(name, "TempDir", true)) {
				result = bl(r());
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthRealm", true)) {
				result = bl(s());
			} else if (SBStrUtils.__Global.StringEquals(name, "AllowKeepAlive", true)) {
				result = ai(t());
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthBasic", true)) {
				result = ai(u());
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthDigest", true)) {
				result = ai(v());
			} else if (SBStrUtils.__Global.StringEquals(name, "AllowOptionsResponseWithoutAuth", true)) {
				// AllowOptionsResponseWithoutAuth, HomePage and RequestFilter have no accessor
				// pair here and are read straight from ajr.
				result = ai(this.ajr.AllowOptionsResponseWithoutAuth);
			} else if (SBStrUtils.__Global.StringEquals(name, "UseChunkedTransfer", true)) {
				result = ai(w());
			} else if (SBStrUtils.__Global.StringEquals(name, "UseCompression", true)) {
				result = ai(x());
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthDigestExpire", true)) {
				result = f(aa());
			} else if (SBStrUtils.__Global.StringEquals(name, "CompressionLevel", true)) {
				result = f(ab());
			} else if (SBStrUtils.__Global.StringEquals(name, "HomePage", true)) {
				result = bl(this.ajr.HomePage);
			} else if (SBStrUtils.__Global.StringEquals(name, "RequestFilter", true)) {
				result = bl(this.ajr.RequestFilter);
			} else if (SBStrUtils.__Global.StringStartsWith(name, "RequestFilter[", true)) {
				result = bl(this.d(name));
			} else {
				result = base.a7(name);
			}
			
			return result;
		}
		
		/// <summary>
		/// Mirror of a7 for writing. For boolean and integer settings, the current ajr value is
		/// passed along with the text to b or a before being stored.
		/// </summary>
		protected override void a8(string name, string value) {
			if (SBStrUtils.__Global.StringEquals(name, "DocumentRoot", true)) {
				f(bm(value));
			} else if (SBStrUtils.__Global.StringEquals(name, "TempDir", true)) {
				g(bm(value));
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthRealm", true)) {
				h(bm(value));
			} else if (SBStrUtils.__Global.StringEquals(name, "AllowKeepAlive", true)) {
				a(b(value, this.ajr.AllowKeepAlive));
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthBasic", true)) {
				b(b(value, this.ajr.AuthBasic));
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthDigest", true)) {
				c(b(value, this.ajr.AuthDigest));
			} else if (SBStrUtils.__Global.StringEquals(name, "AllowOptionsResponseWithoutAuth", true)) {
				this.ajr.AllowOptionsResponseWithoutAuth = b(value, this.ajr.AllowOptionsResponseWithoutAuth);
			} else if (SBStrUtils.__Global.StringEquals(name, "UseChunkedTransfer", true)) {
				d(b(value, this.ajr.UseChunkedTransfer));
			} else if (SBStrUtils.__Global.StringEquals(name, "UseCompression", true)) {
				e(b(value, this.ajr.UseCompression));
			} else if (SBStrUtils.__Global.StringEquals(name, "AuthDigestExpire", true)) {
				// The current int is widened to long for a, and the result is cast back to int
				// before b stores it.
				b((int) a(value, (long) this.ajr.AuthDigestExpire));
			} else if (SBStrUtils.__Global.StringEquals(name, "CompressionLevel", true)) {
				c((int) a(value, (long) this.ajr.CompressionLevel));
			} else if (SBStrUtils.__Global.StringEquals(name, "HomePage", true)) {
				this.ajr.HomePage = bm(value);
			} else if (SBStrUtils.__Global.StringEquals(name, "RequestFilter", true)) {
				this.ajr.RequestFilter = bm(value);
			} else if (SBStrUtils.__Global.StringStartsWith(name, "RequestFilter[", true)) {
				this.a(name, bm(value));
			} else {
				base.a8(name, value);
			}
		}

		/// <summary>
		/// Users start as the empty ajs, not null, and akd starts false. akd is what j later copies
		/// into DualStack.
		/// </summary>
		public sbx200by(object owner, object param): base(owner, param) {
			this.ajs = new sbx200bn();
			this.ajt = this.ajs;
			this.akd = false;
			this.ac();
		}

		public override void a9() {
			object users = this.ajs;
			// ajs goes by reference through sbx200hu.a and the result is stored back before the
			// base class handles the rest.
			sbx200hu.a(ref users);
			this.ajs = (sbx200bn) users;
			base.a9();
		}

		/// <summary>
		/// Rebuilds the server's user list from ajs on every start, so user changes made while
		/// running only apply after a restart. With 3 users, last becomes 2 and is then bumped to
		/// 3, so the loop adds indexes 0, 1 and 2. With 0 users, last is -1 and the loop is
		/// skipped.
		/// </summary>
		public override void j() {
			this.ajr.SocketSettings.DualStack = this.akd;
			this.ajr.Users.Clear();
			int i;
			int last = this.ajs.get_Count() - 1;
			i = 0;
			if (i <= last) {
				last++;
				do {
					this.ajr.Users.AddUniversalUser(this.ajs.a(i).x());
					i++;
				} while (i != last);
			}
			// Called after the settings and users are copied but before base.j, matching the
			// string's "BeforeStartServer".
			this.a(0, "CHTTPServer.BeforeStartServer.HTTPSServer", this.aju);
			base.j();
		}

		/// <summary>
		/// Runs the "BeforeStopServer" call ahead of the base stop logic.
		/// </summary>
		public override void k() {
			this.a(0, "CHTTPServer.BeforeStopServer.HTTPSServer", this.aju);
			base.k();
		}

		/// <summary>
		/// Copies the request body of connectionId into destination. The helper restores the
		/// request stream's position, so the body can be read again through the stream afterwards.
		/// </summary>
		public void a(long connectionId, System.IO.Stream destination) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			
			try {
				System.IO.Stream requestStream = this.ajr.GetRequestStream(connectionId);
				this.a(requestStream, destination);
			} catch (System.Exception ex) {
				// Any failure in getting or copying the request stream is passed to sbx200h1.a
				// with a read-failure message.
				sbx200h1.a(ex, "Failed to read the request data");
			}
		}
		
		/// <summary>
		/// Returns the raw request body of connectionId, or null when the server call fails and
		/// sbx200h1.a returns.
		/// </summary>
		public byte[] b(long connectionId) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			byte[] result;
			
			try {
				result = this.ajr.GetRequestBytes(connectionId);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to read the request data");
				return null;
			}
			return result;
		}
		
		/// <summary>
		/// Same pattern as b but returns the body as a string, or null on failure.
		/// </summary>
		public string c(long connectionId) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			string result;
			
			try {
				result = this.ajr.GetRequestString(connectionId);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to read the request data");
				return null;
			}
			return result;
		}
		
		/// <summary>
		/// Looks up one request header by name on connectionId; null is the fallback when the
		/// server call throws.
		/// </summary>
		public string c(long connectionId, string headerName) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			string result;
			
			try {
				result = this.ajr.GetRequestHeader(connectionId, headerName);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to read the request data");
				return null;
			}
			return result;
		}
		
		/// <summary>
		/// Sets a response header and returns the server's result, or false when the call throws.
		/// </summary>
		public bool a(long connectionId, string headerName, string headerValue) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			bool result;
			
			try {
				result = this.ajr.SetResponseHeader(connectionId, headerName, headerValue);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to read the request data");
				return false;
			}
			return result;
		}
		
		/// <summary>
		/// Returns the user name recorded for the connection's request, or null on failure.
		/// </summary>
		public string d(long connectionId) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			string result;
			
			try {
				result = this.ajr.GetRequestUsername(connectionId);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to read the request data");
				return null;
			}
			return result;
		}
		
		/// <summary>
		/// Response setters run their "BeforeSetResponse..." call after the Active check and before
		/// touching ajr; errors go to sbx200h1.a with a write-failure message.
		/// </summary>
		public void b(long connectionId, string content, string contentType) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			this.a(0, "CHTTPServer.BeforeSetResponseString.HTTPSServer", this.aju);
			
			try {
				this.ajr.SetResponseString(connectionId, content, contentType);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to write the response data");
			}
		}
		
		public void c(long connectionId, string fileName, string contentType) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			this.a(0, "CHTTPServer.BeforeSetResponseFile.HTTPSServer", this.aju);
			
			try {
				this.ajr.SetResponseFile(connectionId, fileName, contentType);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to write the response data");
			}
		}
		
		public void a(long connectionId, byte[] content, string contentType) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			this.a(0, "CHTTPServer.BeforeSetResponseBytes.HTTPSServer", this.aju);
			
			try {
				this.ajr.SetResponseBytes(connectionId, content, contentType);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to write the response data");
			}
		}
		
		/// <summary>
		/// closeStream is passed through unchanged to the server's SetResponseStream together with
		/// the stream.
		/// </summary>
		public void a(long connectionId, System.IO.Stream content, bool closeStream, string contentType) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			this.a(0, "CHTTPServer.BeforeSetResponseStream.HTTPSServer", this.aju);
			
			try {
				this.ajr.SetResponseStream(connectionId, content, closeStream, contentType);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to write the response data");
			}
		}
		
		/// <summary>
		/// Sets only the status code for connectionId, after the same check and pre-call pattern as
		/// the other setters.
		/// </summary>
		public void a(long connectionId, int statusCode) {
			if (!this.ajr.Active) {
				sbx200hu.b(1048579, "The server is not active");
			}
			this.a(0, "CHTTPServer.BeforeSetResponseStatus.HTTPSServer", this.aju);
			
			try {
				this.ajr.SetResponseStatus(connectionId, statusCode);
			} catch (System.Exception ex) {
				sbx200h1.a(ex, "Failed to write the response data");
			}
		}
		
	}
}
