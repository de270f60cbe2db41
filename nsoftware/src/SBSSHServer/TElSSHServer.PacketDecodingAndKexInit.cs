/*
 * Server-side SSH2 packet processing for a TElSSHServer connection. It decrypts incoming packets,
 * compresses and decompresses payloads, and parses the client's disconnect, debug, unrecognized,
 * KEXINIT and ECDH init messages. SSH2DecryptPacket picks its path from FEncryptionAlgorithmCS and
 * strips the padding-length byte for the AEAD modes, leaving it in FPaddingSize. SSH2ParseKexInit
 * stores the client's raw KEXINIT in FHandshakeParams and negotiates algorithms.
 * SSH2ParseKexECDHInit later hashes that stored KEXINIT into the exchange hash, so the client's
 * KEXINIT must be parsed before its ECDH init. Malformed input is answered with DoError plus
 * CloseByError rather than an exception, unless DefaultExceptionHandler asks for a rethrow.
 */
using System;
using SBSSHCommon;
using SBConstants;
using SBSymmetricCrypto;
using SBHashFunction;
using SBRandom;
using SBRSA;
using SBUtils;
using SBSSHKeyStorage;
using SBASN1;
using SBASN1Tree;
using SBSSHUtils;
using SBSSHConstants;
using SBX509;
using SBZlib;
using SBTypes;
using SBDSA;
using SBMath;
using SBECDSA;
using SBEdDSA;
using SBSSHFileStorage;
using SBError;
using SBMessages;
using SBCustomCertStorage;
using SBSSHKeyUtils;
using SBStringList;
using SBDumper;
using static SBDumper.__Global;
namespace SBSSHServer
{
    public partial class TElSSHServer : TElSSHClass
    {
        /// <summary>
        /// Decrypts Size bytes from InBuffer at InIndex into OutBuffer at OutIndex and returns
        /// false only when AEAD decryption fails or yields nothing. A negative Size, algorithm code
        /// 14, a null FInputCrypto, or a missing length cipher returns true and leaves OutBuffer
        /// untouched.
        /// </summary>
        protected internal bool SSH2DecryptPacket(byte[] InBuffer, int InIndex, ref byte[] OutBuffer, int OutIndex, int Size)
        {
            int TmpSize = 0;
            byte[] TmpBuffer = null;
            byte[] _IV = null;
            byte[] PacketLength = null;
            byte[] AARing = null;
            // Fixed 16-byte buffer that receives the ChaCha20-Poly1305 tag taken from the end of
            // the packet.
            byte[] Tag = new byte[16];
            int ContentSize;
            bool result = true;
            if (Size < 0)
                return result;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                DoDebug("Executing SSH2DecryptPacket", 2);
            if ((FEncryptionAlgorithmCS != 14) && FInputCrypto != null)
            {
                try
                {
                    // Codes 35 and 36 take the ChaCha20-Poly1305 path, as the casts below show.
                    // Both of their calls build the nonce with CreateIV.
                    if ((FEncryptionAlgorithmCS == 35) || (FEncryptionAlgorithmCS == 36))
                    {
                        _IV = CreateIV();
                        // A 4-byte call is the packet-length step and is handled by FInputCrypto1.
                        // Any other size is the packet body plus tag and is handled by
                        // FInputCrypto.
                        if (Size == 4)
                        {
                            if (FInputCrypto1 == null)
                                return result;

                            FInputCrypto1.Nonce = _IV;
                            SBUtils.__Global.SetLength(ref PacketLength, 4);
                            // The still-encrypted length bytes become the AAD of the body cipher,
                            // so the later tag check covers them. For that reason this call must
                            // come before the body call.
                            SBUtils.__Global.SBMove(InBuffer, InIndex, PacketLength, 0, (PacketLength != null) ? PacketLength.Length : 0);
                            ((TElAEADChaCha20Poly1305SymmetricCrypto)FInputCrypto).AAD = PacketLength;
                            TmpSize = Size;
                            SBUtils.__Global.SetLength(ref TmpBuffer, Size);
                            // The decrypted length goes straight to OutBuffer, and no padding byte
                            // is removed here.
                            FInputCrypto1.DecryptUpdate(InBuffer, InIndex, Size, ref TmpBuffer, 0, ref TmpSize);
                            SBUtils.__Global.SBMove(TmpBuffer, 0, OutBuffer, OutIndex, TmpSize);
                        } else
                        {
                            FInputCrypto.Nonce = _IV;
                            // Code 36 switches Poly1305 to the pmOpenSSH mode, and code 35 uses
                            // pmDefault. The setting is made on every body call.
                            if (FEncryptionAlgorithmCS == 36)
                                ((TElAEADChaCha20Poly1305SymmetricCrypto)FInputCrypto).Poly1305Mode = SBPoly1305.TSBPoly1305Mode.pmOpenSSH;
                            else
                                ((TElAEADChaCha20Poly1305SymmetricCrypto)FInputCrypto).Poly1305Mode = SBPoly1305.TSBPoly1305Mode.pmDefault;
                          
                            // Size counts the ciphertext plus the digest size listed for the
                            // negotiated MAC algorithm, and only the part before the digest is
                            // decrypted. The 16 tag bytes are read right after ContentSize.
                            ContentSize = Size - SBSSHConstants.__Global.SSH2MacDigestSizes[FSSH2Params.MacAlgorithmCS];
                            SBUtils.__Global.SetLength(ref AARing, ContentSize);
                            SBUtils.__Global.SBMove(InBuffer, InIndex, AARing, 0, ContentSize);
                            SBUtils.__Global.SBMove(InBuffer, InIndex + ContentSize, Tag, 0, (Tag != null) ? Tag.Length : 0);
                            ((TElAEADChaCha20Poly1305SymmetricCrypto)FInputCrypto).Tag = Tag;
                            TmpSize = ContentSize;
                            SBUtils.__Global.SetLength(ref TmpBuffer, ContentSize);
                            try
                            {
                                FInputCrypto.DecryptUpdate(AARing, 0, ContentSize, ref TmpBuffer, 0, ref TmpSize);
                                // The first plaintext byte is the padding length. It is kept in
                                // FPaddingSize, and the rest (TmpSize - 1 bytes) is copied to
                                // OutBuffer without it.
                                FPaddingSize = TmpBuffer[0];
                                SBUtils.__Global.SetLength(ref TmpBuffer, TmpSize);
                                SBUtils.__Global.SBMove(TmpBuffer, 1, OutBuffer, OutIndex, TmpSize - 1);
                                result = true;
                            } catch (Exception E)
                            {
                                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
                                    SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "SSHServer", "SBSSHServer", "TElSSHServer", "SSH2DecryptPacket", E);

                                // A decryption or tag failure is logged and reported as false
                                // instead of being thrown, so the caller decides how to react.
                                result = false;
                            }
                        }
                    } else if ((FEncryptionAlgorithmCS == 31)
                        || (FEncryptionAlgorithmCS == 32)
                        || (FEncryptionAlgorithmCS == 33)
                        || (FEncryptionAlgorithmCS == 34))
                    {
         
                        // GCM inputs shorter than 16 bytes return true with nothing written.
                        if (Size < 16)
                            return result;
                  
                        if ((FEncryptionAlgorithmCS == 31)
                        || (FEncryptionAlgorithmCS == 32))
                        {
                            // Codes 31 and 32 use the 128-bit-key nonce builder, and codes 33 and
                            // 34 use the 256-bit one.
                            _IV = CreateIVGCM128();
                        }
                        else
                        {
                            _IV = CreateIVGCM256();
                        }
                            
                        // The associated data is the ciphertext length without the tag, packed
                        // into AARing. For example, Size 48 with TagSize 16 gives 32.
                        SBUtils.__Global.SwapUInt32((uint)(Size - FInputCrypto.TagSize), ref AARing);
                        FInputCrypto.Nonce = _IV;
                        SBUtils.__Global.SetLength(ref TmpBuffer, 0); TmpSize = 0;
                        // The first call has an empty output buffer and only reports the needed
                        // plaintext size in TmpSize. The buffer is then sized and the second call
                        // does the real decryption.
                        FInputCrypto.DecryptAEAD(AARing, 0, (AARing != null) ? AARing.Length : 0, InBuffer, InIndex, Size, ref TmpBuffer, 0, ref TmpSize);
                        SBUtils.__Global.SetLength(ref TmpBuffer, TmpSize);
                        FInputCrypto.DecryptAEAD(AARing, 0,(AARing != null) ? AARing.Length : 0, InBuffer, InIndex, Size, ref TmpBuffer, 0, ref TmpSize);
                        
                        // An empty result counts as failure. Otherwise the padding-length byte is
                        // split off as in the ChaCha20 path.
                        if (TmpSize > 0)
                        {
                            FPaddingSize = TmpBuffer[0];
                            SBUtils.__Global.SetLength(ref TmpBuffer, TmpSize);
                            SBUtils.__Global.SBMove(TmpBuffer, 1, OutBuffer, OutIndex, TmpSize - 1);
                        } else
                            result = false;
                    } else
                    {
                        // All other ciphers decrypt the whole range in place order, with no tag
                        // and no padding handling.
                        TmpSize = Size;
                        SBUtils.__Global.SetLength(ref TmpBuffer, Size);
                        FInputCrypto.DecryptUpdate(InBuffer, InIndex, Size, ref TmpBuffer, 0, ref TmpSize);
                        SBUtils.__Global.SBMove(TmpBuffer, 0, OutBuffer, OutIndex, TmpSize);
                    }
                }
                finally
                {
                    // The scratch buffers are released on every exit, including the early returns
                    // inside the try.
                    SBUtils.__Global.ReleaseArray(ref TmpBuffer);
                    SBUtils.__Global.ReleaseArray(ref _IV);
                    SBUtils.__Global.ReleaseArray(ref PacketLength);
                    SBUtils.__Global.ReleaseArray(ref AARing);
                }
            }
            return result;
        }

        /// <summary>
        /// Compresses all of InBuffer with the shared FSSH2CompressionCtx stream, so packets must
        /// be compressed in the order they are sent. The result goes into OutBuffer, resized to
        /// exactly OutSize bytes.
        /// </summary>
        protected internal void SSH2CompressPacket(byte[] InBuffer, ref byte[] OutBuffer, ref int OutSize)
        {
            uint CompressionBound = 0;
            int tmpBufferSize = 0;
            byte[] TmpBuffer = null;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                DoDebug("Executing SSH2CompressPacket", 2);
            tmpBufferSize = (InBuffer != null) ? InBuffer.Length : 0;
            // Scratch room is the input length plus 255. For example, 100 input bytes get a
            // 355-byte buffer. Compress then replaces CompressionBound with the number of bytes it
            // actually produced.
            CompressionBound = (uint)(255 + tmpBufferSize);
            SBUtils.__Global.SetLength(ref TmpBuffer, (int)CompressionBound);
            try
            {
                SBZlib.__Global.Compress(ref FSSH2CompressionCtx, InBuffer, (uint)tmpBufferSize, ref TmpBuffer, ref CompressionBound);
                SBUtils.__Global.SetLength(ref OutBuffer, (int)CompressionBound);
                SBUtils.__Global.SBMove(TmpBuffer, 0, OutBuffer, 0, (int)CompressionBound);
                OutSize = (int)CompressionBound;
            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref TmpBuffer);
            }
        }

        /// <summary>
        /// Decompresses InSize bytes with the persistent FSSH2DecompressionCtx, and DecompressEx
        /// hands the output to DecomprFunc.
        /// </summary>
        protected internal void SSH2DecompressPacket(byte[] InBuffer, int InSize)
        {
            // FDecompressionBuffer is emptied first, so output left over from the previous packet
            // is not kept.
            SBUtils.__Global.SetLength(ref FDecompressionBuffer, 0);
            SBZlib.__Global.DecompressEx(ref FSSH2DecompressionCtx, InBuffer, (uint)(InSize), DecomprFunc, null);
        }

        /// <summary>
        /// Handles the client's disconnect message. It reads the reason code, the description and
        /// the language tag, closes every channel, reports an error code derived from the reason,
        /// and closes the connection.
        /// </summary>
        protected internal void SSH2ParseClientDisconnect(byte[] Buffer, int Size)
        {
            UInt32 ReasonCode = default;
            byte[] StringBuffer = default, LangTagBuffer = default;
            int i;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                Dumper.WriteString("TElSSHServer.SSH2ParseClientDisconnect()");
                DoDebug("Executing SSH2ParseClientDisconnect", 2);
            }
            try
            {
                try
                {
                    // The layout is a type byte, then the reason at offset 1, then the description
                    // string at 5. The language tag starts at 9 plus the description length, after
                    // the description's own 4-byte length prefix.
                    ReasonCode = SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
                    StringBuffer = SBSSHUtils.__Global.ReadBuffer(Buffer, (int)(5), Size);
                    LangTagBuffer = SBSSHUtils.__Global.ReadBuffer(Buffer, (int)(9 + ((StringBuffer != null) ? StringBuffer.Length : 0)), Size);
                }
                catch (Exception E)
                {
                    // Read failures become a protocol error and close the connection, unless the
                    // default handler asks for a rethrow.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;

                    DoError(6);
                    CloseByError(2, "Invalid packet");
                    return;
                }

                // The description is kept in FClientCloseReason before the channels are closed, so
                // it is already set while the close handlers run.
                FClientCloseReason = DecodeString(StringBuffer);
                // Close sessions for all tunneled ssh-connection sessions.
                int lastIndex = FChannels.Count - 1;
                // Every entry in FChannels is cast to TElSSHServerTunnelConnection and closed with
                // ctError.
                for (i = 0; i <= lastIndex; i++)
                    (FChannels[i] as TElSSHServerTunnelConnection).DoClose(TSSHCloseType.ctError);

                DoError(TranslateDisconnectReasonCodeToErrorCode((int)ReasonCode));
                DoCloseConnection();

            }
            finally
            {
                SBUtils.__Global.ReleaseArray(ref StringBuffer);
                SBUtils.__Global.ReleaseArray(ref LangTagBuffer);
            }
        }

        /// <summary>
        /// Forwards the text of a client debug message to DoDataDebug. The message holds a type
        /// byte and a flag byte, then the text length at offset 2 and the text from offset 6.
        /// </summary>
        protected internal void SSH2ParseClientDebug(byte[] Buffer, int Size)
        {
            int StringLength;
            byte[] ptrText = null;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                DoDebug("Executing SSH2ParseClientDebug", 2);
            try
            {
                StringLength = (int)SBSSHUtils.__Global.ReadLength(Buffer, 2, Size);
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;

                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }

            // The text must fit in the packet. For example, Size 20 allows at most 14 bytes of
            // text, and anything longer, or a negative length, closes the connection.
            if ((StringLength < 0) || (Size - 6 < StringLength))
            {
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }

            SBUtils.__Global.SetLength(ref ptrText, StringLength);
            SBUtils.__Global.SBMove(Buffer, 6, ptrText, 0, StringLength);
            DoDataDebug(ptrText);
            SBUtils.__Global.ReleaseArray(ref ptrText);
        }

        /// <summary>
        /// Answers any unknown message with an unimplemented reply that carries the client's
        /// current sequence number. Buffer and Size are not read.
        /// </summary>
        protected internal void SSH2ParseUnrecognizedMessage(byte[] Buffer, int Size)
        {
            // The correct behavior here is to reply with SSH_MSG_UNIMPLEMENTED, and continue the key exchange.
            SSH2SendUnimplemented(FSSH2ClientSequenceNumber);
        }

        /// <summary>
        /// Parses the client KEXINIT, records it for the exchange hash, negotiates algorithms,
        /// sends the server KEXINIT if it has not gone out yet, and starts key exchange.
        /// </summary>
        protected internal void SSH2ParseKexInit(byte[] Buffer, int Size)
        {

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                DoDebug("Executing SSH2ParseKexInit", 2);

            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                Dumper.WriteString("TElSSHServer.SSH2ParseKexInit()");

            const int LastListIndex = 9;
            // At least 17 bytes are needed: the type byte plus the 16-byte cookie.
            if (Size < 17)
            {
                DoError(6);
                CloseByError(2, "Invalid packet");
                return;
            }

            // The whole payload is copied into ClientKexInit because SSH2ParseKexECDHInit hashes
            // it, with a length prefix, into the exchange hash.
            SBUtils.__Global.SetLength(ref FHandshakeParams.ClientKexInit, Size);
            SBUtils.__Global.SBMove(Buffer, 0, FHandshakeParams.ClientKexInit, 0, Size);

            int ptr, i;

            TElStringList algorithmList = new TElStringList();
            try
            {
                SBUtils.__Global.SBMove(Buffer, 1, FClientCookie, 0, 16);
                ptr = 17;
                try
                {
                    // Ten name-lists follow the cookie. Each one occupies a 4-byte length plus its
                    // text, which is why ptr advances by Length + 4 each time.
                    for (i = 0; i <= LastListIndex; ++i)
                    {
                        algorithmList.Add(SBSSHUtils.__Global.ReadString(Buffer, ptr, Size));
                        ptr += ((algorithmList[algorithmList.Count - 1] != null) ? algorithmList[algorithmList.Count - 1].Length : 0) + 4;
                    }

                    // The byte right after the last list is the flag saying a guessed key exchange
                    // packet follows. It makes the server skip the next KEXINIT-phase packet only
                    // when one of the two client checks matches. Reading past the buffer here
                    // lands in the catch below.
                    if ((Buffer[ptr] == 1) && (IsTectiaClient() || IsWinFIOLClient()))
                        FIgnoreNextKexPacket = true; // Buggy ssh2.com implementation
                    else
                        FIgnoreNextKexPacket = false;
                }
                catch (Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;

                    DoError(6);
                    CloseByError(2, "Invalid packet");
                    return;
                }

                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                {
                    Dumper.WriteString("Client KEXINIT received");
                    Dumper.WriteString(algorithmList.Text);
                }

                // The handler receives the raw client lists before SSH2ChooseAlgorithms runs, and
                // the same list object is passed to both.
                if (FOnKexInitReceived != null)
                    FOnKexInitReceived(this, algorithmList);

                FKexLines = algorithmList.Text;

                SSH2ChooseAlgorithms(algorithmList);
            }
            finally
            {
                // FreeAndNil takes a ref object, so the list goes through an object local, and the
                // nulled value is written back.
                object copyOfalgorithmList = algorithmList;
                SBUtils.__Global.FreeAndNil(ref copyOfalgorithmList);
                algorithmList = (TElStringList)copyOfalgorithmList;
            }

            // Negotiation is marked in progress only after the lists were parsed and algorithms
            // chosen. Every parse failure returns earlier.
            FNegotiationInProgress = true;

            if (!FKexInitSent)
            {
                if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
                    Dumper.WriteString("KEXINIT not sent, optionally sending it");

                // When FAfterSendKexInit is set, the server KEXINIT is not sent here. The flag is
                // cleared so that it applies only once.
                if (!FAfterSendKexInit)
                {
                    SSH2SendKexInit();
                } else
                {
                    FAfterSendKexInit = false;
                }
            }

            SSH2InitiateKeyExchange();
        }

        /// <summary>
        /// Answers an ECDH key exchange init. It takes the client's point, computes the shared
        /// secret, builds and hashes the exchange data, derives keys, signs the hash with the host
        /// key, and sends the reply.
        /// </summary>
        protected internal void SSH2ParseKexECDHInit(byte[] Buffer, int Size)
        {
            byte[] ClientQBuffer = null, ClientQYBuffer = null, ClientQRawBuffer = null, PrefixBuffer = null, SharedSecret = null, Q = null;
            byte[] DigestBuffer = null;
            byte[] SignatureBlob = null;

            int qSize, hfCode, hashSize;
            SBHashFunction.TElHashFunction Hash = null;
            byte[] digest;
            TMessageDigest256 digest256 = default;
            TMessageDigest384 digest384 = default;
            TMessageDigest512 digest512 = default;
            byte[] sessionData = null;
            TElSSHKey key;
            int kIndex;
            if (Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone)
            {
                DoDebug("Executing SSH2ParseKexECDHInit", 2);
                Dumper.WriteString("TElSSHServer.SSH2ParseKexECDHInit()");
            }

            // Without a key storage no host key can sign the exchange hash, so the exchange is
            // aborted.
            if (KeyStorage == null)
            {
                DoError(103);
                CloseByError(3, "Key exchange failed");
                return;
            }

            try
            {
                // The host key is the one matching the negotiated public key algorithm. A failed
                // lookup or index aborts the exchange.
                kIndex = FindKeyByAlgorithm(PublicKeyAlgorithm);
                key = KeyStorage[kIndex];
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;

                DoError(103);
                CloseByError(3, "Key exchange failed");
                return;
            }

            try
            {
                // parse client public key and server host key
                try
                {
                    // The client point is a length-prefixed string after the type byte. Only
                    // points whose first byte is 4, the uncompressed point form of SEC 1, are
                    // accepted.
                    ClientQRawBuffer = SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size);
                    if (ClientQRawBuffer[0] != 4)
                        throw new EElSSHError("Unsupported key type");

                    // The coordinate bytes are split evenly between X and Y. For example, a
                    // 65-byte point gives qSize (65 - 1) >> 1 = 32, with X at offset 1 and Y at
                    // offset 33.
                    qSize = ((ClientQRawBuffer != null) ? ClientQRawBuffer.Length : 0) - 1 >> 1;
                    SBUtils.__Global.SetLength(ref ClientQBuffer, qSize);
                    SBUtils.__Global.SetLength(ref ClientQYBuffer, qSize);
                    SBUtils.__Global.SBMove(ClientQRawBuffer, 1, ClientQBuffer, 0, qSize);
                    SBUtils.__Global.SBMove(ClientQRawBuffer, 1 + qSize, ClientQYBuffer, 0, qSize);
                }
                catch (Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;

                    DoError(6);
                    CloseByError(2, "Invalid packet");
                    return;
                }

                // The host key blob is needed twice: as the K_S field of the exchange hash and in
                // the reply.
                PrefixBuffer = GetKeyBlob(key);
                try
                {
                    Q = SBSSHUtils.__Global.ReadBuffer(PrefixBuffer, 0, (PrefixBuffer != null) ? PrefixBuffer.Length : 0);
                }
                catch (Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;
                    DoError(6);
                    CloseByError(2, "Invalid packet");
                    return;
                }

                // calculate common K
                SSH2KexECDHGroupGenerate();
                SSH2KexECDHPower(ClientQBuffer, ClientQYBuffer);
                // exchange hash calculation
                try
                {
                    // The exchange hash algorithm depends on the key exchange code. Codes 7 and 14
                    // use SHA-384, codes 8, 15, 16 and 17 use SHA-512, and every other code uses
                    // SHA-256. hashSize is always that digest's length.
                    switch (FSSH2Params.KexAlgorithm)
                    {
                        case 7:
                        case 14:
                            {
                                hfCode = SBConstants.__Global.SB_ALGORITHM_DGST_SHA384;
                                hashSize = 48;
                                break;
                            }
                        case 8:
                        case 15:
                        case 16:
                        case 17:
                            {
                                hfCode = SBConstants.__Global.SB_ALGORITHM_DGST_SHA512;
                                hashSize = 64;
                                break;
                            }
                        default:
                            {
                                hfCode = SBConstants.__Global.SB_ALGORITHM_DGST_SHA256;
                                hashSize = 32;
                                break;
                            }
                    }

                    Hash = new SBHashFunction.TElHashFunction(hfCode, (SBCryptoProv.TElCPParameters)null, FCryptoProviderManager, (SBCryptoProv.TElCustomCryptoProvider)null);
                    try
                    {
                        byte[] LengthBuffer;
                        // The fields are hashed as length-prefixed strings in this order: client
                        // version, server version, client KEXINIT, server KEXINIT, host key blob,
                        // client point, and server point. Changing the order gives a different
                        // hash, and the client will reject the signature.
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((FHandshakeParams.ClientVersionString != null) ? FHandshakeParams.ClientVersionString.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(FHandshakeParams.ClientVersionString, 0, (FHandshakeParams.ClientVersionString != null) ? FHandshakeParams.ClientVersionString.Length : 0);
                        SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((FHandshakeParams.ServerVersionString != null) ? FHandshakeParams.ServerVersionString.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(FHandshakeParams.ServerVersionString, 0,(FHandshakeParams.ServerVersionString != null) ? FHandshakeParams.ServerVersionString.Length : 0);
                        SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((FHandshakeParams.ClientKexInit != null) ? FHandshakeParams.ClientKexInit.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(FHandshakeParams.ClientKexInit, 0,  (FHandshakeParams.ClientKexInit != null) ? FHandshakeParams.ClientKexInit.Length : 0);
                        SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((FHandshakeParams.ServerKexInit != null) ? FHandshakeParams.ServerKexInit.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(FHandshakeParams.ServerKexInit, 0, (FHandshakeParams.ServerKexInit != null) ? FHandshakeParams.ServerKexInit.Length : 0); SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((PrefixBuffer != null) ? PrefixBuffer.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(PrefixBuffer, 0, (PrefixBuffer != null) ? PrefixBuffer.Length : 0);
                        SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((ClientQRawBuffer != null) ? ClientQRawBuffer.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(ClientQRawBuffer, 0, (ClientQRawBuffer != null) ? ClientQRawBuffer.Length : 0);
                        SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        LengthBuffer = SBUtils.__Global.GetBytes32((uint)((FECDHParams.Q != null) ? FECDHParams.Q.Length : 0));
                        Hash.Update(LengthBuffer, 0, 4);
                        Hash.Update(FECDHParams.Q, 0, (FECDHParams.Q != null) ? FECDHParams.Q.Length : 0);
                        SBUtils.__Global.ReleaseArray(ref LengthBuffer);
                        // The shared secret is hashed last in mpint form. The same encoded bytes
                        // are later passed to SSH2GenerateKeys.
                        SharedSecret = SBSSHUtils.__Global.WriteSSH2MPInt(FECDHParams.K, (FECDHParams.K != null) ? FECDHParams.K.Length : 0);
                        Hash.Update(SharedSecret, 0, (SharedSecret != null) ? SharedSecret.Length : 0);

                        digest = Hash.Finish();
                        // The digest is copied into the fixed-size structure matching hfCode, and
                        // the switch further down reads it back through the same branch.
                        switch (hfCode)
                        {
                            case SBConstants.__Global.SB_ALGORITHM_DGST_SHA256:
                                SBUtils.__Global.ByteArrayToDigest256(digest, 0, ref digest256);
                                break;
                            case SBConstants.__Global.SB_ALGORITHM_DGST_SHA384:
                                SBUtils.__Global.ByteArrayToDigest384(digest, 0, ref digest384);
                                break;
                            case SBConstants.__Global.SB_ALGORITHM_DGST_SHA512:
                                SBUtils.__Global.ByteArrayToDigest512(digest, 0, ref digest512);
                                break;
                        }

                    }
                    finally
                    {
                        object copyOfHash = Hash;
                        SBUtils.__Global.FreeAndNil(ref copyOfHash);
                        Hash = (TElHashFunction)copyOfHash;
                    }
                }
                catch (Exception E)
                {
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;

                    DoError(103);
                    CloseByError(3, "Key exchange failed");
                    return;
                }

                // SessionID is resized and overwritten with this digest only when FSSH2State is
                // not scFirstDH. In that state it keeps its current value.
                if (FSSH2State != TSSHConnectionState.scFirstDH)
                    SBUtils.__Global.SetLength(ref FSSH2Params.SessionID, hashSize);

                // sessionData is a separate copy of the exchange hash. It is the data signed with
                // the host key.
                SBUtils.__Global.SetLength(ref sessionData, hashSize);
                switch (hfCode)
                {
                    case SBConstants.__Global.SB_ALGORITHM_DGST_SHA256:
                        if (FSSH2State != TSSHConnectionState.scFirstDH)
                            SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray256(digest256), 0, FSSH2Params.SessionID, 0, hashSize);
                        SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray256(digest256), 0, sessionData, 0, hashSize);
                        // Session keys come from the mpint-encoded secret and the exchange hash,
                        // and hashSize tells SSH2GenerateKeys the digest length.
                        SSH2GenerateKeys(SharedSecret, SBUtils.__Global.DigestToByteArray256(digest256), hashSize);
                        break;
                    case SBConstants.__Global.SB_ALGORITHM_DGST_SHA384:
                        if (FSSH2State != TSSHConnectionState.scFirstDH)
                            SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray384(digest384), 0, FSSH2Params.SessionID, 0, hashSize);
                        SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray384(digest384), 0, sessionData, 0, hashSize);
                        SSH2GenerateKeys(SharedSecret, SBUtils.__Global.DigestToByteArray384(digest384), hashSize);
                        break;
                    case SBConstants.__Global.SB_ALGORITHM_DGST_SHA512:
                        if (FSSH2State != TSSHConnectionState.scFirstDH)
                            SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray512(digest512), 0, FSSH2Params.SessionID, 0, hashSize);
                        SBUtils.__Global.SBMove(SBUtils.__Global.DigestToByteArray512(digest512), 0, sessionData, 0, hashSize);
                        SSH2GenerateKeys(SharedSecret, SBUtils.__Global.DigestToByteArray512(digest512), hashSize);
                        break;
                }

                // The signature is made with the host key at kIndex and sent with that key's blob
                // in the ECDH reply.
                SignatureBlob = SSH2CalculateSignature(sessionData, kIndex);
                SSH2SendKexECDHReply(GetKeyBlob(key), SignatureBlob, 31);
            }
            finally
            {
                // All intermediate key material is released on every exit path. The two ClientQ
                // coordinate buffers are included even when parsing failed.
                SBUtils.__Global.ReleaseArray(ref PrefixBuffer);
                SBUtils.__Global.ReleaseArray(ref ClientQRawBuffer);
                SBUtils.__Global.ReleaseArray(ref ClientQBuffer);
                SBUtils.__Global.ReleaseArray(ref DigestBuffer);
                SBUtils.__Global.ReleaseArray(ref Q);
                SBUtils.__Global.ReleaseArray(ref SharedSecret);
                SBUtils.__Global.ReleaseArray(ref ClientQYBuffer);
                SBUtils.__Global.ReleaseArray(ref sessionData);
                SBUtils.__Global.ReleaseArray(ref SignatureBlob);
            }
        }
    }
}
