/*
 * Implements a POP3 mail client on top of an SSL-capable socket client. Open reads the server
 * greeting and keeps any "<...>" timestamp for APOP, and it can also issue CAPA. Login first
 * upgrades to TLS with STLS if configured, then picks USER/PASS, APOP or SASL and moves the state
 * from popAuthorization to popTransaction, which the message commands require. Every command goes
 * through SendCommand, which writes one CRLF-terminated line and parses the "+OK"/"-ERR" reply.
 * All reads share one byte buffer whose unread window is FBuffer[FBufferFirst..FBufferLast).
 * Multi-line replies are read line by line until a lone ".", and Close resets the buffer and the
 * per-session state.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using SBSASL;
using SBTypes;
using SBUtils;
using SBStringList;
using SBSSLCommon;
using SBDumper;
using SBLists;

namespace SBPOP3Client
{
 	[PopulateAsyncMethods(true)]
	public class TElPOP3Client : SBSimpleSSL.TElCustomSimpleSSLClient
	{
		/// <summary>
		/// Decides whether Open (capaBeforeLogin), Login (capaAfterLogin) or both (capaBoth, the
		/// constructor default) issue CAPA automatically.
		/// </summary>
		protected internal TSBPOP3AutoCAPAMode FAutoCAPA;

		/// <summary>
		/// Receive buffer sized by MaxLineLength plus one byte; a single server line, CRLF
		/// included, must fit in it or ReceiveBinary throws.
		/// </summary>
		protected internal Byte[] FBuffer;

		/// <summary>
		/// Index of the first unread byte in FBuffer; readers reset it and FBufferLast to 0 once
		/// the window is empty.
		/// </summary>
		protected internal int FBufferFirst;

		/// <summary>
		/// Index one past the last received byte, so FBufferLast - FBufferFirst is the count of
		/// buffered, unread bytes.
		/// </summary>
		protected internal int FBufferLast;

		/// <summary>
		/// Starts as true in the constructor and after Close, and is cleared by
		/// InternalGetCapabilities until a UIDL capability line is seen.
		/// </summary>
		protected internal bool FExtUIDLSupported;

		protected internal bool FExtUSERSupported;

		/// <summary>
		/// Set by Open only when the greeting contains a "&lt;...&gt;" timestamp;
		/// InternalGetCapabilities never touches it.
		/// </summary>
		protected internal bool FExtAPOPSupported;

		protected internal bool FExtTOPSupported;

		protected internal bool FExtRESP_CODESSupported;

		protected internal bool FExtLOGIN_DELAYSupported;

		protected internal bool FExtEXPIRESupported;

		protected internal bool FExtIMPLEMENTATIONSupported;

		protected internal bool FExtSASLSupported;

		/// <summary>
		/// Client-side SASL mechanisms kept as "Name=priority" entries, filled by SetSASLMechanism
		/// and SetSASLMechanismPriority and cleared by Close.
		/// </summary>
		protected internal TElStringList FSASLMechanismsList;

		/// <summary>
		/// Mechanism names taken from the server's "SASL" capability line, without the leading
		/// keyword.
		/// </summary>
		protected internal string[] FExtSASLMechanisms;

		protected internal TSBSASLSecurityLevel FSASLSecurityLevel;

		/// <summary>
		/// Bit mask of allowed login methods as Login dispatches them: 1 is USER/PASS, 2 is APOP, 4
		/// is SASL.
		/// </summary>
		protected internal short FAuthorizations;

		protected internal int FAuthUserPriority;

		protected internal int FAuthApopPriority;

		protected internal int FAuthSaslPriority;

		protected internal string FPassword;

		protected internal string FUsername;

		/// <summary>
		/// Seconds from the EXPIRE capability, with -1 for NEVER or when no usable number was
		/// parsed.
		/// </summary>
		protected internal int FExpire;

		protected internal bool FExpireUserChangeable;

		protected internal int FLoginDelay;

		protected internal string FImplementation;

		protected internal TSBSSLMode FSSLMode;

		protected internal TSBPOP3State FState;

		/// <summary>
		/// Greeting timestamp bytes including the angle brackets; null means APOP cannot be used
		/// and also drives ExtAPOPSupported.
		/// </summary>
		protected internal Byte[] FTimestamp;

		protected internal bool FUseSSL;

		protected internal TSBPOP3TextLineEvent FOnCapability;

		protected internal TSBPOP3LogEvent FOnLog;

		protected internal TSBProgressEvent FOnProgress;

		/// <summary>
		/// Reports each raw capability line to the OnCapability handler, if one is assigned, after
		/// the optional debug dump.
		/// </summary>
		protected internal virtual void DoCapability(string Info)
		{
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "DoCapability", "Info: " + Info);
            }
            TSBPOP3TextLineEvent eventHandler = this.FOnCapability;
            if (eventHandler != null)
            {
                eventHandler(this, Info);
            }
        }

        /// <summary>
        /// Forwards protocol traffic to OnLog; the handler is invoked only when LogNeeded reports
        /// that one is assigned.
        /// </summary>
        protected internal virtual void DoLog(TSBPOP3LogDirection Direction, string Info)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "DoLog", "Direction: " + SBStrUtils.__Global.IntToStr((int)Direction));
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "DoLog", "Info: " + Info);
            }
            if (LogNeeded())
            {
                FOnLog(this, Direction, Info);
            }
        }
        /// <summary>
        /// Asks the progress handler whether to cancel, passing Total before Current; with no
        /// handler it returns false, so transfers run to the end.
        /// </summary>
        protected internal Boolean DoProgressCancel(Int64 Current, Int64 Total)
        {
            Boolean dummy;

            Boolean result = false;
            if (FOnProgress != null)
            {
                dummy = false;
                FOnProgress(this, Total, Current, ref dummy);
                result = dummy;
            }
            return result;
        }
        /// <summary>
        /// Writes one buffered line (CRLF included) to Target and consumes it, undoing POP3
        /// dot-stuffing. For example the 7-byte line "..abc\r\n" is written as the 6 bytes
        /// ".abc\r\n".
        /// </summary>
        protected internal void CopyBinary(Stream Target, int Count)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                if (Target != null)
                {
                    SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "Mail", "SBPOP3Client", "TElPOP3Client", "CopyBinary", "Target:");
                    SBDumper.__Global.Dumper.WriteBinary(TSBDumperDetailLevel.ddlTrace, "Mail", "SBPOP3Client", "TElPOP3Client", "CopyBinary", Target);
                }
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "CopyBinary", "Count: " + SBStrUtils.__Global.IntToStr(Count));
            }
            // A zero count leaves the buffer untouched.
            if (Count == 0)
            {
                return;
            }
            // Clamps the count to the unread bytes so the write never runs past FBufferLast.
            if (Count > FBufferLast - FBufferFirst)
            {
                Count = FBufferLast - FBufferFirst;
            }
            // A leading '.' is a stuffed dot, so that byte is skipped and one byte fewer is
            // written.
            if (FBuffer[FBufferFirst] == (int)('.'))
            {
                Target.Write(FBuffer, FBufferFirst + 1, Count - 1);
            }
            else
            {
                Target.Write(FBuffer, FBufferFirst, Count);
            }
            if (LogNeeded())
            {
                // The log text leaves out the trailing CRLF, hence Count - 2.
                DoLog(TSBPOP3LogDirection.popReceived, SBUtils.__Global.StringOfBytes(FBuffer, FBufferFirst, Count - 2));
            }
            FBufferFirst += Count;
            // Rewinds an emptied window to the start so the next receive has the full buffer.
            if (FBufferFirst == FBufferLast)
            {
                FBufferFirst = 0;
                FBufferLast = 0;
            }
        }
        /// <summary>
        /// Sends CAPA and updates the extension flags from the multi-line reply. On a "-ERR" reply
        /// it returns false or throws, depending on RaiseOnFailure; otherwise it returns true.
        /// </summary>
        protected internal bool InternalGetCapabilities(Boolean RaiseOnFailure)
        {
            bool result = true;
            TElPOP3Client self = this;
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "InternalGetCapabilities", "RaiseOnFailure: " + SBUtils.__Global.SBBoolToStr(RaiseOnFailure));
            }
            String Reason;
            int k = 0;
            Int32 Number;
            String[] Parts;

            bool Status = self.SendCommand("CAPA", out Reason);
            if (!Status)
            {
                if (!RaiseOnFailure)
                {
                    return Status;
                }
                else
                {
                    throw new EElPOP3Error(108559, "Failed to get capabilities. Server says: %s", Reason);
                }

            }
            // All CAPA-derived flags are cleared before parsing, so only capabilities listed in
            // this reply stay set; FExtAPOPSupported comes from the greeting and is left alone.
            FExtUIDLSupported = false;
            FExtUSERSupported = false;
            FExtTOPSupported = false;
            FExtRESP_CODESSupported = false;
            FExtLOGIN_DELAYSupported = false;
            FExtEXPIRESupported = false;
            FExpire = -1;
            FExpireUserChangeable = false;
            FExtIMPLEMENTATIONSupported = false;
            FExtSASLSupported = false;
            for (;;)
            {
                Reason = self.ReceiveLine();
                // A line holding only "." ends the multi-line reply.
                if (Reason == ".")
                {
                    break;
                }
                DoCapability(Reason);
                if (SBStrUtils.__Global.StringEquals(Reason, "USER", true))
                {
                    FExtUSERSupported = true;
                }
                else
                {
                    if (SBStrUtils.__Global.StringEquals(Reason, "UIDL", true))
                    {
                        FExtUIDLSupported = true;
                    }
                    else
                    {
                        if (SBStrUtils.__Global.StringEquals(Reason, "TOP", true))
                        {
                            FExtTOPSupported = true;
                        }
                        else
                        {
                            if (SBStrUtils.__Global.StringEquals(Reason, "RESP-CODES", true))
                            {
                                FExtRESP_CODESSupported = true;
                            }
                            else
                            {
                                if (SBStrUtils.__Global.StringStartsWith(Reason, "LOGIN-DELAY ", true))
                                {
                                    FExtLOGIN_DELAYSupported = true;
                                    // The value starts after the 11 characters of "LOGIN-DELAY";
                                    // trimmed text that is not an integer gives 0, so "LOGIN-DELAY
                                    // 900" yields 900.
                                    FLoginDelay = SBStrUtils.__Global.StrToIntDef(SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(Reason, 11)), 0);
                                }
                                else
                                {
                                    if (SBStrUtils.__Global.StringStartsWith(Reason, "EXPIRE ", true))
                                    {
                                        // The EXPIRE line is split on spaces: "EXPIRE NEVER" gives
                                        // two parts and FExpire -1, "EXPIRE 30" gives 30, and
                                        // "EXPIRE 30 USER" gives 30 plus FExpireUserChangeable.
                                        Parts = SBStrUtils.__Global.StringSplit(Reason, (char)(' '), true);
                                        if ((((System.Array)Parts)!= null ? ((System.Array)Parts).Length : 0) == 2)
                                        {
                                            if (SBStrUtils.__Global.StringEquals(Parts[1], "NEVER", true))
                                            {
                                                FExpire = -1;
                                            }
                                            else
                                            {
                                                // Negative or non-numeric values leave FExpire at
                                                // its reset value of -1.
                                                if (SBStrUtils.__Global.TryStrToInt(Parts[1], out Number) && (Number >= 0))
                                                {
                                                    FExpire = Number;
                                                }
                                            }

                                            FExtEXPIRESupported = (FExpire < 0) ? (FExpire == -1) : true;
                                        }
                                        else
                                        {
                                            if ((((System.Array)Parts)!= null ? ((System.Array)Parts).Length : 0) >= 3)
                                            {
                                                if (SBStrUtils.__Global.TryStrToInt(Parts[1], out Number) && (Number >= 0))
                                                {
                                                    FExpire = Number;
                                                }

                                                if (SBStrUtils.__Global.StringEquals(Parts[2], "USER", true))
                                                {
                                                    FExpireUserChangeable = true;
                                                }

                                                // When no non-negative number was parsed, support is
                                                // set only if the third part is USER, because result
                                                // is still true at this point.
                                                FExtEXPIRESupported = (FExpire < 0) ? (FExpireUserChangeable == result) : true;
                                            }

                                        }

                                        SBUtils.__Global.ReleaseArray(ref Parts);
                                    }
                                    else
                                    {
                                        if (SBStrUtils.__Global.StringStartsWith(Reason, "IMPLEMENTATION ", true))
                                        {
                                            FExtIMPLEMENTATIONSupported = true;
                                            // Keeps the server's text after the 14 characters of
                                            // "IMPLEMENTATION", trimmed.
                                            FImplementation = SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(Reason, 14));
                                        }
                                        else
                                        {
                                            if (SBStrUtils.__Global.StringStartsWith(Reason, "SASL ", true))
                                            {
                                                FExtSASLSupported = true;
                                                Parts = SBStrUtils.__Global.StringSplit(Reason, (char)(' '), true);
                                                // One slot fewer than the split parts, because part
                                                // 0 is the "SASL" keyword; "SASL PLAIN LOGIN" stores
                                                // PLAIN and LOGIN.
                                                SBUtils.__Global.SetLength(ref this.FExtSASLMechanisms, (((System.Array)Parts)!= null ? ((System.Array)Parts).Length : 0) - 1);
                                                for (k = 0, Number = ((System.Array)this.FExtSASLMechanisms != null ? ((System.Array)this.FExtSASLMechanisms).Length : 0) - 1; k <= Number; k++)
                                                {
                                                    this.FExtSASLMechanisms[k] = Parts[k + 1];
                                                }

                                                SBUtils.__Global.ReleaseArray(ref Parts);
                                            }

                                        }

                                    }

                                }

                            }

                        }

                    }

                }

                SBUtils.__Global.ReleaseString(ref Reason);
            }
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "InternalGetCapabilities", "Result: " + SBUtils.__Global.SBBoolToStr(Status));
            }
            return Status;
        }
        /// <summary>
        /// Logs in with APOP: sends the username and the MD5 digest of the greeting timestamp
        /// followed by the password, as POP3 APOP defines. The method requires popAuthorization and
        /// moves to popTransaction only on "+OK"; a "-ERR" reply raises with the server text.
        /// </summary>
        protected internal void LoginAPOP()
		{
			TElPOP3Client self = this;
			SBMD.TMD5Context Context = new SBMD.TMD5Context();
			Byte[] APass;
            TMessageDigest128 Digest;
			String Reply = null, APass_str;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "LoginAPOP", "FState: " + SBStrUtils.__Global.IntToStr((int)FState));
			}
			if (FState != TSBPOP3State.popAuthorization)
			{
				__Global.RaiseInvalidStateError(FState);
			}
            SBMD.__Global.InitializeMD5(ref Context);

            // With no timestamp or an empty password, that part simply adds nothing to the hash.
            int TimestampLen = FTimestamp != null ? FTimestamp.Length : 0;
            if (TimestampLen > 0)
			{
                SBMD.__Global.HashMD5(ref Context, FTimestamp, (uint)TimestampLen);
			}
			APass = SBUtils.__Global.BytesOfString(self.Password);
            int PassLen = APass != null ? APass.Length : 0;
            if (PassLen > 0)
			{
                SBMD.__Global.HashMD5(ref Context, APass, (uint)PassLen);
				// The password byte copy is released once it has been hashed.
				SBUtils.__Global.ReleaseArray(ref APass, true);
			}
			Digest = SBMD.__Global.FinalizeMD5(ref Context);
			// The 16-byte digest is sent in its text form as the second APOP argument.
			APass_str = SBUtils.__Global.DigestToStr128(Digest, true);
			try
			{
				if (!self.SendCommand("APOP " + self.Username + " " + APass_str, out Reply))
				{
					throw new EElPOP3Error(108555, "Authorization failed. Server says: %s", Reply);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseString(ref APass_str);
				SBUtils.__Global.ReleaseString(ref Reply);
			}
			FState = TSBPOP3State.popTransaction;
		}

        /// <summary>
        /// Logs in with USER then PASS, each as a separate command. Either "-ERR" aborts with the
        /// server's text, and popTransaction is set only after both succeed.
        /// </summary>
        protected internal void LoginUSER()
        {
            TElPOP3Client self = this;
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "LoginUSER", "FState: " + SBStrUtils.__Global.IntToStr((int)FState));
            }
            if (FState != TSBPOP3State.popAuthorization)
            {
                __Global.RaiseInvalidStateError(FState);
            }
            String Reply = null;
            try
            {
                if (!self.SendCommand("USER " + self.Username, out Reply))
                {
                    throw new EElPOP3Error(108555, "Authorization failed. Server says: %s", Reply);
                }
                SBUtils.__Global.ReleaseString(ref Reply);
                if (!self.SendCommand("PASS " + self.Password, out Reply))
                {
                    throw new EElPOP3Error(108555, "Authorization failed. Server says: %s", Reply);
                }
            }
            finally
            {
                SBUtils.__Global.ReleaseString(ref Reply);
            }
            FState = TSBPOP3State.popTransaction;
        }
        /// <summary>
        /// Runs a SASL exchange with AUTH. It chooses a mechanism that both sides support, sends an
        /// optional initial response, then answers each "+ " continuation with base64 data until
        /// the SASL client reports Complete. The final line must then parse as "+OK".
        /// </summary>
        protected internal void LoginSASL()
		{
            int i;
			String Request_, TController;
            Byte[] ReplyData, RequestData;
			TElPOP3Client self = this;
			TElSASLClient SASLClient;
			TElStringList SupportedMechanisms = new TElStringList();
			String[] CommonMechanisms;
			ReplyData = null;
			RequestData = null;
			try
			{
				for (i = 0; i <= ((System.Array)this.FExtSASLMechanisms != null ? ((System.Array)this.FExtSASLMechanisms).Length : 0) - 1; i++)
				{
					SupportedMechanisms.Add(FExtSASLMechanisms[i]);
				}
				// Crosses the client's enabled list with the server's advertised names; an empty
				// result aborts before anything is sent.
				CommonMechanisms = __Global.CompareSASLLists(FSASLMechanismsList, SupportedMechanisms);
			}
			finally
			{
				Object TempObject  = SupportedMechanisms;
				SBUtils.__Global.FreeAndNil(ref TempObject);
                SupportedMechanisms = (TElStringList)TempObject;
			}
			if ((((System.Array)CommonMechanisms)!= null ? ((System.Array)CommonMechanisms).Length : 0) == 0)
			{
				throw new EElPOP3Error(108555, "No SASL mechanisms supported by both the client and the server");
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "LoginSASL", "List:");
				if (CommonMechanisms != null)
				{
					for (i = 0; i < CommonMechanisms.Length; i++)
					{
						SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "LoginSASL", CommonMechanisms[i]);
					}
				}
			}
			SASLClient = SBSASL.__Global.CreateSASLClient(CommonMechanisms);
			try
			{
				// UserName and AuthID both take the username, and Password and AccessToken both
				// take the password, so the selected mechanism finds its credentials under
				// whichever key it reads.
				SASLClient["UserName"] = self.Username;
				SASLClient["Password"] = self.Password;
				SASLClient["AuthID"] = self.Username;
				SASLClient["AccessToken"] = self.Password;
				FSASLSecurityLevel = SASLClient.SecurityLevel;
				SBUtils.__Global.SetLength(ref ReplyData, 0);
				SBUtils.__Global.SetLength(ref RequestData, 0);
				// The first ProcessChallenge call with empty input yields the mechanism's initial
				// response, if it has one.
				SASLClient.ProcessChallenge(ReplyData, out RequestData);
				// No initial data means a bare "AUTH mechanism" line, and the server starts the
				// challenges.
				if ((((System.Array)RequestData)!= null ? ((System.Array)RequestData).Length : 0) == 0)
				{
					Request_ = "AUTH " + SASLClient.MechanismName;
					self.SendText(Request_ + "\r\n");
					DoLog(TSBPOP3LogDirection.popSent, Request_);
					SBUtils.__Global.ReleaseString(ref Request_);
				}
				else
				{
					if (!SBStrUtils.__Global.StringEquals(SASLClient.MechanismName, "NTLM", true))
					{
						// For every mechanism except NTLM the initial response is sent
						// base64-encoded on the AUTH line itself.
						Request_ = "AUTH " + SASLClient.MechanismName + " " + SBEncoding.__Global.Base64EncodeArray(RequestData, false);
						SBUtils.__Global.ReleaseArray(ref RequestData);
						self.SendText(Request_ + "\r\n");
						DoLog(TSBPOP3LogDirection.popSent, Request_);
						SBUtils.__Global.ReleaseString(ref Request_);
					}
					else
					{
						// NTLM sends "AUTH NTLM" alone, waits for a "+ " continuation, and only
						// then sends its initial message as a separate line.
						Request_ = "AUTH NTLM";
						self.SendText(Request_ + "\r\n");
						DoLog(TSBPOP3LogDirection.popSent, Request_);
						SBUtils.__Global.ReleaseString(ref Request_);
						TController = self.ReceiveLine();
						if (!SBStrUtils.__Global.StringStartsWith(TController, "+ "))
						{
							throw new EElPOP3Error(108552, "Invalid format of server reply: %s", TController);
						}
						Request_ = SBEncoding.__Global.Base64EncodeArray(RequestData, false);
						self.SendText(Request_ + "\r\n");
						DoLog(TSBPOP3LogDirection.popSent, Request_);
						SBUtils.__Global.ReleaseString(ref Request_);
					}
				}
				// Each pass needs a "+ " line; anything else, including an early "-ERR", raises an
				// invalid-format error.
				TController = self.ReceiveLine();
				while (!SASLClient.Complete)
				{
					if (!SBStrUtils.__Global.StringStartsWith(TController, "+ "))
					{
						throw new EElPOP3Error(108552, "Invalid format of server reply: %s", TController);
					}
					// The challenge is the base64 text after the two-character "+ " prefix.
					ReplyData = SBEncoding.__Global.Base64DecodeArray(SBStrUtils.__Global.StringSubstring(TController, 2));
					SBUtils.__Global.ReleaseString(ref TController);
					SASLClient.ProcessChallenge(ReplyData, out RequestData);
					SBUtils.__Global.ReleaseArray(ref ReplyData);
					Request_ = SBEncoding.__Global.Base64EncodeArray(RequestData, false);
					SBUtils.__Global.ReleaseArray(ref RequestData);
					self.SendText(Request_ + "\r\n");
					DoLog(TSBPOP3LogDirection.popSent, Request_);
					SBUtils.__Global.ReleaseString(ref Request_);
					TController = self.ReceiveLine();
				}
				// Once the mechanism is complete, the pending line is the server's final verdict.
				if (!self.ParseReply(TController, out Request_))
				{
					throw new EElPOP3Error(108555, "Authorization failed. Server says: %s", Request_);
				}
				FState = TSBPOP3State.popTransaction;
				SBUtils.__Global.ReleaseString(ref TController);
				SBUtils.__Global.ReleaseString(ref Request_);
			}
			finally
			{
				// The SASL client is freed on both success and failure.
				Object TempObject1 = SASLClient;
				SBUtils.__Global.FreeAndNil(ref TempObject1);
                SASLClient = (TElSASLClient)TempObject1;
			}
		}
		/// <summary>
		/// True when an OnLog handler is assigned; callers use it to skip building log text nobody
		/// will receive.
		/// </summary>
		protected internal virtual bool LogNeeded()
		{
			bool result = FOnLog != null;
			return result;
		}
		/// <summary>
		/// Splits a single-line reply into success and the reason text. For example "-ERR no such
		/// message" returns false with Reason "no such message", and a bare "+OK" returns true with
		/// an empty reason.
		/// </summary>
		protected internal bool ParseReply(string Reply, out String Reason)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "ParseReply", "Reply: " + Reply);
			}
			// An empty line cannot be a status reply, so it raises instead of returning.
			if (SBStrUtils.__Global.StringIsEmpty(Reply))
			{
				throw new EElPOP3Error(108551, "Server reply cannot be empty");
			}
			Reason = SBStrUtils.__Global.EmptyString;
			bool result;
			if (SBStrUtils.__Global.StringStartsWith(Reply, "+OK"))
			{
				result = true;
				if ((Reply != null ? Reply.Length : 0) == 3)
				{
					return result;
				}
				Reason = SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(Reply, 3));
			}
			else
			{
				if (SBStrUtils.__Global.StringStartsWith(Reply, "-ERR"))
				{
					result = false;
					if ((Reply != null ? Reply.Length : 0) == 4)
					{
						return result;
					}
					Reason = SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(Reply, 4));
				}
				else
				{
					// A line starting with neither status prefix is a protocol error, not a failed
					// command.
					throw new EElPOP3Error(108552, "Invalid format of server reply: %s", Reply);
				}
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "ParseReply", "Reason: " + Reason);
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "ParseReply", "Result: " + SBUtils.__Global.SBBoolToStr(result));
			}
			return result;
		}
		/// <summary>
		/// Waits until a full CRLF-terminated line is buffered and returns its length, CRLF
		/// included, without consuming it. For example, with FBufferFirst 5 and "+OK\r\n" stored at
		/// bytes 5 to 9, the CR at 8 gives 8 - 5 + 2 = 5.
		/// </summary>
		protected internal int ReceiveBinary()
		{
			int i, Pos;
			TElPOP3Client self = this;
			for (;;)
			{
                int LineLength;
                if (FBufferLast - FBufferFirst >= 2)
				{
					// The code treats Pos as an index into FBuffer, hence the subtraction of
					// FBufferFirst.
					Pos = __Global.CRLFPos(FBuffer, FBufferFirst, FBufferLast - FBufferFirst);
					if (Pos >= 0)
					{
						LineLength = Pos - FBufferFirst + 2;
						return LineLength;
					}
				}
				// A full buffer starting at 0 with no CRLF means the line is longer than
				// MaxLineLength allows.
				if ((FBufferLast == (((FBuffer)!= null ? ((FBuffer).Length) : 0))) && (FBufferFirst == 0))
				{
					throw new EElPOP3Error(108554, "Server response contains too long line");
				}
				// When fewer than 10 bytes are free and some bytes were already consumed, the
				// unread data moves to the front to make room.
				if (((((FBuffer)!= null ? ((FBuffer).Length) : 0)) - FBufferLast < 10) && (FBufferFirst > 0))
				{
					Array.Copy(FBuffer, FBufferFirst, FBuffer, 0, FBufferLast - FBufferFirst);
					FBufferLast = FBufferLast - FBufferFirst;
					FBufferFirst = 0;
				}
				i = (((FBuffer)!= null ? ((FBuffer).Length) : 0)) - FBufferLast;
                // Reads as much as fits after FBufferLast and extends the window by the count
                // received.
                i = self.ReceiveData(FBuffer, FBufferLast, i, false);
				FBufferLast = FBufferLast + i;
			}
		}

        /// <summary>
        /// Returns the next line as text without its CRLF, logs it and consumes it from the buffer.
        /// </summary>
        protected internal string ReceiveLine()
        {
            TElPOP3Client self = this;
            int i;
            String result;
            i = self.ReceiveBinary();
            result = SBUtils.__Global.StringOfBytes(FBuffer, FBufferFirst, i - 2);
            DoLog(TSBPOP3LogDirection.popReceived, result);
            FBufferFirst += i;
            if (FBufferFirst == FBufferLast)
            {
                FBufferFirst = 0;
                FBufferLast = 0;
            }
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "ReceiveLine", "Result: " + result);
            }
            return result;
        }
        /// <summary>
        /// Sends one command line and returns whether the reply was "+OK", with the reply text in
        /// Reason. It raises on a closed connection, an empty reply or a malformed reply.
        /// </summary>
        protected internal Boolean SendCommand(string Command, out String Reason)
        {
            String Reply;
            TElPOP3Client self = this;
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "SendCommand", "Command: " + Command);
            }
            if (!self.Active)
            {
                throw new EElPOP3Error(108545, "Cannot perform this operation on closed connection");
            }
            self.SendText(Command + "\r\n");
            DoLog(TSBPOP3LogDirection.popSent, Command);
            Reply = self.ReceiveLine();
            bool result = self.ParseReply(Reply, out Reason);
            SBUtils.__Global.ReleaseString(ref Reply);
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "SendCommand", "Reason: " + Reason);
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "SendCommand", "Result: " + SBUtils.__Global.SBBoolToStr(result));
            }
            return result;
        }
        /// <summary>
        /// Upgrades an explicit-mode connection: STLS must succeed before the TLS handshake in
        /// StartTLS. Capabilities are then read again without raising, because
        /// InternalGetCapabilities replaces the list read over the plain connection.
        /// </summary>
        protected internal void EstablishSSLSession()
		{
			String Reply;
			TElPOP3Client self = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "Mail", "SBPOP3Client", "TElPOP3Client", "EstablishSSLSession", "FState: " + SBStrUtils.__Global.IntToStr((int)FState));
			}
			if (FState != TSBPOP3State.popAuthorization)
			{
				__Global.RaiseInvalidStateError(FState);
			}
			if (!self.SendCommand("STLS", out Reply))
			{
				throw new EElPOP3Error(108560, "Failed to establish SSL session. Server says: %s", Reply);
			}
			SBUtils.__Global.ReleaseString(ref Reply);
			StartTLS();
			self.InternalGetCapabilities(false);
		}
		/// <summary>
		/// Resizes the receive buffer to NewValue + 1 bytes; the constructor's 10000 gives 10001
		/// bytes. A size below 1000 after the increment raises, and unread bytes are moved to the
		/// start of the new buffer.
		/// </summary>
		protected internal void SetMaxLineLength(int NewValue)
		{
			int Size;
			Byte[] NewBuffer = null;
			Size = ((FBuffer)!= null ? ((FBuffer).Length) : 0);
			NewValue = NewValue + 1;
			if (Size != NewValue)
			{
				if (NewValue < 1000)
				{
					throw new EElPOP3Error(108548, "Line length cannot be lesst then 1000 octets");
				}
				// An empty window can simply be resized and rewound.
				if (FBufferFirst == FBufferLast)
				{
					SBUtils.__Global.SetLength(ref FBuffer, NewValue);
					FBufferFirst = 0;
					FBufferLast = 0;
				}
				else
				{
					// Shrinking must still leave room for the bytes already received.
					if (FBufferLast - FBufferFirst > NewValue)
					{
						throw new EElPOP3Error(108549, "Buffer of the specified size cannot hold the already received data");
					}
					SBUtils.__Global.SetLength(ref NewBuffer, NewValue);
					Array.Copy(FBuffer, FBufferFirst, NewBuffer, 0, FBufferLast - FBufferFirst);
					FBuffer = NewBuffer;
					NewBuffer = null;
					FBufferLast = FBufferLast - FBufferFirst;
					FBufferFirst = 0;
				}
			}
		}
		/// <summary>
		/// Changes the SSL mode only while disconnected. Switching away from implicit on port 995
		/// moves to 110, and switching away from explicit on port 110 moves to 995; any other port
		/// is kept.
		/// </summary>
		protected internal void SetSSLMode(TSBSSLMode Value)
		{
			TElPOP3Client self = this;
			if (self.Active)
			{
				throw new EElPOP3Error(108546, "Cannot perform this operation on open connection");
			}
			if (FSSLMode != Value)
			{
				if ((FSSLMode == TSBSSLMode.smImplicit) && (Port == 995))
				{
					Port = 110;
				}
				else
				{
					if ((FSSLMode == TSBSSLMode.smExplicit) && (Port == 110))
					{
						Port = 995;
					}
				}
				FSSLMode = Value;
				// The FClient flag is set only in implicit mode; explicit mode starts in plain
				// text and uses STLS later.
				FClient.Enabled = FSSLMode == TSBSSLMode.smImplicit;
			}
		}
        /// <summary>
        /// Requires an open connection and reports whether the greeting carried an APOP timestamp.
        /// </summary>
        protected internal Boolean GetExtAPOPSupported()
        {
            TElPOP3Client self = this;
            if (!self.Active)
            {
                throw new EElPOP3Error(108545, "Cannot perform this operation on closed connection");
            }
            return FTimestamp != null;
        }
        /// <summary>
        /// Enabling an unknown name adds it as "Name=0"; enabling an existing name or disabling an
        /// absent one does nothing.
        /// </summary>
        protected internal void SetSASLMechanism(string Name, Boolean Value)
        {
            int Index = FSASLMechanismsList.IndexOfName(Name);
            if ((Index == -1) && Value)
            {
                FSASLMechanismsList.Add(Name + "=0");
            }
            if ((Index >= 0) && !Value)
            {
                FSASLMechanismsList.RemoveAt(Index);
            }
        }
        /// <summary>
        /// Only changes names already enabled: the entry is removed and re-added as "Name=Value",
        /// so "PLAIN=0" with 5 becomes "PLAIN=5" at the end of the list.
        /// </summary>
        protected internal void SetSASLMechanismPriority(string Name, int Value)
        {
            int idx;

            idx = FSASLMechanismsList.IndexOfName(Name);
            if (idx >= 0)
            {
                FSASLMechanismsList.RemoveAt(idx);
                FSASLMechanismsList.Add(Name + "=" + SBStrUtils.__Global.IntToStr(Value));
            }
        }
		/// <summary>
		/// Maps a method bit to its priority; any value other than 1, 2 or 4 gives 0.
		/// </summary>
		protected internal int GetAuthPriority(short Auth)
		{
			switch (Auth)
			{
				case 1:
					return FAuthUserPriority;
				case 2:
					return FAuthApopPriority;
				case 4:
					return FAuthSaslPriority;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Values other than 1, 2 or 4 are ignored.
		/// </summary>
		protected internal void SetAuthPriority(short Auth, int Value)
		{
			switch (Auth)
			{
				case 1:
					FAuthUserPriority = Value;
					break;
				case 2:
					FAuthApopPriority = Value;
					break;
				case 4:
					FAuthSaslPriority = Value;
					break;
			}
		}
		protected internal Boolean GetAuthorization(short Auth)
		{
			// Every bit in Auth must be set: with FAuthorizations 3, Auth 2 gives true but Auth 6
			// gives false because 3 & 6 is 2.
			bool result = (Auth & FAuthorizations) == Auth;
			return result;
		}
		protected internal void SetAuthorization(short Auth, bool Value)
		{
			if (Value)
			{
				FAuthorizations = (short)(FAuthorizations | Auth);
			}
			else
			{
				FAuthorizations = (short)(FAuthorizations & ~Auth);
			}
		}
		/// <summary>
		/// Defaults: port 110, explicit SSL mode, a 10000-byte line limit, and only USER/PASS
		/// allowed. Priorities are 1 for USER, 2 for APOP and 3 for SASL.
		/// </summary>
		public TElPOP3Client()
		{
			TElPOP3Client self = this;
			FAutoCAPA = TSBPOP3AutoCAPAMode.capaBoth;
			FBufferFirst = 0;
			FBufferLast = 0;
			FExtUIDLSupported = true;
			FExtUSERSupported = true;
			FTimestamp = null;
			// Goes through the setter, which allocates FBuffer because its size is still 0.
			self.MaxLineLength = 10000;
			FPort = 110;
			FPassword = SBStrUtils.__Global.EmptyString;
			FUsername = SBStrUtils.__Global.EmptyString;
			FImplementation = SBStrUtils.__Global.EmptyString;
			self.SSLMode = TSBSSLMode.smExplicit;
			FSASLMechanismsList = new TElStringList();
			FAuthorizations = 1;
			self.SetAuthPriority(1, 1);
			self.SetAuthPriority(2, 2);
			self.SetAuthPriority(4, 3);
		}

		/// <summary>
		/// Frees the SASL list and releases the buffers and credential strings before the base
		/// teardown.
		/// </summary>
		public override void Destroy()
		{
			Object TempObject = FSASLMechanismsList;
			SBUtils.__Global.FreeAndNil(ref TempObject);
            FSASLMechanismsList = (TElStringList)TempObject;
			SBUtils.__Global.ReleaseArray(ref FBuffer);
			SBUtils.__Global.ReleaseArray(ref FTimestamp);
			SBUtils.__Global.ReleaseString(ref FPassword, true);
			SBUtils.__Global.ReleaseString(ref FUsername);
			SBUtils.__Global.ReleaseString(ref FImplementation);
			base.Destroy();
		}
        /// <summary>
        /// Unless Silent is set, sends QUIT first. If the exception handler does not ask to
        /// rethrow, a failure here downgrades to a silent close. Afterwards the per-session state
        /// goes back to constructor defaults and the SASL mechanism list is emptied.
        /// </summary>
        public override void Close(Boolean Silent = false)
        {
            String Reply = null;
            TElPOP3Client self = this;
            if (!Silent)
            {
                try
                {
                    self.SendCommand("QUIT", out Reply);
                }
                catch (System.Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    {
                        throw;
                    }
                    else
                    {
                        Silent = true;
                    }

                }

                SBUtils.__Global.ReleaseString(ref Reply);
            }

            base.Close(Silent);
            FExtUIDLSupported = true;
            FExtUSERSupported = true;
            FTimestamp = null;
            FBufferFirst = 0;
            FBufferLast = 0;
            FState = TSBPOP3State.popAuthorization;
            // Zeroes the buffer contents after the window has been reset.
            Array.Clear(FBuffer, 0, FBuffer.Length);
            FSASLMechanismsList.Clear();
        }


        /// <summary>
        /// Marks a message for deletion with DELE; needs popTransaction and raises with the server
        /// text on "-ERR".
        /// </summary>
        public void DeleteMessage(int Index)
        {
            String Reason, _params;
            TElPOP3Client self = this;
            if (FState != TSBPOP3State.popTransaction)
            {
                __Global.RaiseInvalidStateError(FState);
            }


            _params = "DELE " + Index.ToString();
            if (!self.SendCommand(_params, out Reason))
            {
                throw new EElPOP3Error(108557, "Failed to delete the message #%d. Server says: %s", Index, Reason);
            }
        }

        public void GetMessageIDList(ref TSBPOP3MessageID[] List)
        {
            TElPOP3Client self = this;
            List = self.GetMessageIDList();
        }
        /// <summary>
        /// Issues UIDL and reads "number id" lines until "." into an array in server order. For
        /// example "3 abc" becomes Index 3 with ID "abc".
        /// </summary>
        public TSBPOP3MessageID[] GetMessageIDList()
        {
            TElPOP3Client self = this;
            object temp_object;
            if (FState != TSBPOP3State.popTransaction)
            {
                __Global.RaiseInvalidStateError(FState);
            }

            String Reason;
            if (!self.SendCommand("UIDL", out Reason))
            {
                throw new EElPOP3Error(108562, "Failed to get all IDs. Server says: %s", Reason);
            }
            SBUtils.__Global.ReleaseString(ref Reason);

            int i;
            int j;
            int Index;

            TSBPOP3MessageID Temp;

            ArrayList List = new ArrayList();
            TSBPOP3MessageID MsgID;
            TSBPOP3MessageID[] Result = new TSBPOP3MessageID[0];

            try
            {
                // i counts reply lines only so that error messages can name the failing line.
                i = 1;
                for (;;)
                {
                    Reason = self.ReceiveLine();
                    if (SBStrUtils.__Global.StringEquals(Reason, "."))
                    {
                        break;
                    }
                    Reason = SBStrUtils.__Global.StringTrim(Reason);
                    j = SBStrUtils.__Global.StringIndexOf(Reason, ' ');
                    // A missing space (-1), or a space at position 0, means the line has no
                    // separate number and ID.
                    if (j <= 0)
                    {
                        throw new EElPOP3Error(108561, "Failed to get ID of message #%d. Server says: %s", i, Reason);
                    }
                    if (!(SBStrUtils.__Global.TryStrToInt(SBStrUtils.__Global.StringSubstring(Reason, 0, j - 0),
                        out Index)))
                    {
                        throw new EElPOP3Error(108552, "Invalid format of server reply: %s", Reason);
                    }

                    Temp = new TSBPOP3MessageID();
                    MsgID = Temp;
                    MsgID.Index = Index;
                    // Everything after the first space, with leading blanks removed, is kept as
                    // the ID.
                    MsgID.ID = Reason.Substring(j + 1).TrimStart();
                    List.Add(MsgID);
                    SBUtils.__Global.ReleaseString(ref Reason);
                    i++;
                }
                temp_object = Result;
                SBUtils.__Global.SetLength(ref temp_object, List.Count);
                Result = (TSBPOP3MessageID[])temp_object;
                for (i = 0, j = List.Count - 1; i <= j; i++)
                {
                    Result[i] = (TSBPOP3MessageID)List[i];
                }
                // Clearing the list after copying leaves the finally block nothing to dispose on
                // success, so only entries built before an error are disposed.
                List.Clear();
            }
            finally
            {
                for (i = 0, j = List.Count - 1; i <= j; i++)
                {
                    Temp = (TSBPOP3MessageID)List[i];
                    Temp.Dispose();
                }
                temp_object = List;
                SBUtils.__Global.FreeAndNil(ref temp_object);
                List = (ArrayList)temp_object;
            }
            return Result;
        }

        public void GetMessageList(ref TSBPOP3MessageSize[] List)
        {
            TElPOP3Client self = this;
            List = self.GetMessageList();
        }


        /// <summary>
        /// Issues LIST and reads "number size" lines until "." into an array. For example "2 1200"
        /// becomes Index 2 with Size 1200; a non-numeric part raises an invalid-format error.
        /// </summary>
        public TSBPOP3MessageSize[] GetMessageList()
        {
            TElPOP3Client self = this;
            int i;
            int j;
            int Index;
            long Size;

            TSBPOP3MessageSize Temp;

            object temp_object;
            if (FState != TSBPOP3State.popTransaction)
            {
                __Global.RaiseInvalidStateError(FState);
            }
            String Reason;
            if (!self.SendCommand("LIST", out Reason))
            {
                throw new EElPOP3Error(108562, "Failed to get all IDs. Server says: %s", Reason);
            }
            SBUtils.__Global.ReleaseString(ref Reason);

            ArrayList List = new ArrayList();
            TSBPOP3MessageSize Msg;

            TSBPOP3MessageSize[] ListResult = default(TSBPOP3MessageSize[]);

            try
            {
                i = 1;
                for (;;)
                {
                    Reason = self.ReceiveLine();
                    if (SBStrUtils.__Global.StringEquals(Reason, "."))
                    {
                        break;
                    }
                    Reason = SBStrUtils.__Global.StringTrim(Reason);
                    j = SBStrUtils.__Global.StringIndexOf(Reason, ' ');
                    if (j <= 0)
                    {
                        throw new EElPOP3Error(108561, "Failed to get ID of message #%d. Server says: %s", i, Reason);
                    }

                    if (!(SBStrUtils.__Global.TryStrToInt(SBStrUtils.__Global.StringSubstring(Reason, 0, j - 0),
                        out Index)))
                    {
                        throw new EElPOP3Error(108552, "Invalid format of server reply: %s", Reason);
                    }
                    if (!(SBStrUtils.__Global.TryStrToInt64(SBStrUtils.__Global.StringTrimStart(SBStrUtils.__Global.StringSubstring(Reason, j + 1)), out Size)))
                    {
                        throw new EElPOP3Error(108552, "Invalid format of server reply: %s", Reason);
                    }

                    Temp = new TSBPOP3MessageSize();
                    Msg = Temp;
                    Msg.Index = Index;
                    Msg.Size = Size;
                    List.Add(Msg);
                    i++;
                }
                temp_object = ListResult;
                SBUtils.__Global.SetLength(ref temp_object, List.Count);
                ListResult = (TSBPOP3MessageSize[])temp_object;
                for (i = 0; i <= List.Count - 1; i++)
                {
                    ListResult[i] = (TSBPOP3MessageSize)List[i];
                }
            }
            finally
            {
                temp_object = List;
                SBUtils.__Global.FreeAndNil(ref temp_object);
                List = (ArrayList)temp_object;
            }
            return ListResult;
        }
        /// <summary>
        /// Issues "LIST n" and expects a reply of "n size". The echoed number must equal Index, so
        /// "+OK 2 1200" for Index 2 returns 1200; any other shape raises an invalid-format error.
        /// </summary>
        public long GetMessageSize(int Index)
        {
            String Reason, _params;
            int Number;

            long Result;
            TElPOP3Client self = this;
            if (FState != TSBPOP3State.popTransaction)
            {
                __Global.RaiseInvalidStateError(FState);
            }

            _params = "LIST " + SBStrUtils.__Global.IntToStr(Index);
            if (!self.SendCommand(_params, out Reason))
            {
                throw new EElPOP3Error(108561, "Failed to get ID of message #%d. Server says: %s", Index, Reason);
            }

            int j = SBStrUtils.__Global.StringIndexOf(Reason, ' ');
            if ((j >= 0) && (SBStrUtils.__Global.TryStrToInt(SBStrUtils.__Global.StringSubstring(Reason, 0, j - 0),
                out Number)) && (Number == Index) && (SBStrUtils.__Global.TryStrToInt64(
                SBStrUtils.__Global.StringSubstring(Reason, j + 1), out Result)))
            {
                SBUtils.__Global.ReleaseString(ref Reason);
                return Result;
            }

            throw new EElPOP3Error(108552, "Invalid format of server reply: %s", Reason);
        }

        /// <summary>
        /// Chooses a login method and runs it, then optionally refreshes capabilities. The first
        /// candidate is SASL if it is allowed and advertised, then APOP if a timestamp was seen,
        /// then USER. Any other allowed method with a strictly higher priority replaces it. With
        /// the defaults and all methods allowed, SASL (3) beats APOP (2) and USER (1); raising USER
        /// to 5 selects USER.
        /// </summary>
        public void Login()
        {
            int AuthPriority;
            int ThisAuthPriority;
            short AuthToTry;
            TElPOP3Client self = this;
            // In explicit mode with UseSSL, TLS is negotiated before any credentials are sent.
            if (FUseSSL && (FSSLMode == TSBSSLMode.smExplicit))
            {
                self.EstablishSSLSession();
            }
            if (this.FAuthorizations == 0)
            {
                throw new EElPOP3Error(108555, "No authorization method allowed. At least one authorization method required");
            }
            if ((FExtSASLSupported && self.get_Authorization(4)))
            {
                AuthToTry = 4;
            }
            else
            {
                if ((FExtAPOPSupported && self.get_Authorization(2)))
                {
                    AuthToTry = 2;
                }
                else
                {
                    if (self.get_Authorization(1))
                    {
                        AuthToTry = 1;
                    }
                    else
                    {
                        throw new EElPOP3Error(108555, "No authorization method allowed. At least one authorization method required");
                    }

                }
            }
            AuthPriority = self.get_AuthorizationPriorities(AuthToTry);
            if (AuthToTry != 2 && FExtAPOPSupported && self.get_Authorization(2))
            {
                ThisAuthPriority = self.get_AuthorizationPriorities(2);
                if (ThisAuthPriority > AuthPriority)
                {
                    AuthToTry = 2;
                    AuthPriority = ThisAuthPriority;
                }
            }
            // USER is checked last, so a tie keeps the earlier choice.
            if ((AuthToTry != 1) && self.get_Authorization(1))
            {
                ThisAuthPriority = self.get_AuthorizationPriorities(1);
                if (ThisAuthPriority > AuthPriority)
                {
                    AuthToTry = 1;
                }
            }
            switch (AuthToTry)
            {
                case 1:
                    self.LoginUSER();
                    break;
                case 2:
                    self.LoginAPOP();
                    break;
                case 4:
                    self.LoginSASL();
                    break;
            }
            if ((FAutoCAPA == TSBPOP3AutoCAPAMode.capaAfterLogin) || (FAutoCAPA == TSBPOP3AutoCAPAMode.capaBoth))
            {
                self.InternalGetCapabilities(false);
            }
        }
        /// <summary>
        /// Checks the license and address, connects through the base class, and then reads the
        /// greeting. A "&lt;...&gt;" span in the greeting, brackets included, becomes the APOP
        /// timestamp.
        /// </summary>
        public override void Open()
        {
            String Reason;
            int TCPos, TE1Pos;
            TElPOP3Client self = this;
            SBUtils.__Global.CheckLicenseKey();
            if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(19))
            {
                throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
            }
            if (SBUtils.__Global.GetTimeLen() != 1u)
            {
                __Global.TickCounter();
            }
            if (SBStrUtils.__Global.StringIsEmpty(Address))
            {
                throw new EElPOP3Error(108550, "No POP3 server address specified");
            }
            base.Open();

            Reason = self.ReceiveLine();
            TCPos = SBStrUtils.__Global.StringIndexOf(Reason, '<');
            TE1Pos = SBStrUtils.__Global.StringIndexOf(Reason, '>');
            FExtAPOPSupported = false;
            // Both brackets must be present with '>' after '<'; otherwise APOP is reported as
            // unavailable.
            if ((TCPos >= 0) && !(TE1Pos < 0) && TE1Pos > TCPos)
            {
                FTimestamp = SBUtils.__Global.BytesOfString(SBStrUtils.__Global.StringSubstring(Reason, TCPos, TE1Pos - TCPos + 1));
                FExtAPOPSupported = true;
            }
            SBUtils.__Global.ReleaseString(ref Reason);
            if ((FAutoCAPA == TSBPOP3AutoCAPAMode.capaBeforeLogin) || (FAutoCAPA == TSBPOP3AutoCAPAMode.capaBoth))
            {
                self.InternalGetCapabilities(false);
            }
        }
        /// <summary>
        /// Sends NOOP in the transaction state; the server's answer is not checked.
        /// </summary>
        public void Noop()
        {
            String Reason;
            TElPOP3Client self = this;
            if (FState != TSBPOP3State.popTransaction)
            {
                __Global.RaiseInvalidStateError(FState);
            }

            self.SendCommand("NOOP", out Reason);
            SBUtils.__Global.ReleaseString(ref Reason);
        }

        public void Ping()
        {
            TElPOP3Client self = this;
            self.Noop();
        }


        /// <summary>
        /// Retrieves a message with RETR and copies its lines, dot-unstuffed, into Stream until the
        /// ".\r\n" terminator. If the handler cancels, the connection is closed silently and the
        /// method returns with the message only partly written.
        /// </summary>
        public void ReceiveMessage(int Index, Stream Stream)
        {
            int i;
            long Size = -1, Progress;
            String Reason, CommandLine;
            TElPOP3Client self = this;
            if (FState != TSBPOP3State.popTransaction)
            {
                __Global.RaiseInvalidStateError(FState);
            }

            // The size is fetched only for progress reporting; if that fails and the exception
            // handler does not rethrow, Size stays -1.
            if ((FOnProgress != null))
            {
                try
                {
                    Size = self.GetMessageSize(Index);
                }
                catch (System.Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    {
                        throw;
                    }

                }
            }

            CommandLine = "RETR " + SBStrUtils.__Global.IntToStr(Index);
            if (!self.SendCommand(CommandLine, out Reason))
            {
                throw new EElPOP3Error(108556, "Failed to retrive the message #%d. Server says: %s", Index, Reason);
            }
            SBUtils.__Global.ReleaseString(ref Reason);
            Progress = 0;
            for (;;)
            {
                if (self.DoProgressCancel(Progress, Size))
                {
                    self.Close(true);
                    return;
                }
                i = self.ReceiveBinary();
                // The terminator is the 3-byte line ".\r\n"; a dot-stuffed data line is longer, so
                // it is copied.
                if ((i == 3) && (FBuffer[FBufferFirst] == (int)('.')))
                {
                    DoLog(TSBPOP3LogDirection.popReceived, ".");
                    FBufferFirst += 3;
                    break;
                }

                self.CopyBinary(Stream, i);
                // Progress counts raw line bytes, CRLF and stuffed dots included.
                Progress += i;
            }
        }

        /// <summary>
        /// Sends RSET with no state check; the reply's status is not checked.
        /// </summary>
        public void Reset()
        {
            String Reason;
            TElPOP3Client self = this;
            self.SendCommand("RSET", out Reason);
        }

        public void Undelete()
        {
            TElPOP3Client self = this;
            self.Reset();
        }
        /// <summary>
        /// Write-only indexer that enables or disables a client-side SASL mechanism by name.
        /// </summary>
        [IndexerName("SASLMechanism")]
        public Boolean this[string Name]
        {
            set
            {
                TElPOP3Client self = this;
                self.SetSASLMechanism(Name, value);
            }
        }


        [SpecialName]
        public void set_SASLMechanismPriorities(string Name, int value)
        {
            TElPOP3Client self = this;
            self.SetSASLMechanismPriority(Name, value);
        }
        [SpecialName]
        public int get_AuthorizationPriorities(short Auth)
        {
            TElPOP3Client self = this;
            return self.GetAuthPriority(Auth);
        }

        [SpecialName]
        public bool get_Authorization(short Auth)
        {
            TElPOP3Client self = this;
            return self.GetAuthorization(Auth);
        }


        [SpecialName]
        public void set_Authorization(short Auth, Boolean value)
        {
            TElPOP3Client self = this;
            self.SetAuthorization(Auth, value);
        }

        /// <summary>
        /// Raises on a closed connection instead of returning a stale value.
        /// </summary>
        public Boolean ExtAPOPSupported
        {
            get
            {
                TElPOP3Client self = this;
                return self.GetExtAPOPSupported();
            }
        }

        public Boolean ExtUIDLSupported
        {
            get
            {
                return FExtUIDLSupported;
            }
        }

        public Boolean ExtUSERSupported
        {
            get
            {
                return FExtUSERSupported;
            }
        }

        public Boolean ExtTOPSupported
        {
            get
            {
                return FExtTOPSupported;
            }
        }

        public Boolean ExtRESP_CODESSupported
        {
            get
            {
                return FExtRESP_CODESSupported;
            }
        }

        public Boolean ExtLOGIN_DELAYSupported
        {
            get
            {
                return FExtLOGIN_DELAYSupported;
            }
        }

        public Boolean ExtEXPIRESupported
        {
            get
            {
                return FExtEXPIRESupported;
            }
        }

        public Boolean ExtIMPLEMENTATIONSupported
        {
            get
            {
                return FExtIMPLEMENTATIONSupported;
            }
        }

        public Boolean ExtSASLSupported
        {
            get
            {
                return FExtSASLSupported;
            }
        }

        /// <summary>
        /// -1 means NEVER or that no usable EXPIRE value was received.
        /// </summary>
        public int ExtExpire
        {
            get
            {
                return FExpire;
            }
        }

        public int ExtLoginDelay
        {
            get
            {
                return FLoginDelay;
            }
        }


        public string ExtImplementation
        {
            get
            {
                return FImplementation;
            }
        }
		public override string Address
		{
			get
			{
				return FAddress;
			}
			set
			{
				TElPOP3Client self = this;
				self.SetAddress(value);
			}
		}
		public TSBPOP3AutoCAPAMode AutoCAPA
		{
			set
			{
				FAutoCAPA = value;
			}
		}
		/// <summary>
		/// The buffer actually allocated is one byte larger than the value written here.
		/// </summary>
		public int MaxLineLength
		{
			set
			{
				TElPOP3Client self = this;
				self.SetMaxLineLength(value);
			}
		}
		public override int Port
		{
			get
			{
				return FPort;
			}
			set
			{
				TElPOP3Client self = this;
				self.SetPortValue(value);
			}
		}
		/// <summary>
		/// Changing the mode may also change Port, and it raises while connected.
		/// </summary>
		public TSBSSLMode SSLMode
		{
			set
			{
				TElPOP3Client self = this;
				self.SetSSLMode(value);
			}
		}
		public bool UseSSL
		{
			set
			{
				FUseSSL = value;
			}
		}
		public string Username
		{
			get
			{
				return FUsername;
			}
			set
			{
				FUsername = value;
			}
		}
		public string Password
		{
			get
			{
				return FPassword;
			}
			set
			{
				FPassword = value;
			}
		}

		public event TSBPOP3LogEvent OnLog
		{
			add
			{
				FOnLog = Delegate.Combine(FOnLog, value) as TSBPOP3LogEvent;
			}
			remove
			{
				FOnLog = Delegate.Remove(FOnLog, value) as TSBPOP3LogEvent;
			}
		}

		public event TSBProgressEvent OnProgress
		{
			add
			{
				FOnProgress = Delegate.Combine(FOnProgress, value) as TSBProgressEvent;
			}
			remove
			{
				FOnProgress = Delegate.Remove(FOnProgress, value) as TSBProgressEvent;
			}
		}
	}
}
