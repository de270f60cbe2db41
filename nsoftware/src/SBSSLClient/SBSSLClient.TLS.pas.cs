/*
 * Runs the client side of TLS 1.3 keying and starts or stops the connection. Key shares are built
 * into FKeyShareInfos from the enabled groups, copied into the outgoing key-share extension, and
 * then narrowed to the one share matching the peer's group, which yields the DHE secret.
 * TLS13CalculateEncryptionKeys combines that secret with any PSK secret into per-direction traffic
 * secrets for a secrecy level, and the two DeriveApply methods expand a secret into a key and IV,
 * rebuild that direction's cipher and reset its sequence number; the key-update methods advance a
 * stored secret and reuse them. Certificate helpers pick up peer key material and a signature
 * scheme, and SSLNegotiate checks version settings before dispatching to a version-specific
 * handler.
 */
using System;

namespace SBSSLClient
{
public partial class TElSSLClient
    {
        /// <summary>
        /// Builds the per-record AEAD nonce by writing SeqNum big-endian into the last 8 bytes of a
        /// zeroed buffer of the suite's IV size, then XORing the whole buffer with IV. For example,
        /// with IVSize 12 and SeqNum 1, bytes 0 to 10 are 0 and byte 11 is 1, so the result is IV
        /// with the low bit of its last byte flipped. When the IV size is under 8 or IV's length
        /// differs from it, an empty array is returned instead.
        /// </summary>
        protected internal byte[] TLS13PrepareAEADNonce(long SeqNum, byte[] IV)
        {
            byte[] tmp = default(byte[]);
            // The 8-byte floor keeps the eight writes below inside the buffer, and the length
            // match makes IV[i] valid for every index the XOR loop visits.
            if (FTLS1CurrentCipherSuite.IVSize < 8 || (IV == null ? 0 : IV.Length) != FTLS1CurrentCipherSuite.IVSize)
            {
                tmp = SBUtils.__Global.EmptyArray();
            }
            else
            {
                SBUtils.__Global.SetLength(ref tmp, FTLS1CurrentCipherSuite.IVSize);
                // Leading bytes must be zero so that after the XOR they equal the IV bytes
                // unchanged.
                SBUtils.__Global.FillChar(tmp, (tmp == null ? 0 : tmp.Length), (byte)(0));
                // Bytes are filled from the end backwards, from least to most significant, so
                // SeqNum 0x0102 puts 0x02 at IVSize-1 and 0x01 at IVSize-2.
                tmp[FTLS1CurrentCipherSuite.IVSize - 1] = (byte)((SeqNum) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 2] = (byte)((SeqNum >> 8) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 3] = (byte)((SeqNum >> 16) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 4] = (byte)((SeqNum >> 24) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 5] = (byte)((SeqNum >> 32) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 6] = (byte)((SeqNum >> 40) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 7] = (byte)((SeqNum >> 48) & (0xff));
                tmp[FTLS1CurrentCipherSuite.IVSize - 8] = (byte)((SeqNum >> 56) & (0xff));
                int _stop = (FTLS1CurrentCipherSuite.IVSize - 1);
                // XORs every position with the IV, so a sequence number of 0 gives back the IV
                // itself.
                for (int i = 0; i <= _stop; i++)
                {
                    tmp[i] = (byte)((uint)(tmp[i])^(uint)(IV[i]));
                }
            }
            return tmp;
        }

        /// <summary>
        /// Hashes only bytes 0 to FByteHandshakeBufferIndex-1 of the handshake buffer with the
        /// current suite's digest, so the stored finished hash covers just the messages buffered at
        /// the time of the call.
        /// </summary>
        protected internal void TLS13UpdateFinishedHash()
        {
            int HashAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm);
            
            FTLS13FinishedHandshakeHash = SBHashFunction.TElHashFunction.Hash(HashAlg, FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
        }

        /// <summary>
        /// Refills FKeyShareInfos with one share from the shared key-share provider per enabled
        /// group: ECDHE shares for codes 23, 24, 25, 29 and 30 in that order, then FFDHE shares for
        /// codes 256 through 260. This list order is the order the shares later take in the
        /// extension.
        /// </summary>
        protected internal void TLS13GenerateKeyShares()
        {
            TElSSLClient Self = this;
            // Clearing first keeps a repeated call from piling new shares on top of those from an
            // earlier call.
            Self.ClearKeyShareInfos();
            if (FExtensions.ECCurves.IsCurveEnabled(23))
            {
                FKeyShareInfos.Add(SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextECDHEKeyShare(23));
            }
            if (FExtensions.ECCurves.IsCurveEnabled(24))
            {
                FKeyShareInfos.Add(SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextECDHEKeyShare(24));
            }
            if (FExtensions.ECCurves.IsCurveEnabled(25))
            {
                FKeyShareInfos.Add(SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextECDHEKeyShare(25));
            }
            if (FExtensions.ECCurves.IsCurveEnabled(29))
            {
                FKeyShareInfos.Add(SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextECDHEKeyShare(29));
            }
            if (FExtensions.ECCurves.IsCurveEnabled(30))
            {
                FKeyShareInfos.Add(SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextECDHEKeyShare(30));
            }
            int _stop = 260;
            // Codes 256 to 260 inclusive are checked against the same enabled-group list as the
            // curves, but requested as FFDHE shares.
            for (int i = 256; i <= _stop; i++)
            {
                if (FExtensions.ECCurves.IsCurveEnabled(i))
                {
                    FKeyShareInfos.Add(SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.GetNextFFDHEKeyShare(i));
                }
            }
        }

        /// <summary>
        /// Copies each stored share whose group is still enabled into the outgoing key-share
        /// extension as a group and public value pair. The extension is enabled only when at least
        /// one share was added, so with no usable share it is left disabled.
        /// </summary>
        protected internal void TLS13PrepareKeyShareExtension()
        {
            FExtensions.KeyShare.ClearShares();

            int _stop = FKeyShareInfos.Count - 1;
            for (int i = 0; i <= _stop; i++)
            {
                // A group disabled after TLS13GenerateKeyShares ran is skipped here, though its
                // entry stays in FKeyShareInfos.
                if (FExtensions.ECCurves.IsCurveEnabled(((SBSSLCommon.TElSSLKeyShareInfo)(FKeyShareInfos[i])).KexAlgorithm))
                {
                    int Index = FExtensions.KeyShare.AddShare();
                    FExtensions.KeyShare[Index].NamedGroup = ((SBSSLCommon.TElSSLKeyShareInfo)(FKeyShareInfos[i])).KexAlgorithm;
                    FExtensions.KeyShare[Index].Share = ((SBSSLCommon.TElSSLKeyShareInfo)(FKeyShareInfos[i])).PublicValue;
                }
            }
            FExtensions.KeyShare.Enabled = FExtensions.KeyShare.Count > 0;
        }

        /// <summary>
        /// Computes the shared secret from the peer's single key share. It returns an empty array
        /// when either side's key-share extension is disabled or no local share has the peer's
        /// group. Otherwise only the matching share survives in FKeyShareInfos, the secret comes
        /// from the ECDHE or FFDHE helper chosen by the group's range, and the group, the adjusted
        /// key-exchange algorithm and the group's bit size are recorded in the current cipher
        /// suite.
        /// </summary>
        protected internal byte[] TLS13CalculateSharedDHESecret()
        {
            TElSSLClient Self = this;
            byte[] result = SBUtils.__Global.EmptyArray();
            if (!FPeerExtensions.KeyShare.Enabled || !FExtensions.KeyShare.Enabled)
            {
                return result;
            }

            SBSSLCommon.TElSSLKeyShareInfo Info = ((SBSSLCommon.TElSSLKeyShareInfo)(null));
            int i = 0;
            // Keeps the first share whose group equals the peer's and releases and removes every
            // other one; i advances only past the kept entry, because RemoveAt shifts the next
            // entry into slot i. For groups [23, 29, 256] and peer group 29: 23 is removed, 29 is
            // kept at index 0, then 256 is removed, leaving one entry.
            while (i < FKeyShareInfos.Count)
            {
                // Testing Info == null sends any later duplicate of the same group to the release
                // path, so at most one share remains.
                if ((Info == null) && (((SBSSLCommon.TElSSLKeyShareInfo)(FKeyShareInfos[i])).KexAlgorithm == FPeerExtensions.KeyShare.Share.NamedGroup))
                {
                    Info = ((SBSSLCommon.TElSSLKeyShareInfo)(FKeyShareInfos[i]));
                    i++;
                    continue;
                }

                SBSSLCommon.__Global.SSLEnvironment().KeyShareProvider.ReleaseKeyShare((SBSSLCommon.TElSSLKeyShareInfo)(FKeyShareInfos[i]));
                FKeyShareInfos.RemoveAt(i);
            }

            // With no match, every share has already been released and the list is empty.
            if (Info == null)
            {
                return result;
            }

            // Codes 1 to 30 take the ECDHE path; a PSK suite becomes the ECDHE PSK variant, any
            // other exchange becomes kaECDHE_ECDSA.
            if ((Info.KexAlgorithm >= 1) && (Info.KexAlgorithm <= 30))
            {
                result = Self.TLS13CalculateSharedECDHESecret(Info, FPeerExtensions.KeyShare.Share);
                FTLS1CurrentCipherSuite.KeyExchangeGroup = Info.KexAlgorithm;
                if (FTLS1CurrentCipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.kaPSK)
                {
                    FTLS1CurrentCipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaECDHE_PSK;
                }
                else
                {
                    FTLS1CurrentCipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaECDHE_ECDSA;
                }
            }
            else if ((Info.KexAlgorithm >= 256) && (Info.KexAlgorithm <= 260))
            {
                // Codes 256 to 260 take the FFDHE path; a PSK suite becomes kaDHEPSK and any other
                // exchange becomes kaDHE.
                result = Self.TLS13CalculateSharedFFDHESecret(Info, FPeerExtensions.KeyShare.Share);
                FTLS1CurrentCipherSuite.KeyExchangeGroup = Info.KexAlgorithm;
                if (FTLS1CurrentCipherSuite.KeyExchangeAlgorithm == SBSSLCommon.TSBKeyExchangeAlgorithm.kaPSK)
                {
                    FTLS1CurrentCipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaDHEPSK;
                }
                else
                {
                    FTLS1CurrentCipherSuite.KeyExchangeAlgorithm = SBSSLCommon.TSBKeyExchangeAlgorithm.kaDHE;
                }
            }
            else
            {
                // A group outside both ranges leaves the result empty and records group 0, which
                // is then what the bit-size lookup receives.
                FTLS1CurrentCipherSuite.KeyExchangeGroup = 0;
            }
            FTLS1CurrentCipherSuite.KeyExchangeBits = SBSSLCommon.__Global.GetKeyExchangeNamedGroupBits(FTLS1CurrentCipherSuite.KeyExchangeGroup);

            return result;
        }

        /// <summary>
        /// Derives traffic secrets for one secrecy level and stores and installs them only for the
        /// directions flagged by Client and Server. The DHE secret is computed on first use and
        /// reused by later levels, and each level's principal secret comes from the PSK secret and
        /// that DHE secret. The four branches differ in labels and in which transcript bytes the
        /// secrets are bound to.
        /// </summary>
        protected internal void TLS13CalculateEncryptionKeys(SBSSLCommon.TSBTLS13SecrecyLevel Level, bool Client, bool Server)
        {
            TElSSLClient Self = this;
            byte[] PSKSecret = FTLS13PSKSecret;
            byte[] ECDHESecret = FTLS13DHESecret;
            // An empty stored DHE secret triggers the key-share computation; if that also comes
            // back empty, the principal secret is derived with an empty DHE input.
            if (((ECDHESecret == null ? 0 : ECDHESecret.Length) == 0))
            {
                FTLS13DHESecret = Self.TLS13CalculateSharedDHESecret();
            }

            byte[] PrincipalSecret = Self.TLS13DerivePrincipalSecret(Level, SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PSKSecret, FTLS13DHESecret);
            byte[] ClientSecret = default(byte[]);
            byte[] ServerSecret = default(byte[]);
            // Early level derives the client early traffic secret and the early exporter secret
            // from the whole buffered handshake. Client and Server are not consulted in this
            // branch, but the client secret is still stored and applied below only when Client is
            // true.
            if (Level == SBSSLCommon.TSBTLS13SecrecyLevel.slEarlySecret)
            {
                byte[] ClientEarlyKeyMaterialHash = SBUtils.__Global.CloneArray(FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
                ClientSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("c e traffic"), ClientEarlyKeyMaterialHash);
                FTLS13ExporterMasterSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("e exp master"), ClientEarlyKeyMaterialHash);
            }
            else if (Level == SBSSLCommon.TSBTLS13SecrecyLevel.slHandshakeSecret)
            {
                // Handshake level binds both secrets to the transcript bytes before
                // FHandshakeBufferCHSHIndex, so anything buffered past that index has no effect on
                // them.
                byte[] EarlyClientKeyHash = SBUtils.__Global.CloneArray(FByteHandshakeBuffer, 0, FHandshakeBufferCHSHIndex);
                if (Client)
                {
                    ClientSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("c hs traffic"), EarlyClientKeyHash);
                }
                if (Server)
                {
                    ServerSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("s hs traffic"), EarlyClientKeyHash);
                }
            }
            else if (Level == SBSSLCommon.TSBTLS13SecrecyLevel.slMasterKey)
            {
                // Master level uses a copy of FTLS13MasterKeyHandshakeMsgs for the application and
                // exporter secrets and FTLS13ResMasterHandshakeMsgs for the resumption secret, so
                // both fields are read when this level is requested.
                byte[] LastKeyMaterialHash = SBUtils.__Global.CloneArray(FTLS13MasterKeyHandshakeMsgs);
                if (Client)
                {
                    ClientSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("c ap traffic"), LastKeyMaterialHash);
                }
                if (Server)
                {
                    ServerSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("s ap traffic"), LastKeyMaterialHash);
                }
                FTLS13ResMasterSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("res master"), FTLS13ResMasterHandshakeMsgs);
                FTLS13ExporterMasterSecret = Self.TLS13DeriveSecret(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), PrincipalSecret, SBStrUtils.__Global.StrToUTF8("exp master"), LastKeyMaterialHash);
            }
            else
            {
                // Any other level gets random secrets as long as the digest in bytes, e.g. a
                // 256-bit digest gives 32 random bytes per selected direction.
                int Size = SBHashFunction.TElHashFunction.GetDigestSizeBits(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), (SBCryptoProv.TElCustomCryptoProvider)null) >> 3;
                if (Client)
                {
                    SBUtils.__Global.SetLength(ref ClientSecret, Size);
                    SBRandom.__Global.SBRndGenerate(ClientSecret, 0, (ClientSecret == null ? 0 : ClientSecret.Length));
                }
                if (Server)
                {
                    SBUtils.__Global.SetLength(ref ServerSecret, Size);
                    SBRandom.__Global.SBRndGenerate(ServerSecret, 0, (ServerSecret == null ? 0 : ServerSecret.Length));
                }
            }
            // Secrets are stored before being applied because TLS13UpdateInboundKeys and
            // TLS13UpdateOutboundKeys derive the next secret from these fields.
            if (Client)
            {
                FTLS13ClientTrafficSecret = ClientSecret;
            }
            if (Server)
            {
                FTLS13ServerTrafficSecret = ServerSecret;
            }

            if (Client)
            {
                Self.TLS13DeriveApplyClientEncryptionKeys(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), ClientSecret);
            }
            if (Server)
            {
                Self.TLS13DeriveApplyServerEncryptionKeys(SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm), ServerSecret);
            }
        }

        /// <summary>
        /// Expands the client traffic secret into a write key and IV sized by the current suite,
        /// maps the suite's encryption algorithm to a cipher and AEAD mode, and replaces the output
        /// cipher and key material with new ones initialized for encryption. The client sequence
        /// number restarts at 0. If the factory cannot create the cipher, an illegal-parameter
        /// error is reported and the connection is closed, leaving no output cipher.
        /// </summary>
        protected internal void TLS13DeriveApplyClientEncryptionKeys(int HashAlg, byte[] ClientSecret)
        {
            TElSSLClient Self = this;

            FTLS1ClientWriteKey = Self.HKDFExpandLabel(HashAlg, ClientSecret, SBStrUtils.__Global.StrToUTF8("key"), SBUtils.__Global.EmptyArray(), FTLS1CurrentCipherSuite.KeySize);
            FTLS1ClientWriteIV = Self.HKDFExpandLabel(HashAlg, ClientSecret, SBStrUtils.__Global.StrToUTF8("iv"), SBUtils.__Global.EmptyArray(), FTLS1CurrentCipherSuite.IVSize);

            // BaseMode keeps its initial value in every case but ChaCha20-Poly1305, the only mode
            // that passes it to the factory.
            int BaseAlg;
            int BaseMode = 32767;
            SBSymmetricCrypto.TSBSymmetricCryptoMode InternalMode;
            int TagSize = 0;
            byte[] Nonce = null;
            if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Gcm)
            {
                BaseAlg = 28677;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM;
            }
            else if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Ccm ||
                FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Ccm8)
            {
                BaseAlg = 28677;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM;
                // The two CCM variants differ only in tag length, 8 bytes for CCM8 and 16
                // otherwise; the nonce buffer sized to the IV is handed to the cipher below.
                if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Ccm8)
                {
                    TagSize = 8;
                }
                else
                {
                    TagSize = 16;
                }
                SBUtils.__Global.SetLength(ref Nonce, FTLS1CurrentCipherSuite.IVSize);
            }
            else if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecCamellia_Gcm)
            {
                BaseAlg = 28679;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM;
            }
            else if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecChaCha20_Poly1305)
            {
                BaseAlg = 28708;
                BaseMode = 29462;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305;
            }
            else
            {
                // Any other suite algorithm falls back to the default mode with this base value,
                // and the factory result is checked for null below.
                BaseAlg = 32767;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault;
            }

            object Obj;
            // The previous output cipher and key material are freed and the fields set to null
            // before their replacements are built.
            if (FOutputCrypto != null)
            {
                Obj = FOutputCrypto;
                SBUtils.__Global.FreeAndNil(ref Obj);
                FOutputCrypto = (SBSymmetricCrypto.TElSymmetricCrypto)Obj;
            }
            if (FOutputKeyMaterial != null)
            {
                Obj = FOutputKeyMaterial;
                SBUtils.__Global.FreeAndNil(ref Obj);
                FOutputKeyMaterial = (SBSymmetricCrypto.TElSymmetricKeyMaterial)Obj;
            }

            FOutputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
            var Factory = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
            // The factory only serves to build the cipher, so the finally block frees it on every
            // path, including the early return on failure.
            try
            {
                Factory.CryptoProviderManager = FCryptoProviderManager;
                if (InternalMode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305)
                {
                    FOutputCrypto = Factory.CreateInstance(BaseAlg, BaseMode, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305);
                }
                else
                {
                    FOutputCrypto = Factory.CreateInstance(BaseAlg, InternalMode);
                }
                if (FOutputCrypto == null)
                {
                    Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
                    DoCloseConnection(SBUtils.TSBCloseReason.crError);
                    return;
                }

                // Key material, key and padding are all set before InitializeEncryption, which is
                // the last configuration step.
                FOutputCrypto.KeyMaterial = FOutputKeyMaterial;
                FOutputKeyMaterial.Key = FTLS1ClientWriteKey;
                FOutputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
                if (InternalMode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM)
                {
                    FOutputCrypto.TagSize = TagSize;
                    FOutputCrypto.Nonce = Nonce;
                }
                FOutputCrypto.InitializeEncryption();
                // A new key starts a fresh sequence, so the outbound counter goes back to 0.
                FTLS1ClientSeqNum = 0;
            }
            finally
            {
                Obj = Factory;
                SBUtils.__Global.FreeAndNil(ref Obj);
                Factory = (SBSymmetricCrypto.TElSymmetricCryptoFactory)Obj;
            }
        }

        /// <summary>
        /// Inbound counterpart of TLS13DeriveApplyClientEncryptionKeys: the server traffic secret
        /// yields the server write key and IV, the input cipher and key material are rebuilt and
        /// initialized for decryption, and the server sequence number is reset to 0. A failed
        /// cipher creation reports an illegal-parameter error and closes the connection.
        /// </summary>
        protected internal void TLS13DeriveApplyServerEncryptionKeys(int HashAlg, byte[] ServerSecret)
        {
            TElSSLClient Self = this;
            FTLS1ServerWriteKey = Self.HKDFExpandLabel(HashAlg, ServerSecret, SBStrUtils.__Global.StrToUTF8("key"), SBUtils.__Global.EmptyArray(), FTLS1CurrentCipherSuite.KeySize);
            FTLS1ServerWriteIV = Self.HKDFExpandLabel(HashAlg, ServerSecret, SBStrUtils.__Global.StrToUTF8("iv"), SBUtils.__Global.EmptyArray(), FTLS1CurrentCipherSuite.IVSize);

            int BaseAlg;
            int BaseMode = 32767;
            SBSymmetricCrypto.TSBSymmetricCryptoMode InternalMode;
            int TagSize = 0;
            byte[] Nonce = null;
            if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Gcm)
            {
                BaseAlg = 28677;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM;
            }
            else if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Ccm ||
                FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Ccm8)
            {
                BaseAlg = 28677;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM;
                if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecAes_Ccm8)
                {
                    TagSize = 8;
                }
                else
                {
                    TagSize = 16;
                }
                SBUtils.__Global.SetLength(ref Nonce, FTLS1CurrentCipherSuite.IVSize);
            }
            else if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecCamellia_Gcm)
            {
                BaseAlg = 28679;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM;
            }
            else if (FTLS1CurrentCipherSuite.EncryptAlgorithm == SBSSLCommon.TSBEncryptionAlgorithm.ecChaCha20_Poly1305)
            {
                BaseAlg = 28708;
                BaseMode = 29462;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305;
            }
            else
            {
                BaseAlg = 32767;
                InternalMode = SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault;
            }

            object Obj;
            if (FInputCrypto != null)
            {
                Obj = FInputCrypto;
                SBUtils.__Global.FreeAndNil(ref Obj);
                FInputCrypto = (SBSymmetricCrypto.TElSymmetricCrypto)Obj;
            }
            if (FInputKeyMaterial != null)
            {
                Obj = FInputKeyMaterial;
                SBUtils.__Global.FreeAndNil(ref Obj);
                FInputKeyMaterial = (SBSymmetricCrypto.TElSymmetricKeyMaterial)Obj;
            }

            var Factory = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
            // The finally block frees the factory even when the null check below returns early.
            try
            {
                FInputKeyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
                if (InternalMode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305)
                {
                    FInputCrypto = Factory.CreateInstance(BaseAlg, BaseMode, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmAEADChaCha20Poly1305);
                }
                else
                {
                    FInputCrypto = Factory.CreateInstance(BaseAlg, InternalMode);
                }
                if (FInputCrypto == null)
                {
                    Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adIllegalParameter), true, false);
                    DoCloseConnection(SBUtils.TSBCloseReason.crError);
                    return;
                }
                FInputCrypto.KeyMaterial = FInputKeyMaterial;
                FInputKeyMaterial.Key = FTLS1ServerWriteKey;
                FInputCrypto.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
                if (InternalMode == SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCCM)
                {
                    FInputCrypto.TagSize = TagSize;
                    FInputCrypto.Nonce = Nonce;
                }
                // The input side is initialized for decryption, and its counter restarts at 0
                // under the new key.
                FInputCrypto.InitializeDecryption();
                FTLS1ServerSeqNum = 0;
            }
            finally
            {
                Obj = Factory;
                SBUtils.__Global.FreeAndNil(ref Obj);
                Factory = (SBSymmetricCrypto.TElSymmetricCryptoFactory)Obj;
            }
        }

        /// <summary>
        /// Inbound key update: replaces the server traffic secret with its expansion under the
        /// label "traffic upd", sized to the digest length in bytes, and rebuilds the input cipher
        /// from it. The previous secret is overwritten, so each call moves one step further along
        /// the chain.
        /// </summary>
        protected internal void TLS13UpdateInboundKeys()
        {
            TElSSLClient Self = this;
            int HashAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm);
            FTLS13ServerTrafficSecret = Self.HKDFExpandLabel(HashAlg, FTLS13ServerTrafficSecret, SBStrUtils.__Global.StrToUTF8("traffic upd"), SBUtils.__Global.EmptyArray(), SBHashFunction.TElHashFunction.GetDigestSizeBits(HashAlg, (SBCryptoProv.TElCustomCryptoProvider)null) >> 3);
            Self.TLS13DeriveApplyServerEncryptionKeys(HashAlg, FTLS13ServerTrafficSecret);
        }

        /// <summary>
        /// Outbound key update, the same as the inbound one but applied to the client traffic
        /// secret and the output cipher.
        /// </summary>
        protected internal void TLS13UpdateOutboundKeys()
        {
            TElSSLClient Self = this;
            int HashAlg = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm);
            FTLS13ClientTrafficSecret = Self.HKDFExpandLabel(HashAlg, FTLS13ClientTrafficSecret, SBStrUtils.__Global.StrToUTF8("traffic upd"), SBUtils.__Global.EmptyArray(), SBHashFunction.TElHashFunction.GetDigestSizeBits(HashAlg, (SBCryptoProv.TElCustomCryptoProvider)null) >> 3);
            Self.TLS13DeriveApplyClientEncryptionKeys(HashAlg, FTLS13ClientTrafficSecret);
        }

        /// <summary>
        /// Loads a certificate from Buffer, records the hash algorithm implied by its signature
        /// algorithm, optionally validates it, and copies its public key into the EC, RSA, DSS or
        /// DH parameters chosen by the algorithm codes. A parse failure sends a fatal
        /// bad-certificate alert and reports an error; a failed validation sends an alert chosen
        /// from the validity reason and also closes the connection. The temporary certificate is
        /// freed in the finally block on every path.
        /// </summary>
        protected internal void GetKeyFromCertificate(byte[] Buffer, bool Validate)
        {
            TElSSLClient Self = this;
            var X509 = new SBX509.TElX509Certificate((SBBaseClasses.TSBComponentBase)null);
            object Obj;
            try
            {
                
                try
                {
                    X509.LoadFromBuffer(Buffer);
                }
                catch (System.Exception E)
                {
                    // Exceptions the default handler claims are rethrown; others become a
                    // bad-certificate alert and an error report, with no connection close at this
                    // point.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    {
                        throw;
                    }
                    Self.SSLSendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adBadCertificate);
                    Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adBadCertificate), true, false);
                    return;
                }

                FCertHashAlgorithm = SBConstants.__Global.GetHashAlgorithmBySigAlgorithm(X509.SignatureAlgorithm);

                if (Validate)
                {
                    // The old chain is freed and replaced by one holding just this certificate
                    // before the validation callback runs. validityRes starts as cvInvalid, so a
                    // callback that leaves it untouched fails the check.
                    if (FChain != null)
                    {
                        Obj = FChain;
                        SBUtils.__Global.FreeAndNil(ref Obj);
                        FChain = (SBX509.TElX509CertificateChain)Obj;
                    }
                    FChain = new SBX509.TElX509CertificateChain(null);
                    FChain.Add(X509);
                    SBX509.TSBCertificateValidity validityRes = SBX509.TSBCertificateValidity.cvInvalid;
                    int reason = 0;
                    DoCertificateValidate(X509, ref validityRes, ref reason);
                    if (validityRes != SBX509.TSBCertificateValidity.cvOk)
                    {
                        // The reason code set by the callback selects which alert is sent.
                        SBSSLCommon.TSBAlertDescription AlertCode = SBSSLCommon.__Global.GetAlertDescriptionFromValidityReason(reason);
                        Self.SSLSendAlert(SBSSLCommon.TSBAlertLevel.alFatal, AlertCode);
                        Self.DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(AlertCode), true, false);
                        DoCloseConnection(SBUtils.TSBCloseReason.crError);
                        return;
                    }
                }

                // Branches are tested in the order EC, RSA, DSS, DH, and only the first match
                // runs.
                if ((X509.SignatureAlgorithm == 15) || (X509.SignatureAlgorithm == 16) || (X509.SignatureAlgorithm == 17) || (X509.SignatureAlgorithm == 18) || (X509.SignatureAlgorithm == 17) || (X509.SignatureAlgorithm == 19) || (X509.SignatureAlgorithm == 20) || (X509.PublicKeyAlgorithm == 21))
                {
                    FECParams.Assign((SBCustomCrypto.TElKeyMaterial)X509.KeyMaterial);
                    int PublicKeySize = 0;
                    // The public key is saved twice: the first call reports the needed size in
                    // PublicKeySize, then FECKey is resized and the second call fills it.
                    // FKeyAvailable is set even if a key was already present.
                    FECParams.SavePublic(ref FECKey, 0, ref PublicKeySize);
                    SBUtils.__Global.SetLength(ref FECKey, PublicKeySize);
                    FECParams.SavePublic(ref FECKey, 0, ref PublicKeySize);
                    FECCurve = FECParams.Curve;
                    FKeyAvailable = true;
                }
                else if ((X509.SignatureAlgorithm == 1) || (X509.SignatureAlgorithm == 2) || (X509.SignatureAlgorithm == 3) || (X509.PublicKeyAlgorithm == 0))
                {
                    // An RSA key is taken only when no key is available yet, so a key picked up
                    // earlier is kept.
                    if (!FKeyAvailable)
                    {
                        FRSAParams.Assign((SBCustomCrypto.TElKeyMaterial)X509.KeyMaterial);
                        FKeyAvailable = true;
                    }
                }
                else if (X509.PublicKeyAlgorithm == 4)
                {
                    // The DSS and DH branches copy parameters without touching FKeyAvailable.
                    FDSSParams.Assign((SBCustomCrypto.TElKeyMaterial)X509.KeyMaterial);
                }
                else if (X509.PublicKeyAlgorithm == 6)
                {
                    FDHParams.Assign((SBCustomCrypto.TElKeyMaterial)X509.KeyMaterial);
                }
            }
            finally
            {
                Obj = X509;
                SBUtils.__Global.FreeAndNil(ref Obj);
                X509 = (SBX509.TElX509Certificate)Obj;
            }
        }

        /// <summary>
        /// Scans the local signature algorithm list in order and returns true with SigScheme set to
        /// the first entry usable with the certificate's key; otherwise it returns false with
        /// SigScheme left at -1. A key of none of the three handled types never sets result, so the
        /// method returns false.
        /// </summary>
        protected internal bool GetSigSchemeFromCert(SBX509.TElX509Certificate Cert, bool EnforceExtendedReqs, ref int SigScheme)
        {
            bool result = false;
            SigScheme = -1;
            int _stop = FExtensions.SignatureAlgorithms.Count - 1;
            for (int i = 0; i <= _stop; i++)
            {
                if ((Cert.KeyMaterial) is SBPublicKeyCrypto.TElRSAKeyMaterial)
                {
                    // RSA keys whose public key algorithm is not 11 accept only 2052 to 2054 when
                    // EnforceExtendedReqs is set, and also 513, 1025, 1281 and 1537 when it is
                    // not; algorithm 11 accepts 2057, 2064 and 2065.
                    if (Cert.PublicKeyAlgorithm != 11)
                    {
                        if (EnforceExtendedReqs)
                        {
                            result = ((((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2052) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2053)) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2054)));
                        }
                        else
                        {
                            result = ((((((((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 513) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 1025)) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 1281)) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 1537)) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2052)) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2053)) ||
                                (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2054)));
                        }
                    }
                    else
                    {
                        result = ((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2057) ||
                            (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2064) ||
                            (FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2065));
                    }
                }
                else if ((Cert.KeyMaterial) is SBPublicKeyCrypto.TElECKeyMaterial)
                {
                    // EC keys accept 1027 on any curve, but 1283 only with curve 25102 and 1539
                    // only with curve 25103.
                    result = ((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 1027) ||
                        ((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 1283) && ((Cert.KeyMaterial as SBPublicKeyCrypto.TElECKeyMaterial).Curve == 25102)) ||
                        ((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 1539) && ((Cert.KeyMaterial as SBPublicKeyCrypto.TElECKeyMaterial).Curve == 25103)));
                }
                else if ((Cert.KeyMaterial) is SBPublicKeyCrypto.TElEdDSAKeyMaterial)
                {
                    // EdDSA keys pair scheme 2055 with public key algorithm 88 and 2056 with 89.
                    result = ((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2055) && (Cert.PublicKeyAlgorithm == 88));
                    result = (result || ((FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i) == 2056) && (Cert.PublicKeyAlgorithm == 89)));
                }
                // The list order sets preference, since the first matching entry ends the scan.
                if (result)
                {
                    SigScheme = FExtensions.SignatureAlgorithms.get_TLS13Algorithms(i);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Starts the connection when Value is true and stops it when false, doing nothing if Value
        /// already equals FActive. Starting rejects inconsistent version settings and then hands
        /// off to the SSL 2, SSL 3 or TLS handler; stopping runs the teardown for the negotiated
        /// version.
        /// </summary>
        protected internal void SSLNegotiate(bool Value)
        {
            TElSSLClient Self = this;
            if (Value == FActive)
            {
                return;
            }
            // This check and the certificate-type check below run for stopping as well as
            // starting, since neither depends on Value.
            if (Self.FVersions == 0)
            {
                throw new SBSSLCommon.EElSecureClientError("Invalid SSL version");
            }

            // Raw public keys in the server certificate type list are refused when
            // FUsedCertificateTypeExtension is 1, which the message calls the old style extension.
            if (((int)(FUsedCertificateTypeExtension) == 1) && FExtensions.ServerCertificateType.CheckCertType(SBSSLConstants.TElSSLCertificateType.ctRawKey))
            {
                throw new SBSSLCommon.EElSecureClientError("Old style certificate type extension does not support raw public keys");
            }

            if (Value)
            {
                // Going by the messages, bit 1 is SSL 2.0, 2 is SSL 3.0, 4 is TLS 1.0, 8 is TLS
                // 1.1 and 32 is TLS 1.3; the first two checks reject a gap in the enabled range
                // and the third forbids TLS 1.3 alongside either SSL version.
                if ((Self.VersionEnabled(1) && (Self.VersionEnabled(4) || Self.VersionEnabled(8) || Self.VersionEnabled(16) || Self.VersionEnabled(32))) && !Self.VersionEnabled(2))
                {
                    throw new SBSSLCommon.EElSecureClientError(73736, "Cannot support SSL 2.0 and TLS 1.0 and not support SSL 3.0");
                }
                if ((Self.VersionEnabled(2) && Self.VersionEnabled(8)) && !Self.VersionEnabled(4))
                {
                    throw new SBSSLCommon.EElSecureClientError(73736, "Cannot support SSL 3.0 and TLS 1.1 and not support TLS 1.0");
                }
                if ((Self.VersionEnabled(32) && (Self.VersionEnabled(1) || Self.VersionEnabled(2))))
                {
                    throw new SBSSLCommon.EElSecureClientError(73736, "Cannot support TLS 1.3 and SSL 2.0 or SSL 3.0 at the same time");
                }
                // Any index of 1 or more is rejected, while 0 and every negative value pass.
                if (FRemoteSigningParams.CertificateIndex >= 0 && FRemoteSigningParams.CertificateIndex != 0)
                {
                    throw new SBSSLCommon.EElSecureClientError(73741, "Certificate index in remote signing params can only be set to -1 (remote signing off) or 0 (remote signing on)");
                }
                if (!FUseDTLS)
                {
                    // The lowest enabled version picks the handler, so with SSL 2.0 enabled the
                    // SSL 2 handshake starts even when later versions are enabled too; DTLS always
                    // goes to the TLS handler.
                    if (Self.VersionEnabled(1))
                    {
                        Self.SSL2Initialize();
                        Self.SSL2Negotiate();
                    }
                    else if (Self.VersionEnabled(2))
                    {
                        Self.SSL3Init();
                        Self.SSL3Negotiate();
                    }
                    else if (Self.VersionEnabled(4) || Self.VersionEnabled(8) || Self.VersionEnabled(16) || Self.VersionEnabled(32))
                    {
                        Self.TLS1Init();
                        Self.TLS1Negotiate();
                    }
                }
                else
                {
                    Self.TLS1Init();
                    Self.TLS1Negotiate();
                }
            }
            else
            {
                // FIsShuttingDown is true only while teardown runs, and the finally block clears
                // it even if teardown throws.
                FIsShuttingDown = true;
                try
                {
                    // Teardown follows the negotiated FVersion; any other value skips it entirely.
                    switch (Self.FVersion)
                    {
                        case 1:
                            Self.SSL2Finalize();
                            break;
                        case 2:
                            Self.SSL3DeInit();
                            break;
                        case 4:
                        case 8:
                        case 16:
                        case 32:
                            Self.TLS1DeInit();
                            break;
                    }
                }
                finally
                {
                    FIsShuttingDown = false;
                    // FActive is cleared only when bit 1 of Options is clear; with that bit set
                    // the client stays marked active after teardown.
                    if ((1 & Self.Options) == 0)
                    {
                        FActive = false;
                    }
                }
            }
        }
    }
}
