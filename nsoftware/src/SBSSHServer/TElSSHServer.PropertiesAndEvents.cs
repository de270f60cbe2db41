/*
 * Handles the server side of an SSH connection: receiving input, closing, exposing settings and
 * events, building AEAD nonces and hashing user-authentication signature data. DataAvailable runs
 * under the FSharedResource write lock. It fills FInBuffer until the byte count in FInBufferNeeded
 * has arrived, then hands control to AnalyseBuffer. Close uses the same lock to close every tunnel
 * channel before the base transport. The nonce builders share per-direction high/low counter
 * words; the GCM variant seeds them from the IV on its first call, and later calls advance them.
 * ComputeSignatureHash rebuilds and hashes the bytes a client signs for publickey or hostbased
 * authentication.
 */
using System;
using System.Runtime.CompilerServices;

namespace SBSSHServer
{
	using SBSSHCommon;

	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		public void DataAvailable()
		{
			// Takes the write lock first so buffer fields are not changed concurrently; the outer
			// finally releases it on every path, including the early return and exceptions from
			// DoReceive or AnalyseBuffer.
			FSharedResource.WaitToWrite();

			try
			{
				// Nothing is awaited, so no receive is attempted and the buffers stay untouched.
				if (FInBufferNeeded == 0)
				{
					return;
				}

				// Grows FInBuffer so the awaited bytes fit after those already collected; e.g.
				// index 5 with 16 needed requires at least 21 bytes.
				if ((FInBuffer == null ? 0 : FInBuffer.Length) < FInBufferIndex + FInBufferNeeded)
				{
					SBSSHCommon.__Global.SSHMemoryManager().ResizeArray(ref FInBuffer, FInBufferIndex + FInBufferNeeded);
				}

				// The scratch receive buffer must hold one full request of FInBufferNeeded bytes.
				if ((FRecvBuffer == null ? 0 : FRecvBuffer.Length) < FInBufferNeeded)
				{
					SBSSHCommon.__Global.SSHMemoryManager().ResizeArray(ref FRecvBuffer, FInBufferNeeded);
				}

				int toRead = 0;
				// DoReceive takes the buffer by ref and may hand back a different array, so the
				// sized buffer is remembered here.
				byte[] TempRecvBuffer = FRecvBuffer;

				try
				{
					DoReceive(ref FRecvBuffer, FInBufferNeeded, out toRead);
				}
				finally
				{
					// If DoReceive swapped the array, its data is copied back into the remembered
					// buffer and that buffer is restored, so FRecvBuffer keeps the size set above.
					// The count is first clamped to FInBufferNeeded so the copy cannot run past
					// the remembered buffer.
					if (!ReferenceEquals(TempRecvBuffer, FRecvBuffer))
					{
						if (toRead > FInBufferNeeded)
							toRead = FInBufferNeeded;

						SBUtils.__Global.SBMove(FRecvBuffer, 0, TempRecvBuffer, 0, toRead);
						FRecvBuffer = TempRecvBuffer;
					}
				}

				// Appends the received bytes at the current fill position of FInBuffer.
				SBUtils.__Global.SBMove(FRecvBuffer, 0, FInBuffer, FInBufferIndex, toRead);

				// A zero-byte read advances nothing and does not trigger analysis.
				if (toRead > 0)
				{
					FInBufferIndex += toRead;
					// Example: 16 needed and 10 read leaves 6 needed and the index 10 further on,
					// so AnalyseBuffer waits for the next call.
					FInBufferNeeded -= toRead;

					if ((SBDumper.__Global.Dumper != null) && !SBDumper.__Global.Dumper.Level.Equals(SBDumper.TSBDumperLevel.None))
					{
						// FInBufferNeeded can go negative only when more was read than requested,
						// because toRead is clamped only on the swapped-buffer path; this is
						// reported only at debug level 4.
						if ((FDebugLevel == 4) && FInBufferNeeded < 0)
						{
							DoDebug("InBufferNeeded is less than 0 (" + SBStrUtils.__Global.IntToStr(FInBufferNeeded) + ") [2]", 4);
						}
					}

					// AnalyseBuffer runs once the request is satisfied, or at once when the server
					// is already closed, even if the request is still short.
					if ((FInBufferNeeded <= 0) || (FServerState == TSSHServerState.ssClosed))
					{
						AnalyseBuffer();
					}
				}
			}
			finally
			{
				FSharedResource.Done();
			}
		}

		public override void Close(bool Forced = false)
		{
			if ((SBDumper.__Global.Dumper != null) && !SBDumper.__Global.Dumper.Level.Equals(SBDumper.TSBDumperLevel.None))
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.Close()");
			}

			// The license check runs before the lock is taken. A key that is set but lacks package
			// 14 stops Close with an exception, so nothing is closed.
			SBUtils.__Global.CheckLicenseKey();

			if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(14))
			{
				throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}

			// Closing happens under the same write lock as DataAvailable, so receiving and closing
			// do not interleave.
			FSharedResource.WaitToWrite();

			try
			{
				if ((SBDumper.__Global.Dumper != null) && !SBDumper.__Global.Dumper.Level.Equals(SBDumper.TSBDumperLevel.None))
				{
					DoDebug("Closing SSH Server", 1);
				}

				{
					// The index advances only if the slot still holds the channel just closed. If
					// Channel.Close removed it from FChannels, the next channel has shifted into
					// slot i and is handled on the next pass. Entries that are not
					// TElSSHServerTunnelConnection are skipped.
					int i = 0;
					while (i < FChannels.Count)
					{
						TElSSHServerTunnelConnection Channel = FChannels[i] as TElSSHServerTunnelConnection;
						if (Channel != null)
						{
							Channel.Close(false);
						}

						if (i < FChannels.Count && (Channel == null || FChannels[i] == (object) Channel))
						{
							i++;
						}
					}
				}

				// Channels are closed before the base connection, and the state goes back to
				// ssBefore only after the base close returns.
				base.Close(Forced);

				FServerState = TSSHServerState.ssBefore;
			}
			finally
			{
				FSharedResource.Done();
			}
		}

		public string Username
		{
			get
			{
				return FUserName;
			}
		}

		/// <summary>
		/// Read-only indexer exposed under the name AuthTypePriorities; the result for each index
		/// comes from GetAuthTypePriorities.
		/// </summary>
		[IndexerName("AuthTypePriorities")]
		public int this[int Index]
		{
			get
			{
				TElSSHServer _ = this;
				return _.GetAuthTypePriorities(Index);
			}
		}

		/// <summary>
		/// Write-only; the value is stored in FDefaultWindowSize as given, with no range check.
		/// </summary>
		public int DefaultWindowSize
		{
			set
			{
				FDefaultWindowSize = value;
			}
		}

		public int MinWindowSize
		{
			// Write-only and unchecked, like DefaultWindowSize.
			set
			{
				FMinWindowSize = value;
			}
		}

		public string KexLines
		{
			get
			{
				return FKexLines;
			}
		}

		public string ClientSoftwareName
		{
			get
			{
				TElSSHServer _ = this;
				return _.GetClientSoftwareName();
			}
		}

		public SBStringList.TElStringList AllowedSubsystems
		{
			get
			{
				return FAllowedSubsystems;
			}
		}

		public SBSSHKeyStorage.TElSSHCustomKeyStorage KexKeyStorage
		{
			get
			{
				return FKexKeyStorage;
			}
		}

		/// <summary>
		/// Write-only; stores the order into FAuthOrder.
		/// </summary>
		public SBSSHCommon.TSBSSHAuthOrder SSHAuthOrder
		{
			set
			{
				FAuthOrder = value;
			}
		}

		/// <summary>
		/// Each event accessor combines or removes the handler in its backing delegate field.
		/// Removing a handler that is not registered leaves the field unchanged, and removing the
		/// last one sets it to null.
		/// </summary>
		public event TSSHAuthAttemptEvent OnAuthAttempt
		{
			add
			{
				FOnAuthAttempt = (TSSHAuthAttemptEvent) Delegate.Combine(FOnAuthAttempt, value);
			}

			remove
			{
				FOnAuthAttempt = (TSSHAuthAttemptEvent) Delegate.Remove(FOnAuthAttempt, value);
			}
		}

		public event SBSSHCommon.TSSHAuthenticationFailedEvent OnAuthFailed
		{
			add
			{
				FOnAuthFailed = (SBSSHCommon.TSSHAuthenticationFailedEvent) Delegate.Combine(FOnAuthFailed, value);
			}

			remove
			{
				FOnAuthFailed = (SBSSHCommon.TSSHAuthenticationFailedEvent) Delegate.Remove(FOnAuthFailed, value);
			}
		}

		public event SBSSHCommon.TSSHAuthenticationSucceededEvent OnAuthSucceeded
		{
			add
			{
				FOnAuthSucceeded = (SBSSHCommon.TSSHAuthenticationSucceededEvent) Delegate.Combine(FOnAuthSucceeded, value);
			}

			remove
			{
				FOnAuthSucceeded = (SBSSHCommon.TSSHAuthenticationSucceededEvent) Delegate.Remove(FOnAuthSucceeded, value);
			}
		}

		public event TSSHAuthBannerEvent OnAuthBanner
		{
			add
			{
				FOnAuthBanner = (TSSHAuthBannerEvent) Delegate.Combine(FOnAuthBanner, value);
			}

			remove
			{
				FOnAuthBanner = (TSSHAuthBannerEvent) Delegate.Remove(FOnAuthBanner, value);
			}
		}

		public event TSSHAuthPasswordEvent OnAuthPassword
		{
			add
			{
				FOnAuthPassword = (TSSHAuthPasswordEvent) Delegate.Combine(FOnAuthPassword, value);
			}

			remove
			{
				FOnAuthPassword = (TSSHAuthPasswordEvent) Delegate.Remove(FOnAuthPassword, value);
			}
		}

		public event TSSHAuthPasswordChangeEvent OnAuthPasswordChange
		{
			add
			{
				FOnAuthPasswordChange = (TSSHAuthPasswordChangeEvent) Delegate.Combine(FOnAuthPasswordChange, value);
			}

			remove
			{
				FOnAuthPasswordChange = (TSSHAuthPasswordChangeEvent) Delegate.Remove(FOnAuthPasswordChange, value);
			}
		}

		public event TSSHAuthPublicKeyEvent OnAuthPublicKey
		{
			add
			{
				FOnAuthPublicKey = (TSSHAuthPublicKeyEvent) Delegate.Combine(FOnAuthPublicKey, value);
			}

			remove
			{
				FOnAuthPublicKey = (TSSHAuthPublicKeyEvent) Delegate.Remove(FOnAuthPublicKey, value);
			}
		}

		public event TSSHAuthHostbasedEvent OnAuthHostbased
		{
			add
			{
				FOnAuthHostbased = (TSSHAuthHostbasedEvent) Delegate.Combine(FOnAuthHostbased, value);
			}

			remove
			{
				FOnAuthHostbased = (TSSHAuthHostbasedEvent) Delegate.Remove(FOnAuthHostbased, value);
			}
		}

		public event TSSHAuthKeyboardEvent OnAuthKeyboard
		{
			add
			{
				FOnAuthKeyboard = (TSSHAuthKeyboardEvent) Delegate.Combine(FOnAuthKeyboard, value);
			}

			remove
			{
				FOnAuthKeyboard = (TSSHAuthKeyboardEvent) Delegate.Remove(FOnAuthKeyboard, value);
			}
		}

		public event TSSHAuthKeyboardResponseEvent OnAuthKeyboardResponse
		{
			add
			{
				FOnAuthKeyboardResponse = (TSSHAuthKeyboardResponseEvent) Delegate.Combine(FOnAuthKeyboardResponse, value);
			}

			remove
			{
				FOnAuthKeyboardResponse = (TSSHAuthKeyboardResponseEvent) Delegate.Remove(FOnAuthKeyboardResponse, value);
			}
		}

		public event TSSHFurtherAuthNeededEvent OnFurtherAuthNeeded
		{
			add
			{
				FOnFurtherAuthNeeded = (TSSHFurtherAuthNeededEvent) Delegate.Combine(FOnFurtherAuthNeeded, value);
			}

			remove
			{
				FOnFurtherAuthNeeded = (TSSHFurtherAuthNeededEvent) Delegate.Remove(FOnFurtherAuthNeeded, value);
			}
		}

		public event TSSHBeforeOpenSessionEvent OnBeforeOpenSession
		{
			add
			{
				FOnBeforeOpenSession = (TSSHBeforeOpenSessionEvent) Delegate.Combine(FOnBeforeOpenSession, value);
			}

			remove
			{
				FOnBeforeOpenSession = (TSSHBeforeOpenSessionEvent) Delegate.Remove(FOnBeforeOpenSession, value);
			}
		}

		public event TSSHBeforeOpenShellEvent OnBeforeOpenShell
		{
			add
			{
				FOnBeforeOpenShell = (TSSHBeforeOpenShellEvent) Delegate.Combine(FOnBeforeOpenShell, value);
			}

			remove
			{
				FOnBeforeOpenShell = (TSSHBeforeOpenShellEvent) Delegate.Remove(FOnBeforeOpenShell, value);
			}
		}

		public event TSSHBeforeOpenCommandEvent OnBeforeOpenCommand
		{
			add
			{
				FOnBeforeOpenCommand = (TSSHBeforeOpenCommandEvent) Delegate.Combine(FOnBeforeOpenCommand, value);
			}

			remove
			{
				FOnBeforeOpenCommand = (TSSHBeforeOpenCommandEvent) Delegate.Remove(FOnBeforeOpenCommand, value);
			}
		}

		public event TSSHBeforeOpenSubsystemEvent OnBeforeOpenSubsystem
		{
			add
			{
				FOnBeforeOpenSubsystem = (TSSHBeforeOpenSubsystemEvent) Delegate.Combine(FOnBeforeOpenSubsystem, value);
			}

			remove
			{
				FOnBeforeOpenSubsystem = (TSSHBeforeOpenSubsystemEvent) Delegate.Remove(FOnBeforeOpenSubsystem, value);
			}
		}

		public event TSSHBeforeOpenClientForwardingEvent OnBeforeOpenClientForwarding
		{
			add
			{
				FOnBeforeOpenClientForwarding = (TSSHBeforeOpenClientForwardingEvent) Delegate.Combine(FOnBeforeOpenClientForwarding, value);
			}

			remove
			{
				FOnBeforeOpenClientForwarding = (TSSHBeforeOpenClientForwardingEvent) Delegate.Remove(FOnBeforeOpenClientForwarding, value);
			}
		}

		public event TSSHOpenSessionEvent OnOpenSession
		{
			add
			{
				FOnOpenSession = (TSSHOpenSessionEvent) Delegate.Combine(FOnOpenSession, value);
			}

			remove
			{
				FOnOpenSession = (TSSHOpenSessionEvent) Delegate.Remove(FOnOpenSession, value);
			}
		}

		public event TSSHOpenShellEvent OnOpenShell
		{
			add
			{
				FOnOpenShell = (TSSHOpenShellEvent) Delegate.Combine(FOnOpenShell, value);
			}

			remove
			{
				FOnOpenShell = (TSSHOpenShellEvent) Delegate.Remove(FOnOpenShell, value);
			}
		}

		public event TSSHOpenCommandEvent OnOpenCommand
		{
			add
			{
				FOnOpenCommand = (TSSHOpenCommandEvent) Delegate.Combine(FOnOpenCommand, value);
			}

			remove
			{
				FOnOpenCommand = (TSSHOpenCommandEvent) Delegate.Remove(FOnOpenCommand, value);
			}
		}

		public event TSSHOpenSubsystemEvent OnOpenSubsystem
		{
			add
			{
				FOnOpenSubsystem = (TSSHOpenSubsystemEvent) Delegate.Combine(FOnOpenSubsystem, value);
			}

			remove
			{
				FOnOpenSubsystem = (TSSHOpenSubsystemEvent) Delegate.Remove(FOnOpenSubsystem, value);
			}
		}

		public event TSSHOpenClientForwardingEvent OnOpenClientForwarding
		{
			add
			{
				FOnOpenClientForwarding = (TSSHOpenClientForwardingEvent) Delegate.Combine(FOnOpenClientForwarding, value);
			}

			remove
			{
				FOnOpenClientForwarding = (TSSHOpenClientForwardingEvent) Delegate.Remove(FOnOpenClientForwarding, value);
			}
		}

		public event TSSHOpenServerForwardingEvent OnOpenServerForwarding
		{
			add
			{
				FOnOpenServerForwarding = (TSSHOpenServerForwardingEvent) Delegate.Combine(FOnOpenServerForwarding, value);
			}

			remove
			{
				FOnOpenServerForwarding = (TSSHOpenServerForwardingEvent) Delegate.Remove(FOnOpenServerForwarding, value);
			}
		}

		public event TSSHServerForwardingFailedEvent OnServerForwardingFailed
		{
			add
			{
				FOnServerForwardingFailed = (TSSHServerForwardingFailedEvent) Delegate.Combine(FOnServerForwardingFailed, value);
			}

			remove
			{
				FOnServerForwardingFailed = (TSSHServerForwardingFailedEvent) Delegate.Remove(FOnServerForwardingFailed, value);
			}
		}

		public event TSSHServerForwardingRequestEvent OnServerForwardingRequest
		{
			add
			{
				FOnServerForwardingRequest = (TSSHServerForwardingRequestEvent) Delegate.Combine(FOnServerForwardingRequest, value);
			}

			remove
			{
				FOnServerForwardingRequest = (TSSHServerForwardingRequestEvent) Delegate.Remove(FOnServerForwardingRequest, value);
			}
		}

		public event TSSHServerForwardingCancelEvent OnServerForwardingCancel
		{
			add
			{
				FOnServerForwardingCancel = (TSSHServerForwardingCancelEvent) Delegate.Combine(FOnServerForwardingCancel, value);
			}

			remove
			{
				FOnServerForwardingCancel = (TSSHServerForwardingCancelEvent) Delegate.Remove(FOnServerForwardingCancel, value);
			}
		}

		public event TSSHSpecialMessageEvent OnSpecialMessageReceived
		{
			add
			{
				FOnSpecialMessageReceived = (TSSHSpecialMessageEvent) Delegate.Combine(FOnSpecialMessageReceived, value);
			}

			remove
			{
				FOnSpecialMessageReceived = (TSSHSpecialMessageEvent) Delegate.Remove(FOnSpecialMessageReceived, value);
			}
		}

		public event TSSHEnvironmentVariableReceivedEvent OnEnvironmentVariableReceived
		{
			add
			{
				FOnEnvironmentVariableReceived = (TSSHEnvironmentVariableReceivedEvent) Delegate.Combine(FOnEnvironmentVariableReceived, value);
			}

			remove
			{
				FOnEnvironmentVariableReceived = (TSSHEnvironmentVariableReceivedEvent) Delegate.Remove(FOnEnvironmentVariableReceived, value);
			}
		}

		/// <summary>
		/// Returns a 12-byte nonce: bytes 0–3 are the first four bytes of FServerIV (zero if the IV
		/// is shorter than 4), and bytes 4–11 are a 64-bit counter kept as FServerCounterHigh and
		/// FServerCounterLow. The first call seeds the counter from IV bytes 4–11 without
		/// incrementing; each later call adds one first. It shares the counter fields with
		/// GetServerCounterNonce.
		/// </summary>
		public byte[] GetServerGCMNonce()
		{
			int tmpIndex;
			byte[] c = default;
			SBUtils.__Global.SetLength(ref c, 12);
			if ((FServerIV == null ? 0 : FServerIV.Length) >= 4)
			{
				SBUtils.__Global.SBMove(FServerIV, 0, c, 0, 4);
			}

			if (!FServerCounterSet)
			{
				// Seeding reads IV bytes 4 through 11, so FServerIV must hold at least 12 bytes
				// the first time this runs.
				FServerCounterHigh = SBUtils.__Global.SwapUInt32(FServerIV, 4);
				FServerCounterLow = SBUtils.__Global.SwapUInt32(FServerIV, 8);
				FServerCounterSet = true;
			}
			else
			{
				// Increment with carry: low 0xFFFFFFFF and high 5 become low 0 and high 6; when
				// both words are 0xFFFFFFFF the counter wraps to zero.
				if (FServerCounterLow == 0xFFFFFFFFU)
				{
					FServerCounterLow = 0;
					if (FServerCounterHigh == 0xFFFFFFFFU)
						FServerCounterHigh = 0;
					else
						FServerCounterHigh = FServerCounterHigh + 1;
				}
				else
				{
					FServerCounterLow = FServerCounterLow + 1;
				}
			}

			tmpIndex = 4;
			SBUtils.__Global.SwapUInt32(FServerCounterHigh, ref c, ref tmpIndex);
			tmpIndex = 8;
			SBUtils.__Global.SwapUInt32(FServerCounterLow, ref c, ref tmpIndex);

			return c;
		}

		/// <summary>
		/// Unlike the GCM variant, this never seeds from the IV and it increments after capturing.
		/// The nonce carries the counter value from before this call, and the fields are left one
		/// higher. Example: high 0 and low 7 give a nonce ending in 0 and 7 and leave low at 8.
		/// </summary>
		public byte[] GetServerCounterNonce()
		{
			byte[] FSN = null;
			byte[] FSH = null;
			byte[] Result = default;
			// The 4-byte encodings are taken before the increment below, which is what makes this
			// a post-increment.
			SBUtils.__Global.SwapUInt32(FServerCounterLow, ref FSN);
			SBUtils.__Global.SwapUInt32(FServerCounterHigh, ref FSH);
			if (FServerCounterLow == 0xFFFFFFFFU)
			{
				FServerCounterLow = 0;
				if (FServerCounterHigh == 0xFFFFFFFFU)
					FServerCounterHigh = 0;
				else
					FServerCounterHigh = FServerCounterHigh + 1;
			}
			else
			{
				FServerCounterLow = FServerCounterLow + 1;
			}

			SBUtils.__Global.SetLength(ref Result, 12);
			if ((FServerIV == null ? 0 : FServerIV.Length) >= 4)
			{
				SBUtils.__Global.SBMove(FServerIV, 0, Result, 0, 4);
			}

			// Layout matches GetServerGCMNonce: IV prefix, then the high word at 4 and the low
			// word at 8.
			SBUtils.__Global.SBMove(FSH, 0, Result, 4, 4);
			SBUtils.__Global.SBMove(FSN, 0, Result, 8, 4);
			return Result;
		}

		/// <summary>
		/// Builds a 12-byte nonce of eight zero bytes, followed at offset 8 by the server sequence
		/// number as SwapUInt32 encodes it. It depends on no counter or IV state and changes
		/// nothing.
		/// </summary>
		public byte[] GetServerSequenceNonce()
		{
			byte[] Result = default;
			SBUtils.__Global.SetLength(ref Result, 12);
			for (int i = 0, tmp = 7; i <= tmp; i++)
			{
				Result[i] = 0;
			}

			int tmpIndex = 8;
			SBUtils.__Global.SwapUInt32(FSSH2ServerSequenceNumber, ref Result, ref tmpIndex);
			return Result;
		}

		/// <summary>
		/// Client-direction twin of GetServerGCMNonce, using FClientIV and the client counter
		/// words. Its first call seeds from IV bytes 4–11, and later calls increment with carry
		/// before encoding.
		/// </summary>
		public byte[] GetClientGCMNonce()
		{
			int tmpIndex;
			byte[] Result = default;
			SBUtils.__Global.SetLength(ref Result, 12);
			if ((FClientIV == null ? 0 : FClientIV.Length) >= 4)
			{
				SBUtils.__Global.SBMove(FClientIV, 0, Result, 0, 4);
			}

			if (!FClientCounterSet)
			{
				FClientCounterHigh = SBUtils.__Global.SwapUInt32(FClientIV, 4);
				FClientCounterLow = SBUtils.__Global.SwapUInt32(FClientIV, 8);
				FClientCounterSet = true;
			}
			else
			{
				if (FClientCounterLow == 0xFFFFFFFFU)
				{
					FClientCounterLow = 0;
					if (FClientCounterHigh == 0xFFFFFFFFU)
						FClientCounterHigh = 0;
					else
						FClientCounterHigh = FClientCounterHigh + 1;
				}
				else
				{
					FClientCounterLow = FClientCounterLow + 1;
				}
			}

			tmpIndex = 4;
			SBUtils.__Global.SwapUInt32(FClientCounterHigh, ref Result, ref tmpIndex);
			tmpIndex = 8;
			SBUtils.__Global.SwapUInt32(FClientCounterLow, ref Result, ref tmpIndex);
			return Result;
		}

		/// <summary>
		/// Client-direction twin of GetServerCounterNonce: it encodes the current client counter,
		/// then advances it, with no seeding from the IV.
		/// </summary>
		public byte[] GetClientCounterNonce()
		{
			byte[] FSN = null;
			byte[] FSH = null;
			byte[] Result = default;
			SBUtils.__Global.SwapUInt32(FClientCounterLow, ref FSN);
			SBUtils.__Global.SwapUInt32(FClientCounterHigh, ref FSH);
			if (FClientCounterLow == 0xFFFFFFFFU)
			{
				FClientCounterLow = 0;
				if (FClientCounterHigh == 0xFFFFFFFFU)
					FClientCounterHigh = 0;
				else
					FClientCounterHigh = FClientCounterHigh + 1;
			}
			else
			{
				FClientCounterLow = FClientCounterLow + 1;
			}

			SBUtils.__Global.SetLength(ref Result, 12);
			if ((FClientIV == null ? 0 : FClientIV.Length) >= 4)
			{
				SBUtils.__Global.SBMove(FClientIV, 0, Result, 0, 4);
			}

			SBUtils.__Global.SBMove(FSH, 0, Result, 4, 4);
			SBUtils.__Global.SBMove(FSN, 0, Result, 8, 4);
			return Result;
		}

		/// <summary>
		/// Client-direction twin of GetServerSequenceNonce, using FSSH2ClientSequenceNumber at
		/// offset 8.
		/// </summary>
		public byte[] GetClientSequenceNonce()
		{
			byte[] Result = default;
			SBUtils.__Global.SetLength(ref Result, 12);
			for (int i = 0, tmp = 7; i <= tmp; i++)
			{
				Result[i] = 0;
			}

			int tmpIndex = 8;
			SBUtils.__Global.SwapUInt32(FSSH2ClientSequenceNumber, ref Result, ref tmpIndex);
			return Result;
		}

		/// <summary>
		/// Throws EElSSHSilentException, which the message marks as handled internally.
		/// </summary>
		private static  void RaiseSilentException()
		{
			throw new SBSSHCommon.EElSSHSilentException("Internally used and handled exception. Please ignore.");
		}

		/// <summary>
		/// Throws EElSSHError when the signature algorithm does not match the key.
		/// </summary>
		private static  void RaiseAlgorithmMismatch(ref TElSSHServer.TAuthSignatureContext Context)
		{
			throw new SBSSHCommon.EElSSHError("Algorithm does not match key");
		}

		private static  void RaiseInvalidSignature(ref TElSSHServer.TAuthSignatureContext Context)
		{
			throw new SBSSHCommon.EElSSHError("Invalid signature");
		}

		/// <summary>
		/// Rebuilds the signed data in Context.Src and hashes it. The data is a 4-byte SessionID
		/// length, the SessionID, then username and service name. For publickey it continues with
		/// SSH_CONST_BUF_PUBLICKEY, boolean true, algorithm name and key blob. For hostbased it
		/// continues with SSH_CONST_BUF_HOSTBASED, algorithm name, key blob, client hostname and
		/// client username. The field order must match what the client signed, or verification
		/// against this hash fails.
		/// </summary>
		private static byte[] ComputeSignatureHash(ref TElSSHServer.TAuthSignatureContext Context, bool UseSHA2, bool AddOAEPPrefix)
		{
			// Context.Src temporarily holds only the length prefix; it is joined with the session
			// ID and body at the end.
			Context.Src = SBUtils.__Global.GetBytes32((uint)(Context.Server.FSSH2Params.SessionID == null ? 0 : Context.Server.FSSH2Params.SessionID.Length));
			{
				byte[] b1, b2, b3, b4, b5, b6;
				b1 = SBSSHUtils.__Global.WriteString(Context.Username, false);
				b2 = SBSSHUtils.__Global.WriteString(Context.ServiceName, false);
				b3 = SBUtils.__Global.SBConcatArrays(50, b1, b2);
				SBUtils.__Global.ReleaseArray(ref b1);
				SBUtils.__Global.ReleaseArray(ref b2);
				// PublicKeyAuth selects the publickey layout; any other value is treated as
				// hostbased.
				if (Context.PublicKeyAuth)
				{
					b2 = SBSSHUtils.__Global.WriteString(SBSSHConstants.__Global.SSH_CONST_BUF_PUBLICKEY, false);
					b1 = SBSSHUtils.__Global.WriteBoolean(true);
					b4 = SBSSHUtils.__Global.WriteString(Context.AlgName, false);
					b5 = SBSSHUtils.__Global.WriteString(Context.KeyBlob, false);
					b6 = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] { b3, b2, b1, b4, b5 });
					SBUtils.__Global.ReleaseArray(ref b3);
					SBUtils.__Global.ReleaseArray(ref b2);
					SBUtils.__Global.ReleaseArray(ref b1);
					SBUtils.__Global.ReleaseArray(ref b4);
					SBUtils.__Global.ReleaseArray(ref b5);
				}
				else
				{
					b2 = SBSSHUtils.__Global.WriteString(SBSSHConstants.__Global.SSH_CONST_BUF_HOSTBASED, false);
					b4 = SBSSHUtils.__Global.WriteString(Context.AlgName, false);
					b5 = SBSSHUtils.__Global.WriteString(Context.KeyBlob, false);
					byte[] b7 = SBSSHUtils.__Global.WriteString(Context.ClientHostname, false);
					byte[] b8 = SBSSHUtils.__Global.WriteString(Context.ClientUsername, false);
					b6 = SBUtils.__Global.SBConcatMultipleArrays(new byte[][] { b3, b2, b4, b5, b7, b8 });
					SBUtils.__Global.ReleaseArray(ref b3);
					SBUtils.__Global.ReleaseArray(ref b2);
					SBUtils.__Global.ReleaseArray(ref b4);
					SBUtils.__Global.ReleaseArray(ref b5);
					SBUtils.__Global.ReleaseArray(ref b7);
					SBUtils.__Global.ReleaseArray(ref b8);
				}

				b2 = Context.Src;
				b1 = Context.Server.FSSH2Params.SessionID;
				// After this line Context.Src holds the complete signed data, so callers can still
				// read it once the hash is returned.
				Context.Src = SBUtils.__Global.SBConcatArrays(b2, b1, b6);
				SBUtils.__Global.ReleaseArray(ref b1);
				SBUtils.__Global.ReleaseArray(ref b2);
				SBUtils.__Global.ReleaseArray(ref b6);
			}

			// UseSHA2 chooses between two hash algorithm identifiers; the hash object is freed in
			// the finally block even if hashing throws.
			SBHashFunction.TElHashFunction H = new SBHashFunction.TElHashFunction((UseSHA2) ? (28932) : (28929), null, Context.Server.FCryptoProviderManager, null);
			byte[] Result = default;
			try
			{
				H.Update(Context.Src, 0, Context.Src == null ? 0 : Context.Src.Length);
				Result = H.Finish();
			}
			finally
			{
				object HObj = H;
				SBUtils.__Global.FreeAndNil(ref HObj);
			}

			// When requested, SSH_CONST_BUF_OAEP_PREFIX is put in front of the digest, and the
			// bare digest array is released.
			if (AddOAEPPrefix)
			{
				byte[] b1 = Result;
				Result = SBUtils.__Global.SBConcatArrays(SBSSHConstants.__Global.SSH_CONST_BUF_OAEP_PREFIX, b1);
				SBUtils.__Global.ReleaseArray(ref b1);
			}

			return Result;
		}

		/// <summary>
		/// Overload that always passes UseSHA2 as false, so it uses the first of the two hash
		/// algorithms.
		/// </summary>
		private static byte[] ComputeSignatureHash(ref TElSSHServer.TAuthSignatureContext Context, bool AddOAEPPrefix)
		{
			byte[] Result = ComputeSignatureHash(ref Context, false, AddOAEPPrefix);
			return Result;
		}
	}
}
