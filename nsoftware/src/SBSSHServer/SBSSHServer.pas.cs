/*
 * Drives the receive and send paths of an SSH 2 server connection. AnalyseBuffer is called with
 * the bytes collected in FInBuffer. Depending on FServerState and FReceiveState, it reads the
 * client's identification line or alternates between a packet header and the rest of the packet,
 * checking the MAC, decrypting and passing the payload to SSH2ParseOnTransportLayer.
 * SendIdentificationString must run first, because it sets ssIdentificationLineSent, the state in
 * which AnalyseBuffer looks for the client's line. SSH2SendOnTransportLayer frames, pads, encrypts
 * and sends a payload already placed at offset 5 of FOutBuffer. CloseTunnel passes channel
 * shutdown to SSH2CloseTunnel, which sends the closing messages now or defers them.
 */
using System;
using System.Runtime.InteropServices;
using SBA;
using SBB;
using SBBaseClasses;
using SBCertificate;
using SBDumper;
using SBUtils;
using SBConstants;
using SBX509;
using SBCrypto;
using SBCryptoProv;
using SBRandom;
using SBRDN;
using SBVLan;
using SBASN1Tree;
using SBLists;
using SBStringList;
using SBX509Ext;
using SBStrUtils;
using SBCertValidation;
using SBWinsock;
using SBSocket;
using SBEncUtils;
using SBSimpleSSH;
using SBSSHCommon;
using SBSSHConstants;
using SBSSHKeyStorage;
using SBSSHPacketStream;
using SBSSHShellServer;
using SBSSHTerm;


namespace SBSSHServer
{
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		protected internal string FClientCloseReason;
		protected internal bool FAfterSendKexInit;
		/// <summary>
		/// This record contains the client's software version string received.
		/// </summary>
		protected internal byte[] FClientSoftwareName;
		protected internal byte[] FChangePwdPrompt;
		protected internal int dhNMi;
		protected internal int dhNMa;
		protected internal int dhN;
		protected internal bool FOldGexUsed;
		/// <summary>
		/// This record contains the client's KeyInit line, stored, if necessary, for later signing.
		/// </summary>
		protected internal string FKexLines;
		/// <summary>
		/// Specifies the current protocol state - what the server currently awaits.
		/// </summary>
		protected internal TSSHServerState FServerState;
		/// <summary>
		/// Specifies the service currently active - authentication or connection.
		/// </summary>
		protected internal TSSHServerProtService FActiveService;
		protected internal TSSHAuthAttemptEvent FOnAuthAttempt;
		protected internal TSSHAuthenticationFailedEvent FOnAuthFailed;
		protected internal TSSHAuthenticationSucceededEvent FOnAuthSucceeded;
		protected internal TSSHAuthBannerEvent FOnAuthBanner;
		protected internal TSSHAuthPasswordEvent FOnAuthPassword;
		protected internal TSSHAuthPasswordChangeEvent FOnAuthPasswordChange;
		/// <summary>
		/// This event is fired when a client attempts public key authentication.
		/// </summary>
		protected internal TSSHAuthPublicKeyEvent FOnAuthPublicKey;
		protected internal TSSHAuthHostbasedEvent FOnAuthHostbased;
		protected internal TSSHAuthKeyboardEvent FOnAuthKeyboard;
		protected internal TSSHAuthKeyboardResponseEvent FOnAuthKeyboardResponse;
		protected internal TSSHFurtherAuthNeededEvent FOnFurtherAuthNeeded;
		protected internal TSSHBeforeOpenSessionEvent FOnBeforeOpenSession;
		protected internal TSSHBeforeOpenShellEvent FOnBeforeOpenShell;
		protected internal TSSHBeforeOpenCommandEvent FOnBeforeOpenCommand;
		protected internal TSSHBeforeOpenSubsystemEvent FOnBeforeOpenSubsystem;
		protected internal TSSHBeforeOpenClientForwardingEvent FOnBeforeOpenClientForwarding;
		protected internal TSSHBeforeOpenX11ForwardingEvent FOnBeforeOpenX11Forwarding;
		protected internal TSSHOpenSessionEvent FOnOpenSession;
		protected internal TSSHOpenShellEvent FOnOpenShell;
		protected internal TSSHOpenCommandEvent FOnOpenCommand;
		protected internal TSSHOpenSubsystemEvent FOnOpenSubsystem;
		protected internal TSSHOpenClientForwardingEvent FOnOpenClientForwarding;
		protected internal TSSHOpenServerForwardingEvent FOnOpenServerForwarding;
		protected internal TSSHOpenX11ForwardingEvent FOnOpenX11Forwarding;
		protected internal TSSHServerForwardingFailedEvent FOnServerForwardingFailed;
		protected internal TSSHServerForwardingRequestEvent FOnServerForwardingRequest;
		protected internal TSSHServerForwardingCancelEvent FOnServerForwardingCancel;
		protected internal TSSHX11ForwardingRequestEvent FOnX11ForwardingRequest;
		protected internal TSSHTerminalRequestEvent FOnTerminalRequest;
		protected internal TSSHSpecialMessageEvent FOnSpecialMessageReceived;
		protected internal TSSHEnvironmentVariableReceivedEvent FOnEnvironmentVariableReceived;
		/// <summary>
		/// Determines debug level for debug output sent by HandleDebug event.
		/// </summary>
		protected internal int FDebugLevel;
		protected internal SBStringList.TElStringList FPassedKeys;
		protected internal SBStringList.TElStringList FKeyboardRequests;
		protected internal SBLists.ArrayList FChannelPool;
		protected internal SBStringList.TElStringList FAllowedSubsystems;
		protected internal SBLists.ArrayList FAllowedServerForwardings;
		protected internal TElSSHCustomKeyStorage FKexKeyStorage;
		protected internal int FKexKeyIndex;
		protected internal int FAuthKeyIndex;
		protected internal TElTerminalInfo FTermInfo;
		protected internal bool FZlibInitialized;
		protected internal byte[] FDecompressionBuffer;
		protected internal bool FIgnoreNextKexPacket;
		protected internal bool FRenegotiating;
		protected internal bool FNegotiationInProgress;
		protected internal bool FKexInitSent;
		protected internal object FPendingKeys;
		protected internal TSBSSHBannerSendStage FBannerSendStage;
		protected internal bool FObfuscationSeedReceived;
		protected internal bool FObfuscationInitialized;
		protected internal bool FObfuscationFailed;
		/// <summary>
		/// Holds the preferred authentication method order.
		/// </summary>
		protected internal TSBSSHAuthOrder FAuthOrder;
		protected internal int[] FAuthPriorities;
		/// <summary>
		/// Sets the initial size of the SSH2 window, in bytes.
		/// </summary>
		protected internal int FDefaultWindowSize;
		/// <summary>
		/// Sets the minimal size of the SSH2 window (at which WINDOW_ADJUST messages are sent), in bytes.
		/// </summary>
		protected internal int FMinWindowSize;
		protected internal byte[] FClientIV;
		protected internal byte[] FServerIV;
		protected internal uint FClientCounterLow;
		protected internal uint FClientCounterHigh;
		protected internal bool FClientCounterSet;
		protected internal uint FServerCounterLow;
		protected internal uint FServerCounterHigh;
		protected internal bool FServerCounterSet;
		/// <summary>
		/// An internal storage for additional protocol settings.
		/// </summary>
		protected internal TElSSHServerAdditionalSettings FAdditionalSettings;

		/// <summary>
		/// Processes FInBuffer up to FInBufferIndex and sets FInBufferNeeded and FReceiveState for
		/// the next read. Each call handles one stage (seed, identification line, header or packet
		/// body) and returns.
		/// </summary>
		protected internal void AnalyseBuffer()
		{
			int I;
			int DecryptSize;
			bool EncError = false;
			byte[] MacBuf = null;
			
			if (FObfuscateHandshake && !FObfuscationSeedReceived)
			{
				if (FObfuscationFailed)
				{
					FInBufferIndex = 0;
					FInBufferNeeded = 16;
				}
				else
				{
					ParseObfuscationSeed();
				}
			
				return;
			}
			
			// The identification line has no framing, so the buffer is scanned byte by byte for
			// the LF that ends it.
			if (this.FServerState == TSSHServerState.ssIdentificationLineSent)
			{
				// The server is waiting so peer's identification line. 
	
				int i_to__1 = FInBufferIndex - 1;
				int pos_id = 0;
				if (pos_id <= i_to__1)
				{
					i_to__1++;
					
					do
					{
						I = pos_id;
						if (FObfuscateHandshake && I >= FInBufferDeobfuscatedBytes)
						{
							this.DeobfuscateInput(this.FInBuffer, I, 1);
							FInBufferDeobfuscatedBytes = (I + 1);
						}
	
						if (this.FInBuffer[I] == 0x0a)
						{
							// here we found the LF delimiter 
							// and FInBuffer will be parsed 
							int TempPosition = 0;
							TempPosition = __Global.MemPos(SBSSHConstants.__Global.SSH_IDENTIFIER, SBUtils.__Global.ConstLength(SBSSHConstants.__Global.SSH_IDENTIFIER), FInBuffer, I);
							if (TempPosition != 0)
							{
								FInBufferNeeded = 255;
								FInBufferIndex = 0;
							}
							// A trailing CR before the LF is dropped from the parsed line. For
							// "SSH-2.0-x\r\n" with the LF at index 10, parsing stops at index 9.
							if ((I > 0) && (FInBuffer[I - 1] != 0x0d))
							{
								this.ParseClientIdentificationString(this.FInBuffer, I);
							}
							else
							{
								this.ParseClientIdentificationString(this.FInBuffer, I - 1);
							}
							this.FServerState = TSSHServerState.ssIdentificationLineReceived;
	
							// KEXINIT is sent only if parsing the client's line raised no error.
							if (FLastError == 0)
							{
								this.SSH2SendKexInit();
							}
	
							// Bytes that arrived after the LF already belong to the first binary
							// packet. They are copied to FInSpool and replayed through
							// DataAvailable once the state says a packet header is wanted.
							I++;
							if (FInBufferIndex > I)
							{
								SBUtils.__Global.SetLength(ref FInSpool, FInBufferIndex - I);
								SBUtils.__Global.SBMove(FInBuffer, I, FInSpool, 0, FInBufferIndex - I);
							}
							FReceiveState = TSSHReceiveState.rsRecordHeaderWanted;
							FInBufferIndex = 0;
							// The first binary read asks for 8 bytes, the minimum header block,
							// while no cipher is active yet.
							FInBufferNeeded = 8;
							if (FObfuscatePackets)
							{
								FInBufferDeobfuscatedBytes = 0;
							}
	
							// The spool is drained until it is empty or an error is set, so an
							// error stops further parsing.
							while ((FInSpool != null ? FInSpool.Length : 0) > 0 && FLastError == 0)
							{
								this.DataAvailable();
							}
	
							return;
						}
	
						pos_id++;
					} while (! (pos_id == i_to__1));
				}
				
			
				// still no delimiter :( 
				// on the other hand, we have the only hope - if peer is not SSH, 
				// we can ensure that quickly (i.e. when FInBuffer contains at 
				// least 4 bytes but does not contain "SSH-")
				if (FInBufferIndex >= 4 && __Global.MemPos(SBSSHConstants.__Global.SSH_IDENTIFIER, SBUtils.__Global.ConstLength(SBSSHConstants.__Global.SSH_IDENTIFIER), FInBuffer, FInBufferIndex) < 0)
				{
					this.DoError(1);
					this.DoCloseConnection();
					return;
				}
			
				// An identification line that reaches 255 bytes without an LF is rejected with the
				// same error code.
				if (FInBufferIndex >= 255)
				{
					this.DoError(1);
					this.DoCloseConnection();
				}
			}
			else if (FReceiveState == TSSHReceiveState.rsRecordHeaderWanted)
			{
				// The state moves to rsRecordWanted before the header is parsed, so the next call
				// treats the new bytes as the packet body.
				FReceiveState = TSSHReceiveState.rsRecordWanted;
				if (FObfuscatePackets)
				{
					this.DeobfuscateInput(this.FInBuffer, FInBufferDeobfuscatedBytes, FInBufferIndex - FInBufferDeobfuscatedBytes);
					FInBufferDeobfuscatedBytes = FInBufferIndex;
				}
				this.SSH2ParseTransportLayerHeader(this.FInBuffer, this.FInBufferIndex);
			}
			else if (FReceiveState == TSSHReceiveState.rsRecordWanted)
			{
				if (FObfuscatePackets)
				{
					this.DeobfuscateInput(this.FInBuffer, FInBufferDeobfuscatedBytes, FInBufferIndex - FInBufferDeobfuscatedBytes);
					FInBufferDeobfuscatedBytes = FInBufferIndex;
				}
				if (FSSH2State == TSSH2State.ssEncrypted)
				{
					// For MAC codes 19 and 20, the MAC is checked before decryption. It is
					// computed over FPreDecryptedBuf and the bytes before the trailing MAC.
					if (FSSH2Params.MacAlgorithmCS == 19 || FSSH2Params.MacAlgorithmCS == 20)
					{
						// Check FInBufferIndex to take the MAC out of the buffer. It should be in the FInBufferIndex already.
						if (FInBufferIndex - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS] < 0)
						{
							// With fewer bytes than one MAC, EncError is set, and FInBufferIndex
							// is raised to the MAC size so the copy below starts at offset 0. The
							// packet is rejected afterwards.
							EncError = true;
							FInBufferIndex = SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS];
						}
						
						SBUtils.__Global.SetLength(ref MacBuf, SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS]);
						SBUtils.__Global.SBMove(FInBuffer, FInBufferIndex - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS], MacBuf, 0, SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS]);
						if (!this.SSH2ValidateMAC(FPreDecryptedBuf, (FPreDecryptedBuf != null ? FPreDecryptedBuf.Length : 0), FInBuffer, FInBufferIndex - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS], MacBuf))
						{
							EncError = true;
						}
					}
					
					// A failed MAC check closes the connection with the MAC-error disconnect code,
					// and nothing is decrypted.
					if (EncError)
					{
						this.DoError(105);
						this.CloseByError(SBSSHConstants.__Global.SSH2_DISCONNECT_MAC_ERROR, "Invalid MAC");
						return;
					}
					
					// FPreDecryptedBuf is released here because it is no longer needed once the
					// early check has passed.
					SBUtils.__Global.ReleaseArray(ref FPreDecryptedBuf);
					
					// in the following commands EncError signals that the packet could not be decrypted
					if (FSSH2Params.EncryptionAlgorithmCS == 31 || FSSH2Params.EncryptionAlgorithmCS == 32 || FSSH2Params.EncryptionAlgorithmCS == 33 || FSSH2Params.EncryptionAlgorithmCS == 34 || FSSH2Params.EncryptionAlgorithmCS == 35 || FSSH2Params.EncryptionAlgorithmCS == 36)
					{
						DecryptSize = FInBufferIndex - FInBufferOffset;
					}
					else
					{
						DecryptSize = FInBufferIndex - FInBufferOffset - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS];
					}
					// Decryption runs in place over FInBuffer. A failure is only recorded here and
					// is reported together with the MAC result below.
					if (!this.SSH2DecryptPacket(FInBuffer, FInBufferOffset, ref FInBuffer, FInBufferOffset, DecryptSize))
					{
						EncError = true;
					}
					
					// For these MAC codes the MAC is checked after decryption, over
					// FInBufferHeader and the decrypted bytes. Code 19 is checked only by the
					// earlier pre-decryption check.
					if (FSSH2Params.MacAlgorithmCS == 4 || FSSH2Params.MacAlgorithmCS == 16 || FSSH2Params.MacAlgorithmCS == 17 || FSSH2Params.MacAlgorithmCS == 18)
					{
						// Let's check the actual MAC - code taken from above
						if (FInBufferIndex - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS] < 0)
						{
							EncError = true;
							FInBufferIndex = SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS];
						}
						
						try
						{
							SBUtils.__Global.SetLength(ref MacBuf, SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS]);
							SBUtils.__Global.SBMove(FInBuffer, FInBufferIndex - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS], MacBuf, 0, SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS]);
							if (!this.SSH2ValidateMAC(FInBufferHeader, (FInBufferHeader != null ? FInBufferHeader.Length : 0), FInBuffer, FInBufferIndex - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS], MacBuf))
							{
								EncError = true;
							}
						}
						finally
						{
							SBUtils.__Global.ReleaseArray(ref MacBuf);
						}
					}
					
					// A decryption failure or a bad late MAC ends the connection the same way as
					// an early MAC failure.
					if (EncError)
					{
						this.DoError(105);
						this.CloseByError(SBSSHConstants.__Global.SSH2_DISCONNECT_MAC_ERROR, "Invalid MAC");
						return;
					}
					
					// The payload length passed on is the packet length without padding and MAC.
					// For MAC codes 16 to 18, one more byte is subtracted. Example: FInBufferIndex
					// 100, FPaddingSize 6, MAC 20 gives 74, or 73 for codes 16 to 18.
					if (FSSH2Params.MacAlgorithmCS == 16 || FSSH2Params.MacAlgorithmCS == 17 || FSSH2Params.MacAlgorithmCS == 18)
					{
						this.SSH2ParseOnTransportLayer(this.FInBuffer, this.FInBufferIndex - this.FPaddingSize - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS] - 1);
					}
					else
					{
						this.SSH2ParseOnTransportLayer(this.FInBuffer, this.FInBufferIndex - this.FPaddingSize - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS]);
					}
				}
				else
				{
					// Before encryption is active, there is no MAC, so only the padding is
					// subtracted.
					this.SSH2ParseOnTransportLayer(this.FInBuffer, this.FInBufferIndex - this.FPaddingSize);
				}
					
				// For encryption codes 31 to 36, the next header read needs only the 4-byte
				// length. Other ciphers need at least one cipher block, and never fewer than 8
				// bytes.
				if (FSSH2State == TSSH2State.ssEncrypted && (FSSH2Params.EncryptionAlgorithmCS == 31 || FSSH2Params.EncryptionAlgorithmCS == 32 || FSSH2Params.EncryptionAlgorithmCS == 33 || FSSH2Params.EncryptionAlgorithmCS == 34 || FSSH2Params.EncryptionAlgorithmCS == 35 || FSSH2Params.EncryptionAlgorithmCS == 36))
				{
					FInBufferNeeded = 4;
				}
				else
				{
					FInBufferNeeded = __Global.Max(8, FSSH2Params.EncCSBlockSize);
				}
				
				FInBufferIndex = 0;
				if (FObfuscatePackets)
				{
					FInBufferDeobfuscatedBytes = 0;
				}
				FReceiveState = TSSHReceiveState.rsRecordHeaderWanted;
			}
		}
		
		/// <summary>
		/// Builds and sends the server's identification line, and records it without the newline in
		/// FHandshakeParams.ServerVersionString.
		/// </summary>
		protected internal void SendIdentificationString()
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SendIdentificationString()");
				this.DoDebug("Executing SendIdentificationString", 2);
			}
			
			// When GetTimeLen does not return 1, FSoftwareName is replaced by a fixed text that
			// includes GetRemainingDays.
			if (SBUtils.__Global.GetTimeLen() != 1)
			{
				FSoftwareName = "ZalreNo_EVAL_expires_in_" + SBUtils.__Global.GetRemainingDays().ToString() + "_days";
			}
			
			byte[] SoftwareMame = SBUtils.__Global.BytesOfString(FSoftwareName);
			try
			{
				// The name is cut at its first space and then at its first dash, and
				// SSH_20_IDENTIFIER is prefixed. Example: "Abc-1.0 extra" becomes "Abc-1.0" and
				// then "Abc".
				int pos_sp = SBStrUtils.__Global.SBPos((byte) 0x20, SoftwareMame);
				if (pos_sp >= 0)
				{
					SoftwareMame = SBStrUtils.__Global.SBCopy(SoftwareMame, 0, pos_sp);
				}
				
				int pos_dash = SBStrUtils.__Global.SBPos(SBConstants.__Global.DashByteArray, SoftwareMame, 0);
				if (pos_dash >= 0)
				{
					SoftwareMame = SBStrUtils.__Global.SBCopy(SoftwareMame, 0, pos_dash);
				}
				
				byte[] Temp1 = SoftwareMame;
				SoftwareMame = SBUtils.__Global.SBConcatArrays(SBSSHConstants.__Global.SSH_20_IDENTIFIER, Temp1);
				SBUtils.__Global.ReleaseArray(ref Temp1);
				// The line is capped at 253 bytes before FServerNewLine is appended.
				if ((SoftwareMame != null ? SoftwareMame.Length : 0) > 253)
				{
					SoftwareMame = SBStrUtils.__Global.Copy(SoftwareMame, 0, 253);
				}
				FHandshakeParams.ServerVersionString = SoftwareMame;
				
				Temp1 = SoftwareMame;
				SoftwareMame = SBUtils.__Global.SBConcatArrays(Temp1, FServerNewLine);
				SBUtils.__Global.ReleaseArray(ref Temp1);
				
				if (FObfuscatePackets)
				{
					this.ObfuscateOutput(SoftwareMame, 0, (SoftwareMame != null ? SoftwareMame.Length : 0));
				}
				
				// The state is set before DoSend, so a reply arriving during the send is already
				// read as the client's identification line.
				FServerState = TSSHServerState.ssIdentificationLineSent;
				this.DoSend(SoftwareMame, (SoftwareMame != null ? SoftwareMame.Length : 0));
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref SoftwareMame);
			}
		}

		/// <summary>
		/// Channel shutdown requested through the base class is handled by SSH2CloseTunnel with the
		/// same flush flag.
		/// </summary>
		protected internal override void CloseTunnel(SBSSHCommon.TElSSHTunnelConnection Tunnel, bool FlushCachedData = false)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				this.DoDebug("Executing CloseTunnel", 2);
			}
			
			this.SSH2CloseTunnel(Tunnel as TElSSHServerTunnelConnection, FlushCachedData);
		}

		protected internal void SSH2CloseTunnel(TElSSHServerTunnelConnection Tunnel, bool FlushCachedData)
		{
			// In this event, the server should initiate the connection closing:
			// Send EOF, exit status (if ReturnExitStatus flag is set), 
			// exit signal (if ReturnExitSignal flag is set)
			// and then CloseChannel
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.CloseTunnel()");
			}
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				this.DoDebug("Executing SSH2CloseTunnel", 2);
			}
			
			// When cached data must be flushed and the window buffer still holds bytes, only
			// CloseWhenDataIsSent is set and nothing is sent now. Otherwise the channel is marked
			// closed locally and the closing messages go out.
			if (!FlushCachedData || Tunnel.GetWindowBufferLength() == 0)
			{
				Tunnel.LocalChannelClosed = true;
	
				// Exit status takes precedence: if ReturnExitStatus is set, no exit signal is sent
				// even when ReturnExitSignal is also set.
				if (Tunnel.ReturnExitStatus)
				{
					this.SSH2SendChannelExitStatus(Tunnel.RemoteChannel, Tunnel.ExitStatus);
				}
				else if (Tunnel.ReturnExitSignal)
				{
					this.SSH2SendChannelExitSignal(Tunnel.RemoteChannel, Tunnel.ExitSignal, Tunnel.ExitMessage, false);
				}
	
				// EOF is skipped if it was already sent, so at most one EOF goes out before CLOSE.
				if (!Tunnel.EOFSent)
				{
					this.SSH2SendChannelEOF(Tunnel.RemoteChannel);
				}
	
				this.SSH2SendChannelClose(Tunnel.RemoteChannel);
			}
			else
			{
				Tunnel.CloseWhenDataIsSent = true;
			}
		}

		/// <summary>
		/// Expects the payload at FOutBuffer[5] with Size bytes, and fills the 4-byte length and
		/// 1-byte padding count in front of it. Compression, padding, encryption and sending all
		/// work in place on FOutBuffer.
		/// </summary>
		protected internal void SSH2SendOnTransportLayer(int Size)
		{
			// FOutBuffer will contain: RecordLength(4) + PaddingSize(1) + Data(Size bytes)

			byte PaddingSize;
			int CompressedSize = 0;
			byte[] EncryptedPacket = null;
			int CSBlockSize;

			byte[] TempBuf = null;

			// preliminary analysis of data size (compressed data may occupy more space) 
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				this.DoDebug("Executing SSH2SendOnTransportLayer", 2);
			}

			// The first payload byte, after the 5-byte header, is the message type. It is kept in
			// FSSH2ServerLastMessage.
			FSSH2ServerLastMessage = FOutBuffer[5];
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				this.DoDebug("Sent command: " + SBStrUtils.__Global.IntToStr(FSSH2ServerLastMessage), 1);
			}
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
			{
				SBDumper.__Global.Dumper.WriteString("ElSSHServer::SendOnTransportLayer(packet=" + SBStrUtils.__Global.IntToStr(FSSH2ServerLastMessage) + ")");
				SBDumper.__Global.Dumper.WriteBinary(FOutBuffer, 5, Size);
			}

			try
			{
				// Compression is applied only after encryption is active and zlib is initialised.
				// The compressed bytes overwrite the payload at offset 5, and Size becomes the
				// compressed length.
				if ((FSSH2Params.CompAlgorithmCS == 1 || FSSH2Params.CompAlgorithmCS == 2) && FSSH2State == TSSH2State.ssEncrypted && FZlibInitialized)
				{
					// somperssing the data
					try
					{
						SBUtils.__Global.SetLength(ref TempBuf, Size);
						SBUtils.__Global.SBMove(FOutBuffer, 5, TempBuf, 0, Size);
						SSH2CompressPacket(TempBuf, ref TempBuf, ref CompressedSize);
						SBUtils.__Global.SBMove(TempBuf, 0, FOutBuffer, 5, CompressedSize);
					}
					catch (Exception E)
					{
						// A compression failure that the default handler does not rethrow closes
						// the connection with the compression disconnect code. Nothing is sent,
						// and the finally block still releases the buffers.
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
						this.DoError(106);
						this.CloseByError(SBSSHConstants.__Global.SSH2_DISCONNECT_COMPRESSION_ERROR, E.Message);
						return;
					}
					Size = CompressedSize;
				}

				CSBlockSize = __Global.Max(8, FSSH2Params.EncCSBlockSize);

				// For encryption codes 31 to 36 or MAC codes 19 and 20, the 4-byte length is left
				// out of block alignment. Example: Size 20 and block 16 give (21 mod 16) = 5 and a
				// padding of 11, so 1 + 20 + 11 = 32 bytes follow the length.
				if (FSSH2State == TSSH2State.ssEncrypted && (FEncryptionAlgorithmCS == 31 || FEncryptionAlgorithmCS == 32 || FEncryptionAlgorithmCS == 33 || FEncryptionAlgorithmCS == 34 || FEncryptionAlgorithmCS == 35 || FEncryptionAlgorithmCS == 36 || FMacAlgorithmCS == 19 || FMacAlgorithmCS == 20))
				{
					PaddingSize = (byte) (CSBlockSize - ((Size + 1) % CSBlockSize));
				}
				else
				{
					// Otherwise the whole packet, including the length, is aligned. Example: Size
					// 20 and block 16 give (25 mod 16) = 9 and a padding of 7, for 5 + 20 + 7 = 32
					// bytes.
					PaddingSize = (byte) (CSBlockSize - ((Size + 5) % CSBlockSize));
				}
				// Padding below 4 gains one more block. Example: Size 26 and block 8 give a
				// padding of 1, raised to 9. An exact fit gives a full block of padding rather
				// than 0.
				if (PaddingSize < 4)
				{
					PaddingSize += (byte) CSBlockSize;
				}

				// The length field is written big-endian and counts the padding byte, the payload
				// and the padding, but not itself. In the Size 20, block 16 example it is 28.
				FOutBuffer[0] = (byte) ((Size + (int) PaddingSize + 1) >> 24);
				FOutBuffer[1] = (byte) (((Size + (int) PaddingSize + 1) >> 16) & 0xff);
				FOutBuffer[2] = (byte) (((Size + (int) PaddingSize + 1) >> 8) & 0xff);
				FOutBuffer[3] = (byte) ((Size + (int) PaddingSize + 1) & 0xff);
				FOutBuffer[4] = PaddingSize;

				// Padding is zero-filled first and stays zero while unencrypted. Once encrypted,
				// it is overwritten with random bytes below.
				SBUtils.__Global.FillChar(FOutBuffer, (int) PaddingSize, 0, 5 + (int) Size);

				// here goes the encryption 
				if (this.FSSH2State == TSSH2State.ssEncrypted)
				{
					// filling the padding with a random value 
					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.__Global.DUMP_LEVEL_NONE)
					{
						this.DoDebug("Encrypting data: ", 3);
						this.DoDebug(this.FormatBuf(FOutBuffer, 5 + Size + (int) PaddingSize), 3);
					}
					
					int i_to__1 = (int) PaddingSize - 1;
					int i = 0;
					if (i <= i_to__1)
					{
						i_to__1++;
						
						do
						{
							FOutBuffer[5 + Size + i] = (byte)SBRandom.__Global.SBRndGenerate(255);
							i++;
						} while (! (i == i_to__1));
					}
					
					// Encryption works in place on FOutBuffer. The returned array is appended
					// after the padded packet, except for MAC code 4, where only the padded packet
					// is sent.
					EncryptedPacket = SSH2EncryptPacket(FOutBuffer, ref FOutBuffer, 5 + Size + (int) PaddingSize);
				}

				// The sequence number is incremented once per packet, encrypted or not, after
				// encryption and before sending.
				this.FSSH2ServerSequenceNumber++;

				// the data are sent and key is 
				// to be 'fixed' in the buffer
				if (FSSH2State == TSSH2State.ssEncrypted && FSSH2Params.MacAlgorithmSC != 4)
				{
					SBUtils.__Global.SBMove(EncryptedPacket, 0, FOutBuffer, 5 + Size + (int) PaddingSize, (EncryptedPacket != null ? EncryptedPacket.Length : 0));
					if (FObfuscatePackets)
					{
						this.ObfuscateOutput(FOutBuffer, 0, 5 + Size + (int) PaddingSize + (EncryptedPacket != null ? EncryptedPacket.Length : 0));
					}
					
					this.DoSend(FOutBuffer, 5 + Size + (int) PaddingSize + (EncryptedPacket != null ? EncryptedPacket.Length : 0));
				}
				else
				{
					if (FObfuscatePackets)
					{
						this.ObfuscateOutput(FOutBuffer, 0, 5 + Size + (int) PaddingSize);
					}
					
					// Before encryption, or with MAC code 4, exactly 5 + Size + padding bytes are
					// sent.
					this.DoSend(FOutBuffer, 5 + Size + (int) PaddingSize);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref EncryptedPacket);
				SBUtils.__Global.ReleaseArray(ref TempBuf);
			}
		}
	}
}
