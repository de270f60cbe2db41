/*
 * Builds and sends the server's outgoing SSH2 transport and user-authentication messages, and
 * switches in the keys and compression state negotiated by key exchange. Every sender writes its
 * message type at FOutBuffer[5], places the body right after it, and passes
 * SSH2SendOnTransportLayer the byte count measured from offset 5. SSH2SendKexInit builds the
 * KEXINIT payload from the Write*Algorithms lists and keeps a copy in FHandshakeParams for the
 * exchange hash. SSH2InitiateKeyExchange selects a host key and a key-exchange key and records
 * their indexes. SSH2ActualizeKeys and SSH2SendUserauthSuccess share the zlib contexts and the
 * FZlibInitialized flag, so compression algorithm 2 begins only once authentication has passed.
 */
using SBSSHCommon;
using SBSSHConstants;
using SBSSHKeyStorage;
using SBSSHServer;

#pragma warning disable CS0109

namespace SBSSHServer
{
	public partial class TElSSHServer : TElSSHClass
	{
		/// <summary>
		/// Moves the pending keys into the live parameters: both integrity keys are copied into
		/// fresh arrays sized to the source (length 0 when a key is null), and the cipher keys and
		/// IVs go to the encrypt and decrypt setters. Compression algorithm 1 is restarted here in
		/// every case. Algorithm 2 is restarted only if authentication has already passed;
		/// otherwise SSH2SendUserauthSuccess restarts it later.
		/// </summary>
		protected internal void SSH2ActualizeKeys()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ActualizeKeys()");
			SBUtils.__Global.SetLength(ref FSSH2Params.MacKeyCS, (FPendingKeys as TElSSHPendingKeys).IKCS == null ? 0 : (FPendingKeys as TElSSHPendingKeys).IKCS.Length);
			SBUtils.__Global.SBMove((FPendingKeys as TElSSHPendingKeys).IKCS, 0, FSSH2Params.MacKeyCS, 0, (FPendingKeys as TElSSHPendingKeys).IKCS == null ? 0 : (FPendingKeys as TElSSHPendingKeys).IKCS.Length);
			SBUtils.__Global.SetLength(ref FSSH2Params.MacKeySC, (FPendingKeys as TElSSHPendingKeys).IKSC == null ? 0 : (FPendingKeys as TElSSHPendingKeys).IKSC.Length);
			SBUtils.__Global.SBMove((FPendingKeys as TElSSHPendingKeys).IKSC, 0, FSSH2Params.MacKeySC, 0, (FPendingKeys as TElSSHPendingKeys).IKSC == null ? 0 : (FPendingKeys as TElSSHPendingKeys).IKSC.Length);
			server.SSH2SetEncryptionKeys((FPendingKeys as TElSSHPendingKeys).EKSC, (FPendingKeys as TElSSHPendingKeys).IVSC);
			server.SSH2SetDecryptionKeys((FPendingKeys as TElSSHPendingKeys).EKCS, (FPendingKeys as TElSSHPendingKeys).IVCS);
			if (FSSH2Params.CompAlgorithmCS == 1 || FSSH2Params.CompAlgorithmSC == 1 || (FSSH2AuthenticationPassed && (FSSH2Params.CompAlgorithmCS == 2 || FSSH2Params.CompAlgorithmSC == 2)))
			{
				// Any existing contexts are finalized before new ones are created, so a rekey
				// never leaves the old zlib state in use.
				if (FZlibInitialized)
					server.FinalizeZlib();
				SBZlib.__Global.InitializeCompression(ref FSSH2CompressionCtx, FCompressionLevel);
				SBZlib.__Global.InitializeDecompression(ref FSSH2DecompressionCtx);
				FZlibInitialized = true;
			}
			// Block sizes are looked up by algorithm index, so the negotiated indexes must fall
			// within SSH2CipherBlockSizes.
			FSSH2Params.EncCSBlockSize = SBSSHConstants.__Global.SSH2CipherBlockSizes[FSSH2Params.EncryptionAlgorithmCS];
			FSSH2Params.EncSCBlockSize = SBSSHConstants.__Global.SSH2CipherBlockSizes[FSSH2Params.EncryptionAlgorithmSC];
		}

		/// <summary>
		/// Lays out KEXINIT: type byte, 16-byte random cookie, the ten length-prefixed name-lists,
		/// then five zero bytes (first_kex_packet_follows false plus a reserved uint32). Once it is
		/// sent, it sets the flags that mark negotiation as in progress.
		/// </summary>
		protected internal void SSH2SendKexInit()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				server.DoDebug("Executing SSH2SendKexInit", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendKexInit()");
			}
			int Pos = 5;
			FOutBuffer[Pos] = 20;
			byte[] temp = default;
			int I;
			// Each cookie byte comes from SBRndGenerate(255) and is stored in FServerCookie as
			// well, so that later steps can read the value that was sent.
			for (I = 0; I <= 15; I++)
			{
				FServerCookie[I] = (byte)SBRandom.__Global.SBRndGenerate(255);
				FOutBuffer[Pos + I + 1] = FServerCookie[I];
			};
			try
			{
				temp = server.WriteKexAlgorithms();
				// The lists begin at offset 22: 5 for the header area, 1 for the type byte and 16
				// for the cookie.
				I = 17 + Pos;
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteServerHostKeyAlgorithms();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteEncAlgorithmsCS();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteEncAlgorithmsSC();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteMACAlgorithmsCS();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteMACAlgorithmsSC();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteCompAlgorithmsCS();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteCompAlgorithmsSC();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteLanguagesCS();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				temp = server.WriteLanguagesSC();
				SBUtils.__Global.SBMove(temp, 0, FOutBuffer, I, temp == null ? 0 : temp.Length);
				I = I + (temp == null ? 0 : temp.Length);
				FOutBuffer[I] = 0;
				FOutBuffer[I + 1] = 0;
				FOutBuffer[I + 2] = 0;
				FOutBuffer[I + 3] = 0;
				FOutBuffer[I + 4] = 0;
				I -= 5;
				// The exact payload bytes are stored in ServerKexInit because the exchange hash
				// has to cover KEXINIT exactly as it was sent.
				SBUtils.__Global.SetLength(ref FHandshakeParams.ServerKexInit, I + 5);
				SBUtils.__Global.SBMove(FOutBuffer, 5, FHandshakeParams.ServerKexInit, 0, I + 5);
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
					SBDumper.__Global.Dumper.WriteString("Sending KEXINIT");
				server.SSH2SendOnTransportLayer(I + 5);
				FAfterSendKexInit = true;
				FKexInitSent = true;
				FNegotiationInProgress = true;
			}
			finally
			{
				// The finally block releases only the most recent list array; each earlier one is
				// overwritten at the next step.
				SBUtils.__Global.ReleaseArray(ref temp);
			};
		}

		/// <summary>
		/// Acts only for key-exchange algorithms 4 and 5; for any other value it returns without
		/// doing anything. On any failure it reports error 103 and closes the connection with code
		/// 3.
		/// </summary>
		protected internal void SSH2InitiateKeyExchange()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2InitiateKeyExchange()");
			int AlgP = 0;
			SBSSHKeyStorage.TElSSHKey CurrKey = default;
			byte[] Key = default;
			byte[] R = default;
			int Size = 0;
			int I = 0;
			byte[] temp = default;
			switch (FSSH2Params.KexAlgorithm)
			{
				case 4:
				case 5:
					if (server.KeyStorage == null || server.KexKeyStorage == null)
					{
						server.DoError(103);
						server.CloseByError(3, "Key exchange failed");
						return;
					}
					try
					{
						// A lookup that throws is handled like a missing key, unless
						// DefaultExceptionHandler requests a rethrow.
						AlgP = server.FindKeyByAlgorithm(server.PublicKeyAlgorithm);
						CurrKey = server.KeyStorage[AlgP];
					}
					catch (System.Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						server.DoError(103);
						server.CloseByError(3, "Key exchange failed");
						return;
					}
					try
					{
						// FAuthKeyIndex records the host key slot, and AlgP is reused after this
						// point to search the key-exchange storage.
						FAuthKeyIndex = AlgP;
						Key = server.GetKeyBlob(CurrKey);
						// Algorithm 4 needs a key-exchange key of at least 1024 bits and algorithm
						// 5 one of at least 2048. The first key that matches is taken, not the
						// largest.
						if (FSSH2Params.KexAlgorithm == 4)
							Size = 1024;
						else
							Size = 2048;
						AlgP = -1;
						for (I = 0; I <= server.KexKeyStorage.Count - 1; I++)
						{
							if (server.KexKeyStorage[I].Algorithm == 0 && server.KexKeyStorage[I].Bits >= Size)
							{
								AlgP = I;
								break;
							}
						};
						if (AlgP == -1)
						{
							server.DoError(103);
							server.CloseByError(3, "Key exchange failed");
							return;
						}
						FKexKeyIndex = AlgP;
						CurrKey = server.KexKeyStorage[AlgP];
						R = server.GetKeyBlob(CurrKey);
						// PubHostKey is the host key blob with a 4-byte length prefix, the same
						// form as an SSH string, kept for hashing.
						temp = SBUtils.__Global.GetBytes32((uint)(Key == null ? 0 : Key.Length));
						FHandshakeParams.PubHostKey = SBUtils.__Global.SBConcatArrays(temp, Key);
						SBUtils.__Global.ReleaseArray(ref temp);
						server.SSH2SendKexRSAPubKey(Key, R);
					}
					finally
					{
						SBUtils.__Global.ReleaseArray(ref Key);
						SBUtils.__Global.ReleaseArray(ref R);
					};
					break;
			}
		}

		/// <summary>
		/// Sends NEWKEYS (type 21, no body) and clears both KEXINIT flags so that a later rekey can
		/// send KEXINIT again. It does not switch keys itself.
		/// </summary>
		protected internal void SSH2SendNewKeys()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				server.DoDebug("Executing SSH2SendNewKeys", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendNewKeys()");
			}
			FOutBuffer[5] = 21;
			server.SSH2SendOnTransportLayer(1);
			FKexInitSent = false;
			FAfterSendKexInit = false;
		}

		/// <summary>
		/// Sends USERAUTH_FAILURE: the list of methods that may continue, as an SSH string, and the
		/// partial-success boolean.
		/// </summary>
		protected internal void SSH2SendUserauthFailure(byte[] AuthToCont, bool Partial)
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				server.DoDebug("Executing SSH2SendUserauthFailure", 2);
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendUserauthFailure()");
			}
			FOutBuffer[5] = 51;
			byte[] temp;
			byte[] _t0 = SBSSHUtils.__Global.WriteString(AuthToCont, false);
			byte[] _t1 = SBSSHUtils.__Global.WriteBoolean(Partial);
			temp = SBUtils.__Global.SBConcatArrays(_t0, _t1);
			SBUtils.__Global.ReleaseArray(ref _t0);
			SBUtils.__Global.ReleaseArray(ref _t1);
			int I = (temp == null ? 0 : temp.Length);
			SBUtils.__Global.SBMove(temp, 0, FOutBuffer, 6, temp == null ? 0 : temp.Length);
			SBUtils.__Global.ReleaseArray(ref temp);
			// When the failure is not partial, the stored user name, password, method data and
			// client identity are cleared, and the last method is reset to -1, before the packet
			// goes out.
			if (!Partial)
			{
				SBUtils.__Global.SetLength(ref FUserName, 0);
				SBUtils.__Global.SetLength(ref FPassword, 0);
				SBUtils.__Global.SetLength(ref FSSH2UserauthAlgName, 0);
				SBUtils.__Global.SetLength(ref FSSH2UserauthKeyBlob, 0);
				SBUtils.__Global.SetLength(ref FClientUserName, 0);
				SBUtils.__Global.SetLength(ref FClientHostName, 0);
				FSSH2LastUserauthMethod = -1;
			}
			server.SSH2SendOnTransportLayer(1 + I);
		}

		/// <summary>
		/// Marks the session as authenticated and active and switches the active service to the
		/// connection protocol.
		/// </summary>
		protected internal void SSH2SendUserauthSuccess()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				server.DoDebug("Executing SSH2SendUserauthSuccess", 2);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendUserauthSuccess()");
			// A banner set for the post-success stage is sent before the success message, so the
			// client receives it first.
			if (FOnAuthBanner != null && FBannerSendStage == TSBSSHBannerSendStage.ssbssAfterAuthSuccess)
			{
				server.SSH2SendUserauthBanner();
			}
			FOutBuffer[5] = (byte)SBSSHConstants.__Global.SSH_MSG_USERAUTH_SUCCESS;
			FSSH2AuthenticationPassed = true;
			FActive = true;
			FActiveService = TSSHServerProtService.spsConn;
			// send the packet
			server.SSH2SendOnTransportLayer(1);
			// Compression algorithm 2 is started only after the success packet has been passed to
			// the transport, so that packet goes out before the fresh contexts exist. This is the
			// other half of the rule in SSH2ActualizeKeys.
			if (FSSH2Params.CompAlgorithmCS == 2 || FSSH2Params.CompAlgorithmSC == 2)
			{
				if (FZlibInitialized)
					server.FinalizeZlib();
				SBZlib.__Global.InitializeCompression(ref FSSH2CompressionCtx, FCompressionLevel);
				SBZlib.__Global.InitializeDecompression(ref FSSH2DecompressionCtx);
				FZlibInitialized = true;
			}
		}

		/// <summary>
		/// Sends USERAUTH_BANNER with the banner text and a language tag. Both start as an empty
		/// text and "en-US", and the FOnAuthBanner handler can replace either one through ref
		/// parameters.
		/// </summary>
		protected internal void SSH2SendUserauthBanner()
		{
			TElSSHServer server = this;
			byte[] temp, temp1, temp2, temp3;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				server.DoDebug("Executing SSH2SendUserauthBanner", 2);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendUserauthBanner()");
			string str = default;
			SBUtils.__Global.SetLength(ref str, 0);
			temp2 = SBUtils.__Global.BytesOfString("en-US");
			if (FOnAuthBanner != null)
			{
				FOnAuthBanner(this, FUserName, FSSH2LastUserauthMethod, ref str, ref temp2);
			}
			// The text passes through EncodeString before it is framed, while the language tag is
			// used as raw bytes.
			byte[] bstr = server.EncodeString(str);
			// now send this banner to the client.
			// banner message
			FOutBuffer[5] = (byte)SBSSHConstants.__Global.SSH_MSG_USERAUTH_BANNER;
			temp1 = SBSSHUtils.__Global.WriteString(bstr, false);
			temp3 = SBSSHUtils.__Global.WriteString(temp2, false);
			temp = SBUtils.__Global.SBConcatArrays(temp1, temp3);
			SBUtils.__Global.ReleaseArray(ref temp1);
			SBUtils.__Global.ReleaseArray(ref temp3);
			SBUtils.__Global.ReleaseArray(ref temp2);
			SBUtils.__Global.ReleaseArray(ref bstr);
			int I = (temp == null ? 0 : temp.Length);
			SBUtils.__Global.SBMove(temp, 0, FOutBuffer, 6, temp == null ? 0 : temp.Length);
			SBUtils.__Global.ReleaseArray(ref temp);
			// send the packet
			server.SSH2SendOnTransportLayer(1 + I);
		}

		/// <summary>
		/// Sends type 60 and echoes back the algorithm name and key blob kept from the client's
		/// public-key query, so these fields must still be set when it is called.
		/// </summary>
		protected internal void SSH2SendUserauthPkOk()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				server.DoDebug("Executing SSH2SendUserauthPKOK", 2);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendUserauthPKOK()");
			FOutBuffer[5] = 60;
			byte[] temp;
			byte[] _t0 = SBSSHUtils.__Global.WriteString(FSSH2UserauthAlgName, false);
			byte[] _t1 = SBSSHUtils.__Global.WriteString(FSSH2UserauthKeyBlob, false);
			temp = SBUtils.__Global.SBConcatArrays(_t0, _t1);
			SBUtils.__Global.ReleaseArray(ref _t0);
			SBUtils.__Global.ReleaseArray(ref _t1);
			int I = (temp == null ? 0 : temp.Length);
			SBUtils.__Global.SBMove(temp, 0, FOutBuffer, 6, temp == null ? 0 : temp.Length);
			SBUtils.__Global.ReleaseArray(ref temp);
			server.SSH2SendOnTransportLayer(1 + I);
		}

		/// <summary>
		/// Also uses type 60, with the stored prompt followed by four zero bytes. In SSH wire
		/// format those bytes read as an empty language-tag string.
		/// </summary>
		protected internal void SSH2SendUserauthChangePwdReq()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				server.DoDebug("Executing SSH2SendUserauthChangePwdReq", 2);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendUserauthChangePwdReq()");
			FOutBuffer[5] = 60;
			byte[] temp;
			byte[] _t0 = SBSSHUtils.__Global.WriteString(FChangePwdPrompt, false);
			byte[] _t1 = SBUtils.__Global.GetBytes32(0);
			temp = SBUtils.__Global.SBConcatArrays(_t0, _t1);
			SBUtils.__Global.ReleaseArray(ref _t0);
			SBUtils.__Global.ReleaseArray(ref _t1);
			int I = (temp == null ? 0 : temp.Length);
			SBUtils.__Global.SBMove(temp, 0, FOutBuffer, 6, temp == null ? 0 : temp.Length);
			SBUtils.__Global.ReleaseArray(ref temp);
			server.SSH2SendOnTransportLayer(1 + I);
		}

		/// <summary>
		/// Sends REQUEST_SUCCESS (81), with Data copied unchanged after the type byte. Callers must
		/// supply it already encoded; null sends a bare message.
		/// </summary>
		protected internal void SSH2SendRequestSuccess(byte[] Data)
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendRequestSuccess()");
			FOutBuffer[5] = 81;
			int size = (Data == null ? 0 : Data.Length);
			SBUtils.__Global.SBMove(Data, 0, FOutBuffer, 6, size);
			server.SSH2SendOnTransportLayer(1 + size);
		}

		/// <summary>
		/// Sends REQUEST_FAILURE (82), which has no body.
		/// </summary>
		protected internal void SSH2SendRequestFailure()
		{
			TElSSHServer server = this;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendRequestFailure()");
			FOutBuffer[5] = 82;
			server.SSH2SendOnTransportLayer(1);
		}

		/// <summary>
		/// Sends UNIMPLEMENTED (3) carrying the rejected packet's sequence number as a 4-byte
		/// big-endian value, so the length is 1 + 4.
		/// </summary>
		protected internal void SSH2SendUnimplemented(uint SeqNum)
		{
			TElSSHServer server = this;
			FOutBuffer[5] = 3;
			byte[] temp = SBUtils.__Global.GetBytes32(SeqNum);
			int I = (temp == null ? 0 : temp.Length);
			SBUtils.__Global.SBMove(temp, 0, FOutBuffer, 6, I);
			SBUtils.__Global.ReleaseArray(ref temp);
			server.SSH2SendOnTransportLayer(1 + I);
		}

		/// <summary>
		/// Computes a modular power of A to the B with modulus C into D, using R and L as
		/// temporaries that are always destroyed. Exceptions are swallowed unless
		/// DefaultExceptionHandler asks for a rethrow, and in that case D may be left incomplete.
		/// </summary>
		protected internal void SSH2KexDHPower(SBMath.TLInt A, SBMath.TLInt B, SBMath.TLInt C, ref SBMath.TLInt D)
		{
			try
			{
				SBMath.TLInt R = default;
				SBMath.__Global.LCreate(out R);
				try
				{
					SBMath.TLInt L = default;
					SBMath.__Global.LCreate(out L);
					try
					{
						// R is C scaled by the constant, and the same constant is used to scale
						// and then divide the intermediate result.
						SBMath.__Global.LMultSh(C, 0x1111, ref R);
						SBMath.__Global.LMModPower(A, B, R, ref L, null, null, false);
						SBMath.__Global.LMultSh(L, 0x1111, ref D);
						SBMath.__Global.LMod(D, R, ref L);
						SBMath.__Global.LDivSh(L, 0x1111, D, R);
						SBMath.__Global.LTrim(ref D);
					}
					finally
					{
						SBMath.__Global.LDestroy(ref L);
					};
				}
				finally
				{
					SBMath.__Global.LDestroy(ref R);
				};
			}
			catch (System.Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			};
		}

		/// <summary>
		/// Builds the key-exchange name-list from the enabled entries in FKexAlgorithms, indexes 0
		/// to 20, in table order. Each name is appended with a trailing comma.
		/// </summary>
		protected internal byte[] WriteKexAlgorithms()
		{
			int I;
			byte[] s1;
			byte[] s2;
			byte[] result = SBUtils.__Global.EmptyArray();
			for (I = 0; I <= 20; I++)
			{
				if (FKexAlgorithms[I])
				{
					s1 = result;
					s2 = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2KexStrings[I]);
					result = SBUtils.__Global.SBConcatArrays(s1, s2, SBConstants.__Global.CommaByteArray);
					SBUtils.__Global.ReleaseArray(ref s1);
					SBUtils.__Global.ReleaseArray(ref s2);
				}
			};
			// Removes the final comma. Example: with entries 2 and 5 enabled, "a,b," becomes
			// "a,b". If nothing is enabled, the result is an empty SSH string.
			if (result != null && result.Length != 0)
				SBUtils.__Global.SetLength(ref result, (result == null ? 0 : result.Length) - 1);
			s1 = result;
			result = SBSSHUtils.__Global.WriteString(s1, false);
			SBUtils.__Global.ReleaseArray(ref s1);
			return result;
		}

		/// <summary>
		/// Same scheme for host key algorithms, indexes 0 to 38, but an entry is listed only if it
		/// is enabled and PublicKeyAvailable confirms a key is present for it.
		/// </summary>
		protected internal byte[] WriteServerHostKeyAlgorithms()
		{
			TElSSHServer server = this;
			int I;
			byte[] s1;
			byte[] s2;
			byte[] result = SBUtils.__Global.EmptyArray();
			for (I = 0; I <= 38; I++)
			{
				if (FPublicKeyAlgorithms[I] && server.PublicKeyAvailable(I))
				{
					s1 = result;
					s2 = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2PublicStrings[I]);
					result = SBUtils.__Global.SBConcatArrays(s1, s2, SBConstants.__Global.CommaByteArray);
					SBUtils.__Global.ReleaseArray(ref s1);
					SBUtils.__Global.ReleaseArray(ref s2);
				}
			};
			if (result != null && result.Length != 0)
				SBUtils.__Global.SetLength(ref result, (result == null ? 0 : result.Length) - 1);
			s1 = result;
			result = SBSSHUtils.__Global.WriteString(s1, false);
			SBUtils.__Global.ReleaseArray(ref s1);
			return result;
		}

		/// <summary>
		/// Client-to-server cipher list, built from FEncryptionAlgorithms over indexes 0 to 36.
		/// </summary>
		protected internal byte[] WriteEncAlgorithmsCS()
		{
			int I;
			byte[] s1;
			byte[] s2;
			byte[] result = SBUtils.__Global.EmptyArray();
			for (I = 0; I <= 36; I++)
			{
				if (FEncryptionAlgorithms[I])
				{
					s1 = result;
					s2 = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CipherStrings[I]);
					result = SBUtils.__Global.SBConcatArrays(s1, s2, SBConstants.__Global.CommaByteArray);
					SBUtils.__Global.ReleaseArray(ref s1);
					SBUtils.__Global.ReleaseArray(ref s2);
				}
			};
			if (result != null && result.Length != 0)
				SBUtils.__Global.SetLength(ref result, (result == null ? 0 : result.Length) - 1);
			s1 = result;
			result = SBSSHUtils.__Global.WriteString(s1, false);
			SBUtils.__Global.ReleaseArray(ref s1);
			return result;
		}

		/// <summary>
		/// Server-to-client cipher list. It reads the same FEncryptionAlgorithms flags, so both
		/// directions offer identical lists.
		/// </summary>
		protected internal byte[] WriteEncAlgorithmsSC()
		{
			int I;
			byte[] s1;
			byte[] s2;
			byte[] result = SBUtils.__Global.EmptyArray();
			for (I = 0; I <= 36; I++)
			{
				if (FEncryptionAlgorithms[I])
				{
					s1 = result;
					s2 = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CipherStrings[I]);
					result = SBUtils.__Global.SBConcatArrays(s1, s2, SBConstants.__Global.CommaByteArray);
					SBUtils.__Global.ReleaseArray(ref s1);
					SBUtils.__Global.ReleaseArray(ref s2);
				}
			};
			if (result != null && result.Length != 0)
				SBUtils.__Global.SetLength(ref result, (result == null ? 0 : result.Length) - 1);
			s1 = result;
			result = SBSSHUtils.__Global.WriteString(s1, false);
			SBUtils.__Global.ReleaseArray(ref s1);
			return result;
		}

		/// <summary>
		/// MAC name-list from FMACAlgorithms over indexes 0 to 20, with the same comma trimming and
		/// SSH-string framing.
		/// </summary>
		protected internal byte[] WriteMACAlgorithmsCS()
		{
			int I;
			byte[] s1;
			byte[] s2;
			byte[] result = SBUtils.__Global.EmptyArray();
			for (I = 0; I <= 20; I++)
			{
				if (FMACAlgorithms[I])
				{
					s1 = result;
					s2 = SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2MacStrings[I]);
					result = SBUtils.__Global.SBConcatArrays(s1, s2, SBConstants.__Global.CommaByteArray);
					SBUtils.__Global.ReleaseArray(ref s1);
					SBUtils.__Global.ReleaseArray(ref s2);
				}
			};
			if (result != null && result.Length != 0)
				SBUtils.__Global.SetLength(ref result, (result == null ? 0 : result.Length) - 1);
			s1 = result;
			result = SBSSHUtils.__Global.WriteString(s1, false);
			SBUtils.__Global.ReleaseArray(ref s1);
			return result;
		}
	}
}
