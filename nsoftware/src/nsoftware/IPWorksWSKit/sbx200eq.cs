/*
 * Wraps a TElSimpleSAMLSPServer, a SAML service provider server, and exposes its settings through
 * short-named getters and setters, through name lookups in a7 and a8, and through the start and
 * stop methods bb and bc. The constructor builds the server with an in-memory session manager, a
 * one-time-use cache and a disk file adapter, then hooks the server's events to the Handle
 * methods. Those methods report accept, connect, disconnect, TLS error and session events to
 * eventSink when one exists, and they open and read requested resources through the disk adapter.
 * Certificates live in owned objects, while paired Ref fields hold what the getters report. bb
 * copies the certificates into the server before activating it, and bc deactivates the server and
 * empties the certificate storages, which bb fills again from the collections.
 */
using System;
using System.IO;
namespace nsoftware.IPWorksWSKit
{
	#pragma warning disable 1591
	public class sbx200eq : sbx200hz
	{
        /// <summary>
        /// Set only when the constructor's owner is an sbx200ep; while it is null, every Handle
        /// method skips event reporting.
        /// </summary>
        protected sbx200ep eventSink;

       	/// <summary>
       	/// Serves the files named by the server's resource events, relative to BasePath, which d()
       	/// and a(String) read and write. bb refuses to start while BasePath is empty.
       	/// </summary>
       	protected SBDiskFSAdapter.TElDiskFileSystemAdapter diskAdapter;

		protected SBSAMLServiceProvider.TElSimpleSAMLSPServer spServer;

		protected SBXMLSAMLCommon.TElCustomSessionManager sessionManager;

		protected SBSAMLServiceProvider.TElSAMLCustomOneTimeUseCache oneTimeUseCache;

		/// <summary>
		/// The owned TLS certificate collection. The setter a(sbx200t) copies into it or clears it,
		/// but never replaces it; bb loads it into tlsCertStorage before start.
		/// </summary>
		protected sbx200t tlsCertificates;

		/// <summary>
		/// What n() reports: either the owned tlsCertificates or null once null has been assigned.
		/// bb reads the owned collection, not this field.
		/// </summary>
		protected sbx200t tlsCertificatesRef;

		protected SBCustomCertStorage.TElMemoryCertStorage tlsCertStorage;

		protected sbx200t signingCertificates;

		protected sbx200t signingCertificatesRef;

		protected SBCustomCertStorage.TElMemoryCertStorage signingCertStorage;

		/// <summary>
		/// The owned signing certificate object, whose bj() result ApplyCertificates pushes into
		/// the server. The Ref field below is what p() returns.
		/// </summary>
		protected sbx200v signingCertificate;

		protected sbx200v signingCertificateRef;

		protected sbx200v encryptionCertificate;

		protected sbx200v encryptionCertificateRef;

		protected sbx200v metaSigningCertificate;

		protected sbx200v metaSigningCertificateRef;

		/// <summary>
		/// Set by HandleSSLError to 2 for an error from the remote side and 1 for a local one. Read
		/// by au() and overwritable through d(int); it is 0 until the first error.
		/// </summary>
		protected int errorOrigin;

		/// <summary>
		/// Set by HandleSSLError to 2 for a fatal error and 1 otherwise. The constructor starts it
		/// at 1; av() reads it and f(int) overwrites it.
		/// </summary>
		protected int errorSeverity;

		/// <summary>
		/// Reachable only through the "TempPath" name in a7 and a8; nothing else in this class
		/// reads it.
		/// </summary>
		protected string tempPath;

		protected sbx200ae socketSettings;

		protected sbx200i0 tlsSettings;

		protected sbx200aa serverSettings;

		/// <summary>
		/// Applied to spServer.SocketSettings.DualStack only when bb starts the server, so a change
		/// made after start takes effect on the next start.
		/// </summary>
		protected bool dualStack;

        /// <summary>
        /// The event handler may veto the connection. The array produced by sbx200hu.a is handed to
        /// FireAccept, then turned back into accept, so a handler's change to it becomes the
        /// server's decision.
        /// </summary>
        protected void HandleAccept(Object sender, SBSocket.TElSocket socket, ref bool accept)
        {
            if ( eventSink != null )
            {
                bool[] acceptHolder = sbx200hu.a(accept);
                eventSink.FireAccept(socket.RemoteIPAddress, socket.Port, acceptHolder);
                accept = sbx200hu.a(acceptHolder);
            }
        }

        protected void HandleConnect(Object sender, long connectionId, SBSocket.TElSocket socket)
        {
            if ( eventSink != null )
            {
                eventSink.FireConnect(connectionId, socket.RemoteIPAddress, socket.Port);
            }
        }

        /// <summary>
        /// The server gives no connection id here, so the id is taken from the sender when it is a
        /// session thread. For any other sender, -1 is reported.
        /// </summary>
        protected void HandleDisconnect(Object sender)
        {
            if ( eventSink != null )
            {
                long connectionId;
                if ( sender is SBSAMLServiceProvider.TElSimpleSAMLSPServerSessionThread)
                {
                    connectionId = (sender as SBSAMLServiceProvider.TElSimpleSAMLSPServerSessionThread).ThreadId;
                }
                else
                {
                    connectionId = Convert.ToInt64(-1);
                }
                eventSink.FireDisconnect(connectionId);
            }
        }

        /// <summary>
        /// Opens the named file through the disk adapter with other writers denied. Any nonzero
        /// result from FileOpen yields a null handle instead of an exception.
        /// </summary>
        protected void HandleResourceOpen(Object sender, string resourceName, ref Object handle)
        {
            object fileHandle = null;
            int openResult = diskAdapter.FileOpen(resourceName, 1, SBCustomFSAdapter.TSBFileShareMode.ssmDenyWrite, ref fileHandle);
            if ( openResult != 0 )
            {
                handle = null;
            }
            else
            {
                handle = fileHandle;
            }
        }

        /// <summary>
        /// On entry, count is the most the server wants; it is replaced by the number of bytes
        /// FileRead put at buffer offset 0. If readError is nonzero, count becomes 0, whatever
        /// FileRead returned.
        /// </summary>
        protected void HandleResourceRead(Object sender, Object handle, ref Byte[] buffer, ref int count)
        {
            object fileHandle;
            int readError = 0;

			fileHandle = handle;
			count = diskAdapter.FileRead(fileHandle, buffer, 0, count, ref readError);
			if ( readError != 0 )
			{
				count = 0;
			}
        }

        /// <summary>
        /// Closes a handle that HandleResourceOpen produced.
        /// </summary>
        protected void HandleResourceClose(Object sender, Object handle)
        {
            diskAdapter.FileClose(handle);
        }

        /// <summary>
        /// Records severity and origin before the event fires, so a handler can already read them
        /// through av() and au(). Example: a fatal error sent by the peer leaves severity 2 and
        /// origin 2. The error text passed on is empty.
        /// </summary>
        protected void HandleSSLError(Object sender, int errorCode, bool fatal, bool remote)
        {
            if ( fatal )
            {
                errorSeverity = 2;
            }
            else
            {
                errorSeverity = 1;
            }
            if ( remote )
            {
                errorOrigin = 2;
            }
            else
            {
                errorOrigin = 1;
            }
            if ( eventSink != null )
            {
                eventSink.FireError(errorCode, "");
            }
        }

        /// <summary>
        /// Hooked to both OnSessionCreate and OnSessionDestroy, so the session's Stage decides
        /// which event fires. spsStart raises SessionEstablished with the thread id and session
        /// value, spsExiting raises SessionClosed, and any other stage raises nothing.
        /// </summary>
        protected void HandleSessionEvent(Object sender, SBXMLSAMLCommon.TElSAMLSession session)
        {
            SBSAMLServiceProvider.TElSAMLSPSession spSession = session as SBSAMLServiceProvider.TElSAMLSPSession;
            SBXMLSAMLCommon.TElSimpleSAMLServerSessionThread sessionThread = sender as SBXMLSAMLCommon.TElSimpleSAMLServerSessionThread;

            if ( eventSink != null && spSession.Stage == SBSAMLServiceProvider.TSBSAMLSPSessionStages.spsStart )
            {
            	eventSink.FireSessionEstablished(sessionThread.ThreadId, spSession.Session);
            }
            else
            if ( eventSink != null && spSession.Stage == SBSAMLServiceProvider.TSBSAMLSPSessionStages.spsExiting )
            {
            	eventSink.FireSessionClosed(sessionThread.ThreadId);
            }
        }

        /// <summary>
        /// Tests the owned certificate fields, not their Ref twins. Since the constructor creates
        /// all three, each bj() value is pushed to the server even after the matching setter was
        /// given null.
        /// </summary>
        protected void ApplyCertificates()
        {
            if ( signingCertificate != null )
            {
                spServer.SigningCertificate = signingCertificate.bj();
            }
            if ( encryptionCertificate != null )
            {
                spServer.EncryptionCertificate = encryptionCertificate.bj();
            }
            if ( metaSigningCertificate != null )
            {
                spServer.MetaSigningCertificate = metaSigningCertificate.bj();
            }
        }

		public Boolean c()
		{
			Boolean TempResult;
			TempResult = spServer.Active;
			return TempResult;
		}

		public String d()
		{
			String TempResult;
			TempResult = diskAdapter.BasePath;
			return TempResult;
		}

		public void a(String value)
		{
			diskAdapter.BasePath = value;
		}

		public String e()
		{
			String TempResult;
			TempResult = spServer.Host;
			return TempResult;
		}

		public void b(String value)
		{
			spServer.Host = value;
		}

		public String g()
		{
			String TempResult;
			TempResult = spServer.URL;
			return TempResult;
		}

		public void c(String value)
		{
			spServer.URL = value;
		}

		/// <summary>
		/// Joins the protected resources with a ';' after each one, then calls StringRemove at
		/// index length - 1, the position of that last ';'. Example: "/a.html" and "/b.html" give
		/// "/a.html;/b.html;" and the removal starts at index 15. With no resources, the string is
		/// empty and the index passed is -1.
		/// </summary>
		public String i()
		{
			String TempResult;
			int length;

			String resources = "";
			// The do-while below, with lastIndex raised by one, visits indexes 0 through Count -
			// 1, the same as a plain for loop.
			int lastIndex = spServer.ProtectedResources.Count-1;
			int index = 0;
			if ( index <= lastIndex )
			{
				lastIndex += 1;
				do
				{
					resources = resources + spServer.ProtectedResources[index] + ";";
					index = index + 1;
				} while ( index != lastIndex);
			}
			String source = resources;
			String lengthSource = resources;
			if ( resources != null )
			{
				length = lengthSource.Length;
			}
			else
			{
				length = 0;
			}
			resources = SBStrUtils.__Global.StringRemove(source, length - 1);
			TempResult = resources;
			return TempResult;
		}

        /// <summary>
        /// Accepts both ',' and ';' as separators by turning commas into semicolons before
        /// splitting. Example: "/a.html,/b.html;/c.html" yields three entries. The existing list is
        /// cleared before the new entries are added.
        /// </summary>
        public void d(String value)
        {
            String normalized = SBStrUtils.__Global.StringReplace(value, ",", ";");
            String[] parts = SBStrUtils.__Global.StringSplit(normalized, ';', true);

            spServer.ProtectedResources.Clear();
            if ( parts != null )
            {
				for (int i = 0; i < parts.Length; i++)
				{
					spServer.ProtectedResources.Add(parts[i]);
				}
            }
        }

		public int m()
		{
			int TempResult;
			TempResult = spServer.Port;
			return TempResult;
		}

		public void a(int value)
		{
			spServer.Port = value;
		}

		public sbx200t n()
		{
			sbx200t TempResult;
			TempResult = tlsCertificatesRef;
			return TempResult;
		}

        /// <summary>
        /// Assigning the current Ref or the owned collection itself does nothing, so no collection
        /// is ever copied into itself. A non-null value goes through tlsCertificates.a, and n()
        /// then returns the owned collection. Null clears the owned collection, and n() then
        /// returns null.
        /// </summary>
        public void a(sbx200t value)
        {
            if ( value != tlsCertificatesRef && value != tlsCertificates )
            {
                if ( value != null )
                {
                    tlsCertificates.a(value);
                    tlsCertificatesRef = tlsCertificates;
                }
                else
                {
                    tlsCertificates.Clear();
                    tlsCertificatesRef = null;
                }
            }
        }

        public sbx200t o()
        {
            sbx200t TempResult;
            TempResult = signingCertificatesRef;
            return TempResult;
        }

        /// <summary>
        /// Same scheme as the TLS setter, applied to the signing certificate collection that bb
        /// loads into signingCertStorage.
        /// </summary>
        public void b(sbx200t value)
        {
            if ( value != signingCertificatesRef && value != signingCertificates )
            {
                if ( value != null )
                {
                    signingCertificates.a(value);
                    signingCertificatesRef = signingCertificates;
                }
                else
                {
                    signingCertificates.Clear();
                    signingCertificatesRef = null;
                }
            }
        }

		public sbx200v p()
		{
			sbx200v TempResult;
			TempResult = signingCertificateRef;
			return TempResult;
		}

        /// <summary>
        /// A non-null value is given to the owned object through g, and p() then returns that owned
        /// object, not the value passed in. Null invalidates the owned object's bj() result when
        /// there is one and makes p() return null.
        /// </summary>
        public void a(sbx200v value)
        {
            if ( value != signingCertificateRef )
            {
                if ( value != null )
                {
                    signingCertificate.g(value);
                    signingCertificateRef = signingCertificate;
                }
                else
                {
                    if ( signingCertificate.bj() != null )
                    {
                        signingCertificate.bj().Invalidate();
                    }
                    signingCertificateRef = null;
                }
            }
        }

        public sbx200v q()
        {
            sbx200v TempResult;
            TempResult = encryptionCertificateRef;
            return TempResult;
        }

        /// <summary>
        /// Same scheme as a(sbx200v), for the encryption certificate that q() reports.
        /// </summary>
        public void b(sbx200v value)
        {
            if ( value != encryptionCertificateRef )
            {
                if ( value != null )
                {
                    encryptionCertificate.g(value);
                    encryptionCertificateRef = encryptionCertificate;
                }
                else
                {
                    if ( encryptionCertificate.bj() != null )
                    {
                        encryptionCertificate.bj().Invalidate();
                    }
                    encryptionCertificateRef = null;
                }
            }
        }

        public sbx200v r()
        {
            sbx200v TempResult;
            TempResult = metaSigningCertificateRef;
            return TempResult;
        }

        /// <summary>
        /// Same scheme as a(sbx200v), for the metadata signing certificate that r() reports.
        /// </summary>
        public void c(sbx200v value)
        {
            if ( value != metaSigningCertificateRef )
            {
                if ( value != null )
                {
                    metaSigningCertificate.g(value);
                    metaSigningCertificateRef = metaSigningCertificate;
                }
                else
                {
                    if ( metaSigningCertificate.bj() != null )
                    {
                        metaSigningCertificate.bj().Invalidate();
                    }
                    metaSigningCertificateRef = null;
                }
            }
        }

		public String s()
		{
			String TempResult;
			TempResult = spServer.MetadataURL;
			return TempResult;
		}

		public void e(String value)
		{
			spServer.MetadataURL = value;
		}

		public Boolean t()
		{
			Boolean TempResult;
			TempResult = spServer.SignMetadata;
			return TempResult;
		}

		public void a(Boolean value)
		{
			spServer.SignMetadata = value;
		}

		public Boolean u()
		{
			Boolean TempResult;
			TempResult = spServer.UseTLS;
			return TempResult;
		}

		public void b(Boolean value)
		{
			spServer.UseTLS = value;
		}

		public String v()
		{
			String TempResult;
			TempResult = spServer.AssertionConsumerService;
			return TempResult;
		}

		public void f(String value)
		{
			spServer.AssertionConsumerService = value;
		}

		public String w()
		{
			String TempResult;
			TempResult = spServer.SingleLogoutService;
			return TempResult;
		}

		public void g(String value)
		{
			spServer.SingleLogoutService = value;
		}

		public String x()
		{
			String TempResult;
			TempResult = spServer.ArtifactResolutionService;
			return TempResult;
		}

		public void h(String value)
		{
			spServer.ArtifactResolutionService = value;
		}

		public String aa()
		{
			String TempResult;
			TempResult = spServer.LogoutPage;
			return TempResult;
		}

		public void i(String value)
		{
			spServer.LogoutPage = value;
		}

		public String ab()
		{
			String TempResult;
			TempResult = spServer.Issuer;
			return TempResult;
		}

		public void j(String value)
		{
			spServer.Issuer = value;
		}

		public Boolean ad()
		{
			Boolean TempResult;
			TempResult = spServer.SignAuthnRequests;
			return TempResult;
		}

		public void c(Boolean value)
		{
			spServer.SignAuthnRequests = value;
		}

		public Boolean ag()
		{
			Boolean TempResult;
			TempResult = spServer.SignLogoutRequests;
			return TempResult;
		}

		public void d(Boolean value)
		{
			spServer.SignLogoutRequests = value;
		}

		public Boolean an()
		{
			Boolean TempResult;
			TempResult = spServer.SignArtifactResolveRequests;
			return TempResult;
		}

		public void e(Boolean value)
		{
			spServer.SignArtifactResolveRequests = value;
		}

		public String ao()
		{
			String TempResult;
			TempResult = spServer.RedirectOnLogoutPage;
			return TempResult;
		}

		public void k(String value)
		{
			spServer.RedirectOnLogoutPage = value;
		}

		/// <summary>
		/// The server keeps the binding as its own type; sbx200jj.a converts it to and from the int
		/// exposed here.
		/// </summary>
		public int ap()
		{
			int TempResult;
			TempResult = sbx200jj.a(spServer.SPToIDPBinding);
			return TempResult;
		}

		public void b(int value)
		{
			spServer.SPToIDPBinding = sbx200jj.a(value);
		}

		public int aq()
		{
			int TempResult;
			TempResult = sbx200jj.a(spServer.PreferredIDPToSPBinding);
			return TempResult;
		}

		public void c(int value)
		{
			spServer.PreferredIDPToSPBinding = sbx200jj.a(value);
		}

		/// <summary>
		/// The server's binding set is converted by sbx200jj.b to the string returned here. The
		/// setter l converts a string back with sbx200jj.a.
		/// </summary>
		public String @as()
		{
			String TempResult;
			TempResult = sbx200jj.b(spServer.SingleLogoutServiceBindings);
			return TempResult;
		}

		public void l(String value)
		{
			spServer.SingleLogoutServiceBindings = sbx200jj.a(value);
		}

		public String at()
		{
			String TempResult;
			TempResult = sbx200jj.b(spServer.AssertionConsumerServiceBindings);
			return TempResult;
		}

		public void m(String value)
		{
			spServer.AssertionConsumerServiceBindings = sbx200jj.a(value);
		}

		public int au()
		{
			int TempResult;
			TempResult = errorOrigin;
			return TempResult;
		}

		/// <summary>
		/// Lets the caller overwrite the value HandleSSLError recorded. The next SSL error replaces
		/// it again.
		/// </summary>
		public void d(int value)
		{
			errorOrigin = value;
		}

		public int av()
		{
			int TempResult;
			TempResult = errorSeverity;
			return TempResult;
		}

		public void f(int value)
		{
			errorSeverity = value;
		}

		public sbx200ae ay()
		{
			sbx200ae TempResult;
			TempResult = socketSettings;
			return TempResult;
		}

		public sbx200af a6()
		{
			sbx200af TempResult;
			TempResult = tlsSettings;
			return TempResult;
		}

		public sbx200aa a7()
		{
			sbx200aa TempResult;
			TempResult = serverSettings;
			return TempResult;
		}

		public Boolean a8()
		{
			Boolean TempResult;
			TempResult = dualStack;
			return TempResult;
		}

		public void f(Boolean value)
		{
			dualStack = value;
		}

		/// <summary>
		/// Config lookup by name, returned as text: numeric server settings go through base.f,
		/// strings through bl and DualStack through ai. Any other name is passed on to base.a7.
		/// </summary>
		protected override String a7(String name)
		{
			sbx200eq TempThis;
			String TempResult;

			TempThis = this;
			if ( SBStrUtils.__Global.StringEquals(name, "SendBufferSize", true) )
			{
				TempResult = base.f(spServer.SendBufferSize);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "ServerName", true) )
			{
				TempResult = TempThis.bl(spServer.ServerName);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "MaxIssueInstantTimeDiff", true) )
			{
				TempResult = base.f(spServer.MaxIssueInstantTimeDiff);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "PortRangeFrom", true) )
			{
				TempResult = base.f(spServer.PortRangeFrom);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "PortRangeTo", true) )
			{
				TempResult = base.f(spServer.PortRangeTo);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "BoundPort", true) )
			{
				// BoundPort is readable here, but a8 has no branch for it, so setting it falls
				// through to base.a8.
				TempResult = base.f(spServer.BoundPort);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "SessionTTL", true) )
			{
				TempResult = base.f(spServer.SessionTTL);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "SessionTimeout", true) )
			{
				TempResult = base.f(spServer.SessionTimeout);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "HandshakeTimeout", true) )
			{
				TempResult = base.f(spServer.HandshakeTimeout);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "TempPath", true) )
			{
				TempResult = TempThis.bl(tempPath);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "DualStack", true) )
			{
				TempResult = TempThis.ai(TempThis.DualStackEnabled);
			}
			else
			{
				TempResult = base.a7(name);
			}
			return TempResult;
		}

		/// <summary>
		/// Mirror of a7 for writing. Each numeric branch passes the text together with the
		/// setting's current value to a, and casts the result to int. Names not matched here go to
		/// base.a8.
		/// </summary>
		protected override void a8(String name, String value)
		{
			sbx200eq TempThis;
			TempThis = this;

			if ( SBStrUtils.__Global.StringEquals(name, "SendBufferSize", true) )
			{
				spServer.SendBufferSize = (int)TempThis.a(value, spServer.SendBufferSize);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "ServerName", true) )
			{
				spServer.ServerName = TempThis.bm(value);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "MaxIssueInstantTimeDiff", true) )
			{
				spServer.MaxIssueInstantTimeDiff = (int)TempThis.a(value, spServer.MaxIssueInstantTimeDiff);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "PortRangeFrom", true) )
			{
				spServer.PortRangeFrom = (int)TempThis.a(value, spServer.PortRangeFrom);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "PortRangeTo", true) )
			{
				spServer.PortRangeTo = (int)TempThis.a(value, spServer.PortRangeTo);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "SessionTTL", true) )
			{
				spServer.SessionTTL = (int)TempThis.a(value, spServer.SessionTTL);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "SessionTimeout", true) )
			{
				spServer.SessionTimeout = (int)TempThis.a(value, spServer.SessionTimeout);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "HandshakeTimeout", true) )
			{
				spServer.HandshakeTimeout = (int)TempThis.a(value, spServer.HandshakeTimeout);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "TempPath", true) )
			{
				tempPath = TempThis.bm(value);
			}
			else
			if ( SBStrUtils.__Global.StringEquals(name, "DualStack", true) )
			{
				TempThis.DualStackEnabled = TempThis.b(value, TempThis.DualStackEnabled);
			}
			else
			{
				base.a8(name, value);
			}
		}

        /// <summary>
        /// Wraps the dualStack field through a8() and f(bool), so the "DualStack" config name and
        /// the public accessors read and write the same value.
        /// </summary>
        protected bool DualStackEnabled
        {
            get
            {
                return a8();
            }
            set
            {
                f(value);
            }
        }

        public sbx200eq(object owner, object parent): base(owner, parent)
        {
		    if ( owner is sbx200ep )
		    {
    	      	eventSink = (sbx200ep)owner;
      		}
            // SAML core initialization runs before any ZalreNo SAML object is created
            // below.
            SBXMLSAMLCore.__Global.Initialize();
            // errorOrigin keeps its default of 0 until the first SSL error, while severity starts
            // at 1.
            tempPath = "";
            dualStack = false;
            errorSeverity = 1;
            // The session manager and one-time-use cache are created before spServer, because they
            // are assigned to it right after it exists.
            sessionManager = new SBXMLSAMLCommon.TElMemorySessionManager();
            oneTimeUseCache = new SBSAMLServiceProvider.TElSAMLMemoryOneTimeUseCache();
            diskAdapter = new SBDiskFSAdapter.TElDiskFileSystemAdapter();
            tlsCertificates = new sbx200t();
            // Each Ref field starts out pointing at its owned object, so the getters report
            // non-null before any setter runs.
            tlsCertificatesRef = tlsCertificates;
            tlsCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
            signingCertificates = new sbx200t();
            signingCertificatesRef = signingCertificates;
            signingCertStorage = new SBCustomCertStorage.TElMemoryCertStorage();
            spServer = new SBSAMLServiceProvider.TElSimpleSAMLSPServer();
            spServer.SessionManager = sessionManager;
            spServer.AssertionsOneTimeUseCache = oneTimeUseCache;
            signingCertificate = new sbx200v();
            signingCertificateRef = signingCertificate;
            metaSigningCertificate = new sbx200v();
            metaSigningCertificateRef = metaSigningCertificate;
            encryptionCertificate = new sbx200v();
            encryptionCertificateRef = encryptionCertificate;
            // OnSessionCreate and OnSessionDestroy below share one handler, which tells them apart
            // by the session stage.
            spServer.OnAccept += new SBTCPServer.TSBTCPServerAcceptEvent(HandleAccept);
            spServer.OnConnect += new SBTCPServer.TSBTCPServerConnectEvent(HandleConnect);
            spServer.OnDisconnect += new SBTCPServer.TSBTCPServerDisconnectEvent(HandleDisconnect);
            spServer.OnResourceOpen += new SBXMLSAMLCommon.TSBSAMLResourceOpenEvent(HandleResourceOpen);
            spServer.OnResourceRead += new SBXMLSAMLCommon.TSBSAMLResourceReadEvent(HandleResourceRead);
            spServer.OnResourceClose += new SBXMLSAMLCommon.TSBSAMLResourceCloseEvent(HandleResourceClose);
            spServer.OnSSLError += new SBUtils.TSBErrorEvent(HandleSSLError);
            spServer.OnSessionCreate += new SBXMLSAMLCommon.TSBSAMLSessionEvent(HandleSessionEvent);
            spServer.OnSessionDestroy += new SBXMLSAMLCommon.TSBSAMLSessionEvent(HandleSessionEvent);
            socketSettings = new sbx200ae();
            tlsSettings = new sbx200i0();
            serverSettings = new sbx200aa();
            sbx200id.a().h();
        }

        /// <summary>
        /// Every owned object is passed by reference through sbx200hu.a and cast back to its field
        /// type, and base.a9 runs last. The Ref fields are not passed through here.
        /// </summary>
        public override void a9()
        {
            Object tempObject = spServer;
            sbx200hu.a(ref tempObject);
            spServer = (SBSAMLServiceProvider.TElSimpleSAMLSPServer)tempObject;
            tempObject = sessionManager;
            sbx200hu.a(ref tempObject);
            sessionManager = (SBXMLSAMLCommon.TElCustomSessionManager)tempObject;
            tempObject = oneTimeUseCache;
            sbx200hu.a(ref tempObject);
            oneTimeUseCache = (SBSAMLServiceProvider.TElSAMLCustomOneTimeUseCache)tempObject;
            tempObject = tlsCertStorage;
            sbx200hu.a(ref tempObject);
            tlsCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)tempObject;
            tempObject = tlsCertificates;
            sbx200hu.a(ref tempObject);
            tlsCertificates = (sbx200t)tempObject;
            tempObject = signingCertStorage;
            sbx200hu.a(ref tempObject);
            signingCertStorage = (SBCustomCertStorage.TElMemoryCertStorage)tempObject;
            tempObject = signingCertificates;
            sbx200hu.a(ref tempObject);
            signingCertificates = (sbx200t)tempObject;
            tempObject = signingCertificate;
            sbx200hu.a(ref tempObject);
            signingCertificate = (sbx200v)tempObject;
            tempObject = encryptionCertificate;
            sbx200hu.a(ref tempObject);
            encryptionCertificate = (sbx200v)tempObject;
            tempObject = metaSigningCertificate;
            sbx200hu.a(ref tempObject);
            metaSigningCertificate = (sbx200v)tempObject;
            tempObject = diskAdapter;
            sbx200hu.a(ref tempObject);
            diskAdapter = (SBDiskFSAdapter.TElDiskFileSystemAdapter)tempObject;
            tempObject = socketSettings;
            sbx200hu.a(ref tempObject);
            socketSettings = (sbx200ae)tempObject;
            tempObject = tlsSettings;
            sbx200hu.a(ref tempObject);
            tlsSettings = (sbx200i0)tempObject;
            tempObject = serverSettings;
            sbx200hu.a(ref tempObject);
            serverSettings = (sbx200aa)tempObject;
            base.a9();
        }

		/// <summary>
		/// ApplyCertificates runs first, so the saved metadata carries the certificates set since
		/// the last start. Any exception goes to sbx200h1.a with a message.
		/// </summary>
		public void n(String fileName)
		{
			sbx200eq TempThis;
	    	Exception TempException;

    		TempThis = this;
			try
			{
        		TempThis.ApplyCertificates();
        		spServer.SaveMetadata(fileName);
      		}
   			catch (Exception e)
   			{
     			TempException = e;
        		sbx200h1.a(TempException, "Failed to save the SAMP SP metadata to a file");
        	}
		}

		/// <summary>
		/// Loads identity provider metadata into the server. Any exception goes to sbx200h1.a with
		/// a message.
		/// </summary>
		public void o(String fileName)
		{
			Exception TempException;
			try
			{
				spServer.LoadIDPMetadata(fileName);
      		}
   			catch (Exception e)
   			{
     			TempException = e;
     			sbx200h1.a(TempException, "Failed to load the SAMP IdP metadata from a file");
        	}
		}

        /// <summary>
        /// Stream form of n(String): certificates are applied, then the metadata is written to the
        /// stream.
        /// </summary>
        public void a(System.IO.Stream stream)
        {
        	sbx200eq TempThis;
        	Exception TempException;

        	TempThis = this;
        	try
        	{
           		TempThis.ApplyCertificates();
           		spServer.SaveMetadata(stream);
        	}
        	catch ( Exception e )
        	{
           		TempException = e;
           		sbx200h1.a(TempException, "Failed to save the SAMP SP metadata to a file");
         	}
        }

        /// <summary>
        /// Stream form of o(String).
        /// </summary>
        public void b(System.IO.Stream stream)
        {
            Exception TempException;
            try
            {
                spServer.LoadIDPMetadata(stream);
            }
            catch ( Exception e )
            {
                TempException = e;
                sbx200h1.a(TempException, "Failed to load the SAMP IdP metadata from a file");
            }
        }

		/// <summary>
		/// Starts the server. An empty BasePath and an already active server are reported through
		/// sbx200hu.b before any setting is touched.
		/// </summary>
		public void bb()
		{
			sbx200eq TempThis;
	    	String path;
	    	int status;
	    	Exception TempException;
	    	SBCustomFSAdapter.TElVFSEntryInformationList ent;
	    	SBCustomFSAdapter.TElVFSEntryInformation vfsInfo;

			TempThis = this;
			path = diskAdapter.BasePath;
	        if ( (path != null ? path.Length : 0) == 0 )
	        {
	          	sbx200hu.b(0x1d00003, "Base directory property is not set");
	        }
	        if ( spServer.Active )
	        {
	          	sbx200hu.b(0x100003, "The server is already in active state");
	        }
	        // TLS, IPv6 and dual-stack settings are copied from the settings objects now, so
	        // changes made to them after start do not reach the running server.
	        tlsSettings.a(spServer);
	        spServer.UseIPv6 = socketSettings.w();
	        spServer.SocketSettings.DualStack = dualStack;
	        // The collections are moved into storages only when g() is above 0. Otherwise the
	        // server's storage property is left as it was.
	        if ( tlsCertificates != null && tlsCertificates.g() > 0 )
	        {
	          	sbx200h3.a(tlsCertificates, tlsCertStorage, true);
	          	spServer.CertStorage = tlsCertStorage;
	        }
	        if ( signingCertificates != null && signingCertificates.g() > 0 )
	        {
	          	sbx200h3.a(signingCertificates, signingCertStorage, true);
	          	spServer.SigningCertStorage = signingCertStorage;
	        }
	        TempThis.ApplyCertificates();
	      	// Hands the disk adapter over, under a named label, before the base directory is
	      	// listed.
	      	TempThis.a(0, "SAMLSPServer.BeforeDiskAdapterUse.DiskAdapter", diskAdapter);
	        // When no protected resources are set, every directory entry with FileType 1 is added
	        // as one. Backslashes become '/' and a leading '/' is added, so "docs\a.html" becomes
	        // "/docs/a.html". A nonzero listing status is reported through sbx200hu.b.
	        if ( spServer.ProtectedResources.Count == 0 )
	        {
	            status = diskAdapter.EnumDirectoryEntries("/", "*.*", true, out ent);
	            if ( status != 0 )
	            {
	              	sbx200hu.b(status, "Failed to list the base directory");
	            }
	          	int i = 0;
				int j = ent.Count - 1;
				if ( i <= j )
				{
					j += 1;
					do
					{
		              	vfsInfo = ent[i];
		              	if ( (int)vfsInfo.FileType == 1 )
		              	{
		                	path = SBStrUtils.__Global.StringReplace(vfsInfo.FullName, "\\", "/");
		                	if ( !SBStrUtils.__Global.StringStartsWith(path, "/") )
		                	{
		                  		path = "/" + path;
		                	}
			            	spServer.ProtectedResources.Add(path);
		              	}
		              	i = i + 1;
		            } while ( i != j);
		        }
	        }
	        try
	        {
	          	// Hands the configured server over under its own label right before activation.
	          	// Any exception from either step goes to sbx200h1.a.
	          	TempThis.a(0, "SAMLSPServer.BeforeStartServer.SAMLSPServer", spServer);
	          	spServer.Active = true;
	        }
	        catch ( Exception e )
	        {
	          	TempException = e;
	          	sbx200h1.a(TempException, "Failed to start the server");
	        }
		}

		/// <summary>
		/// Stops the server if it is active. The finally block clears both certificate storages
		/// even when the server was already stopped or deactivation threw. The collections are
		/// kept, so bb can fill the storages again.
		/// </summary>
		public void bc()
		{
	    	try
	    	{
	      		if ( spServer.Active )
	      		{
		          	try
		          	{
		            	spServer.Active = false;
		          	}
		          	catch (Exception e)
		          	{
		            	Exception TempException = e;
		            	sbx200h1.a(TempException, "Failed to stop the server");
	          		}
	      		}
	   		}
           	finally
           	{
             	tlsCertStorage.Clear();
             	signingCertStorage.Clear();
   			}
		}
	}
}
