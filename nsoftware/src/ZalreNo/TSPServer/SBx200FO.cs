/*
 * Runs an RFC 3161 style time-stamp service over an HTTPS server and can also answer a request
 * given directly as bytes. Incoming requests at the configured path are parsed by a per-request
 * TElFileTSPServer. That server is backed by certStorage, which j rebuilds from the signing
 * certificate and the extra certificates before the server starts. CreateReply fills in the TSA
 * name, accuracy, a random serial and the current time, and lets the owner veto the request or
 * change the time. TLS, socket and authentication callbacks are forwarded to the owner sbx200fn
 * when one is set; otherwise they use their defaults.
 */
using System;
using System.IO;

using sbx200v = ZalreNo.X509.SBX200V;
using sbx200by = ZalreNo.HTTPS.SBX200BY;
using sbx200fn = ZalreNo.TSPServer.SBX200FN;
using sbx200t = ZalreNo.X509.SBX200T;
using sbx200h2 = ZalreNo.HTTPS.SBX200H2;
using sbx200hu = ZalreNo.Core.SBX200HU;
using sbx200h3 = ZalreNo.X509.SBX200H3;

namespace ZalreNo.TSPServer
{
	public class sbx200fo : sbx200by
	{
		/// <summary>
		/// Set in i only when the component is an sbx200fn; all event forwarding is skipped while
		/// it is null.
		/// </summary>
		protected sbx200fn owner;
		
		protected sbx200v signingCertificate;
		
		protected sbx200t ownCertificates;
		
		protected sbx200t certificates;
		
		protected SBCustomCertStorage.TElMemoryCertStorage certStorage;
		
		protected String path;
		
		protected String defaultPolicy;
		
		protected String tsaName;
		
		/// <summary>
		/// Held in microseconds, as split into seconds, milliseconds and microseconds by
		/// CreateReply; 0 or less leaves accuracy out of the reply.
		/// </summary>
		protected long accuracy;
		
		/// <summary>
		/// The created server is also kept in ajr, which w and the reply code use for headers and
		/// streams.
		/// </summary>
		protected override SBSSLServer.TElSimpleSSLServer h()
		{
			SBSSLServer.TElSimpleSSLServer result = new SBHTTPSServer.TElSimpleHTTPSServer();
			ajr = result as SBHTTPSServer.TElSimpleHTTPSServer;
			ajr.HomePage = "/";
			return result;
		}

		protected override void i(Object component, Object context)
		{
			if (component is sbx200fn)
			{
				owner = (sbx200fn) component;
			}
		}
		
		/// <summary>
		/// Returns a stream positioned at 0 that holds the encoded reply. When SaveReplyToStream
		/// fails, it returns whatever sbx200hu.a leaves in reply, and callers treat a null result
		/// as failure.
		/// </summary>
		protected System.IO.Stream CreateReply(long connectionId, SBTSPServer.TElFileTSPServer server, int status, int failureInfo, bool tokenOnly)
		{
			bool[] accept = {false};
			String[] time = {null};
			byte[] serial = null;
			System.IO.Stream reply = (System.IO.Stream) new System.IO.MemoryStream();
			String name = tsaName;
			int nameLength;
			if (name != null)
				nameLength = name.Length;
			else
				nameLength = 0;
			// The TSA name is sent only when it is non-empty, and always as a URI general name.
			if (nameLength > 0)
			{
				server.TSPInfo.TSANameSet = true;
				server.TSPInfo.TSAName.NameType = SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier;
				server.TSPInfo.TSAName.UniformResourceIdentifier = tsaName;
			}
			// Example: accuracy 2500750 gives 2 s, 500 ms and 750 µs.
			if (accuracy > 0L)
			{
				server.TSPInfo.AccuracySet = true;
				server.TSPInfo.AccuracySec = (int) (accuracy / 1000000L);
				server.TSPInfo.AccuracyMilli = (int) (accuracy % 1000000L / 1000L);
				server.TSPInfo.AccuracyMicro = (int) (accuracy % 1000L);
			}
			// The serial number is filled by SBRndGenerate over the whole buffer returned by
			// sbx200hu.a, so each reply gets a fresh random serial.
			serial = sbx200hu.a(serial, 16);
			int serialLength;
			if (serial != null)
				serialLength = ((System.Array) serial).Length;
			else
				serialLength = 0;
			SBRandom.__Global.SBRndGenerate(serial, 0, serialLength);
			server.TSPInfo.SerialNumber = serial;
			server.TSPInfo.Time = SBUtils.__Global.UTCNow();
			// The accept flag and the time are passed as one-element arrays so the owner's handler
			// can change them.
			accept = sbx200hu.a(true);
			time = sbx200hu.o(sbx200hu.b(server.TSPInfo.Time));
			if (owner != null)
			{
				owner.FireTimestampRequest(connectionId, sbx200h2.d(server.TSPInfo.HashAlgorithm), server.MessageImprint, time, accept);
				// A vetoed request still gets a reply, but with status 2 and failureInfo 1.
				if (!sbx200hu.a(accept))
				{
					status = 2;
					failureInfo = 1;
				}
				// The time is read back after the handler so an edited time ends up in the token;
				// without an owner, the UTCNow value stands.
				server.TSPInfo.Time = sbx200hu.s(sbx200hu.a(time));
			}
			server.ProduceTspTokenOnly = tokenOnly;
			if (!server.SaveReplyToStream(status, failureInfo, reply))
			{
				object released = reply;
				sbx200hu.a(ref released);
				reply = (System.IO.Stream) released;
				return reply;
			}
			// The position is rewound because writing leaves it at the end, and the response
			// stream is read from the start.
			SBStreams.__Global.SetStreamPosition(reply, 0L);
			return reply;
		}
		
		public sbx200v b()
		{
			sbx200v result = signingCertificate;
			return result;
		}

		public void a(sbx200v certificate)
		{
			// Reassigning the same object returns early, because otherwise the current certificate
			// would be released before it is copied.
			if ((object)certificate == (object)signingCertificate) return;
			object released = signingCertificate;
			sbx200hu.a(ref released);
			signingCertificate = (sbx200v) released;
			if (certificate != null)
			{
				signingCertificate = new sbx200v();
				// The new certificate is stored as a clone into a fresh sbx200v, so the caller
				// keeps its own object.
				certificate.bj().Clone((SBX509.TElX509Certificate) signingCertificate.bj(), true);
			}
		}

		public sbx200t c()
		{
			sbx200t result = certificates;
			return result;
		}
		
		public void a(sbx200t value)
		{
			// Passing either list already held does nothing; any other value is copied into
			// ownCertificates, and null clears it.
			if (!object.ReferenceEquals(value, certificates) && !object.ReferenceEquals(value, ownCertificates))
			{
				if (value != null)
				{
					ownCertificates.a(value);
					certificates = ownCertificates;
				}
				else
				{
					ownCertificates.Clear();
					certificates = null;
				}
			}
		}
		
		public String d()
		{
			String result = path;
			return result;
		}
		
		public void a(String value)
		{
			path = value;
		}

		public String e()
		{
			String result = defaultPolicy;
			return result;
		}

		public void b(String value)
		{
			defaultPolicy = value;
		}

		public String g()
		{
			String result = tsaName;
			return result;
		}

		public void c(String value)
		{
			tsaName = value;
		}

		public long i()
		{
			long result = accuracy;
			return result;
		}

		public void a(long value)
		{
			accuracy = value;
		}

		protected override void m(Object connection)
		{
			sbx200fo _this = this;
			if (owner != null)
			{
				owner.FireTLSEstablished(_this.a(connection));
			}
		}
		
		protected override void n(Object connection, SBUtils.TSBCloseReason reason)
		{
			sbx200fo _this = this;
			if (owner != null)
			{
				owner.FireTLSShutdown(_this.a(connection));
			}
		}

		protected override void o(Object sender, SBSocket.TElSocket socket, ref bool accept)
		{
			if (owner != null)
			{
				// The accept decision is boxed for the handler and written back; without an owner
				// the incoming value is kept.
				bool[] acceptFlag = sbx200hu.a(accept);
				owner.FireAccept(socket.RemoteIPAddress, socket.Port, acceptFlag);
				accept = sbx200hu.a(acceptFlag);
			}
		}
		
		protected override void p(Object sender, long connectionId, SBSocket.TElSocket socket)
		{
			if (owner != null)
			{
				owner.FireConnect(connectionId, socket.RemoteIPAddress, socket.Port);
			}
		}
		
		protected override void q(Object connection)
		{
			sbx200fo _this = this;
			if (owner != null)
			{
				owner.FireDisconnect(_this.a(connection));
			}
		}
		
		protected override void r(Object connection, int errorCode, bool fatal, bool remote)
		{
			sbx200fo _this = this;
			// akh and akg are set to 2 or 1 from the fatal and remote flags before the owner is
			// told of the error.
			if (fatal)
				akh = 2;
			else
				akh = 1;
			if (remote)
				akg = 2;
			else
				akg = 1;
			if (owner != null)
			{
				owner.FireError(_this.a(connection), errorCode, "");
			}
		}
		
		protected override void s(Object sender, long connectionId, byte[] data)
		{
		}
		
		protected override void t(Object connection, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason)
		{
			sbx200fo _this = this;
			// Only a certificate with no chain, or one that is the first element of its chain, is
			// put to the owner; with no owner, accept stays false and validity becomes cvInvalid.
			// All other certificates are marked cvOk here.
			if (certificate.Chain == null || certificate.Chain[0].Equals(certificate))
			{
				bool[] accept = sbx200hu.a(false);
				if (owner != null)
				{
					owner.FireCertificateValidate(_this.a(connection), accept);
				}
				if (sbx200hu.a(accept))
				{
					validity = SBX509.TSBCertificateValidity.cvOk;
				}
				else
				{
					validity = SBX509.TSBCertificateValidity.cvInvalid;
				}
			}
			else
			{
				validity = SBX509.TSBCertificateValidity.cvOk;
			}
		}
		
		protected override void u(Object sender, long connectionId, String text, int level)
		{
		}
		
		protected override void v(Object sender, long connectionId, String user, String password, ref bool allow)
		{
			// Unlike o, the flag is boxed and written back even without an owner, which leaves
			// allow unchanged.
			bool[] allowFlag = sbx200hu.a(allow);
			if (owner != null)
			{
				owner.FireAuthAttempt(connectionId, user, password, allowFlag);
			}
			allow = sbx200hu.a(allowFlag);
		}
		
		protected override void w(Object sender, long connectionId, SBHTTPSServer.TElHTTPServerRequestParams request, SBHTTPSServer.TElHTTPServerResponseParams response, ref bool handled)
		{
			sbx200fo _this = this;
			// Only method code 1 on a URL equal to path is treated as a time-stamp request; every
			// other request gets 405 and is then passed to the base handler.
			if ((int) request.Method == 1 && SBStrUtils.__Global.StringEquals(request.URL, path))
			{
				handled = true;
				SBTSPServer.TElFileTSPServer server;
				System.IO.Stream requestStream;
				String contentType = ajr.GetRequestHeader(connectionId, "Content-Type");
				// A wrong Content-Type gets 415 before any TSP server is created.
				if (SBStrUtils.__Global.StringEquals(contentType, "application/timestamp-query") == false)
				{
					ajr.SetResponseStatus(connectionId, 415);
					return;
				}
				server = new SBTSPServer.TElFileTSPServer();
				try
				{
					// Every request uses the shared certStorage, so j must have filled it; a
					// non-empty defaultPolicy is parsed as an OID for each request.
					server.Certificates = certStorage;
					String policy = defaultPolicy;
					int policyLength;
					if (policy != null)
						policyLength = policy.Length;
					else
						policyLength = 0;
					if (policyLength > 0)
					{
						server.DefaultPolicy = SBStrUtils.__Global.StrToOID(defaultPolicy);
					}
					requestStream = ajr.GetRequestStream(connectionId);
					int loadResult = server.LoadRequestFromStream(requestStream);
					int status, failureInfo;
					// A request that fails to parse still produces a reply, with status 2 and
					// failureInfo 2, instead of an HTTP error.
					if (loadResult != 0)
					{
						status = 2;
						failureInfo = 2;
					}
					else
					{
						status = 0;
						failureInfo = 0;
					}
					System.IO.Stream reply = _this.CreateReply(connectionId, server, status, failureInfo, false);
					if (reply != null)
					{
						ajr.SetResponseStatus(connectionId, 200);
						ajr.SetResponseHeader(connectionId, "Content-Type", "application/timestamp-response");
						// The reply stream is handed to the HTTPS server with the final argument
						// true.
						ajr.SetResponseStream(connectionId, reply, true);
					}
					else
					{
						ajr.SetResponseStatus(connectionId, 500);
					}
				}
				finally
				{
					object released = server;
					sbx200hu.a(ref released);
					server = (SBTSPServer.TElFileTSPServer) released;
				}
			}
			else
			{
				ajr.SetResponseStatus(connectionId, 405);
				base.w(sender, connectionId, request, response, ref handled);
			}
		}
		
		public sbx200fo(System.Object owner, System.Object context)
			: base(owner, context)
		{
			// Defaults: no signing certificate, an empty owned certificate list, path "/", empty
			// TSA name and policy, and no accuracy.
			signingCertificate = null;
			ownCertificates = new sbx200t();
			certificates = ownCertificates;
			certStorage = new SBCustomCertStorage.TElMemoryCertStorage(null);
			path = "/";
			tsaName = "";
			defaultPolicy = "";
			accuracy = 0L;
		}
		
		public override void a9()
		{
			// The signing certificate, owned list and storage are released before the base
			// teardown.
			object released = signingCertificate;
			sbx200hu.a(ref released);
			signingCertificate = (sbx200v) released;
			released = ownCertificates;
			sbx200hu.a(ref released);
			ownCertificates = (sbx200t) released;
			released = certStorage;
			sbx200hu.a(ref released);
			certStorage = (SBCustomCertStorage.TElMemoryCertStorage) released;
			base.a9();
		}
		
		public override void j()
		{
			sbx200fo _this = this;
			// Starting requires a signing certificate that has a private key; both checks run
			// before certStorage is touched.
			if (signingCertificate == null)
			{
				sbx200hu.b(1048578, "No signing certificate is provided");
			}
			if (!signingCertificate.bj().PrivateKeyExists)
			{
				sbx200hu.b(1048581, "The certificate does not have an associated private key");
			}
			// Storage is rebuilt on every start, with the signing certificate added first,
			// followed by the entries of ownCertificates.
			certStorage.Clear();
			certStorage.Add((SBX509.TElX509Certificate) signingCertificate.bj(), true);
			if (ownCertificates != null)
			{
				sbx200h3.a(ownCertificates, certStorage, false);
			}
			_this.a(0, "CTSPServer.BeforeStartServer.TSPServer", aju);
			base.j();
		}

		public override void k()
		{
			sbx200fo _this = this;
			_this.a(0, "CTSPServer.BeforeStopServer.TSPServer", aju);
			base.k();
		}
		
		/// <summary>
		/// Produces a reply for request bytes without HTTP, using connection id 0 for the owner
		/// event. With tokenOnly set, the server is told to produce only the TSP token. A null
		/// request is treated as zero bytes.
		/// </summary>
		public byte[] a(byte[] request, bool tokenOnly)
		{
			sbx200fo _this = this;
			byte[] result = null;
			object released;
			SBTSPServer.TElFileTSPServer server = new SBTSPServer.TElFileTSPServer();
			try
			{
				server.Certificates = certStorage;
				String policy = defaultPolicy;
				int policyLength;
				if (policy != null)
					policyLength = policy.Length;
				else
					policyLength = 0;
				if (policyLength > 0)
				{
					server.DefaultPolicy = SBStrUtils.__Global.StrToOID(defaultPolicy);
				}
				System.IO.MemoryStream requestStream = new System.IO.MemoryStream();
				try
				{
					int requestLength;
					if (request != null)
						requestLength = ((System.Array) request).Length;
					else
						requestLength = 0;
					requestStream.Write(request, 0, requestLength);
					// The stream is rewound because Write leaves the position at the end, where
					// LoadRequestFromStream would find nothing.
					requestStream.Position = 0L;
					int loadResult = server.LoadRequestFromStream(requestStream);
					int status, failureInfo;
					if (loadResult != 0)
					{
						status = 2;
						failureInfo = 2;
					}
					else
					{
						status = 0;
						failureInfo = 0;
					}
					System.IO.Stream reply = null;
					try
					{
						reply = _this.CreateReply(0L, server, status, failureInfo, tokenOnly);
						if (reply != null)
						{
							// The result buffer is sized to reply.Length and filled from position
							// 0; a null reply yields sbx200hu.g() instead.
							result = sbx200hu.a(result, (int) ((reply.Length)));
							reply.Position = 0L;
							int resultLength;
							if (result != null)
								resultLength = ((System.Array) result).Length;
							else
								resultLength = 0;
							reply.Read(result, 0, resultLength);
						}
						else
						{
							result = sbx200hu.g();
						}
					}
					finally
					{
						released = reply;
						sbx200hu.a(ref released);
						reply = (System.IO.Stream) released;
					}
				}
				finally
				{
					released = requestStream;
					sbx200hu.a(ref released);
					requestStream = (System.IO.MemoryStream) released;
				}
			}
			finally
			{
				// The nested finally blocks release the reply, then the request stream, then the
				// server, in reverse order of creation.
				released = server;
				sbx200hu.a(ref released);
				server = (SBTSPServer.TElFileTSPServer) released;
			}
			return result;
		}
	}
}
