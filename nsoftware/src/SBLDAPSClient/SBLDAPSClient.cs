/*
 * Implements an LDAP client on top of the SSL client it inherits. Each request is serialized and
 * sent. The replies are then read back as length-framed messages, parsed by their type byte and
 * collected in a response list that the caller owns. Bind opens the connection and runs either a
 * single simple bind or a multi-step SASL exchange. Search sends one search and returns the
 * messages without the closing result, and Unbind sends an unbind request and closes. Replies are
 * matched to requests by order, never by message ID: each exchange sends one request and then
 * reads every message that arrives. A separate URL class splits an LDAP URL into host, port, DN,
 * attributes, scope, filter and extensions.
 */
using System;
using SBLDAPSCore;
using SBTypes;

namespace SBLDAPSClient
{
	/// <summary>
	/// LDAP client that holds the bind credentials, the authentication mode and the next message
	/// ID, and runs one request-and-replies exchange at a time over the inherited connection.
	/// </summary>
	[PopulateAsyncMethods(true)]
	public class TElLDAPSClient : SBSimpleSSL.TElSimpleSSLClient
	{
		/// <summary>
		/// ID put into the next request. The constructor sets it to a random positive value, and
		/// SendRequest increments it after each successful send, so it also advances for requests
		/// that get no reply, such as unbind.
		/// </summary>
		private int FCurrentMessageID;
		/// <summary>
		/// Timeout given to CanReceive while waiting for the first bytes of a reply, 5000 by
		/// default; every later wait in GetResponse uses a fixed 100 instead.
		/// </summary>
		private int FRecvTimeout;
		/// <summary>
		/// Bind DN and password are used by both bind kinds; debug output shows the password only
		/// as a run of asterisks of the same length.
		/// </summary>
		private string FLDAPDN;
		private string FPassword;
		private TSBLDAPAuthenticationType FAuthType;
		/// <summary>
		/// Mechanism name given to the SASL client factory and written into every SASL bind
		/// request; CRAM-MD5 unless changed.
		/// </summary>
		private string FSASLMechanism;
		private string FBaseDN;
		private SBLDAPSCore.TSBLDAPScope FScope;
		private string FFilter;
		private SBStringList.TElStringList FAttrsList;
		private bool FAttrsOnly;
		/// <summary>
		/// Called by Search before sending, but only when the filter is the literal "---", so the
		/// handler can build the filter itself through the message's FilterTag.
		/// </summary>
		private TSBLDAPCustomSearchFilterEvent FOnCustomSearchFilter;

		/// <summary>
		/// Prepares and sends the client's request to the server.
		/// </summary>
		/// 
		/// <param name="Req">
		/// Contains request to be sent.
		/// </param>
		private void SendRequest(ref SBLDAPSCore.TElLDAPMessage Req)
		{
			byte[] Buf = null;
			
			if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0) && (Req != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "SendRequest", "Req Code: " + SBStrUtils.__Global.IntToStr(Req.Code));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "SendRequest", "Req ID: " + SBStrUtils.__Global.IntToStr(Req.ID));
			}
			
			// The license is checked before anything is serialized; a set key that lacks the
			// required package stops the send with a license error.
			SBUtils.__Global.CheckLicenseKey();
			
			if ((SBUtils.__Global.SwSLicenseKeySet()) && (!SBUtils.__Global.SwSPackageIncluded(23)))
			{
				throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}
			
			if (1 - SBUtils.__Global.GetTimeLen() != 0)
			{
				__Global.TickCounter();
			}
			
			try
			{	
				int BufSize = 0;
				// Serializes in two passes: the first call, made with an empty buffer, only fills
				// BufSize; the buffer is then sized to it and the second call writes the bytes.
				Req.SaveToBuffer(ref Buf, 0, ref BufSize);
				SBUtils.__Global.SetLength(ref Buf, BufSize);
				Req.SaveToBuffer(ref Buf, 0, ref BufSize);
				
				if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "SendRequest", "Buf:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "SendRequest", Buf, 0, BufSize);
				}
				
				// The ID advances only after SendData returns, so a send that throws leaves the
				// same ID for the next request.
				SendData(Buf, BufSize);
				FCurrentMessageID++;
			}
			finally
			{
				// The serialized bytes are released whether or not the send failed.
				SBUtils.__Global.ReleaseArray(ref Buf);
			}
		}
		
		/// <summary>
		/// Receives server's responses and parses them.
		/// </summary>
		/// 
		/// <param name="Resp">
		/// Contains received responses.
		/// </param>
		private void GetResponse(ref TElLDAPResponse Resp)
		{
			// Returns with Resp unchanged when not connected or when nothing arrives within
			// FRecvTimeout; callers then find zero messages, which their count checks reject.
			if (!Active || !CanReceive(FRecvTimeout))
			{
				return;
			}
			
			SBLDAPSCore.TElLDAPMessage Msg;
			byte[] Buf = null;
			
			try
			{
				// Keeps reading whole messages while more data turns up within 100, so one call
				// gathers, for example, all search entries and the result that follow them back to
				// back.
				while (Active && CanReceive(100))
				{
					// The 6-byte header buffer holds the two leading bytes plus at most four
					// further length bytes.
					SBUtils.__Global.SetLength(ref Buf, 6);
					int Size = 0;
					int r;
					
					if (Active && CanReceive(100))
					{
						// Only the first two bytes are read here; GetMessageLenSize uses them to
						// work out how many more header bytes carry the length.
						r = 2;
						ReceiveData(Buf, 0, r, true);
						Size += r;
					}
					
					// After the decrement, r is the number of header bytes still to read after the
					// two already in Buf; it must fit the 4 free bytes or the reply is rejected.
					r = SBLDAPSCore.__Global.GetMessageLenSize(ref Buf, Size);
					r--;
					
					if (r > Buf.Length - Size)
					{
						throw new SBLDAPSCore.EElLDAPSClientError(83, 5, "Wrong server response message");
					}
					
					if ((r > 0) && Active && CanReceive(100))
					{
						ReceiveData(Buf, Size, r, true);
						Size += r;
					}
					
					// MsgSize is the full message length, header included, so a value below the
					// bytes already read means a malformed header.
					int MsgSize = SBLDAPSCore.__Global.GetMessageLen(ref Buf, Size);
					
					if (MsgSize < Size)
					{
						throw new SBLDAPSCore.EElLDAPSClientError(83, 5, "Wrong server response message");
					}
					
					if (Active && CanReceive(100))
					{
						// the buffer grows along with the data actually received
						while (Size < MsgSize)
						{
							// Reads in chunks of at least 4096, growing with what is already held.
							// Example: for MsgSize 10000 after a 6-byte header, the chunks are
							// 4096 (Size 4102), then 4102 (Size 8204), then 1796 (Size 10000).
							r = Math.Min(MsgSize - Size, Math.Max(Size, 4096));
							SBUtils.__Global.SetLength(ref Buf, Size + r);
							ReceiveData(Buf, Size, r, true);
							Size += r;
						}
					}
					
					if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "GetResponse", "Buf:");
						SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "GetResponse", Buf, 0, (Buf != null) ? Buf.Length : 0);
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "GetResponse", "Offset: " + SBStrUtils.__Global.IntToStr(Size));
					}
					
					// The type byte picks the parser. An unknown type aborts the read with an
					// error; messages parsed before it stay in Resp, which the caller frees.
					int MsgType = SBLDAPSCore.__Global.GetMessageType(ref Buf, Size);
					
					switch (MsgType)
					{
						// Several type values share the generic result parser; only search
						// entries, search references and bind replies get their own classes.
						case 101:
							Msg = new SBLDAPSCore.TElLDAPResultMessage(ref Buf, 0, Size);
							break;
						case 100:
							Msg = new SBLDAPSCore.TElLDAPSearchEntryMessage(ref Buf, 0, Size);
							break;
						case 115:
							Msg = new SBLDAPSCore.TElLDAPSearchReferenceMessage(ref Buf, 0, Size);
							break;
						case 107:
							Msg = new SBLDAPSCore.TElLDAPResultMessage(ref Buf, 0, Size);
							break;
						case 105:
							Msg = new SBLDAPSCore.TElLDAPResultMessage(ref Buf, 0, Size);
							break;
						case 103:
							Msg = new SBLDAPSCore.TElLDAPResultMessage(ref Buf, 0, Size);
							break;
						case 97:
							Msg = new SBLDAPSCore.TElLDAPBindResponseMessage(ref Buf, 0, Size);
							break;
						default:
							throw new SBLDAPSCore.EElLDAPSClientError(83, 5, "Wrong server response message");
					}
					
					// Resp takes ownership of the parsed message and frees it in its Destroy.
					Resp.Add(ref Msg);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref Buf);
			}
			
			if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0) && (Resp != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "GetResponse", "Resp Count: " + SBStrUtils.__Global.IntToStr(Resp.Count));
			}
		}
		
		/// <summary>
		/// Simple bind: sends one bind request with FLDAPDN and FPassword. It requires exactly one
		/// reply, and that reply must be a bind response reporting success; anything else throws.
		/// </summary>
		private void BindSimple()
		{
			SBLDAPSCore.TElLDAPMessage Req;
			TElLDAPResponse Resps;
			SBLDAPSCore.TElLDAPBindResponseMessage BindResp;
			
			if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSimple", "FCurrentMessageID: " + SBStrUtils.__Global.IntToStr(FCurrentMessageID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSimple", "FLDAPDN: " + FLDAPDN);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSimple", "FPassword: " + new string((char)42, (FPassword != null) ? FPassword.Length : 0));
			}

			Req = new SBLDAPSCore.TElLDAPSimpleBindMessage(FCurrentMessageID, FLDAPDN, FPassword);
			
			Resps = new TElLDAPResponse();
			
			try
			{
				SendRequest(ref Req);
				GetResponse(ref Resps);
				
				if (Resps.Count != 1)
				{
					throw new SBLDAPSCore.EElLDAPSClientError(83, 1, "Wrong server response message");
				}
				
				if (!(Resps[0] is SBLDAPSCore.TElLDAPBindResponseMessage))
				{
					throw new SBLDAPSCore.EElLDAPSClientError(83, 1, "Wrong server response message");
				}
				
				BindResp = (SBLDAPSCore.TElLDAPBindResponseMessage)(object)(Resps[0]);
				
				if (!BindResp.Success)
				{
					// The server's result code becomes both the error code and the value filled
					// into the %d of the message.
					throw new SBLDAPSCore.EElLDAPSClientError(1, BindResp.ResultCode, "Server returned error %d", BindResp.ResultCode);
				}
			}
			finally
			{
				// FreeAndNil takes its argument by ref as object, so each variable is copied into
				// an object local and the nulled value is cast back; every object in this file is
				// freed this way.
				object _Req = Req;
				SBUtils.__Global.FreeAndNil(ref _Req);
				Req = (SBLDAPSCore.TElLDAPMessage)(_Req);
				object _Resps = Resps;
				SBUtils.__Global.FreeAndNil(ref _Resps);
				Resps = (TElLDAPResponse)(_Resps);
			}
		}
		
		/// <summary>
		/// SASL bind as a loop of steps. The SASL client produces the bytes for each bind request,
		/// and the credentials from each bind reply feed its next step. The loop ends when the
		/// client is complete or the server returns a code other than 0 or 14.
		/// </summary>
		private void BindSASL()
		{
			SBLDAPSCore.TElLDAPMessage Req;
			TElLDAPResponse Resps;
			SBSASL.TElSASLClient SASLClient = default(SBSASL.TElSASLClient);
			// ClientPart carries the server's SASL credentials into ProcessChallenge, and
			// ServerPart carries the output of ProcessChallenge into the bind request.
			byte[] ClientPart = null;
			byte[] ServerPart = null;
			int Code;
			
			if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", "FSASLMechanism: " + FSASLMechanism);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", "FCurrentMessageID: " + SBStrUtils.__Global.IntToStr(FCurrentMessageID));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", "FLDAPDN: " + FLDAPDN);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", "FPassword: " + new string((char)42, (FPassword != null) ? FPassword.Length : 0));
			}
			
			Code = 2;

			try
			{
				try
				{
					// A null client from the factory is reported as a SASL error before any
					// request is sent.
					SASLClient = SBSASL.__Global.CreateSASLClient(FSASLMechanism);
				
					if (SASLClient == null)
					{
						throw new SBLDAPSCore.EElLDAPSClientError(86, 6, "SASL error");
					}
				
					SASLClient["UserName"] = FLDAPDN;
					SASLClient["Password"] = FPassword;

					SBUtils.__Global.SetLength(ref ClientPart, 0);
					SBUtils.__Global.SetLength(ref ServerPart, 0);

					// The first step starts from empty input; its output becomes the data of the
					// first bind request.
					SASLClient.ProcessChallenge(ClientPart, out ServerPart);
				
					if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", "Response:");
						SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", ServerPart, 0, (ServerPart != null) ? ServerPart.Length : 0);
					}
				
					Req = new SBLDAPSCore.TElLDAPSASLBindMessage(FCurrentMessageID, FLDAPDN, FPassword, FSASLMechanism, ServerPart, (ServerPart != null) ? ServerPart.Length : 0);
				
					Resps = new TElLDAPResponse();
				
					try
					{
						SendRequest(ref Req);
						GetResponse(ref Resps);
						
						if (Resps.Count != 1)
						{
							throw new SBLDAPSCore.EElLDAPSClientError(83, 1, "Wrong server response message");
						}
						
						if (!(Resps[0] is SBLDAPSCore.TElLDAPBindResponseMessage))
						{
							throw new SBLDAPSCore.EElLDAPSClientError(83, 1, "Wrong server response message");
						}

						Code = ((SBLDAPSCore.TElLDAPBindResponseMessage)(object)(Resps[0])).ResultCode;
						// The reply's credentials string is turned into bytes and becomes the
						// input of the next ProcessChallenge call.
						ClientPart = SBUtils.__Global.BytesOfString(((SBLDAPSCore.TElLDAPBindResponseMessage)(object)(Resps[0])).ServerSaslCreds);

					}
					finally
					{
						object _Req = Req;
						SBUtils.__Global.FreeAndNil(ref _Req);
						Req = (SBLDAPSCore.TElLDAPMessage)(_Req);
						object _Resps = Resps;
						SBUtils.__Global.FreeAndNil(ref _Resps);
						Resps = (TElLDAPResponse)(_Resps);
					}

					// Each pass runs one SASL step; with code 14 its output is sent as a further
					// bind request, and with code 0 nothing more is sent.
					while (!SASLClient.Complete && ((Code == 0) || (Code == 14)))
					{
						try
						{
							SASLClient.ProcessChallenge(ClientPart, out ServerPart);
						}
						catch (System.Exception E)
						{
							// Exceptions that the default handler claims are rethrown. Any other
							// failure sends a PLAIN bind with empty names and no data, reads no
							// reply and leaves the loop.
							if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							{
								throw;
							}
							
							Req = new SBLDAPSCore.TElLDAPSASLBindMessage(FCurrentMessageID, "", "", "PLAIN", null, 0);

							try
							{
								SendRequest(ref Req);
							}
							finally
							{
								object _Req = Req;
								SBUtils.__Global.FreeAndNil(ref _Req);
								Req = (SBLDAPSCore.TElLDAPMessage)(_Req);
							}

							break;
						}

						// Sends the new step's output and replaces Code and ClientPart with the
						// values from the new reply.
						if (Code == 14)
						{
							Req = new SBLDAPSCore.TElLDAPSASLBindMessage(FCurrentMessageID, FLDAPDN, FPassword, FSASLMechanism, ServerPart, (ServerPart != null) ? ServerPart.Length : 0);
			
							Resps = new TElLDAPResponse();

							try
							{
								if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
								{
									SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", "Response:");
									SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "LDAP", "SBLDAPSClient", "TElLDAPSClient", "BindSASL", ServerPart, 0, (ServerPart != null) ? ServerPart.Length : 0);
								}

								SendRequest(ref Req);
								GetResponse(ref Resps);
								
								if (Resps.Count != 1)
								{
									throw new SBLDAPSCore.EElLDAPSClientError(83, 1, "Wrong server response message");
								}
							
								if (!(Resps[0] is SBLDAPSCore.TElLDAPBindResponseMessage))
								{
									throw new SBLDAPSCore.EElLDAPSClientError(83, 1, "Wrong server response message");
								}

								Code = ((SBLDAPSCore.TElLDAPBindResponseMessage)(object)(Resps[0])).ResultCode;
								ClientPart = SBUtils.__Global.BytesOfString(((SBLDAPSCore.TElLDAPBindResponseMessage)(object)(Resps[0])).ServerSaslCreds);
							}
							finally
							{
								object _Req = Req;
								SBUtils.__Global.FreeAndNil(ref _Req);
								Req = (SBLDAPSCore.TElLDAPMessage)(_Req);
								object _Resps = Resps;
								SBUtils.__Global.FreeAndNil(ref _Resps);
								Resps = (TElLDAPResponse)(_Resps);
							}
						}
						else
						{
							// With code 0 no request follows, so a step that still produced data
							// is reported as a SASL error; empty output returns to the Complete
							// check.
							if ((ServerPart != null ? ServerPart.Length : 0) > 0)
							{
								throw new SBLDAPSCore.EElLDAPSClientError(86, 6, "SASL error");
							}
						}
					}

					// Any final code other than 0 fails the bind, including 14 when the loop was
					// left through the fallback path.
					if (Code != 0)
					{
						throw new SBLDAPSCore.EElLDAPSClientError(85, Code, "Server returned error %d", Code);
					}
				}
				finally
				{
					// The SASL client is freed here, inside the block whose finally releases the
					// two byte arrays.
					object _SASLClient = SASLClient;
					SBUtils.__Global.FreeAndNil(ref _SASLClient);
					SASLClient = (SBSASL.TElSASLClient)(_SASLClient);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref ClientPart);
				SBUtils.__Global.ReleaseArray(ref ServerPart);
			}
		}
		public TElLDAPSClient() : base()
		{
			Enabled = false;
			// Picks a random starting ID and repeats until the value, cast to int, is positive, so
			// zero is never used.
			do
			{
				FCurrentMessageID = (int)SBRandom.__Global.SBRndGenerate(Convert.ToUInt32(2147483647));
			}
			while (!(FCurrentMessageID > 0));
			// Defaults: port 389, empty credentials, a 5000 receive timeout and simple bind as the
			// authentication mode.
			Port = 389;
			FLDAPDN = "";
			FPassword = "";
			FRecvTimeout = 5000;
			FAuthType = TSBLDAPAuthenticationType.autSimple;
			FSASLMechanism = "CRAM-MD5";
			FBaseDN = "";
			FScope = SBLDAPSCore.TSBLDAPScope.scBase;
			FFilter = "";
			FAttrsList = new SBStringList.TElStringList();
			FAttrsOnly = false;
		}

		public override void Destroy()
		{
			// Frees the attribute list and blanks the stored strings, the password included,
			// before the base cleanup runs.
			object _FAttrsList = FAttrsList;
			SBUtils.__Global.FreeAndNil(ref _FAttrsList);
			FAttrsList = (SBStringList.TElStringList)(_FAttrsList);
			FLDAPDN = "";
			FPassword = "";
			FBaseDN = "";
			FFilter = "";
			base.Destroy();
		}
		
		/// <summary>
		/// Performs login.
		/// </summary>
		public void Bind()
		{
			// Always opens the connection first; an AuthType other than the two handled leaves it
			// open without binding.
			Open();
			
			switch (AuthType)
			{
				case TSBLDAPAuthenticationType.autSimple:
					BindSimple();
					break;
				case TSBLDAPAuthenticationType.autSASL:
					BindSASL();
					break;
			}
		}
		
		/// <summary>
		/// Sends an unbind request if connected and closes connection.
		/// </summary>
		public void Unbind()
		{
			// The unbind request is sent only on an active connection, and no reply is read;
			// Close(false) runs in every case.
			if (Active)
			{
				SBLDAPSCore.TElLDAPMessage Req = new SBLDAPSCore.TElLDAPUnbindMessage(FCurrentMessageID);
			
				try
				{
					SendRequest(ref Req);
				}
				finally
				{
					object _Req = Req;
					SBUtils.__Global.FreeAndNil(ref _Req);
					Req = (SBLDAPSCore.TElLDAPMessage)(_Req);
				}
			}

			Close(false);
		}
		
		/// <summary>
		/// Performs search.
		/// </summary>
		/// 
		/// <param name="BaseDN">
		/// Specifies the entry to be the base for the search.
		/// </param>
		/// 
		/// <param name="Scope">
		/// Specifies the scope of the search.
		/// </param>
		/// 
		/// <param name="Filter">
		/// Specifies the search filter.
		/// </param>
		/// 
		/// <param name="Attrs">
		/// Specifies the attributes to be retrieved.
		/// </param>
		/// 
		/// <param name="AttrsOnly">
		/// Indicates if only the attributes (TRUE), or entries and attributes (FALSE) should
		/// be returned.
		/// </param>
		/// 
		/// <returns>
		/// Instance of TElLDAPResponse, containing the messages received in reply to the search.
		/// </returns>
		public virtual TElLDAPResponse Search(string BaseDN, SBLDAPSCore.TSBLDAPScope Scope, string Filter, string[] Attrs, bool AttrsOnly)
		{
			// Builds the request from the arguments, not from the stored FBaseDN, FScope or
			// FFilter fields; the returned response belongs to the caller.
			SBLDAPSCore.TElLDAPMessage Req  = default(SBLDAPSCore.TElLDAPMessage);
			TElLDAPResponse Resps;

			try
			{
				Req = new SBLDAPSCore.TElLDAPSearchMessage(FCurrentMessageID, BaseDN, Scope, Filter, Attrs, AttrsOnly);

				Resps = new TElLDAPResponse();

				try
				{
					// A filter of exactly "---" hands filter building to the OnCustomSearchFilter
					// handler, if one is assigned.
					if (SBStrUtils.__Global.StringEquals(Filter, "---") && (FOnCustomSearchFilter != null))
					{
						FOnCustomSearchFilter(this, (SBLDAPSCore.TElLDAPSearchMessage)(object)(Req), ((SBLDAPSCore.TElLDAPSearchMessage)(object)(Req)).FilterTag);
					}
					
					SendRequest(ref Req);
					GetResponse(ref Resps);
					
					// A search with no reply at all is an error; GetResponse returns empty on
					// timeout.
					if (Resps.Count == 0)
					{
						throw new SBLDAPSCore.EElLDAPSClientError(83, 2, "Wrong server response message");
					}
					
					// Only the last message is inspected. If it carries code 101 it is handled as
					// a result message: a failure code throws, and on success it is taken out, so
					// the list holds only the messages before it.
					SBLDAPSCore.TElLDAPMessage Msg = Resps[Resps.Count - 1];
					
					if (Msg.Code == 101)
					{
						SBLDAPSCore.TElLDAPResultMessage ResMsg = (SBLDAPSCore.TElLDAPResultMessage)Msg;
						
						if (!ResMsg.Success)
						{
							throw new SBLDAPSCore.EElLDAPSClientError(85, ResMsg.ResultCode, "Server returned error %d", ResMsg.ResultCode);
						}

						// Remove only drops the message from the list, so Resps' Destroy no longer
						// frees it.
						Resps.Remove(ref Msg);
					}
				}
				catch (System.Exception)
				{
					// On any failure the partial response is freed and the exception rethrown, so
					// the caller never receives it.
					object _Resps = Resps;
					SBUtils.__Global.FreeAndNil(ref _Resps);
					Resps = (TElLDAPResponse)(_Resps);
					throw;
				}
			}
			finally
			{
				// Req is freed on every path; if its constructor threw, it is still the default
				// null.
				object _Req = Req;
				SBUtils.__Global.FreeAndNil(ref _Req);
				Req = (SBLDAPSCore.TElLDAPMessage)(_Req);
			}
			
			return Resps;
		}
		
		/// <summary>
		/// Authentication type.
		/// </summary>
		/// 
		/// <remarks>
		/// Use this property to control the way TElLDAPSClient authenticates with LDAP server.
		/// </remarks>
		public TSBLDAPAuthenticationType AuthType
		{
			// Read-only here; the constructor sets simple bind.
			get { return FAuthType; }
		}
	}

	/// <summary>
	/// LDAP response.
	/// </summary>
	public class TElLDAPResponse : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Messages owned by this collection in arrival order; Destroy frees each one still listed,
		/// then the list.
		/// </summary>
		private SBLists.ArrayList FMessages;
		
		/// <summary>
		/// Gets specified message from collection by index.
		/// </summary>
		/// 
		/// <param name="Index">
		/// Index of message in collection.
		/// </param>
		/// 
		/// <returns>
		/// Instance of TElLDAPMessage.
		/// </returns>
		private SBLDAPSCore.TElLDAPMessage GetMessage(int Index)
		{
			// The as cast yields null for an entry that is not a message.
			SBLDAPSCore.TElLDAPMessage Result = FMessages[Index] as SBLDAPSCore.TElLDAPMessage;
			return Result;
		}
		
		/// <summary>
		/// Gets number of messages in collection.
		/// </summary>
		/// 
		/// <returns>
		/// A number of messages in collection.
		/// </returns>
		private int GetMessagesCount()
		{
			int Result = FMessages.Count;
			return Result;
		}
		
		/// <summary>
		/// Creates instance of TElLDAPResponse.
		/// </summary>
		public TElLDAPResponse() : base()
		{
			FMessages = new SBLists.ArrayList();
		}

		public override void Destroy()
		{
			SBLDAPSCore.TElLDAPMessage Msg;
			
			for (int i = 0; i < FMessages.Count; i++)
			{
				Msg = FMessages[i] as SBLDAPSCore.TElLDAPMessage;
				object _Msg = Msg;
				SBUtils.__Global.FreeAndNil(ref _Msg);
				Msg = (SBLDAPSCore.TElLDAPMessage)(_Msg);
			}
			
			object _FMessages = FMessages;
			SBUtils.__Global.FreeAndNil(ref _FMessages);
			FMessages = (SBLists.ArrayList)(_FMessages);
			base.Destroy();
		}
		
		/// <summary>
		/// Adds message to collection.
		/// </summary>
		/// 
		/// <param name="Msg">
		/// Message to add to collection.
		/// </param>
		public void Add(ref SBLDAPSCore.TElLDAPMessage Msg) 
		{
			// The message now belongs to this collection; the ref argument is not changed.
			FMessages.Add(Msg);
		}
		
		/// <summary>
		/// Removes message from collection.
		/// </summary>
		/// 
		/// <param name="Msg">
		/// Message to be removed from collection.
		/// </param>
		public void Remove(ref SBLDAPSCore.TElLDAPMessage Msg) 
		{
			// Removes the message from the list without freeing it, so Destroy will not free it
			// later.
			FMessages.Remove(Msg);
		}
		
		/// <summary>
		/// Gets messages collection's items by index.
		/// </summary>
		/// 
		[System.Runtime.CompilerServices.IndexerName("Messages")]
		public SBLDAPSCore.TElLDAPMessage this[int Index]
		{
			get { return GetMessage(Index); }
		}
		
		/// <summary>
		/// Number of messages in collection.
		/// </summary>
		/// 
		/// <remarks>
		/// Use this property to get number of messages in collection.
		/// </remarks>
		public int Count
		{
			get { return GetMessagesCount(); }
		}
	}

	/// <summary>
	/// Parses an LDAP URL once, in its constructor, and exposes the parts as read-only properties;
	/// a malformed URL makes the constructor throw.
	/// </summary>
	public class TElLDAPURL : SBBaseClasses.TSBDisposableBase
	{
		private string FURL;
		private string FHost;
		/// <summary>
		/// Port taken from the URL, or 389 when the URL gives none.
		/// </summary>
		private ushort FPort;
		private string FDN;
		/// <summary>
		/// List created by the constructor, filled by the parser and freed in Destroy.
		/// </summary>
		private SBStringList.TElStringList FAttributes;
		private SBLDAPSCore.TSBLDAPScope FScope;
		private string FFilter;
		private string FExtensions;
		
		/// <summary>
		/// Parses LDAP URL.
		/// </summary>
		/// 
		/// <param name="URL">
		/// LDAP URL.
		/// </param>
		/// 
		/// <param name="vHost">
		/// Host part of LDAP URL.
		/// </param>
		/// 
		/// <param name="vPort">
		/// Port part of LDAP URL.
		/// </param>
		/// 
		/// <param name="vDN">
		/// DN name part of LDAP URL.
		/// </param>
		/// 
		/// <param name="vAttributes">
		/// Attributes listing of LDAP URL.
		/// </param>
		/// 
		/// <param name="vScope">
		/// Scope information of LDAP URL.
		/// </param>
		/// 
		/// <param name="vFilter">
		/// Filter part of LDAP URL.
		/// </param>
		/// 
		/// <param name="vExtensions">
		/// Extensions part of LDAP URL.
		/// </param>
		private void ParseLdapUrl(string URL, ref string vHost, ref ushort vPort, ref string vDN, ref SBStringList.TElStringList vAttributes, ref SBLDAPSCore.TSBLDAPScope vScope, ref string vFilter, ref string vExtensions)
		{
		    string Scheme = "";
		    string Username = "";
		    string Password = "";
			string Path = "";
			string Query = "";
			string Fragment = "";
			
			if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "URL: " + URL);
			}
			
			SBStringList.TElStringList URLParts = new SBStringList.TElStringList();
			
			try
			{
				// The generic URL parser fills host and port directly; of its other outputs, only
				// the scheme, path and fragment are used below.
				SBStrUtils.__Global.ParseURL(URL, true, ref Scheme, ref Username, ref Password, ref vHost, ref vPort, ref Path, ref Query, ref Fragment);
			
				if (vPort == 0)
				{
					vPort = (ushort)389;
				}
				
				// The scheme is upper-cased before comparing, so "ldap" and "LDAP" both pass and
				// any other scheme is rejected.
				if (Scheme.ToUpper() != "LDAP")
				{
					throw new SBLDAPSCore.EElLDAPSClientError(84, "Invalid LDAP URL %s", URL);
				}
				
				// Drops the leading slash so that the first field starts with the DN itself.
				if ((Path != null ? Path.Length : 0) > 0 && (Path[0] == '/'))
				{
					Path = SBStrUtils.__Global.StringRemove(Path, 0, 1);
				}
				
				// Path and fragment are joined and split on '?' into up to five fields: DN,
				// attributes, scope, filter and extensions. For example, "cn=CA?cn,mail?sub" gives
				// three fields.
				__Global.Split(Path + Fragment, '?', new char[]{}, ref URLParts);
				
				int len = URLParts.Count;
				
				// Fewer than one field or more than five makes the URL invalid.
				if (!((len >= 1) && (len <= 5)))
				{
					throw new SBLDAPSCore.EElLDAPSClientError(84, "Invalid LDAP URL %s", URL);
				}
				
				vDN = URLParts[0];
				
				if (URLParts.Count >= 2)
				{
					// The attributes field is split on commas into the caller's list.
					__Global.Split(URLParts[1], ',', new char[]{' '}, ref vAttributes);
				}
				else
				{
					// Without an attributes field, the list gets certificateRevocationList as its
					// only entry.
					Attributes.Add("certificateRevocationList");
				}
				
				if (URLParts.Count >= 3)
				{
					// Scope words are matched exactly and case-sensitively; any other text is
					// invalid, and a missing field means base scope.
					if (URLParts[2] == "base")
					{
						vScope = SBLDAPSCore.TSBLDAPScope.scBase;
					}
					else if (URLParts[2] == "one")
					{
						vScope = SBLDAPSCore.TSBLDAPScope.scOneLevel;
					}
					else if (URLParts[2] == "sub")
					{
						vScope = SBLDAPSCore.TSBLDAPScope.scSubTree;
					}
					else
					{
						throw new SBLDAPSCore.EElLDAPSClientError(84, "Invalid LDAP URL %s", URL);
					}
				}
				else
				{
					vScope = SBLDAPSCore.TSBLDAPScope.scBase;
				}
				
				if (URLParts.Count >= 4)
				{
					vFilter = URLParts[3];
					len = (vFilter != null ? vFilter.Length : 0);
					
					// Adds parentheses when the filter is non-empty and neither starts with '('
					// nor ends with ')'. For example, "cn=x" becomes "(cn=x)".
					if ((len > 0) && (vFilter[0] != '(') && (vFilter[len - 1] != ')'))
					{
						vFilter = "(" + vFilter + ")";
					}
				}
				
				// Extensions are set only when all five fields are present.
				if (URLParts.Count == 5)
				{
					vExtensions = URLParts[4];
				}
			}
			finally
			{
				object _URLParts = URLParts;
				SBUtils.__Global.FreeAndNil(ref _URLParts);
				URLParts = (SBStringList.TElStringList)(_URLParts);
				// Clears the local URL pieces, the user name and password included, whether
				// parsing succeeded or threw.
				Scheme = "";
				Username = "";
				Password = "";
				Path = "";
				Query = "";
				Fragment = "";
			}
			
			if ((SBDumper.__Global.Dumper != null) && ((int)(SBDumper.__Global.Dumper.Level) != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vHost: " + vHost);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vPort: " + SBStrUtils.__Global.IntToStr(vPort));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vDN: " + vDN);
				
				if (vAttributes != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vAttributes: " + SBStrUtils.__Global.IntToStr(vAttributes.Count));
					
					for (int i = 0; i < vAttributes.Count; i++)
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", vAttributes[i]);
					}
				}
				
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vScope: " + SBStrUtils.__Global.IntToStr((int)(vScope)));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vFilter: " + vFilter);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPSClient", "TElLDAPURL", "ParseLdapUrl", "vExtensions: " + vExtensions);
			}
		}

		public TElLDAPURL(string URL) : base()
		{
			FURL = URL;
			// Defaults are set before parsing, so fields the URL leaves out keep empty strings and
			// base scope.
			FAttributes = new SBStringList.TElStringList();
			FHost = "";
			FDN = "";
			FFilter = "";
			FExtensions = "";
			FScope = SBLDAPSCore.TSBLDAPScope.scBase;
			// The URL is decoded before parsing, so the split on '?' and ',' works on the decoded
			// text.
			ParseLdapUrl(SBEncoding.__Global.URLDecode(URL, false), ref FHost, ref FPort, ref FDN, ref FAttributes, ref FScope, ref FFilter, ref FExtensions);
		}

		public override void Destroy()
		{
			object _FAttributes = FAttributes;
			// Frees the attribute list and blanks the stored strings before the base cleanup.
			SBUtils.__Global.FreeAndNil(ref _FAttributes);
			FAttributes = (SBStringList.TElStringList)(_FAttributes);
			FHost = "";
			FDN = "";
			FFilter = "";
			FExtensions = "";
			base.Destroy();
		}
		
		/// <summary>
		/// Gets host part of LDAP URL.
		/// </summary>
		/// 
		public string Host
		{
			get { return FHost; }
		}
		
		/// <summary>
		/// Contains port number of LDAP URL.
		/// </summary>
		/// 
		public ushort Port
		{
			get { return FPort; }
		}
		
		/// <summary>
		/// Gets DN name part of LDAP URL.
		/// </summary>
		/// 
		public string DN
		{
			get { return FDN; }
		}
		
		/// <summary>
		/// Contains attributes listing of LDAP URL.
		/// </summary>
		/// 
		public SBStringList.TElStringList Attributes
		{
			// The returned list is still owned by this object and is freed when it is destroyed.
			get { return FAttributes; }
		}
		
		/// <summary>
		/// Contains scope information of LDAP URL.
		/// </summary>
		/// 
		public SBLDAPSCore.TSBLDAPScope Scope
		{
			get { return FScope; }
		}
		
		/// <summary>
		/// Gets filter part of LDAP URL.
		/// </summary>
		/// 
		public string Filter
		{
			get { return FFilter; }
		}
	}
}
