/*
 * Builds and sends outgoing SSH channel messages for the server, parses the client's
 * identification line, and routes each incoming packet by message number to the key-exchange,
 * user-authentication or connection handlers. Outgoing messages are built in the shared
 * FOutBuffer, with the message type at offset 5 and the payload from offset 6. They are then
 * handed to SSH2SendOnTransportLayer with the count of the type byte plus the payload. Incoming
 * packets may first be decompressed into FDecompressionBuffer, and dispatch advances
 * FSSH2ClientSequenceNumber, which SSH2ValidateMAC uses for the client-to-server MAC.
 * SSH2EncryptPacket picks a framing from the cipher and MAC codes and returns the tag or MAC to
 * send, computed through SSH2ComputeMAC with the server sequence number.
 */
using System;
using SBBaseClasses;
using SBConstants;
using SBHashFunction;
using SBStrUtils;
using SBSymmetricCrypto;
using SBSSHConstants;
using SBSSHCommon;
using SBSSHUtils;
using SBUtils;
using SBDumper;
using SBPoly1305;

namespace SBSSHServer
{
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		
		/// <summary>
		/// Software-name part of the client's identification line, meaning the bytes after the dash
		/// that follows the version; it is also appended into FHandshakeParams.ClientVersionString.
		/// </summary>
		protected internal byte[] FClientSoftwareName;
		
		/// <summary>
		/// Service stage the client has reached. User-authentication messages are accepted at
		/// psUserAuthentication or later, and connection messages only at psConnection once
		/// authentication has passed.
		/// </summary>
		protected internal TSSHServerProtService FActiveService;
		
		/// <summary>
		/// Must be true, together with compression code 1 or 2 and completed key exchange, before
		/// incoming packets are passed to SSH2DecompressPacket.
		/// </summary>
		protected internal bool FZlibInitialized;
		
		/// <summary>
		/// Read right after SSH2DecompressPacket as the decompressed packet; its length then
		/// replaces the packet Size.
		/// </summary>
		protected internal byte[] FDecompressionBuffer;
		
		/// <summary>
		/// When set, the next message 30 is dropped without parsing and the flag is cleared, so
		/// only one packet is skipped.
		/// </summary>
		protected internal bool FIgnoreNextKexPacket;
		
		protected internal void SSH2SendChannelFailure(uint Channel)
		{
			TElSSHServer d = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelFailure()");
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				d.DoDebug("Executing SSH2SendChannelFailure", 2);
			
			// Offset 5 carries the message type and the 4-byte channel follows at offset 6, so the
			// count sent is 1 + 4 = 5.
			FOutBuffer[5] = 100;
			
			{
				byte[] a = SBUtils.__Global.GetBytes32(Channel);
				SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, 4);
				SBUtils.__Global.ReleaseArray(ref a);
			}

			d.SSH2SendOnTransportLayer(5);
		}
		
		protected internal void SSH2DestroyChannel(TElSSHServerTunnelConnection Conn)
		{
			TElSSHServer e = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				e.DoDebug("Executing SSH2DestroyChannel", 2);
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2DestroyChannel()");
			
			// A null Conn skips the close and removal but still reaches the close-on-last-tunnel
			// check below.
			if (Conn != null)
			{
				Conn.DoClose(Conn.CloseType);
				FChannels.Remove(Conn);
				// While the connection is locked it is only marked dirty and left alive; it is
				// freed here only when unlocked.
				if (Conn.FLockFlag)
					Conn.FDirtyFlag = true;
				else
				{
					{
						object a = Conn;
						SBUtils.__Global.FreeAndNil(ref a);
						Conn = (TElSSHServerTunnelConnection)a;
					}
				}
			}
			
			// Runs after the removal, so destroying the last channel drops the count to zero and,
			// when FCloseIfNoActiveTunnels is set, ends the whole connection.
			if (FCloseIfNoActiveTunnels && FChannels.Count == 0)
				DoCloseConnection();
		}
		
		protected internal void SSH2SendChannelWindowAdjust(uint RemoteChannel, uint WinSize)
		{
			TElSSHServer f = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				f.DoDebug("Executing SSH2SendChannelWindowAdjust", 2);
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelWindowAdjust()");
			
			FOutBuffer[5] = 93;
			byte[] a, b, c;
			b = SBUtils.__Global.GetBytes32(RemoteChannel);
			c = SBUtils.__Global.GetBytes32(WinSize);
			// The payload is the channel then the window size, 4 bytes each; with the type byte
			// the count sent is 1 + 8 = 9.
			a = SBUtils.__Global.SBConcatArrays(b, c);
			SBUtils.__Global.ReleaseArray(ref b);
			SBUtils.__Global.ReleaseArray(ref c);
			SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, 8);
			SBUtils.__Global.ReleaseArray(ref a);
			
			f.SSH2SendOnTransportLayer(9);
		}
		
		protected internal void SSH2SendChannelEOF(uint RemoteChannel)
		{
			TElSSHServer c = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
			{
				c.DoDebug("Executing SSH2SendChannelEOF", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelEOF()");
			}
			
			FOutBuffer[5] = 96;
			
			{
				byte[] a = SBUtils.__Global.GetBytes32(RemoteChannel);
				SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, 4);
				SBUtils.__Global.ReleaseArray(ref a);
			}

			c.SSH2SendOnTransportLayer(5);
		}
		
		protected internal void SSH2SendChannelExitStatus(uint RemoteChannel, int Status)
		{
			TElSSHServer j = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
			{
				j.DoDebug("Executing SSH2SendChannelExitStatus", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelExitStatus()");
			}
			
			// Request layout: recipient channel, request name string, want-reply false, then the
			// status as 4 bytes.
			FOutBuffer[5] = 98;
			byte[] a;
			{
				byte[] b, c, d, e;
				b = SBUtils.__Global.GetBytes32(RemoteChannel);
				c = SBSSHUtils.__Global.WriteString(SBSSHConstants.__Global.SSH_CONST_BUF_EXIT_STATUS, false);
				d = SBSSHUtils.__Global.WriteBoolean(false);
				// Casting to uint keeps the bit pattern, so a Status of -1 goes out as FF FF FF
				// FF.
				e = SBUtils.__Global.GetBytes32((uint)Status);
				a = SBUtils.__Global.SBConcatMultipleArrays(new byte[][]{b, c, d, e});
				SBUtils.__Global.ReleaseArray(ref b);
				SBUtils.__Global.ReleaseArray(ref c);
				SBUtils.__Global.ReleaseArray(ref d);
				SBUtils.__Global.ReleaseArray(ref e);
			}

            int f;
			f = a != null ? a.Length : 0;
			SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, f);
			SBUtils.__Global.ReleaseArray(ref a);
			// f is the concatenated payload length, plus one for the type byte at offset 5.
			j.SSH2SendOnTransportLayer(1 + f);
		}
		
		protected internal void SSH2SendChannelExitSignal(uint RemoteChannel, string ExitSignal, string ExitMessage, bool CoreDumped)
		{
			TElSSHServer k = this;
			byte[] a, b, c;
			byte[][] d = null;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
			{
				k.DoDebug("Executing SSH2SendChannelExitSignal", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelExitSignal()");
			}
			
			FOutBuffer[5] = 98;
			b = SBStrUtils.__Global.StrToUTF8(ExitSignal);
			c = SBStrUtils.__Global.StrToUTF8(ExitMessage);
			// Seven fields: channel, request name, want-reply false, signal name, core-dumped
			// flag, message, and a final empty string; ExitSignal and ExitMessage are UTF-8
			// encoded first.
			SBUtils.__Global.SetLength(ref d, 7);
			d[0] = SBUtils.__Global.GetBytes32(RemoteChannel);
			d[1] = SBSSHUtils.__Global.WriteString(SBSSHConstants.__Global.SSH_CONST_BUF_EXIT_SIGNAL, false);
			d[2] = SBSSHUtils.__Global.WriteBoolean(false);
			d[3] = SBSSHUtils.__Global.WriteString(b, false);
			d[4] = SBSSHUtils.__Global.WriteBoolean(CoreDumped);
			d[5] = SBSSHUtils.__Global.WriteString(c, false);
			d[6] = SBSSHUtils.__Global.WriteString(SBUtils.__Global.EmptyArray(), false);
			a = SBUtils.__Global.SBConcatMultipleArrays(d);
            int e, f;
            int g = 6;
			e = 0;
			// Releases each field array from d[0] to d[6]; g is raised to 7 so the loop stops
			// after index 6.
			if (e <= g)
			{
				{
                    g++;
					do
					{
						SBUtils.__Global.ReleaseArray(ref d[e]);
						e++;
					}
					while (e != g);
				}
			}
			SBUtils.__Global.ReleaseArray(ref b);
			SBUtils.__Global.ReleaseArray(ref c);
			f = a != null ? a.Length : 0;
			SBUtils.__Global.SBMove(a, 0, FOutBuffer, 6, f);
			SBUtils.__Global.ReleaseArray(ref a);
			k.SSH2SendOnTransportLayer(1 + f);
		}
		
		/// <summary>
		/// Buffer is read as a 4-byte prefix, then the version, a dash and the software name; the
		/// prefix bytes are not checked here. Lines shorter than 8 bytes fail with error 1.
		/// </summary>
		protected internal void ParseClientIdentificationString(byte[] Buffer, int Size)
		{
			TElSSHServer g = this;
			int a;
			byte[] b = null;
			byte[] c = null;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
			{
				g.DoDebug("Executing ParseClientIdentificationString", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.ParseClientIdentificationString()");
			}
			
			if (Size < 8)
			{
				g.DoError(1);
				return;
			}
			
			SBUtils.__Global.SetLength(ref c, Size - 4);
			SBUtils.__Global.SBMove(Buffer, 4, c, 0, Size - 4);
			// Searches the bytes after the prefix for a dash; its index a within that copy is the
			// version length. Example: "SSH-2.0-Foo" with Size 11 gives the copy "2.0-Foo" and a =
			// 3.
			a = __Global.MemPos(SBConstants.__Global.DashByteArray, SBUtils.__Global.ConstLength(SBConstants.__Global.DashByteArray), c, Size - 4);
			SBUtils.__Global.ReleaseArray(ref c);
			if (a < 0)
			{
				g.DoError(1);
				return;
			}
			
			SBUtils.__Global.SetLength(ref b, a);
			try
			{
				SBUtils.__Global.SBMove(Buffer, 4, b, 0, a);
				// Only the two version strings held in SSH_CONST_BUF_VERSION_STR_199 and
				// SSH_CONST_BUF_VERSION_STR_200 are accepted; any other version gives error 2.
				if (!SBUtils.__Global.CompareContent(b, SBSSHConstants.__Global.SSH_CONST_BUF_VERSION_STR_199) 
                    && !SBUtils.__Global.CompareContent(b, SBSSHConstants.__Global.SSH_CONST_BUF_VERSION_STR_200))
				{
					g.DoError(2);
					return;
				}
				
				if (Size - a - 5 < 0)
				{
					g.DoError(2);
					return;
				}
				
				// The name starts after the prefix, version and dash, at a + 5, and takes the rest
				// of the line. In the example it is 11 - 3 - 5 = 3 bytes, "Foo", from offset 8.
				SBUtils.__Global.SetLength(ref FClientSoftwareName, Size - a - 5);
				SBUtils.__Global.SBMove(Buffer, a + 5, FClientSoftwareName, 0, Size - a - 5);
				// Rebuilds the version string from SSH_IDENTIFIER, the version, a dash and the
				// name rather than copying the received prefix.
				FHandshakeParams.ClientVersionString = SBUtils.__Global.SBConcatMultipleArrays(new byte[][]{SBSSHConstants.__Global.SSH_IDENTIFIER, b, SBConstants.__Global.DashByteArray, FClientSoftwareName});
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				{
					g.DoDebug("Client Identification Line received", 2);
					g.DoDebug("Version=" + SBStrUtils.__Global.UTF8ToStr(b), 2);
					g.DoDebug("ClientName=" + SBStrUtils.__Global.UTF8ToStr(FClientSoftwareName), 2);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref b);
			}
		}
		
		/// <summary>
		/// Handles one incoming packet whose first byte is the message number.
		/// </summary>
		protected internal void SSH2ParseOnTransportLayer(byte[] Buffer, int Size)
		{ 
			TElSSHServer t = this;
			
			if (Size < 0)
				return;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				t.DoDebug("Executing SSH2ParseOnTransportLayer", 2);
			byte[] a;
			// Decompression applies only after key exchange has completed and zlib is set up, and
			// only for compression codes 1 and 2; otherwise the buffer is parsed as received.
			if ((FSSH2Params.CompAlgorithmCS == 1 || FSSH2Params.CompAlgorithmCS == 2) && FSSH2State == TElSSH2KeyExchangeState.ks2Completed && FZlibInitialized)
			{
				try
				{
					t.SSH2DecompressPacket(Buffer, Size);
					a = FDecompressionBuffer;
				}
				catch (Exception E)
				{
					// DefaultExceptionHandler decides whether the exception propagates. When it
					// does not, the failure is reported as error 106, the connection is closed and
					// the sequence number is left unchanged.
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					t.DoError(106);
					t.CloseByError(6, E.Message);
					return;
				}
				Size = FDecompressionBuffer != null ? FDecompressionBuffer.Length : 0;
			}
			else
				a = Buffer;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				t.DoDebug("Received command: " + SBStrUtils.__Global.IntToStr(a[0]), 1);
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
			{
				SBDumper.__Global.Dumper.WriteString("ElSSHServer::ParseOnTransportLayer(packet=" + SBStrUtils.__Global.IntToStr(a[0]) + ")");
				SBDumper.__Global.Dumper.WriteBinary(a, 0, Size);
			}
			if (Size < 1)
				return;
			// Recorded before dispatch, so the handlers called below already see the current
			// message number.
			FSSH2ClientLastMessage = a[0];
			// Numbers 50 to 79 go to user authentication and 80 to 127 to the connection layer. If
			// they arrive too early they are fatal under G_EnforceStrictServiceOrder, and
			// otherwise treated as unrecognized.
			if (a[0] >= 50 && a[0] <= 79)
			{
				if (FActiveService >= TSSHServerProtService.psUserAuthentication)
					t.SSH2ParseOnUserauthLayer(a, Size);
				else if (__Global.G_EnforceStrictServiceOrder)
				{
					t.DoError(102);
					t.CloseByError(2, "Premature use of 'ssh-userauth'");
				}
				else
					t.SSH2ParseUnrecognizedMessage(a, Size);
			}
			else if (a[0] >= 80 && a[0] < 128)
			{
				if (FActiveService == TSSHServerProtService.psConnection && FSSH2AuthenticationPassed)
					t.SSH2ParseOnConnectionLayer(a, Size);
				else if (__Global.G_EnforceStrictServiceOrder)
				{
					t.DoError(102);
					t.CloseByError(2, "Premature use of 'ssh-connection'");
				}
				else
					t.SSH2ParseUnrecognizedMessage(a, Size);
			}
			else
			{
				int c;
				switch (a[0])
				{
					case 1:
						t.SSH2ParseClientDisconnect(a, Size);
						break;
					case 2:
						t.DoSpecialMessageReceived(a[0], a, Size);
						break;
					case 4:
						t.SSH2ParseClientDebug(a, Size);
						break;
					case 20:
						t.SSH2ParseKexInit(a, Size);
						break;
					case 30:
						// The parser for message 30 depends on the negotiated kex code: 1 or 2, 0
						// or 3, 6 to 18, 19, and 20 each select a different parser. Any other code
						// closes the connection as invalid.
						if (!FIgnoreNextKexPacket)
						{
							c = FSSH2Params.KexAlgorithm;
							if (c == 1 || c == 2)
								t.SSH2ParseKexDHInit(a, Size);
							else
							{
								c = FSSH2Params.KexAlgorithm;
								if (c == 0 || c == 3)
									t.SSH2ParseKexDHGexRequestOld(a, Size);
								else
								{
									c = FSSH2Params.KexAlgorithm;
									if (c >= 6 && c <= 18)
										t.SSH2ParseKexECDHInit(a, Size);
									else if (FSSH2Params.KexAlgorithm == 19)
										t.SSH2ParseKexC25519Init(a, Size);
									else if (FSSH2Params.KexAlgorithm == 20)
										t.SSH2ParseKexC448Init(a, Size);
									else
									{
										t.DoError(3);
										t.CloseByError(2, "Invalid packet");
									}
								}
							}
						}
						else
							FIgnoreNextKexPacket = false;
						break;
					case 34:
						t.SSH2ParseKexDHGexRequest(a, Size);
						break;
					case 31:
						t.SSH2ParseKexRSASecret(a, Size);
						break;
					case 32:
						t.SSH2ParseKexDHGexInit(a, Size);
						break;
					case 21:
						t.SSH2ParseClientNewkeys(a, Size);
						break;
					case 5:
						t.SSH2ParseClientServiceRequest(a, Size);
						break;
					case 3:
						t.DoSpecialMessageReceived(a[0], a, Size);
						break;
					default:
						t.SSH2ParseUnrecognizedMessage(a, Size);
						break;
				}
			}
			// Counts every packet that reaches this point, whatever its type or handler; the early
			// returns above skip the increment.
			FSSH2ClientSequenceNumber++;
		}
		
		protected internal void SSH2ParseOnUserauthLayer(byte[] Buffer, int Size)
		{
			TElSSHServer c = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				c.DoDebug("Executing SSH2ParseOnUserauthLayer", 2);
			
			// Once authentication has passed, further user-authentication messages are ignored
			// without a reply.
			if (FSSH2AuthenticationPassed)
				return;
			
			switch (Buffer[0])
			{
				case 50:
					c.SSH2ParseClientUserauthRequest(Buffer, Size);
					break;
				case 61:
					// Message 61 is parsed only when the last recorded method has code 16;
					// otherwise it is dropped silently rather than reported as unrecognized.
					if (FSSH2LastUserauthMethod == 16)
						c.SSH2ParseClientUserauthInfoResponse(Buffer, Size);
					break;
				default:
					c.SSH2ParseUnrecognizedMessage(Buffer, Size);
					break;
			}
		}
		
		protected internal void SSH2ParseOnConnectionLayer(byte[] Buffer, int Size)
		{
			TElSSHServer c = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				c.DoDebug("Executing SSH2ParseOnConnectionLayer", 2);
			switch (Buffer[0])
			{
				case 90:
					c.SSH2ParseClientChannelOpen(Buffer, Size);
					break;
				case 91:
					c.SSH2ParseClientChannelOpenConfirmation(Buffer, Size);
					break;
				case 92:
					c.SSH2ParseClientChannelOpenFailure(Buffer, Size);
					break;
				case 94:
					c.SSH2ParseClientChannelData(Buffer, Size);
					break;
				case 95:
					c.SSH2ParseClientChannelExtendedData(Buffer, Size);
					break;
				case 96:
					c.SSH2ParseClientChannelEOF(Buffer, Size);
					break;
				case 97:
					c.SSH2ParseClientChannelClose(Buffer, Size);
					break;
				case 93:
					c.SSH2ParseClientChannelWindowAdjust(Buffer, Size);
					break;
				case 98:
					c.SSH2ParseClientChannelRequest(Buffer, Size);
					break;
				case 99:
					c.SSH2ParseClientChannelSuccess(Buffer, Size);
					break;
				case 100:
					c.SSH2ParseClientChannelFailure(Buffer, Size);
					break;
				case 80:
					c.SSH2ParseClientGlobalRequest(Buffer, Size);
					break;
				// Messages 81 and 82 are accepted and ignored.
				case 81:
					break;
				case 82:
					break;
				default:
					c.SSH2ParseUnrecognizedMessage(Buffer, Size);
					break;
			}
		}
		
		protected internal byte[] SSH2ComputeMAC(byte[] P, int Size)
		{
			TElSSHServer c = this;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				c.DoDebug("Executing SSH2ComputeMAC", 2);
			byte[] a = null;
			// Outgoing MAC using the server sequence number and the server-to-client algorithm and
			// key. P is passed twice, but a Size2 of 0 means only the first chunk is hashed.
			a = c.SSH2ComputeMAC(P, Size, P, 0, (int)FSSH2ServerSequenceNumber, FSSH2Params.MacAlgorithmSC, FSSH2Params.MacKeySC);
			return a;
		}
		
		protected internal byte[] SSH2ComputeMAC(byte[] Chunk1, int Size1, byte[] Chunk2, int Size2, int SeqNo, int MacAlg, byte[] MacKey)
		{
			TElSSHServer m = this;
			byte[] a = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				m.DoDebug("Executing SSH2ComputeMAC(2)", 2);
			
			// MAC code 4 or a negative Size1 yields an empty digest without any hashing.
			if (MacAlg == 4 || Size1 < 0)
			{
				a = SBUtils.__Global.EmptyArray();
				return a;
			}
			
			TElHMACKeyMaterial c = new TElHMACKeyMaterial(null);
			c.Key = MacKey;
			try
			{
				TElHashFunction b;
				try
				{
					// If the hash object cannot be created for this MAC code, the key material is
					// freed and an empty digest is returned instead of raising.
					b = new TElHashFunction(m.SSH2GetHMACAlgorithmConstant(MacAlg), c);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					a = SBUtils.__Global.EmptyArray();
					{
						object d = c;
						SBUtils.__Global.FreeAndNil(ref d);
						c = (TElHMACKeyMaterial)d;
					}
					return a;
				}

				try
				{
					long d;
					switch (MacAlg)
					{
						// Codes 10 to 13 set the sequence number as an 8-byte big-endian Nonce on
						// the key material rather than feeding it to Update. For example, SeqNo
						// 258 gives 00 00 00 00 00 00 01 02.
						case 10:
						case 11:
						case 12:
						case 13:
							d = SeqNo;
							SBUtils.__Global.SetLength(ref a, 8);
							a[0] = (byte)(d >> 56);
							a[1] = (byte)(d >> 48);
							a[2] = (byte)(d >> 40);
							a[3] = (byte)(d >> 32);
							a[4] = (byte)(d >> 24);
							a[5] = (byte)(d >> 16);
							a[6] = (byte)(d >> 8);
							a[7] = (byte)d;
							c.Nonce = a;
							break;
						default:
							// Other codes hash the sequence number as 4 big-endian bytes ahead of
							// the data; SeqNo 258 gives 00 00 01 02.
							SBUtils.__Global.SetLength(ref a, 4);
							a[0] = (byte)(SeqNo >> 24);
							a[1] = (byte)(SeqNo >> 16);
							a[2] = (byte)(SeqNo >> 8);
							a[3] = (byte)(SeqNo);
							b.Update(a, 0, 4);
							break;
					}
					SBUtils.__Global.ReleaseArray(ref a);
					b.Update(Chunk1, 0, Size1);
					if (Size2 > 0)
						b.Update(Chunk2, 0, Size2);
					a = SBUtils.__Global.CloneArray(b.Finish());
					// The finished digest is resized to the length listed for this MAC code in
					// SSH2MacDigestSizes.
					SBUtils.__Global.SetLength(ref a, SBSSHConstants.__Global.SSH2MacDigestSizes[MacAlg]);
				}
				finally
				{
					{
						object d = b;
						SBUtils.__Global.FreeAndNil(ref d);
						b = (TElHashFunction)d;
					}
				}
			}
			finally
			{
				{
					object d = c;
					SBUtils.__Global.FreeAndNil(ref d);
					c = (TElHMACKeyMaterial)d;
				}
			}
            return a;
		}
		
		protected internal bool SSH2ValidateMAC(byte[] Chunk1, int Size1, byte[] Chunk2, int Size2, byte[] OrigDigest)
		{
			TElSSHServer m = this;
			byte[] a;
			if (Size1 < 0 || Size2 < 0)
				return false;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				m.DoDebug("Executing SSH2ValidateMAC", 2);
			
			// MAC code 4 accepts any digest without computing one.
			if (FSSH2Params.MacAlgorithmCS == 4)
				return true;
            // Computes the digest with the client sequence number and the client-to-server
            // algorithm and key; the result is true only when CompareHashes finds both digests
            // equal.
            a = m.SSH2ComputeMAC(Chunk1, Size1, Chunk2, Size2, (int)FSSH2ClientSequenceNumber, FSSH2Params.MacAlgorithmCS, FSSH2Params.MacKeyCS);
			bool b; 
            b = SBUtils.__Global.CompareHashes(a, 0, a != null ? a.Length : 0, OrigDigest, 0, OrigDigest != null ? OrigDigest.Length : 0);
			SBUtils.__Global.ReleaseArray(ref a);
			return b;
		}
		
		/// <summary>
		/// Writes the encrypted packet into OutBuffer and returns the tag or MAC to send after it.
		/// Size counts the whole packet, including its 4-byte length prefix.
		/// </summary>
		protected internal byte[] SSH2EncryptPacket(byte[] InBuffer, ref byte[] OutBuffer, int Size)
		{
			byte[] h = default;
			TElSSHServer ab = this;
			int a, b;
			byte[] c = null;
			byte[] d = new byte[16];
			byte[] e = null;
			byte[] f = null;
			byte[] g = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != ZalreNoDumperLevel.dlNone)
				ab.DoDebug("Executing SSH2EncryptPacket", 2);
			// Cipher code 14, or no output cipher, means nothing is encrypted here: only a MAC
			// over FOutBuffer is returned and OutBuffer is not written.
			if (FEncryptionAlgorithmSC != 14 && FOutputCrypto != null)
			{
				try
				{
					// Codes 35 and 36 use two ciphers with the same nonce. FOutputCrypto1 encrypts
					// the 4-byte length, and that ciphertext becomes the AAD when FOutputCrypto
					// encrypts the body.
					if (FEncryptionAlgorithmSC == 35 || FEncryptionAlgorithmSC == 36)
					{
						e = dev();
						// Without the length cipher the method returns null and writes nothing.
						if (FOutputCrypto1 == null)
                        {
                            return h;
                        }

                        SBUtils.__Global.SwapUInt32((uint)(Size - 4), ref g);
                        FOutputCrypto1.Nonce = e;
						b = 4;
						SBUtils.__Global.SetLength(ref f, 4);
						FOutputCrypto1.EncryptUpdate(g, 0, 4, ref f, 0, ref b);
						
						FOutputCrypto.Nonce = e;
                        // Code 36 selects the pmOpenSSH Poly1305 mode, and code 35 selects the
                        // default mode.
                        if (FEncryptionAlgorithmSC == 36)
                            ((TElAEADChaCha20Poly1305SymmetricCrypto) FOutputCrypto).Poly1305Mode = TSBPoly1305Mode.pmOpenSSH;
                        else
                            ((TElAEADChaCha20Poly1305SymmetricCrypto) FOutputCrypto).Poly1305Mode = TSBPoly1305Mode.pmDefault;
                        ((TElAEADChaCha20Poly1305SymmetricCrypto)FOutputCrypto).AAD = f;
                        b = Size - 4;
                        SBUtils.__Global.SetLength(ref c, b);
                        FOutputCrypto.EncryptUpdate(InBuffer, 4, Size - 4, ref c, 0, ref b);
						// OutBuffer receives the encrypted length and then the encrypted body; the
						// tag is copied into h, TagSize bytes long.
						SBUtils.__Global.SBMove(f, 0, OutBuffer, 0, 4);
                        SBUtils.__Global.SBMove(c, 0, OutBuffer, 4, b);
						d = ((TElAEADChaCha20Poly1305SymmetricCrypto) FOutputCrypto).Tag;
						SBUtils.__Global.SetLength(ref h, FOutputCrypto.TagSize);
						int i = FOutputCrypto.TagSize - 1;
						a = 0;
						if (a <= i)
						{
							{
								i++;
								do
								{
									h[a] = d[a];
									a++;
								}
								while (a != i);
							}
						}
					}
					else if (FEncryptionAlgorithmSC == 31 || FEncryptionAlgorithmSC == 32 || 
                             FEncryptionAlgorithmSC == 33 || FEncryptionAlgorithmSC == 34)
					{
						// Codes 31 to 34 leave the length in clear and use it as AAD. The nonce
						// comes from deu() for codes 31 and 32, or from det() for codes 33 and 34.
						if (FEncryptionAlgorithmSC == 31 || FEncryptionAlgorithmSC == 32)
                            e = deu();
						else
                            e = det();
						SBUtils.__Global.SwapUInt32((uint)(Size - 4), ref f);
						FOutputCrypto.Nonce = e;
						SBUtils.__Global.SetLength(ref c, 0);
						b = 0;
						// The first call, with an empty output, only reports the needed size in b;
						// the second call, after c is resized, does the encryption.
						FOutputCrypto.EncryptAEAD(f, 0, f != null ? f.Length : 0, InBuffer, 4, Size - 4, ref c, 0, ref b);
						SBUtils.__Global.SetLength(ref c, b);
						FOutputCrypto.EncryptAEAD(f, 0, f != null ? f.Length : 0, InBuffer, 4, Size - 4, ref c, 0, ref b);
						SBUtils.__Global.SetLength(ref h, FOutputCrypto.TagSize);
						SBUtils.__Global.SBMove(f, 0, OutBuffer, 0, 4);
						// c holds the ciphertext followed by the tag. If c comes back as 48 bytes
						// with a 16-byte tag, the first 32 bytes go to OutBuffer at offset 4 and
						// the last 16 become h.
						SBUtils.__Global.SBMove(c, 0, OutBuffer, 4, b - FOutputCrypto.TagSize);
						SBUtils.__Global.SBMove(c, b - FOutputCrypto.TagSize, h, 0, FOutputCrypto.TagSize);
					}
					else if (FMacAlgorithmSC == 19 || FMacAlgorithmSC == 20)
					{
						b = Size - 4;
						SBUtils.__Global.SetLength(ref c, b);
						FOutputCrypto.EncryptUpdate(InBuffer, 4, Size - 4, ref c, 0, ref b);
						SBUtils.__Global.SBMove(InBuffer, 0, OutBuffer, 0, 4);
						SBUtils.__Global.SBMove(c, 0, OutBuffer, 4, b);
						
						h = ab.SSH2ComputeMAC(OutBuffer, b + 4);
					}
					else
					{
						// Otherwise the MAC is computed over the plaintext first, and then the
						// whole packet, length included, is encrypted.
						h = ab.SSH2ComputeMAC(FOutBuffer, Size);
						b = Size;
						SBUtils.__Global.SetLength(ref c, Size);
						FOutputCrypto.EncryptUpdate(InBuffer, 0, Size, ref c, 0, ref b);
						SBUtils.__Global.SBMove(c, 0, OutBuffer, 0, b);
					}
				}
				finally
				{
					// Releases the temporaries on every path, including the early null return.
					SBUtils.__Global.ReleaseArray(ref c);
					SBUtils.__Global.ReleaseArray(ref e);
					SBUtils.__Global.ReleaseArray(ref f);
				}
			}
			else
				h = ab.SSH2ComputeMAC(FOutBuffer, Size);
			return h;
		}
	}
}
