/*
 * Runs the server side of several SSH2 steps: choosing algorithms from the comma-separated lists
 * in a key exchange message, picking a host key and a Diffie-Hellman group, and building the
 * channel messages that are sent. Each sender writes the message type at FOutBuffer[5] and the
 * payload from offset 6, then passes SSH2SendOnTransportLayer the length of the type byte plus the
 * payload. Channels are kept in FChannels and numbered from FLastChannelIndex; the lookup helpers
 * search that list by local or remote number. SSH2ChooseAlgorithms stores each choice both in
 * FSSH2Params and in a matching field of its own, so both must be set before later steps read
 * them.
 */
using System;


namespace SBSSHServer
{
	public partial class TElSSHServer : SBSSHCommon.TElSSHClass
	{
		/// <summary>
		/// KexLines is read by index: 0 key exchange, 1 host key, 2 and 3 ciphers client-to-server
		/// and server-to-client, 4 and 5 MACs, 6 and 7 compression. For each list the first token
		/// that is known and enabled here wins. A failure calls DoError(6) and CloseByError and
		/// then returns, and choices already made stay stored.
		/// </summary>
		protected internal void SSH2ChooseAlgorithms(SBStringList.TElStringList KexLines)
		{
			TElSSHServer localThis = this;
			// Holds the current token, and the same variable is used for all eight lists. A token
			// that is rejected is released before the next GetNext call; the accepted one is left
			// as it is when the loop breaks.
			string knownToken = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ChooseAlgorithms()");
			}
			SBStringList.TElStringTokenizer tok = new SBStringList.TElStringTokenizer
				();
			try
			{
				// Tokens are split on commas, with empty tokens dropped and spaces trimmed, so "a,
				// ,b" yields only "a" and "b".
				tok.Delimiters = ",";
				tok.ReturnEmptyTokens = false;
				tok.TrimSpaces = true;
				tok.SourceString = KexLines[0];
				int idx = -1;
				while (tok.GetNext(ref knownToken))
				{
					int i = localThis.SSH2GetKexByName(knownToken);
					// The name must map to an index, and that index must also be enabled in
					// FKexAlgorithms.
					if (i != -1 && FKexAlgorithms[i])
					{
						idx = i;
						break;
					}
					SBUtils.__Global.ReleaseString(ref knownToken);
				}
				if (idx == -1)
				{
					localThis.DoError(6);
					localThis.CloseByError(2, "Invalid packet");
					return;
				}
				FSSH2Params.KexAlgorithm = (short)idx;
				FKexAlgorithm = (short)idx;
				// The hash identifier follows from the chosen key exchange index alone; any index
				// not listed below falls to the default value.
				if (FKexAlgorithm == 3)
				{
					FSSH2Params.HashAlgorithm = 28932;
				}
				else
				{
					switch (FKexAlgorithm)
					{
						case 6:
						case 9:
						case 10:
						case 11:
						case 12:
						case 13:
						case 18:
							FSSH2Params.HashAlgorithm = 28932;
							break;
						case 7:
						case 14:
							FSSH2Params.HashAlgorithm = 28933;
							break;
						case 8:
						case 15:
						case 16:
						case 17:
							FSSH2Params.HashAlgorithm = 28934;
							break;
						case 19:
							FSSH2Params.HashAlgorithm = 28932;
							break;
						case 20:
							FSSH2Params.HashAlgorithm = 28934;
							break;
						default:
							FSSH2Params.HashAlgorithm = 28929;
							break;
					}
				}
				tok.SourceString = KexLines[1];
				idx = -1;
				while (tok.GetNext(ref knownToken))
				{
					int i = localThis.SSH2GetPublicKeyAlgorithmByName(knownToken);
					// A host key algorithm needs three things: it must be recognised, it must be
					// enabled, and PublicKeyAvailable must report a key for it.
					if (i != -1 && localThis.get_PublicKeyAlgorithms((short)i) && localThis
						.PublicKeyAvailable(i))
					{
						idx = i;
						break;
					}
					SBUtils.__Global.ReleaseString(ref knownToken);
				}
				if (idx == -1)
				{
					localThis.DoError(6);
					localThis.CloseByError(2, "Invalid packet");
					return;
				}
				FSSH2Params.ServerHostKeyAlgorithm = (short)idx;
				FPublicKeyAlgorithm = (short)idx;
				tok.SourceString = KexLines[2];
				idx = -1;
				while (tok.GetNext(ref knownToken))
				{
					int i = localThis.SSH2GetEncryptionAlgorithmByName(knownToken);
					// Ciphers are checked through this class's indexer, which is keyed by the
					// encryption index.
					if (i != -1 && localThis[(short)i])
					{
						idx = i;
						break;
					}
					SBUtils.__Global.ReleaseString(ref knownToken);
				}
				if (idx == -1)
				{
					localThis.DoError(6);
					localThis.CloseByError(2, "Invalid packet");
					return;
				}
				FSSH2Params.EncryptionAlgorithmCS = (short)idx;
				FEncryptionAlgorithmCS = (short)idx;
				tok.SourceString = KexLines[3];
				idx = -1;
				while (tok.GetNext(ref knownToken))
				{
					int i = localThis.SSH2GetEncryptionAlgorithmByName(knownToken);
					if (i != -1 && localThis[(short)i])
					{
						idx = i;
						break;
					}
					SBUtils.__Global.ReleaseString(ref knownToken);
				}
				if (idx == -1)
				{
					localThis.DoError(6);
					localThis.CloseByError(2, "Invalid packet");
					return;
				}
				FSSH2Params.EncryptionAlgorithmSC = (short)idx;
				FEncryptionAlgorithmSC = (short)idx;
				// Cipher indices 31 to 36 come paired with a MAC index, so no MAC list is parsed
				// for them: 31 and 33 give 16, 32 and 34 give 17, 35 and 36 give 18. For example,
				// cipher 33 stores MacAlgorithmCS = 16.
				switch (FEncryptionAlgorithmCS)
				{
					case 31:
					case 33:
						idx = 16;
						break;
					case 32:
					case 34:
						idx = 17;
						break;
					case 35:
					case 36:
						idx = 18;
						break;
					default:
						tok.SourceString = KexLines[4];
						idx = -1;
						while (tok.GetNext(ref knownToken))
						{
							int i = localThis.SSH2GetMacAlgorithmByName(knownToken);
							if (i != -1 && localThis.get_MacAlgorithms((short)i))
							{
								idx = i;
								break;
							}
							SBUtils.__Global.ReleaseString(ref knownToken);
						}
						if (idx == -1)
						{
							localThis.DoError(6);
							localThis.CloseByError(2, "Invalid packet");
							return;
						}
						// The reverse pairing: if the list picks MAC 16, 17 or 18, the
						// client-to-server cipher is overwritten with 31, 32 or 35, whatever
						// cipher was chosen before.
						if (idx == 16)
						{
							FSSH2Params.EncryptionAlgorithmCS = 31;
							FEncryptionAlgorithmCS = 31;
						}
						if (idx == 17)
						{
							FSSH2Params.EncryptionAlgorithmCS = 32;
							FEncryptionAlgorithmCS = 32;
						}
						if (idx == 18)
						{
							FSSH2Params.EncryptionAlgorithmCS = 35;
							FEncryptionAlgorithmCS = 35;
						}
						break;
				}
				FSSH2Params.MacAlgorithmCS = (short)idx;
				FMacAlgorithmCS = (short)idx;
				// This mirrors the client-to-server case, but reads the server-to-client cipher
				// and KexLines[5].
				switch (FEncryptionAlgorithmSC)
				{
					case 31:
					case 33:
						idx = 16;
						break;
					case 32:
					case 34:
						idx = 17;
						break;
					case 35:
					case 36:
						idx = 18;
						break;
					default:
						tok.SourceString = KexLines[5];
						idx = -1;
						while (tok.GetNext(ref knownToken))
						{
							int i = localThis.SSH2GetMacAlgorithmByName(knownToken);
							if (i != -1 && localThis.get_MacAlgorithms((short)i))
							{
								idx = i;
								break;
							}
							SBUtils.__Global.ReleaseString(ref knownToken);
						}
						if (idx == -1)
						{
							localThis.DoError(6);
							localThis.CloseByError(2, "Invalid packet");
							return;
						}
						if (idx == 16)
						{
							FSSH2Params.EncryptionAlgorithmSC = 31;
							FEncryptionAlgorithmSC = 31;
						}
						if (idx == 17)
						{
							FSSH2Params.EncryptionAlgorithmSC = 32;
							FEncryptionAlgorithmSC = 32;
						}
						if (idx == 18)
						{
							FSSH2Params.EncryptionAlgorithmSC = 35;
							FEncryptionAlgorithmSC = 35;
						}
						break;
				}
				FSSH2Params.MacAlgorithmSC = (short)idx;
				FMacAlgorithmSC = (short)idx;
				tok.SourceString = KexLines[6];
				idx = -1;
				while (tok.GetNext(ref knownToken))
				{
					int i = localThis.SSH2GetCompressionAlgorithmByName(knownToken);
					if (i != -1 && localThis.get_CompressionAlgorithms((short)i))
					{
						idx = i;
						break;
					}
					SBUtils.__Global.ReleaseString(ref knownToken);
				}
				// A client-to-server compression miss ends the session only when
				// FRequestCompression is set; otherwise -1 is stored as the chosen index.
				if (FRequestCompression && idx == -1)
				{
					localThis.DoError(6);
					localThis.CloseByError(2, "Invalid packet");
					return;
				}
				FSSH2Params.CompAlgorithmCS = (short)idx;
				FCompressionAlgorithmCS = (short)idx;
				tok.SourceString = KexLines[7];
				idx = -1;
				while (tok.GetNext(ref knownToken))
				{
					int i = localThis.SSH2GetCompressionAlgorithmByName(knownToken);
					if (i != -1 && localThis.get_CompressionAlgorithms((short)i))
					{
						idx = i;
						break;
					}
					SBUtils.__Global.ReleaseString(ref knownToken);
				}
				// Unlike the client-to-server direction, a server-to-client compression miss
				// always ends the session.
				if (idx == -1)
				{
					localThis.DoError(6);
					localThis.CloseByError(2, "Invalid packet");
					return;
				}
				FSSH2Params.CompAlgorithmSC = (short)idx;
				FCompressionAlgorithmSC = (short)idx;
				// The log shows the numeric indices, not the algorithm names.
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				{
					string s = "Negotiated algorithms: \r\n";
					s = s + "KEX: " + SBStrUtils.__Global.IntToStr(FSSH2Params.KexAlgorithm) + "\r\n";
					s = s + "Server host key: " + SBStrUtils.__Global.IntToStr(FSSH2Params.ServerHostKeyAlgorithm
						) + "\r\n";
					s = s + "Encryption C->S: " + SBStrUtils.__Global.IntToStr(FSSH2Params.EncryptionAlgorithmCS
						) + "\r\n";
					s = s + "Encryption S->C: " + SBStrUtils.__Global.IntToStr(FSSH2Params.EncryptionAlgorithmSC
						) + "\r\n";
					s = s + "MAC C->S: " + SBStrUtils.__Global.IntToStr(FSSH2Params.MacAlgorithmCS) +
						 "\r\n";
					s = s + "MAC S->C: " + SBStrUtils.__Global.IntToStr(FSSH2Params.MacAlgorithmSC) +
						 "\r\n";
					s = s + "Compression C->S: " + SBStrUtils.__Global.IntToStr(FSSH2Params.CompAlgorithmCS
						) + "\r\n";
					s = s + "Compression S->C: " + SBStrUtils.__Global.IntToStr(FSSH2Params.CompAlgorithmSC
						) + "\r\n";
					s = s + "Hash: " + SBStrUtils.__Global.IntToStr(FSSH2Params.HashAlgorithm) + "\r\n";
					SBDumper.__Global.Dumper.WriteString(s);
				}
			}
			finally
			{
				// The finally block frees the tokenizer on every path, including the early returns
				// after a failed negotiation.
				object TempObj = tok;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				tok = (SBStringList.TElStringTokenizer)TempObj;
			}
		}
		
		/// <summary>
		/// Returns an index for a key that can serve public key algorithm n, or -1 when KeyStorage
		/// is null or nothing fits. Auth handlers are asked first, and the KeyStorage scan runs
		/// only when none of them returns a result.
		/// </summary>
		protected internal int FindKeyByAlgorithm(short n)
		{
			TElSSHServer localThis = this;
			int i;
			SBSSHCommon.TElSSHAuthHandler handler;
			int result = -1;
			if (KeyStorage == null)
			{
				return result;
			}
			i = 0;
			// Handlers are taken from index 0 upward. The loop stops at the first null handler or
			// at the first result other than -1, so a handler that returns -1 just hands the
			// search to the next one.
			do
			{
				handler = localThis.GetAuthHandler(i);
				i++;
				if (handler != null)
				{
					result = handler.FindKeyByAlgorithm(KeyStorage, n);
				}
			}
			while ((!(handler == null || result != -1)));
			if (result == -1)
			{
				int last = KeyStorage.Count - 1;
				i = 0;
				// last is raised by one so that the do-while visits indices 0 to Count-1; an empty
				// storage skips the scan.
				if (i <= last)
				{
					last++;
					do
					{
						// Each clause pairs a storage item with the values of n it can serve. A
						// non-X509 item with Algorithm 0 serves n 1, and Algorithm 1 serves n 0.
						// An X509 certificate with PublicKeyAlgorithm 0 serves n 1, 2 and 21, and
						// serves 23 only when its RSA key material has at least 2048 bits;
						// PublicKeyAlgorithm 4 serves 3 and 22. Algorithm 3 serves 37 and 38. An
						// Algorithm 2 item must match its CurveID through a table (n 8 to 20) or
						// through SSHCurveIDToAlgID for X509 (n 24 to 36).
						if ((KeyStorage[i].KeyFormat != SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Algorithm == 0 && n == 1)
							|| (KeyStorage[i].Algorithm == 1 && n == 0)
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Certificate.PublicKeyAlgorithm == 0 && n == 1)
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Certificate.PublicKeyAlgorithm == 0 && n == 2)
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Certificate.PublicKeyAlgorithm == 0 && n == 21)
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Certificate.PublicKeyAlgorithm == 0 && n == 23 && ((KeyStorage[i].Certificate.KeyMaterial as SBPublicKeyCrypto.TElRSAKeyMaterial))
							.Bits >= 2048)
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Certificate.PublicKeyAlgorithm == 4 && n == 3)
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Certificate.PublicKeyAlgorithm == 4 && n == 22)
							|| (KeyStorage[i].KeyFormat != SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Algorithm == 2 && n >= 8 && n <= 20 && n == SBSSHConstants.__Global.SSH2EllipticCurvesPublickKeyTable[KeyStorage[i].CurveID])
							|| (KeyStorage[i].KeyFormat != SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Algorithm == 3 &&
							 (n == 37 || n == 38))
							|| (KeyStorage[i].KeyFormat == SBSSHKeyStorage.TElSSHKeyStorageItemFormat.X509 && KeyStorage[i].Algorithm == 2 && n >= 24 && n <= 36 && n == localThis.SSHCurveIDToAlgID(KeyStorage[i].CurveID)))
						{
							result = i;
							break;
						}
						i++;
					}
					while (i != last);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Fills P and G from the built-in modulus tables and returns true, or returns false when
		/// no table entry fits the requested size range. P and G are changed only on success.
		/// </summary>
		protected internal bool FindSuitableDHGroup(SBMath.TLInt P, SBMath.TLInt 
			G)
		{
			const int lastModulus = 227;
			int i;
			int j;
			int k;
			int idx;
			int minSz;
			int maxSz;
			bool result;
			// When dhNMi and dhNMa are both zero, dhN serves as both the lower and the upper
			// bound.
			if (dhNMi == 0 && dhNMa == 0)
			{
				minSz = dhN;
				maxSz = dhN;
			}
			else
			{
				minSz = dhNMi;
				maxSz = dhNMa;
			}
			// The global limits only narrow the range, and only when they are positive: a global
			// minimum above minSz raises it, and a global maximum below maxSz lowers it.
			if (__Global.G_MinDHGroupSize > 0 && __Global.G_MinDHGroupSize
				 > minSz)
			{
				minSz = __Global.G_MinDHGroupSize;
			}
			if (__Global.G_MaxDHGroupSize > 0 && __Global.G_MaxDHGroupSize
				 < maxSz)
			{
				maxSz = __Global.G_MaxDHGroupSize;
			}
			// This test fails when the whole range lies outside the table's smallest and largest
			// sizes, taken from entries 0 and 227.
			if (minSz > __Global.SSH_MODULI_SIZES[lastModulus] || maxSz < __Global.SSH_MODULI_SIZES
				[0])
			{
				result = false;
				return result;
			}
			if (minSz > maxSz)
			{
				result = false;
				return result;
			}
			// A custom group index is used only when its size falls inside the range; otherwise
			// the table is searched.
			if (__Global.G_CustomDHGroupIndex >= 0 && __Global.SSH_MODULI_SIZES
				[__Global.G_CustomDHGroupIndex] >= minSz && __Global.SSH_MODULI_SIZES[__Global.G_CustomDHGroupIndex]
				 <= maxSz)
			{
				idx = __Global.G_CustomDHGroupIndex;
			}
			else
			{
				// The scans treat SSH_MODULI_SIZES as ascending: i becomes the first entry at
				// least minSz, and j becomes the entry just before the first one larger than
				// maxSz.
				i = 0;
				for (; i <= lastModulus; i++)
				{
					if (__Global.SSH_MODULI_SIZES[i] >= minSz)
					{
						break;
					}
				}
				j = i + 1;
				for (; j <= lastModulus; j++)
				{
					if (__Global.SSH_MODULI_SIZES[j] > maxSz)
					{
						break;
					}
				}
				j--;
				// These two guards handle indices that ran past the last entry, resetting i to 0
				// or j to i.
				if (i > lastModulus)
				{
					i = 0;
				}
				if (j > lastModulus)
				{
					j = i;
				}
				k = i;
				// k stops after the run of entries that share the size of entry i, without going
				// past j. The pick is then made among that run, so only the smallest size that
				// fits is used.
				while (k <= j && __Global.SSH_MODULI_SIZES[k] == __Global.SSH_MODULI_SIZES[i])
				{
					k++;
				}
				idx = i + (int)(SBRandom.__Global.SBRndGenerate((uint)(k - i)));
				// Any index that falls outside the table is replaced by entry 0.
				if ((idx < 0) || (idx > lastModulus))
				{
					idx = 0;
				}
			}
			SBMath.__Global.LInit(ref P, SBSSHConstants.__Global.SSH_MODULI[idx]);
			// The generator is stored as a single 32-bit digit.
			G.Length = 1;
			G.Digits[0] = (uint)__Global.SSH_GENERATORS[idx];
			result = true;
			return result;
		}
		
		/// <summary>
		/// Used as a decompression output callback: each chunk of Size bytes from Buffer is
		/// appended to the end of FDecompressionBuffer, which grows by Size on each call. For
		/// example, 10 stored bytes plus a 5-byte chunk give 15. It always returns true.
		/// </summary>
		protected internal bool DecomprFunc(byte[] Buffer, int Size, object Param)
		{
			byte[] current = FDecompressionBuffer;
			int i;
			if (current != null)
			{
				i = current.Length;
			}
			else
			{
				i = 0;
			}
			int sz = i;
			SBUtils.__Global.SetLength(ref FDecompressionBuffer, sz + Size);
			SBUtils.__Global.SBMove(Buffer, 0, FDecompressionBuffer, sz, Size);
			bool result = true;
			return result;
		}
		
		/// <summary>
		/// Scans FChannels in order and returns the first connection whose LocalChannel equals
		/// Channel, or null. Every entry is cast to TElSSHServerTunnelConnection, so FChannels must
		/// hold only that type.
		/// </summary>
		protected internal TElSSHServerTunnelConnection SSH2GetTunnelConnectionByLocalChannel
			(uint Channel)
		{
			int i;
			int last;
			TElSSHServerTunnelConnection result = null;
			last = FChannels.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					if ((((TElSSHServerTunnelConnection)(FChannels[i]))).LocalChannel == Channel)
					{
						result = ((TElSSHServerTunnelConnection)(FChannels[i]));
						break;
					}
					i++;
				}
				while (i != last);
			}
			return result;
		}
		
		/// <summary>
		/// Works like the local lookup but compares RemoteChannel; the first match in list order
		/// wins.
		/// </summary>
		protected internal TElSSHServerTunnelConnection SSH2GetTunnelConnectionByRemoteChannel
			(uint Channel)
		{
			int i;
			int last;
			TElSSHServerTunnelConnection result = null;
			last = FChannels.Count - 1;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					if ((((TElSSHServerTunnelConnection)(FChannels[i]))).RemoteChannel == Channel)
					{
						result = ((TElSSHServerTunnelConnection)(FChannels[i]));
						break;
					}
					i++;
				}
				while (i != last);
			}
			return result;
		}
		
		/// <summary>
		/// Creates a new channel record and returns it through Connection, freeing any object
		/// passed in first. The record is added to FChannels, and also to Tunnel when one is given.
		/// </summary>
		protected internal void SSH2CreateChannel(SBSSHCommon.TElCustomSSHTunnel Tunnel
			, ref TElSSHServerTunnelConnection Connection)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SSH2CreateChannel", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2CreateChannel()");
			}
			if (Connection != null)
			{
				object TempObj = Connection;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Connection = (TElSSHServerTunnelConnection)TempObj;
			}
			Connection = new TElSSHServerTunnelConnection();
			Connection.FServerPF = false;
			Connection.FX11F = false;
			Connection.FSessionRequested = false;
			Connection.FSessionCompleted = false;
			Connection.Tunnel = Tunnel;
			Connection.Parent = this;
			Connection.LocalChannelClosed = false;
			Connection.RemoteChannelClosed = false;
			// The local number is taken before FLastChannelIndex is raised at the end, so
			// consecutive calls get consecutive local numbers.
			Connection.LocalChannel = (uint)(FLastChannelIndex
				);
			// RemoteChannel starts at uint.MaxValue, so a lookup by remote number for that value
			// would match a channel still in this state.
			Connection.RemoteChannel = uint.MaxValue;
			Connection.InternalType = 0;
			Connection.InternalState = 0;
			Connection.FAppDataCachedDuringKeyRenegotiation
				 = false;
			FChannels.Add(Connection);
			if (Tunnel != null)
			{
				Connection.Tunnel.AddConnection(Connection);
			}
			FLastChannelIndex = FLastChannelIndex + 1;
		}
		
		/// <summary>
		/// Sends SSH channel close (message 97). The payload is the 4-byte channel number, so 5
		/// bytes go out, counting the type byte.
		/// </summary>
		protected internal void SSH2SendChannelClose(uint Channel)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SSH2SendChannelClose", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelClose()");
			}
			FOutBuffer[5] = 97;
			byte[] channelBytes = SBUtils.__Global.GetBytes32(Channel);
			SBUtils.__Global.SBMove(channelBytes, 0, FOutBuffer, 6, ((int)(4)));
			try
			{
				localThis.SSH2SendOnTransportLayer(5);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref channelBytes);
			}
		}
		
		/// <summary>
		/// Sends SSH channel open confirmation (message 91) with four 32-bit fields in this order:
		/// the peer's channel, our channel, the window size, and the maximum packet size. That is
		/// 16 payload bytes plus the type byte, 17 in all.
		/// </summary>
		protected internal void SSH2SendChannelOpenConfirmation(uint RemoteChannel
			, uint LocalChannel, int WinSize, int MaxPacketSize)
		{
			TElSSHServer localThis = this;
			byte[] buffer;
			byte[][] tmpBuffers = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelOpenConfirmation()"
					);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SSH2SendChannelOpenConfirmation", 2);
			}
			FOutBuffer[5] = 91;
			SBUtils.__Global.SetLength(ref tmpBuffers, 4);
			tmpBuffers[0] = SBUtils.__Global.GetBytes32(RemoteChannel);
			tmpBuffers[1] = SBUtils.__Global.GetBytes32(LocalChannel);
			// The signed sizes are cast to uint, so a negative value is sent as a large unsigned
			// number.
			tmpBuffers[2] = SBUtils.__Global.GetBytes32((uint)(WinSize));
			tmpBuffers[3] = SBUtils.__Global.GetBytes32((uint)(MaxPacketSize));
			buffer = SBUtils.__Global.SBConcatMultipleArrays(tmpBuffers);
			int i;
			int last = 3;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					// Each part buffer is released once it has been joined into buffer.
					SBUtils.__Global.ReleaseArray(ref tmpBuffers[i]);
					i++;
				}
				while (i != last);
			}
			byte[] concatenated = buffer;
			int len;
			if (concatenated != null)
			{
				len = concatenated.Length;
			}
			else
			{
				len = 0;
			}
			int sz = len;
			SBUtils.__Global.SBMove(buffer, 0, FOutBuffer, 6, ((int)(sz))
				);
			SBUtils.__Global.ReleaseArray(ref buffer);
			localThis.SSH2SendOnTransportLayer(1 + sz);
		}
		
		/// <summary>
		/// Sends SSH channel open failure (message 92) with the peer's channel, the reason code,
		/// and then Comment and LanguageTag, both encoded by WriteString.
		/// </summary>
		protected internal void SSH2SendChannelOpenFailure(uint RemoteChannel, int
			 ReasonCode, byte[] Comment, byte[] LanguageTag)
		{
			TElSSHServer localThis = this;
			byte[] buffer;
			byte[][] tmpBuffers = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelOpenFailure()");
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SSH2SendChannelOpenFailure", 2);
			}
			FOutBuffer[5] = 92;
			SBUtils.__Global.SetLength(ref tmpBuffers, 4);
			tmpBuffers[0] = SBUtils.__Global.GetBytes32(RemoteChannel);
			tmpBuffers[1] = SBUtils.__Global.GetBytes32((uint
				)(ReasonCode));
			tmpBuffers[2] = SBSSHUtils.__Global.WriteString(Comment, false);
			tmpBuffers[3] = SBSSHUtils.__Global.WriteString(LanguageTag, 
				false);
			buffer = SBUtils.__Global.SBConcatMultipleArrays(tmpBuffers
				);
			int i;
			int last = 3;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					SBUtils.__Global.ReleaseArray(ref
						 tmpBuffers[i]);
					i++;
				}
				while (i != last);
			}
			byte[] concatenated = buffer;
			int len;
			if (concatenated != null)
			{
				len = concatenated.Length;
			}
			else
			{
				len = 0;
			}
			int sz = len;
			SBUtils.__Global.SBMove(buffer, 0, FOutBuffer, 6,
				 ((int)(sz)));
			SBUtils.__Global.ReleaseArray(ref buffer);
			localThis
				.SSH2SendOnTransportLayer(1 + sz);
		}
		
		/// <summary>
		/// Sends ordinary channel data; the work of splitting it into packets is done by
		/// SSH2SendTunnelData.
		/// </summary>
		protected internal override void SendTunnelData(uint RemoteChannel, byte
			[] Buffer, int Offset, int Size)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SendTunnelData", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SendTunnelData()");
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Sending " + SBStrUtils.__Global.IntToStr(Size) + " bytes to channel "
					 + SBStrUtils.__Global.IntToStr(RemoteChannel), 2);
			}
			localThis.SSH2SendTunnelData(RemoteChannel, Buffer, Offset, Size, false);
		}
		
		/// <summary>
		/// Sends the same bytes as extended data (message 95 with data type 1) instead of ordinary
		/// channel data.
		/// </summary>
		protected internal void SendTunnelExtendedData(uint RemoteChannel, byte
			[] Buffer, int Offset, int Size)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SendTunnelExtendedData()");
				localThis.DoDebug("Executing SendTunnelExtendedData", 2);
				localThis.DoDebug("Sending " + SBStrUtils.__Global.IntToStr(Size) + " bytes to channel "
					 + SBStrUtils.__Global.IntToStr(RemoteChannel), 2);
			}
			localThis.SSH2SendTunnelData(RemoteChannel, Buffer, Offset, Size, true);
		}
		
		/// <summary>
		/// Sends Size bytes from Buffer at Offset as one or more channel data packets; a Size of
		/// zero or less sends nothing.
		/// </summary>
		protected internal void SSH2SendTunnelData(uint RemoteChannel, byte[] Buffer
			, int Offset, int Size, bool ExtData = false)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SSH2SendTunnelData", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendTunnelData()");
			}
			localThis.SSH2GetTunnelConnectionByRemoteChannel(RemoteChannel);
			byte[] buffer;
			byte[] cd;
			byte[] ln;
			byte[] tpd;
			int pktsz;
			int sent = 0;
			while (Size > 0)
			{
				if (ExtData)
				{
					FOutBuffer[5] = 95;
				}
				else
				{
					FOutBuffer[5] = 94;
				}
				// Each packet carries at most 131944 bytes. For example, Size 300000 is sent as
				// 131944, 131944 and 36112 bytes, with sent moving the read offset forward each
				// time.
				pktsz = Size;
				if (pktsz > 131944)
				{
					pktsz = 131944;
				}
				cd = SBUtils.__Global.GetBytes32(RemoteChannel);
				ln = SBUtils.__Global.GetBytes32((uint)(pktsz));
				// For extended data the header is channel, type 1, length; for ordinary data it is
				// channel, length. The data bytes follow the header directly inside FOutBuffer.
				if (ExtData)
				{
					tpd = SBUtils.__Global.GetBytes32(1);
					buffer = SBUtils.__Global.SBConcatArrays(cd, tpd, ln);
					SBUtils.__Global.ReleaseArray(ref tpd);
				}
				else
				{
					buffer = SBUtils.__Global.SBConcatArrays(cd, ln);
				}
				SBUtils.__Global.ReleaseArray(ref cd);
				SBUtils.__Global.ReleaseArray(ref ln);
				try
				{
					SBUtils.__Global.SBMove(buffer, 0, FOutBuffer, 6, 
						((int)(((System.Array)buffer).Length)));
					SBUtils.__Global.SBMove(Buffer, Offset + sent, FOutBuffer
						, ((int)(6 + ((System.Array)buffer).Length)), ((int)(pktsz)));
					localThis.SSH2SendOnTransportLayer(1 + ((
						System.Array)buffer).Length + pktsz);
				}
				finally
				{
					SBUtils.__Global.ReleaseArray(ref buffer);
				}
				Size = Size - pktsz;
				sent = sent + pktsz;
			}
		}
		
		/// <summary>
		/// Sends EOF only on protocol version 2; on any other version nothing is sent.
		/// </summary>
		protected internal override void SendTunnelEOF(uint RemoteChannel)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SendTunnelEOF()");
			}
			if (FVersion == 2)
			{
				localThis.SSH2SendChannelEOF(RemoteChannel);
			}
		}
		
		/// <summary>
		/// Opens a forwarded-tcpip channel toward the peer (message 90). Conn must be a
		/// TElSSHServerTunnelConnection because of the casts. Its LocalChannel and WindowSize are
		/// sent, with a fixed maximum packet size of 16384, followed by the connected host and port
		/// and then the originating IP and port.
		/// </summary>
		protected internal void SSH2SendChannelOpenForwardedTcpIp(SBSSHCommon.TElSSHTunnelConnection
			 Conn, string Host, int Port, string OrigIP, int OrigPort)
		{
			TElSSHServer localThis = this;
			byte[] buffer;
			byte[] hst;
			byte[] orig;
			byte[][] tmpBuffers = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelOpenForwardedTcpIp()"
					);
			}
			FOutBuffer[5] = 90;
			// Host and OrigIP are converted to bytes with BytesOfString before WriteString encodes
			// them.
			hst = SBUtils.__Global.BytesOfString(Host);
			orig = SBUtils.__Global.BytesOfString(OrigIP);
			SBUtils.__Global.SetLength(ref tmpBuffers, 8);
			tmpBuffers[0] = SBSSHUtils.__Global.WriteString(SBSSHConstants.__Global.SSH_CONST_BUF_FORWARDED_TCPIP
				, false);
			tmpBuffers[1] = SBUtils.__Global.GetBytes32(((TElSSHServerTunnelConnection)(Conn)).LocalChannel
				);
			tmpBuffers[2] = SBUtils.__Global.GetBytes32(((TElSSHServerTunnelConnection)(Conn)).WindowSize
				);
			tmpBuffers[3] = SBUtils.__Global.GetBytes32(16384);
			tmpBuffers[4] = SBSSHUtils.__Global.WriteString(hst, false);
			tmpBuffers[5] = SBUtils.__Global.GetBytes32((uint)(Port));
			tmpBuffers[6] = SBSSHUtils.__Global.WriteString(orig, false);
			tmpBuffers[7] = SBUtils.__Global.GetBytes32((uint)(OrigPort));
			buffer = SBUtils.__Global.SBConcatMultipleArrays(tmpBuffers);
			int i;
			int last = 7;
			i = 0;
			if (i <= last)
			{
				last++;
				do
				{
					SBUtils.__Global.ReleaseArray(ref tmpBuffers[i]);
					i++;
				}
				while (i != last);
			}
			SBUtils.__Global.ReleaseArray(ref hst);
			SBUtils.__Global.ReleaseArray(ref orig);
			byte[] concatenated = buffer;
			int len;
			if (concatenated != null)
			{
				len = concatenated.Length;
			}
			else
			{
				len = 0;
			}
			int sz = len;
			SBUtils.__Global.SBMove(buffer, 0, FOutBuffer, 6, ((int)(sz))
				);
			SBUtils.__Global.ReleaseArray(ref buffer);
			localThis.SSH2SendOnTransportLayer(1 + sz);
		}
		
		/// <summary>
		/// Sends SSH channel success (message 99) for Channel; as with close, the packet is 5
		/// bytes.
		/// </summary>
		protected internal void SSH2SendChannelSuccess(uint Channel)
		{
			TElSSHServer localThis = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendChannelSuccess()");
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				localThis.DoDebug("Executing SSH2SendChannelSuccess", 2);
			}
			FOutBuffer[5] = 99;
			byte[] channelBytes = SBUtils.__Global.GetBytes32(Channel);
			SBUtils.__Global.SBMove(channelBytes, 0, FOutBuffer, 6, ((int)(4)));
			SBUtils.__Global.ReleaseArray(ref channelBytes);
			localThis.SSH2SendOnTransportLayer(5);
		}
	}
}
