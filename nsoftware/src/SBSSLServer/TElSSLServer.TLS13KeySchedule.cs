/*
 * Runs the server's TLS 1.3 key negotiation, along with helpers used elsewhere in the handshake
 * and record layer. TLS13ProcessClientHelloParams reads the peer's extensions, picks a certificate
 * and a key share, and fixes the key exchange algorithm in FTLS1SecureParams.
 * TLS13CalculateEncryptionKeys later turns the PSK and the shared secret from
 * TLS13CalculateSharedDHESecret into traffic secrets, which TLS13DeriveApplyEncryptionKeys expands
 * into keys and IVs and loads into the input and output cipher objects. The remaining methods
 * check PSK binders, prepare SRP values, send alerts, write CA name lists, check DTLS records,
 * size the input buffer and match certificates against requested host names.
 */
using System;
using SBHashFunction;

namespace SBSSLServer
{
	public partial class TElSSLServer : SBSSLCommon.TElSSLClass
	{
		/// <summary>
		/// Loads SRP parameters for UserName into FSRPParams and then prepares the server key
		/// value; the first store entry whose Username matches wins and ends the loop. When the
		/// store is null or has no match, a salt and verifier are derived from the GetCompanyName()
		/// string and the user name instead, so an unknown name still ends in
		/// PrepareServerKeyParam.
		/// </summary>
		protected internal void TLS1PrepareServerSRPValues(string UserName)
		{
			TElSSLServer Self = this;
			bool Found = false;
			byte[] x;
			byte[] xa;
			byte[] Salt;
			string CompanyName;

			if (FSRPCredentialStore != null)
			{
				int stop1 = FSRPCredentialStore.Count - 1;

				for (int i = 0; i <= stop1; i++)
				{
					if (SBStrUtils.__Global.StringEquals(FSRPCredentialStore[i].Username, UserName))
					{
						FSRPParams.LoadVerifier(FSRPCredentialStore[i].Prime, FSRPCredentialStore[i].Generator, FSRPCredentialStore[i].Salt, FSRPCredentialStore[i].Verifier);
						Found = true;
						break;
					}
				}
			}

			if (!Found)
			{
				CompanyName = SBUtils.__Global.GetCompanyName();
				// x depends only on the two input strings, so repeated requests for the same
				// unknown name get the same salt and verifier.
				x = Self.TLS1PSHA(SBStrUtils.__Global.StrToUTF8(CompanyName), SBStrUtils.__Global.StrToUTF8(UserName), 212);
				// The first 20 bytes of x become the salt and the rest the verifier; for example,
				// a 100-byte x leaves 80 bytes for xa.
				Salt = SBUtils.__Global.CloneArray(x, 0, 20);
				xa = SBUtils.__Global.CloneArray(x, 20, (x != null ? x.Length : 0) - 20);
				// The fallback uses a copy of the TSRPPrimes_1536 prime with generator 2.
				FSRPParams.LoadVerifier(SBUtils.__Global.CloneArray(SBSRP.__Global.TSRPPrimes_1536, 0, (SBSRP.__Global.TSRPPrimes_1536 != null ? SBSRP.__Global.TSRPPrimes_1536.Length : 0)), SBUtils.__Global.GetByteArrayFromByte(2), Salt, xa);
			}

			FSRPParams.PrepareServerKeyParam();
		}

		/// <summary>
		/// Returns 0 on success or the alert description to send. The certificate is chosen before
		/// the key share, and each failure returns at once so later state is not touched.
		/// </summary>
		protected internal int TLS13ProcessClientHelloParams()
		{
			TElSSLServer Self = this;
			int[] allowedGroups = new int[] {(int)SBSSLCommon.TSBNamedGroup.ngSECP256R1, (int)SBSSLCommon.TSBNamedGroup.ngSECP384R1, (int)SBSSLCommon.TSBNamedGroup.ngSECP521R1, (int)SBSSLCommon.TSBNamedGroup.ngX25519, (int)SBSSLCommon.TSBNamedGroup.ngX448, (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_2048, (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_3072, (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_4096, (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_6144, (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_8192};

			int i;
			SBSSLCommon.TElServerNameSSLExtension sn;
			bool certFound;
			bool[] presentGroups = new bool[10];
			int k;
			SBSSLCommon.TElSSLKeyShareInfo keyShareHolder;
			bool pskNeeded;

			int Result = 0;
			// sn stays null when the server name extension is ignored or absent, so null is passed
			// to the certificate lookup below.
			if (FIgnoreServerNameExtension || !FPeerExtensions.ServerName.Enabled)
			{
				sn = null;
			}
			else
			{
				sn = FPeerExtensions.ServerName;
			}

			// check signatures
			if (!FPeerExtensions.SignatureAlgorithms.Enabled)
			{
				Result = (int)SBSSLCommon.TSBAlertDescription.adMissingExtension;
				return Result;
			}

			// Reset so that an index left from an earlier use cannot pass the FCertificateIndex
			// check below.
			FCertificateIndex = -1;
			certFound = false;
			int stop1 = FPeerExtensions.SignatureAlgorithms.Count - 1;
			// Signature algorithms are tried in the client's order, and the first one for which
			// CheckForCertificatePresence13 returns true ends the search.
			for (i = 0; i <= stop1; i++)
			{
				if (Self.CheckForCertificatePresence13(sn, FPeerExtensions.SignatureAlgorithms.TLS13Algorithms[i]))
				{
					certFound = true;
					break;
				}
			}

			// When no algorithm matched, the first stored certificate that has a private key is
			// used, regardless of name or algorithm.
			if (!certFound && FCertStorage != null)
			{
				int stop2 = FCertStorage.Count - 1;
				for (i = 0; i <= stop2; i++)
				{
					if (FCertStorage[i].PrivateKeyExists)
					{
						FCertificateIndex = i;
						break;
					}
				}
			}

			if (FCertificateIndex < 0)
			{
				Result = (int)SBSSLCommon.TSBAlertDescription.adHandshakeFailure;
				return Result;
			}

			// With a peer key_share and our PSK enabled, DHE is needed only when the peer's
			// psk_key_exchange_modes allows PSK with DHE; without our PSK, DHE is always needed.
			// Without a peer key_share, the result is plain PSK or kaNULL.
			if (FPeerExtensions.KeyShare.Enabled)
			{
				if (FExtensions.PreSharedKey.Enabled)
				{
					// pskNeeded here means a key share must be negotiated; when it stays false,
					// our key_share extension is disabled below.
					pskNeeded = FPeerExtensions.PSKExchangeModes.Enabled && FPeerExtensions.PSKExchangeModes.PSKWithDHE;
					if (pskNeeded)
					{
						FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaDHEPSK;
					}
					else
					{
						FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaPSK;
					}
				}
				else
				{
					FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaDHE;
					pskNeeded = true;
				}
				if (pskNeeded)
				{
					// check for curves support
					if (FPeerExtensions.KeyShare.Count != 0)
					{
						// Every offered share must name a group enabled in the peer's supported
						// groups, and none of the ten listed groups may appear twice; groups
						// missing from allowedGroups are not checked for duplicates. Example:
						// shares X25519 then X25519 set presentGroups[3] on the first pass and
						// find it set on the second, giving adIllegalParameter.
						if (FPeerExtensions.ECCurves.Enabled)
						{
							int stop3 = 9;
							// Clears the duplicate markers; presentGroups[k] tracks
							// allowedGroups[k].
							for (i = 0; i <= stop3; i++)
							{
								presentGroups[i] = false;
							}

							int stop4 = FPeerExtensions.KeyShare.Count - 1;
							for (i = 0; i <= stop4; i++)
							{
								if (!FPeerExtensions.ECCurves.IsCurveEnabled(FPeerExtensions.KeyShare[i].NamedGroup))
								{
									Result = (int)SBSSLCommon.TSBAlertDescription.adIllegalParameter;
									break;
								}
								int stop5 = 9;

								for (k = 0; k <= stop5; k++)
								{
									if (allowedGroups[k] == FPeerExtensions.KeyShare[i].NamedGroup)
									{
										if (presentGroups[k])
										{
											Result = (int)SBSSLCommon.TSBAlertDescription.adIllegalParameter;
										}
										else
										{
											presentGroups[k] = true;
										}
										break;
									}
								}

								if (Result != 0)
								{
									break;
								}
							}
						}
						else
						{
							// Key shares sent without a supported groups extension are rejected.
							Result = (int)SBSSLCommon.TSBAlertDescription.adIllegalParameter;
						}

						if (Result != 0)
						{
							return Result;
						}

						int stop6 = FPeerExtensions.KeyShare.Count - 1;
						// The first share, in client order, whose group the key share provider
						// both supports and has enabled is chosen, and the rest are ignored. If
						// none qualifies, no share is assigned and the method still returns 0.
						for (i = 0; i <= stop6; i++)
						{
							if (SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.IsGroupSupported(FPeerExtensions.KeyShare[i].NamedGroup) && SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.IsGroupEnabled(FPeerExtensions.KeyShare[i].NamedGroup))
							{
								keyShareHolder = SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextKeyShare(FPeerExtensions.KeyShare[i].NamedGroup);
								try
								{
									// The provider's key pair becomes the server share and the
									// client's entry is copied, so TLS13CalculateSharedDHESecret
									// later has both sides. The reply key_share extension gets our
									// group and public value.
									FTLS13ServerKeyShare.Assign(keyShareHolder);
									FTLS13ClientKeyShare.Assign(FPeerExtensions.KeyShare[i]);

									FExtensions.KeyShare.Enabled = true;
									FExtensions.KeyShare.Share.NamedGroup = keyShareHolder.KexAlgorithm;
									FExtensions.KeyShare.Share.Share = keyShareHolder.PublicValue;
								}
								finally
								{
									// The holder from GetNextKeyShare is released in finally, so
									// it is freed even if an assignment throws.
									object holder = keyShareHolder;
									SBUtils.__Global.FreeAndNil(ref holder);
									keyShareHolder = null;
								}

								// Groups from 1 to ngX448 are treated as elliptic curve groups,
								// turning kaDHEPSK into kaECDHE_PSK and kaDHE into kaECDHE_ECDSA.
								// Finite-field groups keep the DHE algorithm and only record their
								// bit size.
								if (FTLS13ServerKeyShare.KexAlgorithm >= 1 && FTLS13ServerKeyShare.KexAlgorithm <= (int)SBSSLCommon.TSBNamedGroup.ngX448)
								{
									if (FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.kaDHEPSK)
									{
										FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaECDHE_PSK;
									}
									else
									{
										FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaECDHE_ECDSA;
									}
									FTLS1SecureParams.CipherSuite.KeyExchangeBits = SBSSLCommon.__Global.GetKeyExchangeNamedGroupBits(FTLS13ServerKeyShare.KexAlgorithm);
								}
								else
								{
									FTLS1SecureParams.CipherSuite.KeyExchangeBits = SBSSLCommon.__Global.GetKeyExchangeNamedGroupBits(FTLS13ServerKeyShare.KexAlgorithm);
								}

								FTLS1SecureParams.CipherSuite.KeyExchangeGroup = FTLS13ServerKeyShare.KexAlgorithm;

								break;
							}
						}
					}
				}
				else
				{
					FExtensions.KeyShare.Enabled = false;
				}
			}
			else if (FExtensions.PreSharedKey.Enabled)
			{
				FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaPSK;
			}
			else
			{
				FTLS1SecureParams.CipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaNULL;
			}

			// check extensions
			if (FPeerExtensions.EarlyData && FExtensions.PreSharedKey.Enabled && FAllowEarlyData)
			{
				FExtensions.EarlyData = true;
			}

			return Result;
		}

		/// <summary>
		/// Derives traffic secrets for one secrecy level and installs keys for the chosen
		/// directions: Client selects the read side and Server the write side. The principal secret
		/// comes from the PSK and the DHE secret, and the labels and transcript buffer depend on
		/// the level.
		/// </summary>
		protected internal void TLS13CalculateEncryptionKeys(SBSSLCommon.TSBTLS13SecrecyLevel Level, bool Client, bool Server)
		{
			TElSSLServer Self = this;
			byte[] PSK;
			byte[] DHE;
			int HashAlg;
			byte[] PrinSecret;
			byte[] ClientSecret = null;
			byte[] ServerSecret = null;
			byte[] Context;
			int HashSize;
			PSK = FTLS13PSKSecret;
			// The DHE secret is computed on the first non-early level and cached in
			// FTLS13DHESecret for later levels; the early level takes no DHE input.
			if (Level != SBSSLCommon.TSBTLS13SecrecyLevel.slEarly && (FTLS13DHESecret == null || FTLS13DHESecret.Length == 0))
			{
				FTLS13DHESecret = Self.TLS13CalculateSharedDHESecret();
			}

			DHE = FTLS13DHESecret;
			HashAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1SecureParams.CipherSuite.DigestAlgorithm);
			PrinSecret = Self.TLS13DerivePrincipalSecret(Level, HashAlg, PSK, DHE);

			// At the early level only ClientSecret is derived, so ServerSecret stays null. The
			// early exporter secret uses the same transcript copy.
			if (Level == SBSSLCommon.TSBTLS13SecrecyLevel.slEarly)
			{
				Context = SBUtils.__Global.CloneArray(FHandshakeBufferMK);
				ClientSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("c e traffic"), Context);
				FTLS13ExporterMasterSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("e exp master"), Context);
			}
			else if (Level == SBSSLCommon.TSBTLS13SecrecyLevel.slHandshakes)
			{
				// At the handshake level, FHandshakeBufferCHSH is used as the context for both
				// directions.
				Context = SBUtils.__Global.CloneArray(FHandshakeBufferCHSH, 0, (FHandshakeBufferCHSH != null) ? FHandshakeBufferCHSH.Length : 0);
				if (Client)
				{
					ClientSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("c hs traffic"), Context);
				}

				if (Server)
				{
					ServerSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("s hs traffic"), Context);
				}
			}
			else if (Level == SBSSLCommon.TSBTLS13SecrecyLevel.slApplication)
			{
				Context = SBUtils.__Global.CloneArray(FHandshakeBufferMK);
				if (Client)
				{
					ClientSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("c ap traffic"), Context);
				}
				if (Server)
				{
					ServerSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("s ap traffic"), Context);
				}
				// The resumption secret uses FHandshakeBuffer itself rather than the Context copy
				// of FHandshakeBufferMK, unlike the other secrets at this level.
				FTLS13ResMasterSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("res master"), FHandshakeBuffer);
				FTLS13ExporterMasterSecret = Self.TLS13DeriveSecret(HashAlg, PrinSecret, SBStrUtils.__Global.StrToUTF8("exp master"), Context);
			}
			else
			{
				// Any other level gets random secrets of the digest length; for example, 32 bytes
				// when GetDigestSizeBits returns 256.
				HashSize = TElHashFunction.GetDigestSizeBits(HashAlg, (SBCryptoProv.TElCustomCryptoProvider)null) >> 3;
				if (Client)
				{
					SBUtils.__Global.SetLength(ref ClientSecret, HashSize);
					SBRandom.__Global.SBRndGenerate(ClientSecret, 0, (ClientSecret != null ? ClientSecret.Length : 0));
				}
				if (Server)
				{
					SBUtils.__Global.SetLength(ref ServerSecret, HashSize);
					SBRandom.__Global.SBRndGenerate(ServerSecret, 0, (ServerSecret != null ? ServerSecret.Length : 0));
				}
			}

			// Only the directions being rekeyed overwrite their stored traffic secret, so a
			// one-sided call keeps the other direction's secret.
			if (Client)
			{
				FTLS13ClientTrafficSecret = ClientSecret;
			}

			if (Server)
			{
				FTLS13ServerTrafficSecret = ServerSecret;
			}

			Self.TLS13DeriveApplyEncryptionKeys(HashAlg, ClientSecret, ServerSecret, Client, Server);
		}

		/// <summary>
		/// Returns an empty array when no server share was chosen, or when its group lies in
		/// neither the elliptic curve range (1 to ngX448) nor the FFDHE range. The client half
		/// comes from FTLS13ClientKeyShare, which is set while the ClientHello is processed.
		/// </summary>
		protected internal byte[] TLS13CalculateSharedDHESecret()
		{
			TElSSLServer Self = this;
			byte[] Result = SBUtils.__Global.EmptyArray();
			if (FTLS13ServerKeyShare.IsUndefined())
			{
				return Result;
			}

			if (FTLS13ServerKeyShare.KexAlgorithm >= 1 && FTLS13ServerKeyShare.KexAlgorithm <= (int)SBSSLCommon.TSBNamedGroup.ngX448)
			{
				Result = Self.TLS13CalculateSharedECDHESecret(FTLS13ServerKeyShare, FTLS13ClientKeyShare);
			}
			else if (FTLS13ServerKeyShare.KexAlgorithm >= (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_2048 && FTLS13ServerKeyShare.KexAlgorithm <= (int)SBSSLCommon.TSBNamedGroup.ngFFDHE_8192)
			{
				Result = Self.TLS13CalculateSharedFFDHESecret(FTLS13ServerKeyShare, FTLS13ClientKeyShare);
			}

			return Result;
		}

		/// <summary>
		/// Expands each traffic secret with the "key" and "iv" labels and an empty context into
		/// sizes taken from the cipher suite. It then replaces the cipher object for each chosen
		/// direction: Client rebuilds the decrypting input side and Server the encrypting output
		/// side.
		/// </summary>
		protected internal void TLS13DeriveApplyEncryptionKeys(int HashAlg, byte[] ClientSecret, byte[] ServerSecret, bool Client, bool Server)
		{
			TElSSLServer Self = this;
			int EncryptAlg;
			int EncryptAlgObj = 0;
			SBSymmetricCrypto.TElSymmetricCryptoFactory F;
			SBSymmetricCrypto.TSBSymmetricCryptoMode Mode;
			int TagSize = 0;
			byte[] dummy2 = null;
			if (Client)
			{
				FTLS1SecureParams.ClientWriteKey = Self.HKDFExpandLabel(HashAlg, ClientSecret, SBStrUtils.__Global.StrToUTF8("key"), SBUtils.__Global.EmptyArray(), FTLS1SecureParams.CipherSuite.KeySize);
				FTLS1SecureParams.ClientWriteIV = Self.HKDFExpandLabel(HashAlg, ClientSecret, SBStrUtils.__Global.StrToUTF8("iv"), SBUtils.__Global.EmptyArray(), FTLS1SecureParams.CipherSuite.IVSize);
			}

			if (Server)
			{
				FTLS1SecureParams.ServerWriteKey = Self.HKDFExpandLabel(HashAlg, ServerSecret, SBStrUtils.__Global.StrToUTF8("key"), SBUtils.__Global.EmptyArray(), FTLS1SecureParams.CipherSuite.KeySize);
				FTLS1SecureParams.ServerWriteIV = Self.HKDFExpandLabel(HashAlg, ServerSecret, SBStrUtils.__Global.StrToUTF8("iv"), SBUtils.__Global.EmptyArray(), FTLS1SecureParams.CipherSuite.IVSize);
			}

			// Maps the suite's cipher to a factory algorithm ID and mode. CCM also needs a tag
			// length (8 for CCM8, 16 otherwise) and a nonce buffer of IVSize bytes, both set
			// before initialization.
			switch (FTLS1SecureParams.CipherSuite.EncryptAlgorithm)
			{
				case SBSSLCommon.TSBEncryptionAlgorithm.eaAES_128_GCM:
				{
					EncryptAlg = 28677;
					Mode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM;
					break;
				}
				case SBSSLCommon.TSBEncryptionAlgorithm.eaAES_256_GCM:
				{
					EncryptAlg = 28679;
					Mode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM;
					break;
				}
				case SBSSLCommon.TSBEncryptionAlgorithm.eaAES_128_CCM:
				case SBSSLCommon.TSBEncryptionAlgorithm.eaAES_128_CCM8:
				{
					EncryptAlg = 28677;
					Mode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM;
					if (FTLS1SecureParams.CipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.eaAES_128_CCM8)
					{
						TagSize = 8;
					}
					else
					{
						TagSize = 16;
					}
					SBUtils.__Global.SetLength(ref dummy2, (int)FTLS1SecureParams.CipherSuite.IVSize);
					break;
				}
				case SBSSLCommon.TSBEncryptionAlgorithm.eaChaCha20_Poly1305:
				{
					EncryptAlg = 28708;
					EncryptAlgObj = 29462;
					Mode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305;
					break;
				}
				default:
				{
					EncryptAlg = 32767;
					Mode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault;
					break;
				}
			}

			// Old cipher objects and key material are freed only for the directions being rekeyed,
			// so the other direction keeps its current keys.
			if (Client && FInputCrypto != null)
			{
				{
					object withTemp = FInputCrypto;
					SBUtils.__Global.FreeAndNil(ref withTemp);
				}

				FInputCrypto = null;
			}

			if (Client && FInputKeyMaterial != null)
			{
				{
					object withTemp1 = FInputKeyMaterial;
					SBUtils.__Global.FreeAndNil(ref withTemp1);
				}

				FInputKeyMaterial = null;
			}

			if (Server && FOutputCrypto != null)
			{
				{
					object withTemp2 = FOutputCrypto;
					SBUtils.__Global.FreeAndNil(ref withTemp2);
				}

				FOutputCrypto = null;
			}

			if (Server && FOutputKeyMaterial != null)
			{
				{
					object withTemp3 = FOutputKeyMaterial;
					SBUtils.__Global.FreeAndNil(ref withTemp3);
				}

				FOutputKeyMaterial = null;
			}

			F = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
			try
			{
				if (Server)
				{
					FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
					F.CryptoProviderManager = FCryptoProviderManager;
					if (Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305)
					{
						FOutputCrypto = F.CreateInstance(EncryptAlg, EncryptAlgObj, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305);
					}
					else
					{
						FOutputCrypto = F.CreateInstance(EncryptAlg, Mode);
					}
					// If the factory cannot create the cipher, a fatal error is reported, the
					// connection is closed and the method returns; the finally block still frees
					// F.
					if (FOutputCrypto == null)
					{
						Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
						Self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
						return;
					}
					FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
					FOutputKeyMaterial.Key = FTLS1SecureParams.ServerWriteKey;
					FOutputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
					if (Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM)
					{
						FOutputCrypto.Nonce = dummy2;
						FOutputCrypto.TagSize = TagSize;
					}
					FOutputCrypto.InitializeEncryption();
					// Each new key starts its own record sequence, so the counter for that
					// direction restarts at 0.
					FServerSeqNum = 0;
				}

				if (Client)
				{
					FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
					if (Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305)
					{
						FInputCrypto = F.CreateInstance(EncryptAlg, EncryptAlgObj, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305);
					}
					else
					{
						FInputCrypto = F.CreateInstance(EncryptAlg, Mode);
					}
					if (FInputCrypto == null)
					{
						Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
						Self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
						return;
					}
					FInputCrypto.KeyMaterial = FInputKeyMaterial;
					FInputKeyMaterial.Key = FTLS1SecureParams.ClientWriteKey;
					FInputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
					if (Mode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM)
					{
						FInputCrypto.Nonce = dummy2;
						FInputCrypto.TagSize = TagSize;
					}
					FInputCrypto.InitializeDecryption();
					// PrevCipherSuite is updated only when the read side is rekeyed.
					FTLS1SecureParams.PrevCipherSuite = FTLS1SecureParams.CipherSuite;
					FClientSeqNum = 0;
				}
			}
			finally
			{
				{
					object withTemp4 = F;
					SBUtils.__Global.FreeAndNil(ref withTemp4);
				}
			}
		}

		/// <summary>
		/// Hashes a ClientHello handshake header followed by PartialCHLen bytes of PartialCH. It
		/// then computes an HMAC over that hash, keyed from the identity's PSK, and compares the
		/// result with Identity.Binder.
		/// </summary>
		protected internal bool TLS13VerifyPSKBinder(byte[] PartialCH, int PartialCHIndex, int PartialCHLen, int FullCHLen, SBSSLCommon.TElSSLPSKIdentity Identity)
		{
			TElSSLServer Self = this;
			bool verified;
			SBHashFunction.TElHashFunction H;
			byte[] HS = null;
			// The header is the ClientHello type byte plus a 3-byte big-endian length; for
			// example, FullCHLen 0x000123 gives 00 01 23. It carries FullCHLen because the header
			// describes the whole message, while only the partial bytes are hashed.
			SBUtils.__Global.SetLength(ref HS, 4);
			HS[0] = __Global.SSL3HandshakeTypes[(int)SBSSLCommon.TSBSSLHandshakeType.htClientHello];
			HS[1] = (byte)(FullCHLen >> 16);
			HS[2] = (byte)((FullCHLen >> 8) & 255);
			HS[3] = (byte)(FullCHLen & 255);

			byte[] HMAC;
			H = new SBHashFunction.TElHashFunction(Identity.HashAlgorithm, (SBCryptoProv.TElCustomCryptoProvider)null);
			try
			{
				H.Update(HS, 0, (HS != null) ? HS.Length : 0);
				H.Update(PartialCH, PartialCHIndex, PartialCHLen);
				HMAC = H.Finish();
			}
			finally
			{
				{
					object withTemp = H;
					SBUtils.__Global.FreeAndNil(ref withTemp);
				}
			}

			byte[] PrinSecret;
			// The early secret is derived from the PSK alone, with an empty DHE input.
			PrinSecret = Self.TLS13DerivePrincipalSecret(SBSSLCommon.TSBTLS13SecrecyLevel.slEarly, Identity.HashAlgorithm, Identity.PreSharedKey, SBUtils.__Global.EmptyArray());

			string Label;
			// Resumption PSKs and external PSKs use different binder labels, so a binder made for
			// one kind does not verify as the other.
			if (Identity.ResumptionPSK)
			{
				Label = "res binder";
			}
			else
			{
				Label = "ext binder";
			}

			byte[] BinderKey;
			BinderKey = Self.TLS13DeriveSecret(Identity.HashAlgorithm, PrinSecret, SBStrUtils.__Global.StrToUTF8(Label), SBUtils.__Global.EmptyArray());

			byte[] FinishedKey;
			int HashSizeBytes;
			HashSizeBytes = TElHashFunction.GetDigestSizeBits(Identity.HashAlgorithm, (SBCryptoProv.TElCustomCryptoProvider)null) >> 3;
			// The finished key has the digest length; for example, 48 bytes for a 384-bit hash.
			FinishedKey = Self.HKDFExpandLabel(Identity.HashAlgorithm, BinderKey, SBStrUtils.__Global.StrToUTF8("finished"), SBUtils.__Global.EmptyArray(), HashSizeBytes);

			byte[] ECCB;
			TElHMACKeyMaterial HK = new TElHMACKeyMaterial((SBCryptoProv.TElCustomCryptoProvider)null);
			try
			{
				HK.Key = FinishedKey;
				SBHashFunction.TElHashFunction withTemp1 = new SBHashFunction.TElHashFunction(SBConstants.__Global.GetHMACAlgorithmByHashAlgorithm(Identity.HashAlgorithm), HK);
				try
				{
					withTemp1.Update(HMAC, 0, (HMAC != null) ? HMAC.Length : 0);
					ECCB = withTemp1.Finish();
				}
				finally
				{
					object hashHolder = withTemp1;
					SBUtils.__Global.FreeAndNil(ref hashHolder);
				}
			}
			finally
			{
				{
					object withTemp2 = HK;
					SBUtils.__Global.FreeAndNil(ref withTemp2);
				}
			}

			// Returns true only when the computed HMAC equals the client's binder byte for byte.
			verified = SBUtils.__Global.CompareContent(ECCB, Identity.Binder);
			return verified;
		}

		/// <summary>
		/// Sends the alert and reports the matching error. A fatal call also closes with crError
		/// and sets FError; a non-fatal one closes normally only when CloseConnection is true.
		/// AlertLevel is passed on as is and does not decide whether the connection closes.
		/// </summary>
		protected internal void SSLSendAlertAndClose(int AlertLevel, int AlertDescription, bool Fatal, bool Remote, bool CloseConnection)
		{
			TElSSLServer Self = this;

			Self.TLS1SendServerAlert(AlertLevel, AlertDescription);
			Self.DoError(__Global.ConvertAlertDescriptionToErrorCode2(AlertDescription), Fatal, Remote);
			if (Fatal)
			{
				Self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				FError = true;
			}
			else if (CloseConnection)
			{
				Self.DoCloseConnection(SBUtils.TSBCloseReason.crClose);
			}
		}

		/// <summary>
		/// Writes the client CA name list into Buffer at StartIndex: a 2-byte big-endian total
		/// length, then, for each certificate in FClientCertStorage, a 2-byte length and the
		/// encoded subject name. On entry Size is the space available and on exit the bytes
		/// written; with Size below 2, nothing is written and Size is unchanged.
		/// </summary>
		protected internal void SaveCANames(ref byte[] Buffer, int StartIndex, ref int Size)
		{
			int BufferLeft;
			int i, j;
			int CertSize, NamesSize = 0;
			byte[] X500Name = null;
			SBASN1Tree.TElASN1ConstrainedTag Tag;
			if (Size < 2)
			{
				return ;
			}
			// With no store, an empty list is written as two zero length bytes, and Size becomes
			// 2.
			if (FClientCertStorage == null)
			{
				Buffer[StartIndex] = 0;
				Buffer[StartIndex+1] = 0;
				Size = 2;
				return ;
			}
			BufferLeft = Size - 2;
			j = StartIndex + 2;
			int stop1 = FClientCertStorage.Count - 1;
			for (i = 0; i <= stop1; i++)
			{
				Tag = SBASN1Tree.TElASN1ConstrainedTag.CreateInstance();
				try
				{
					FClientCertStorage[i].SubjectRDN.SaveToTag(Tag);
					CertSize = 0;
					// The first SaveToBuffer call, with no array, only reports the needed size in
					// CertSize; the second call fills the array once it has that length.
					Tag.SaveToBuffer(ref X500Name, ref CertSize);
					// A name that does not fit ends the list, and earlier names are kept. The
					// break exits after the finally block, skipping the length bytes below.
					if (CertSize + 2 > BufferLeft)
					{
						break;
					}
					SBUtils.__Global.SetLength(ref X500Name, CertSize);
					Tag.SaveToBuffer(ref X500Name, ref CertSize);
					SBUtils.__Global.SBMove(X500Name, 0, Buffer, j + 2, CertSize);
				}
				finally
				{
					{
						object withTemp = Tag;
						SBUtils.__Global.FreeAndNil(ref withTemp);
						SBUtils.__Global.ReleaseArray(ref X500Name);
					}
				}
				// Example: Size 100 and one 30-byte name write 00 1E at j, the name after it, and
				// a total of 00 20 at StartIndex, leaving Size 34.
				Buffer[j] = (byte)((CertSize >> 8) & 255);
				Buffer[j+1] = (byte)(CertSize & 255);
				j += CertSize + 2;
				BufferLeft -= CertSize + 2;
				NamesSize += CertSize + 2;
			}

			Buffer[StartIndex] = (byte)((NamesSize >> 8) & 255);
			Buffer[StartIndex+1] = (byte)(NamesSize & 255);
			Size = NamesSize + 2;

		}

		/// <summary>
		/// Checks the record in FInBuffer before parsing: the first byte must be one of five
		/// accepted content types, and at least 13 bytes must have arrived. Otherwise a fatal
		/// unexpected_message alert is sent, the connection is closed and FError is set; valid
		/// input goes to DTLSParseOnRecordLayer.
		/// </summary>
		protected internal void DTLSAnalyzeBuffer()
		{
			TElSSLServer Self = this;

			FRecordContentType = FInBuffer[0];
			switch (FRecordContentType)
			{
				case (byte)SBSSLCommon.TSBSSLRecordType.rtHandshake:
				case (byte)SBSSLCommon.TSBSSLRecordType.rtApplicationData:
				case (byte)SBSSLCommon.TSBSSLRecordType.rtAlert:
				case (byte)SBSSLCommon.TSBSSLRecordType.rtChangeCipherSpec:
				case (byte)SBSSLCommon.TSBSSLRecordType.rtHeartbeat:
				{
					break;
				}
				default:
				{
					Self.TLS1SendServerAlert((int)SBSSLCommon.TSBAlertLevel.alFatal, (int)SBSSLCommon.TSBAlertDescription.adUnexpectedMessage);
					Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adUnexpectedMessage), true, false);
					Self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
					FError = true;
					return;
				}
			}

			if (FInBufferIndex < 13)
			{
				Self.TLS1SendServerAlert((int)SBSSLCommon.TSBAlertLevel.alFatal, (int)SBSSLCommon.TSBAlertDescription.adUnexpectedMessage);
				Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adUnexpectedMessage), true, false);
				Self.DoCloseConnection(SBUtils.TSBCloseReason.crError);
				FError = true;
				return;
			}

			Self.DTLSParseOnRecordLayer(ref FInBuffer, 0, FInBufferIndex);
		}

		/// <summary>
		/// Grows FInBuffer to FInBufferNeeded up to 32768 bytes and closes the connection for
		/// larger needs; otherwise it resizes the buffer to the larger of FInBufferNeeded and
		/// 16384. Example: a 20000-byte buffer needing 500 shrinks to 16384, a 16384-byte buffer
		/// needing 20000 grows to 20000, and needing 40000 calls Close(false).
		/// </summary>
		protected internal void AdjustInBufferSize()
		{
			if (FInBufferNeeded > (FInBuffer != null ? FInBuffer.Length : 0))
			{
				if (FInBufferNeeded > 32768)
				{
					Close(false);
				}
				else
				{
					SBUtils.__Global.SetLength(ref FInBuffer, FInBufferNeeded);
				}
			}
			else
			{
				int size = Math.Max(FInBufferNeeded, 16384);
				if ((FInBuffer != null ? FInBuffer.Length : 0) != size)
				{
					SBUtils.__Global.SetLength(ref FInBuffer, size);
				}
			}
		}

		/// <summary>
		/// Returns true when any host_name entry in ServerName matches the certificate; other name
		/// types and blank names are skipped. Each name is tried in two forms: its Punycode ASCII
		/// form and its trimmed lowercase form.
		/// </summary>
		protected internal bool CertMatchesServerName(SBX509.TElX509Certificate Cert, SBSSLCommon.TElServerNameSSLExtension ServerName)
		{
			bool Result = false;
			int i, j;
			bool Compatible, Compatible1 = false;

			string CN, RegName, SN, HostName;
			SBX509Ext.TElAlternativeNameExtension Ext;
			Compatible1 = false;
			int stop1 = ServerName.Count - 1;
			for (j = 0; j <= stop1; j++)
			{
				if (ServerName[j].NameType != SBSSLCommon.TSBServerNameType.stHostName)
				{
					continue;
				}
				if (string.IsNullOrEmpty(SBStrUtils.__Global.StringTrim(ServerName[j].Name)))
				{
					continue;
				}

				// prepare local server name
				HostName = SBPunycode.__Global.ToASCII(SBStrUtils.__Global.StringTrim(ServerName[j].Name));
				CN = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringTrim(ServerName[j].Name));

				// Bit 64 of Extensions.Included gates reading SubjectAlternativeName; without that
				// bit, only the common name is checked.
				Compatible = (Cert.Extensions.Included & 64) == 64;
				if (Compatible)
				{
					Ext = Cert.Extensions.SubjectAlternativeName;
					if (Ext.Content.Count > 0)
					{
						i = 0;

						do
						{
							// FindNameByType returns the index of the next DNS name at or after i,
							// or -1 when there is none; i++ moves past a non-matching name so the
							// search continues after it.
							i = Ext.Content.FindNameByType(SBX509Ext.TSBGeneralName.gnDNSName, i);
							if (i != -1)
							{
								// prepare cert server name
								RegName = Ext.Content[i].DNSName;
								SN = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringTrim(RegName));
								if (SBStrUtils.__Global.DomainNameMatchesCertSN(CN, SN) || SBStrUtils.__Global.DomainNameMatchesCertSN(HostName, SN))
								{
									Compatible1 = true;
									break;
								}
								i++;
							}

						} while (i != -1);
					}
				}

				// The subject common name is checked whenever no DNS name matched, even if the
				// certificate carries DNS names.
				if (!Compatible1)
				{
					// use common name instead
					RegName = Cert.SubjectName.CommonName;
					SN = SBStrUtils.__Global.StringToLower(SBStrUtils.__Global.StringTrim(RegName));
					Compatible1 = SBStrUtils.__Global.DomainNameMatchesCertSN(CN, SN) || SBStrUtils.__Global.DomainNameMatchesCertSN(HostName, SN);
				}

				// Compatible1 is never reset to false, so the first matching entry decides the
				// result and ends the loop.
				if (Compatible1)
				{
					break;
				}
			}

			Result = Compatible1;
			return Result;
		}
	}
}
