/*
 * Serves KMIP over HTTP or HTTPS by wrapping a TElSimpleHTTPSServer. The constructor subscribes to
 * the server's certificate-validation and request events. DoRequest passes the request body stream
 * and a fresh TKMIPResponseData to OnRequestReceived, waits until the handler marks it completed,
 * and returns the response bytes with their content type. Errors are reported through OnError and
 * answered with a 404. The remaining properties forward their settings straight to the inner
 * server, and Start and Stop switch its Active flag.
 */
using System;
using System.Collections.Generic;

using SBBaseClasses;
using SBKMIPCommon;
using SBHTTPSServer;
using SBCustomCertStorage;
using SBX509;
using System.IO;
using SBSSLCommon;
using SBStreams;

namespace SBKMIPServerTransports
{
	public class TElKMIPHTTPServerTransport : TSBDisposableBase 
	{	
		protected internal TElSimpleHTTPSServer FServer;
		protected internal TSBCertificateValidateEvent FOnCertificateValidate;

		protected internal TSBKMIPErrorEvent FOnError;
		protected internal TSBRequestReceived FOnRequestReceived;

		/// <summary>
		/// Forwards the inner server's certificate check to the subscriber, which can change
		/// Validity and Reason by ref. With no subscriber both keep the server's values.
		/// </summary>
		protected internal void DoCertificateValidate(Object Sender, TElX509Certificate X509Certificate, ref TSBCertificateValidity Validity, ref int Reason)
		{
			if (FOnCertificateValidate != null)
				FOnCertificateValidate(Sender, X509Certificate, ref Validity, ref Reason);
		}

		protected internal void DoRequest(Object Sender, long ConnectionId, TElHTTPServerRequestParams Request, TElHTTPServerResponseParams Response, ref bool Handled)
		{
			// Only method codes 1 and 6 are processed; any other method gets a 400 with an empty
			// body.
			if (((int)Request.Method == 1) || ((int)Request.Method == 6))
			{
				TKMIPResponseData ResponseData = new TKMIPResponseData();
				try
				{
					// Set to 200 before the handler runs. If anything below throws, the catch
					// block replaces it with 404.
					Response.StatusCode = 200;
                    SBDumper.TElDumper ld = SBDumper.__Global.Dumper;
					if ((ld != null) && (ld.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
						ld.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, 
							"KMIPServer", "SBKMIPServerTransports", "TKMIPHTTPServerTransportThread", "ProcessRequest", "Calling DoRequestReceived");
					if (FOnRequestReceived == null)
						throw new InvalidOperationException("No request handler is attached");
					// The handler may fill ResponseData on another thread. The wait that follows
					// depends on it setting Completed.
					DoRequestReceived(ConnectionId, FServer.GetRequestStream(ConnectionId), ResponseData);
					// Blocks this server thread until the handler marks the response complete. If
					// the handler never sets Completed, the call does not return.
					while (!ResponseData.Completed)
						System.Threading.Thread.MemoryBarrier();
					// Reads all of ResponseStream into one byte array and hands it to the server
					// together with ContentType for this connection.
					FServer.SetResponseBytes(ConnectionId, SBStreams.__Global.StreamReadAll(ResponseData.ResponseStream), ResponseData.ContentType);
					Handled = true;
				}
				catch (Exception E)
				{
                    SBDumper.TElDumper ld = SBDumper.__Global.Dumper;
					if ((ld != null) && (ld.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
						ld.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, 
							"KMIPServer", "SBKMIPServerTransports", "TKMIPHTTPServerTransportThread", "ProcessRequest", "Error message: " + E.Message);
					DoError(E.Message);
					Response.StatusCode = 404;
					Response.ContentLength = 0;
				}
				finally
				{
					// Runs on success and failure alike, so the response object is released once
					// the bytes have been copied out or an error was sent.
					object Obj = ResponseData;
					SBUtils.__Global.FreeAndNil(ref Obj);
					ResponseData = (TKMIPResponseData)Obj;
				}
			}
			else
			{
				Response.StatusCode = 400;
				Response.ContentLength = 0;
			}
		}

		protected internal void DoError(System.String Mes)
		{
			if (FOnError != null)
				FOnError(Mes);
		}

		/// <summary>
		/// Does nothing when no request handler is attached. DoRequest does not call it in that
		/// case and answers with 404 instead.
		/// </summary>
		protected internal void DoRequestReceived(System.Int64 ConnectionId, Stream Request, TKMIPResponseData Response)
		{
			if (FOnRequestReceived != null)
				FOnRequestReceived(ConnectionId, Request, Response);
		}

		/// <summary>
		/// Reads the inner server's Active flag, so the value reflects Start and Stop.
		/// </summary>
		protected internal bool GetActive()
		{
			bool Result;
			Result = FServer.Active;
			return Result;
		}

		protected internal bool GetAuthBasic()
		{
			bool Result;
			Result = FServer.AuthBasic;
			return Result;
		}

		protected internal void SetAuthBasic(bool Value)
		{
			FServer.AuthBasic = Value;
		}

		protected internal bool GetAuthDigest()
		{
			bool Result;
			Result = FServer.AuthDigest;
			return Result;
		}

		protected internal void SetAuthDigest(bool Value)
		{
			FServer.AuthDigest = Value;
		}


		protected internal bool GetUseChunkedTransfer()
		{
			bool Result;
			Result = FServer.UseChunkedTransfer;
			return Result;
		}

		protected internal void SetUseChunkedTransfer(bool Value)
		{
			FServer.UseChunkedTransfer = Value;
		}

		protected internal bool GetUseCompression()
		{
			bool Result;
			Result = FServer.UseCompression;
			return Result;
		}

		protected internal void SetUseCompression(bool Value)
		{
			FServer.UseCompression = Value;
		}

		protected internal void SetIncomingSpeedLimit(int Value)
		{
			FServer.IncomingSpeedLimit = Value;
		}

		protected internal void SetOutgoingSpeedLimit(int Value)
		{
			FServer.OutgoingSpeedLimit = Value;
		}

		protected internal void SetUseIPv6(bool Value)
		{
			FServer.UseIPv6 = Value;
		}

		protected internal void SetDualStack(bool Value)
		{
			FServer.SocketSettings.DualStack = Value;
		}

		protected internal void SetTimeout(int Value)
		{
			FServer.SocketTimeout = Value;
		}

		protected internal bool GetSSLMode()
		{
			bool Result;
			Result = FServer.UseTLS;
			return Result;
		}

		protected internal void SetSSLMode(bool Value)
		{
			FServer.UseTLS = Value;
		}

		protected internal void SetCertStorage(TElCustomCertStorage Value)
		{
			FServer.CertStorage = Value;
		}

		protected internal void SetSSLVersions(short Value)
		{
			FServer.Versions = Value;
		}

		protected internal void SetSSLCipherSuite(short Index, bool Value)
		{
			// Turns a single cipher suite on or off on the inner server, selected by Index.
			FServer[Index] = Value;
		}

        protected internal void SetSSLCipherSuitePriority(short Index, int Value)
        {
            FServer.set_CipherSuitePriorities(Index, Value);
        }

		protected internal void SetECCurves(int Index, bool Value)
		{
			FServer.set_ECCurves(Index, Value);
		}

		protected internal void SetSSLOptions(short Value)
		{
			FServer.Options = Value;
		}

		protected internal void SetRenegotiationAttackPreventionMode(TSBRenegotiationAttackPreventionMode Value)
		{
			FServer.RenegotiationAttackPreventionMode = Value;
		}

		public TElKMIPHTTPServerTransport() : base ()
		{
			// The server is created and both event handlers are attached here, so requests can
			// arrive as soon as Start activates it.
			FServer = new TElSimpleHTTPSServer();
			FServer.OnCertificateValidate += DoCertificateValidate;
			FServer.OnRequest += DoRequest;
		}

		/// <summary>
		/// Frees the inner HTTPS server. Every property and method that uses FServer must run
		/// before this.
		/// </summary>
		public override void Destroy()
		{
			object Obj = FServer;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FServer = (TElSimpleHTTPSServer)Obj;
		}

		/// <summary>
		/// The port is assigned before Active is set, so the server listens on ListenPort.
		/// </summary>
		public void  Start(int ListenPort)
		{
			FServer.Port = ListenPort;
			FServer.Active = true;
		}

		public void  Stop()
		{
			FServer.Active = false;
		}

		public void ConfigureTLS(TSBSSLPredefinedConfiguration Configuration)
		{
			FServer.Configure(Configuration);
		}

		public bool Active {get{return GetActive();}}
		public bool AuthBasic {get{return GetAuthBasic();} set{SetAuthBasic(value);}}
		public bool AuthDigest {get{return GetAuthDigest();} set{SetAuthDigest(value);}}
		public bool UseChunkedTransfer {get{return GetUseChunkedTransfer();} set{SetUseChunkedTransfer(value);}}
		public bool UseCompression {get{return GetUseCompression();} set{SetUseCompression(value);}}
		/// <summary>
		/// These settings are write-only and are forwarded at once to the inner server; the
		/// transport keeps no copy to read back.
		/// </summary>
		public int IncomingSpeedLimit {set{SetIncomingSpeedLimit(value);}}
		public int OutgoingSpeedLimit {set{SetOutgoingSpeedLimit(value);}}
		public bool UseIPv6 {set{SetUseIPv6(value);}}
		public bool  DualStack {set{SetDualStack(value);}}
		public int  Timeout {set{SetTimeout(value);}}
		public bool SSLMode {get{return GetSSLMode();} set{SetSSLMode(value);}}
		public TElCustomCertStorage CertStorage {set{SetCertStorage(value);}}
		public short SSLVersions {set{SetSSLVersions(value);}}
		[System.Runtime.CompilerServices.IndexerName("SSLCipherSuites")]
		public bool this[short Index] {set{SetSSLCipherSuite(Index, value);}}
		public void set_SSLCipherSuitePriorities(short Index, int value){SetSSLCipherSuitePriority(Index, value);}	
		public void set_ECCurves(int Index, bool value){SetECCurves(Index, value);}	
		public short SSLOptions {set{SetSSLOptions(value);}}
		public TSBRenegotiationAttackPreventionMode RenegotiationAttackPreventionMode { set { SetRenegotiationAttackPreventionMode(value); } }

		/// <summary>
		/// Handlers are combined into a multicast delegate. DoError calls every attached handler
		/// with the message and does nothing while none is attached.
		/// </summary>
		public event TSBKMIPErrorEvent OnError
		{
			add { FOnError = (TSBKMIPErrorEvent)Delegate.Combine(FOnError, value);}
			remove	{ FOnError = (TSBKMIPErrorEvent)Delegate.Remove(FOnError, value);}
		}

        /// <summary>
        /// When several handlers are attached, each is called in turn with the same request stream
        /// and the same response object.
        /// </summary>
        public event TSBRequestReceived OnRequestReceived
        {
            add { FOnRequestReceived = (TSBRequestReceived)Delegate.Combine(FOnRequestReceived, value); }
            remove { FOnRequestReceived = (TSBRequestReceived)Delegate.Remove(FOnRequestReceived, value); }
        }

    }
}
