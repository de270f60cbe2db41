/*
 * Builds the server's SSH2 signature over an exchange hash, and writes several outgoing SSH2
 * messages for TElSSHServer. SSH2CalculateSignature picks a digest for the host key at KeyIndex.
 * It asks the registered auth handlers first and falls back on the key type, then hashes the
 * input. It again lets the handlers sign before using its own RSA, DSA, ECDSA or EdDSA code, which
 * yields an SSH string with the algorithm name followed by an SSH string with the signature blob.
 * The send methods write a message-type byte at offset 5 of the shared FOutBuffer, copy the
 * encoded payload from offset 6, and pass SSH2SendOnTransportLayer the payload length plus one.
 * The KEX reply senders read the server's ephemeral public value from FECDHParams or
 * FC25519Params, so those must be filled before they are called.
 */
using System;

using SBSSHCommon;
using SBPublicKeyCrypto;
using SBSSHKeyStorage;
using SBHashFunction;

namespace SBSSHServer
{
    public partial class TElSSHServer : TElSSHClass
    {
        /// <summary>
        /// Signs aHash with the host key stored at FKeyStorage[KeyIndex] and returns the
        /// wire-format signature. It returns an empty array when the index is out of range, or when
        /// an exception is swallowed by the default handler. Auth handlers get the first chance
        /// both to choose the digest and to produce the signature. The built-in code runs only when
        /// every handler declines, which is shown by a -1 digest or an empty result.
        /// </summary>
        protected internal byte[] SSH2CalculateSignature(byte[] aHash, int KeyIndex)
        {
            // Both dump blocks test the same condition, so debug output and the dumper trace are
            // written together or not at all.
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpingLevel.Disabled))
            {
                DoDebug("Executing SSH2CalculateSignature", 2);
            }

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpingLevel.Disabled))
            {
                SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2CalculateSignature()");
            }

            // tmp1, tmp2 and alg are reused as scratch buffers by every branch below, and tmpk
            // holds the serialized private key; each is released once its contents have been
            // copied on.
            byte[] tmp1 = null, tmp2 = null, alg = null;
            byte[] tmpk = null;
            int i = 0;
            int LHashAlg = -1;
            TElHashFunction Hash = null;
            byte[] LHash = null;
            byte[] result = null;
            // Starting from an empty array means that every early exit and every swallowed
            // exception returns a zero-length signature rather than null.
            result = SBUtils.__Global.EmptyArray();
            // A missing key storage or an index outside 0..Count-1 is reported through DoError and
            // closes the connection before any key is touched.
            if ((KeyStorage == null || KeyIndex >= FKeyStorage.Count) || KeyIndex < 0)
            {
                DoError(200);
                CloseByError(1, "Internal error");
                return result;
            }
            SBUtils.__Global.SetLength(ref result, 0);
            try
            {
                // LHashAlg starts at -1, which means "no digest chosen yet"; the handler loop and
                // the fallback below both test for it.
                i = 0;
                LHashAlg = -1;
                TElSSHAuthHandler SSHAuthHandler = null;
                while (true)
                {
                    // Handlers are fetched by increasing index until GetAuthHandler returns null,
                    // so the loop walks the whole registered list in order.
                    SSHAuthHandler = GetAuthHandler(i);
                    i++;
                    if (SSHAuthHandler != null)
                    {
                        // A handler answers -1 when it has no opinion on this key, and the search
                        // then goes on to the next handler.
                        LHashAlg = SSHAuthHandler.HashAlgFromKey(FKeyStorage[KeyIndex]);
                    }
                    // Stops at the first handler that names a digest, or after the last handler. A
                    // null handler leaves LHashAlg unchanged, so it is still -1 if no handler
                    // answered.
                    if (SSHAuthHandler == null || LHashAlg != -1)
                    {
                        break;
                    }
                }
                // Default digest choice from the key itself when no handler chose one.
                if (LHashAlg == -1)
                {
                    // Algorithm 1 keys, and PEM keys whose certificate has public key algorithm 4,
                    // are signed with SHA-1. These are the same keys that take the DSA signing
                    // branch below.
                    if ((FKeyStorage[KeyIndex].Algorithm == 1 || (FKeyStorage[KeyIndex].KeyFormat == SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM && FKeyStorage[KeyIndex].Certificate.PublicKeyAlgorithm == 4)))
                    {
                        LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA1;
                    }
                    else if ((FKeyStorage[KeyIndex].Algorithm == 2))
                    {
                        // EC keys take their digest from CurveID: IDs 1 and 8 give SHA-384, IDs 2,
                        // 9, 10 and 11 give SHA-512, and any other ID gives SHA-256.
                        switch (FKeyStorage[KeyIndex].CurveID)
                        {
                        case ((byte)1):
                        case ((byte)8):
                            LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA384;
                            break;
                        default:
                                // Reached only for IDs other than 1 and 8. For example, CurveID 10
                                // matches here and gives SHA-512, while CurveID 3 falls to the
                                // default SHA-256.
                                switch (FKeyStorage[KeyIndex].CurveID)
                                {
                                case ((byte)2):
                                case ((byte)9):

                                case ((byte)10):
                                case ((byte)11):
                                    LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA512;
                                    break;
                                default:
                                    LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA256;
                                    break;
                            }
                            break;
                        }
                    }
                    else if ((FKeyStorage[KeyIndex].Algorithm == 0) && (!FAdditionalSettings.UseKexHashAlgorithmForInnerHash))
                    {
                        // With the inner-hash setting off, Algorithm 0 keys use SHA-256 when
                        // FPublicKeyAlgorithm is 23, and SHA-1 otherwise.
                        if ((FPublicKeyAlgorithm == 23))
                        {
                            LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA256;
                        }
                        else
                        {
                            LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA1;
                        }
                    }
                    else if ((FKeyStorage[KeyIndex].Algorithm == 3))
                    {
                        // Algorithm 3 keys, which are signed by the EdDSA branch below, get
                        // SHA-512.
                        LHashAlg = SBConstants.__Global.SB_ALGORITHM_DGST_SHA512;
                    }
                    else
                    {
                        // Also reached by Algorithm 0 keys when UseKexHashAlgorithmForInnerHash is
                        // set, so their digest follows the negotiated FSSH2Params.HashAlgorithm.
                        LHashAlg = FSSH2Params.HashAlgorithm;
                    }
                }
                // LHash is the digest of aHash under LHashAlg. The RSA, DSA and ECDSA branches
                // sign LHash with InputIsHash set, while the EdDSA branch signs aHash itself.
                Hash = new TElHashFunction(LHashAlg, (SBCryptoProv.TElCustomCryptoProvider)null);
                try
                {
                    // A null aHash is hashed as zero bytes rather than throwing here.
                    Hash.Update(aHash, 0, (aHash != null) ? aHash.Length : 0);

                    LHash = Hash.Finish();
                }
                finally
                {
                    {
                        // The hash object is freed in finally, so it does not outlive a failing
                        // Update or Finish.
                        object tmpObj = Hash; SBUtils.__Global.FreeAndNil(ref tmpObj); Hash = (TElHashFunction)tmpObj;
                    }
                }
                // The handler index restarts at 0 so that the signing pass offers the key to every
                // handler again, starting from the first.
                i = 0;
                result = SBUtils.__Global.EmptyArray();
                
                while (true)
                {
                    SSHAuthHandler = GetAuthHandler(i);
                    i++;
                    if (SSHAuthHandler != null)
                    {
                        // Handlers receive the raw aHash, not LHash, and sign it themselves.
                        result = SSHAuthHandler.CalculateServerSignature(FKeyStorage[KeyIndex], aHash);
                    }
                    // Ends the loop when no handler is left or when one returned a non-empty
                    // signature; an empty or null result moves on to the next handler.
                    if (!(SSHAuthHandler != null && !(((result != null) ? result.Length : 0) > 0)))
                    {
                        break;
                    }
                }
                // Built-in signing runs only when no handler produced a signature. A key type that
                // matches none of the branches leaves result empty.
                if (((result != null) ? result.Length : 0) == 0)
                {
                    // RSA branch: Algorithm 0 keys, and PEM keys whose certificate has public key
                    // algorithm 0.
                    if (((FKeyStorage[KeyIndex].Algorithm == 0) || ((FKeyStorage[KeyIndex].KeyFormat == SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM) && FKeyStorage[KeyIndex].Certificate.PublicKeyAlgorithm == 0)))
                    {
                        // The while(true) runs once and ends with break; it only gives the branch
                        // a block to leave.
                        while (true)
                        {
                            TElPublicKeyMaterial key = null;
                            // Non-PEM keys are copied into fresh key material owned by this
                            // method, while PEM keys use the certificate's own material, which is
                            // not freed here.
                            if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                            {
                                key = new TElRSAKeyMaterial();
                                try
                                {
                                    // KeyFormat is switched to kfBinary only to export the secret,
                                    // and is restored in finally so that the stored key keeps its
                                    // format even if export or LoadSecret fails.
                                    SBSSHKeyStorage.TSBSSHKeyFormat Fmt = FKeyStorage[KeyIndex].KeyFormat;
                                    try
                                    {
                                        FKeyStorage[KeyIndex].KeyFormat = SBSSHKeyStorage.TSBSSHKeyFormat.kfBinary;
                                        i = 0;
                                        // First call with size 0 reports the needed length in i.
                                        // The buffer is then sized to i and the second call writes
                                        // the key bytes.
                                        FKeyStorage[KeyIndex].SavePrivateKey(ref tmpk, ref i, "");
                                        SBUtils.__Global.SetLength(ref tmpk, i);
                                        FKeyStorage[KeyIndex].SavePrivateKey(ref tmpk, ref i, "");
                                        // Loads the binary private key exported above into the RSA
                                        // key material.
                                        key.LoadSecret(tmpk, 0, i);
                                    }
                                    finally
                                    {
                                        FKeyStorage[KeyIndex].KeyFormat = Fmt;
                                    }
                                }
                                catch (Exception)
                                {
                                    {
                                        // On any failure while loading, the new key material is
                                        // freed before the exception goes on to the outer catch.
                                        object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElPublicKeyMaterial)tmpObj;
                                    }
                                    throw;
                                }
                            }
                            else
                            {
                                key = FKeyStorage[KeyIndex].Certificate.KeyMaterial;
                            }
                            try
                            {
                                TElRSAPublicKeyCrypto RSACrypto = new TElRSAPublicKeyCrypto();
                                try
                                {
                                    RSACrypto.KeyMaterial = key;
                                    // InputIsHash tells the signer that LHash is already a digest
                                    // of type LHashAlg, so it is not hashed a second time.
                                    RSACrypto.InputIsHash = true;
                                    RSACrypto.HashAlgorithm = LHashAlg;
                                    i = 0;
                                    // Same size-then-fill pattern as the key export: the first
                                    // call sets i to the signature length, and result is resized
                                    // to fit before the second call.
                                    RSACrypto.SignDetached(LHash, 0, (LHash != null) ? LHash.Length : 0, ref result, 0, ref i);
                                    SBUtils.__Global.SetLength(ref result, i);
                                    RSACrypto.SignDetached(LHash, 0, (LHash != null) ? LHash.Length : 0, ref result, 0, ref i);
                                    SBUtils.__Global.SetLength(ref result, i);
                                }
                                finally
                                {
                                    {
                                        object tmpObj = RSACrypto; SBUtils.__Global.FreeAndNil(ref tmpObj); RSACrypto = (TElRSAPublicKeyCrypto)tmpObj;
                                    }
                                }
                            }
                            finally
                            {
                                // Only the key material created above is freed; certificate
                                // material stays with the certificate.
                                if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                                {
                                    {
                                        object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElPublicKeyMaterial)tmpObj;
                                    }
                                }
                            }
                            // Algorithm name for the signature: non-PEM keys use the plain RSA ID.
                            // PEM keys use SSH_RSA2048_ID when ServerHostKeyAlgorithm is 23, the
                            // X.509 RSA ID when it is 2, and the plain RSA ID for any other value.
                            if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                            {
                                alg = SBSSHConstants.__Global.SSH_RSA_ID;
                            }
                            else if (FSSH2Params.ServerHostKeyAlgorithm == 23)
                            {
                                alg = SBSSHConstants.__Global.SSH_RSA2048_ID;
                            }
                            else if (FSSH2Params.ServerHostKeyAlgorithm != 2)
                            {
                                alg = SBSSHConstants.__Global.SSH_RSA_ID;
                            }
                            else
                            {
                                alg = (byte[])SBSSHConstants.__Global.SSH_X509_SIGN_RSA_ID;
                            }
                            // Output is string(alg) followed by string(signature), each written
                            // through WriteString.
                            tmp1 = SBSSHUtils.__Global.WriteString(alg, false);
                            tmp2 = SBSSHUtils.__Global.WriteString(result, false);
                            result = SBUtils.__Global.SBConcatArrays(tmp1, tmp2);
                            SBUtils.__Global.ReleaseArray(ref tmp1);
                            SBUtils.__Global.ReleaseArray(ref tmp2);
                            break;
                        }
                    }
                    else if (((FKeyStorage[KeyIndex].Algorithm == 1) || ((FKeyStorage[KeyIndex].KeyFormat == SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM) && FKeyStorage[KeyIndex].Certificate.PublicKeyAlgorithm == 4)))
                    {
                        // DSA branch, for the same keys that were given SHA-1 above. The
                        // single-pass loop, key loading and key ownership follow the RSA branch.
                        while (true)
                        {
                            TElPublicKeyMaterial key = null;
                            if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                            {
                                key = new TElDSAKeyMaterial();
                                try
                                {
                                    SBSSHKeyStorage.TSBSSHKeyFormat Fmt = FKeyStorage[KeyIndex].KeyFormat;
                                    try
                                    {
                                        FKeyStorage[KeyIndex].KeyFormat = SBSSHKeyStorage.TSBSSHKeyFormat.kfBinary;
                                        i = 0;
                                        FKeyStorage[KeyIndex].SavePrivateKey(ref tmpk, ref i, "");
                                        SBUtils.__Global.SetLength(ref tmpk, i);
                                        FKeyStorage[KeyIndex].SavePrivateKey(ref tmpk, ref i, "");
                                        key.LoadSecret(tmpk, 0, i);
                                    }
                                    finally
                                    {
                                        FKeyStorage[KeyIndex].KeyFormat = Fmt;
                                    }
                                }
                                catch (Exception)
                                {
                                    {
                                        object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElPublicKeyMaterial)tmpObj;
                                    }
                                    throw;
                                }
                            }
                            else
                            {
                                key = FKeyStorage[KeyIndex].Certificate.KeyMaterial;
                            }
                            try
                            {
                                TElDSAPublicKeyCrypto DSACrypto = new TElDSAPublicKeyCrypto();
                                try
                                {
                                    DSACrypto.KeyMaterial = key;
                                    DSACrypto.InputIsHash = true;
                                    DSACrypto.HashAlgorithm = LHashAlg;
                                    i = 0;
                                    // result is resized only before the second call, and i then
                                    // gives the length of the encoded signature for
                                    // DecodeSignature.
                                    DSACrypto.SignDetached(LHash, 0, (LHash != null) ? LHash.Length : 0, ref result, 0, ref i);
                                    SBUtils.__Global.SetLength(ref result, i);
                                    DSACrypto.SignDetached(LHash, 0, (LHash != null) ? LHash.Length : 0, ref result, 0, ref i);

                                    int RLen = 0, SLen = 0;
                                    // Splits the encoded signature into r (tmp1) and s (tmp2). The
                                    // first call reports RLen and SLen, and the buffers are sized
                                    // before the second call fills them.
                                    DSACrypto.DecodeSignature(result, 0, i, ref tmp1, 0, ref RLen, ref tmp2, 0, ref SLen);
                                    SBUtils.__Global.SetLength(ref tmp1, RLen);
                                    SBUtils.__Global.SetLength(ref tmp2, SLen);
                                    DSACrypto.DecodeSignature(result, 0, i, ref tmp1, 0, ref RLen, ref tmp2, 0, ref SLen);
                                    SBUtils.__Global.SetLength(ref tmp1, RLen);
                                    SBUtils.__Global.SetLength(ref tmp2, SLen);
                                    alg = tmp1;
                                    // Leading zero bytes are stripped from r and s so that each
                                    // can be padded to a fixed width next. Each old buffer is
                                    // released as soon as its replacement exists.
                                    tmp1 = SBUtils.__Global.TrimLeadingZeros(alg);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    alg = tmp2;
                                    tmp2 = SBUtils.__Global.TrimLeadingZeros(alg);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    alg = tmp1;
                                    // r and s are left-padded with zeros to 20 bytes each. For
                                    // example, an r of 19 bytes after trimming gets one zero in
                                    // front, and r||s is 40 bytes.
                                    tmp1 = SBUtils.__Global.PrefixByteArray(alg, 20 - (alg != null ? alg.Length : 0), 0);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    alg = tmp2;
                                    tmp2 = SBUtils.__Global.PrefixByteArray(alg, 20 - (alg != null ? alg.Length : 0), 0);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    alg = SBUtils.__Global.SBConcatArrays(tmp1, tmp2);
                                    // The 40-byte r||s value becomes an SSH string, so result is
                                    // already wrapped when it is joined with the algorithm name
                                    // below.
                                    result = SBSSHUtils.__Global.WriteString(alg, false);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    SBUtils.__Global.ReleaseArray(ref tmp1);
                                    SBUtils.__Global.ReleaseArray(ref tmp2);
                                }
                                finally
                                {
                                    {
                                        object tmpObj = DSACrypto; SBUtils.__Global.FreeAndNil(ref tmpObj); DSACrypto = (TElDSAPublicKeyCrypto)tmpObj;
                                    }
                                }
                            }
                            finally
                            {
                                if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                                {
                                    {
                                        object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElPublicKeyMaterial)tmpObj;
                                    }
                                }
                            }
                            // Non-PEM keys use the plain DSS ID. PEM keys use the X.509 DSS ID
                            // only when ServerHostKeyAlgorithm is 3, and the plain ID otherwise.
                            if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                            {
                                alg = SBSSHConstants.__Global.SSH_DSS_ID;
                            }
                            else if (FSSH2Params.ServerHostKeyAlgorithm != 3)
                            {
                                alg = SBSSHConstants.__Global.SSH_DSS_ID;
                            }
                            else
                            {
                                alg = (byte[])SBSSHConstants.__Global.SSH_X509_SIGN_DSS_ID;
                            }
                            tmp1 = SBSSHUtils.__Global.WriteString(alg, false);
                            // result is used as it is, without a second WriteString, because it
                            // was already wrapped after the r||s step.
                            tmp2 = result;
                            result = SBUtils.__Global.SBConcatArrays(tmp1, tmp2);
                            SBUtils.__Global.ReleaseArray(ref tmp1);
                            SBUtils.__Global.ReleaseArray(ref tmp2);
                            break;
                        }
                    }
                    else if (FKeyStorage[KeyIndex].Algorithm == 2)
                    {
                        // ECDSA branch for Algorithm 2 keys. Key loading and ownership follow the
                        // RSA branch.
                        while (true)
                        {
                            TElPublicKeyMaterial key = null;
                            if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                            {
                                key = new TElECKeyMaterial();
                                try
                                {
                                    // Besides saving the format, the block sets the curve on the
                                    // new key material from CurveID through
                                    // SSH2EllipticCurvesConversionTable before the secret is
                                    // loaded.
                                    SBSSHKeyStorage.TSBSSHKeyFormat Fmt = FKeyStorage[KeyIndex].KeyFormat;
                                    ((TElECKeyMaterial)key).Curve = SBSSHConstants.__Global.SSH2EllipticCurvesConversionTable[FKeyStorage[KeyIndex].CurveID];
                                    try
                                    {
                                        FKeyStorage[KeyIndex].KeyFormat = SBSSHKeyStorage.TSBSSHKeyFormat.kfBinary;
                                        i = 0;
                                        FKeyStorage[KeyIndex].SavePrivateKey(ref tmpk, ref i, "");
                                        SBUtils.__Global.SetLength(ref tmpk, i);
                                        FKeyStorage[KeyIndex].SavePrivateKey(ref tmpk, ref i, "");
                                        key.LoadSecret(tmpk, 0, i);
                                    }
                                    finally
                                    {
                                        FKeyStorage[KeyIndex].KeyFormat = Fmt;
                                    }
                                }
                                catch (Exception)
                                {
                                    {
                                        object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElPublicKeyMaterial)tmpObj;
                                    }
                                    throw;
                                }
                            }
                            else
                            {
                                key = FKeyStorage[KeyIndex].Certificate.KeyMaterial;
                            }
                            try
                            {
                                TElECDSAPublicKeyCrypto ECDSACrypto = new TElECDSAPublicKeyCrypto();
                                try
                                {
                                    ECDSACrypto.KeyMaterial = key;
                                    ECDSACrypto.InputIsHash = true;
                                    ECDSACrypto.HashAlgorithm = LHashAlg;
                                    i = 0;
                                    ECDSACrypto.SignDetached(LHash, 0, (LHash != null) ? LHash.Length : 0, ref result, 0, ref i);
                                    SBUtils.__Global.SetLength(ref result, i);
                                    // After this call, i is the length of the encoded signature
                                    // that DecodeSignature reads next.
                                    ECDSACrypto.SignDetached(LHash, 0, (LHash != null) ? LHash.Length : 0, ref result, 0, ref i);

                                    int RLen = 0, SLen = 0;
                                    // Extracts r and s with the same size-then-fill double call
                                    // that the DSA branch uses.
                                    ECDSACrypto.DecodeSignature(result, 0, i, ref tmp1, 0, ref RLen, ref tmp2, 0, ref SLen);
                                    SBUtils.__Global.SetLength(ref tmp1, RLen);
                                    SBUtils.__Global.SetLength(ref tmp2, SLen);
                                    ECDSACrypto.DecodeSignature(result, 0, i, ref tmp1, 0, ref RLen, ref tmp2, 0, ref SLen);
                                    SBUtils.__Global.SetLength(ref tmp1, RLen);
                                    SBUtils.__Global.SetLength(ref tmp2, SLen);
                                    alg = tmp1;
                                    // Leading zeros are trimmed from r and s before each is
                                    // written with WriteInt; no fixed-width padding is applied
                                    // here.
                                    tmp1 = SBUtils.__Global.TrimLeadingZeros(alg);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    alg = tmp2;
                                    tmp2 = SBUtils.__Global.TrimLeadingZeros(alg);
                                    SBUtils.__Global.ReleaseArray(ref alg);
                                    // The blob is WriteInt(r) followed by WriteInt(s), and it is
                                    // wrapped as an SSH string below.
                                    result = SBUtils.__Global.SBConcatArrays(__Global.WriteInt(tmp1), __Global.WriteInt(tmp2));
                                    SBUtils.__Global.ReleaseArray(ref tmp1);
                                    SBUtils.__Global.ReleaseArray(ref tmp2);
                                }
                                finally
                                {
                                    {
                                        object tmpObj = ECDSACrypto; SBUtils.__Global.FreeAndNil(ref tmpObj); ECDSACrypto = (TElECDSAPublicKeyCrypto)tmpObj;
                                    }
                                }
                            }
                            finally
                            {
                                if (FKeyStorage[KeyIndex].KeyFormat != SBSSHKeyStorage.TSBSSHKeyFormat.kfSSH2PEM)
                                {
                                    {
                                        object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElPublicKeyMaterial)tmpObj;
                                    }
                                }
                            }
                            // Algorithm name is SSH_ECDSA_ID with the identifier string for
                            // CurveID appended, so the curve named in the output always matches
                            // the key's CurveID.
                            alg = SBUtils.__Global.SBConcatArrays(SBSSHConstants.__Global.SSH_ECDSA_ID, SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[FKeyStorage[KeyIndex].CurveID]));
                            tmp1 = SBSSHUtils.__Global.WriteString(alg, false);
                            tmp2 = SBSSHUtils.__Global.WriteString(result, false);
                            result = SBUtils.__Global.SBConcatArrays(tmp1, tmp2);
                            SBUtils.__Global.ReleaseArray(ref tmp1);
                            SBUtils.__Global.ReleaseArray(ref tmp2);
                            break;
                        }
                    }
                    else if (FKeyStorage[KeyIndex].Algorithm == 3)
                    {
                        // EdDSA branch for Algorithm 3 keys. The key material is always created
                        // here and freed in the finally below.
                        TElEdDSAKeyMaterial key = new TElEdDSAKeyMaterial();
                        try
                        {
                            // The variant and algorithm name are chosen together: CurveID 12 gives
                            // Ed25519 and CurveID 13 gives Ed448. The private and public parts are
                            // then copied from the stored key's EdPrivate and EdPublic.
                            if (FKeyStorage[KeyIndex].CurveID == 12)
                            {
                                ((TElEdDSAKeyMaterial)key).Variant = SBAlgorithmIdentifier.TSBEdDSAAlgorithmVariant.edvEd25519;
                                alg = (byte[])SBSSHConstants.__Global.SSH_ED25519_ID;
                            }
                            else if (FKeyStorage[KeyIndex].CurveID == 13)
                            {
                                ((TElEdDSAKeyMaterial)key).Variant = SBAlgorithmIdentifier.TSBEdDSAAlgorithmVariant.edvEd448;
                                alg = (byte[])SBSSHConstants.__Global.SSH_ED448_ID;
                            }
                            ((TElEdDSAKeyMaterial)key).SecretShare = FKeyStorage[KeyIndex].EdPrivate;
                            ((TElEdDSAKeyMaterial)key).PublicShare = FKeyStorage[KeyIndex].EdPublic;
                            TElEdDSAPublicKeyCrypto EdDSACrypto = new TElEdDSAPublicKeyCrypto();
                            try
                            {
                                EdDSACrypto.KeyMaterial = key;
                                // HashAlgorithm is set to LHashAlg, but the data passed to
                                // SignDetached is aHash itself, not LHash.
                                EdDSACrypto.HashAlgorithm = LHashAlg;
                                i = 0;
                                // Size-then-fill again: the first call reports the signature
                                // length in i, and result is sized before the second call.
                                EdDSACrypto.SignDetached(aHash, 0, (aHash != null) ? aHash.Length : 0, ref result, 0, ref i);
                                SBUtils.__Global.SetLength(ref result, i);
                                EdDSACrypto.SignDetached(aHash, 0, (aHash != null) ? aHash.Length : 0, ref result, 0, ref i);
                                
                                SBUtils.__Global.SetLength(ref result, i);
                            }
                            finally
                            {
                                {
                                    object tmpObj = EdDSACrypto; SBUtils.__Global.FreeAndNil(ref tmpObj); EdDSACrypto = (TElEdDSAPublicKeyCrypto)tmpObj;
                                }
                            }
                        }
                        finally
                        {
                            {
                                // Freed in finally, so the key material is released even if
                                // signing throws.
                                object tmpObj = key; SBUtils.__Global.FreeAndNil(ref tmpObj); key = (TElEdDSAKeyMaterial)tmpObj;
                            }
                        }

                        // Wrapped the same way as the RSA and ECDSA signatures: string(alg)
                        // followed by string(signature).
                        tmp1 = SBSSHUtils.__Global.WriteString(alg, false);
                        tmp2 = SBSSHUtils.__Global.WriteString(result, false);
                        result = SBUtils.__Global.SBConcatArrays(tmp1, tmp2);
                        SBUtils.__Global.ReleaseArray(ref tmp1);
                        SBUtils.__Global.ReleaseArray(ref tmp2);
                    }

                    // The exported private key buffer is released after whichever built-in branch
                    // ran. This step is inside the empty-result block, so it is skipped when a
                    // handler signed.
                    SBUtils.__Global.ReleaseArray(ref tmpk);
                }
            }
            catch (Exception E)
            {
                // DefaultExceptionHandler decides whether the exception is rethrown. If it is not,
                // the caller gets an empty signature instead of a partial one.
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                result = SBUtils.__Global.EmptyArray();
            }
            finally
            {
                // LHash is released on every path, including exceptions, because it is built from
                // aHash and is no longer needed after signing.
                SBUtils.__Global.ReleaseArray(ref LHash);
            }
            return result;
        }

        /// <summary>
        /// Sends SSH_MSG_DISCONNECT with a reason code and a description. The payload is uint32
        /// code, string Desc, and an empty language-tag string.
        /// </summary>
        protected internal void SSH2SendDisconnect(int ReasonCode, byte[] Desc)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpingLevel.Disabled))
            {
                DoDebug("Executing SSH2SendDisconnect", 2);
                SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendDisconnect()");
            }
            // The message type goes at offset 5 of FOutBuffer and the payload starts at offset 6,
            // the layout SSH2SendOnTransportLayer is given a length for.
            FOutBuffer[5] = (byte)SBSSHConstants.__Global.SSH_MSG_DISCONNECT;
            byte[] LCode = null, LReason = null, LLanguage = null, result = null;
            // GetBytes32 supplies the four-byte reason code; a negative ReasonCode is cast to its
            // unsigned bit pattern.
            LCode = SBUtils.__Global.GetBytes32((UInt32)ReasonCode);
            LReason = SBSSHUtils.__Global.WriteString(Desc, false);
            // An empty array written as a string gives just a zero length field for the language
            // tag.
            LLanguage = SBSSHUtils.__Global.WriteString(SBUtils.__Global.EmptyArray(), false);
            result = SBUtils.__Global.SBConcatArrays(LCode, LReason, LLanguage);
            SBUtils.__Global.ReleaseArray(ref LCode);
            SBUtils.__Global.ReleaseArray(ref LReason);
            SBUtils.__Global.ReleaseArray(ref LLanguage);
            // len is the payload size without the type byte. For example, a 7-byte Desc gives 4 +
            // 11 + 4 = 19, and 20 is passed on.
            int len = (result != null) ? result.Length : 0;
            SBUtils.__Global.SBMove(result, 0, FOutBuffer, 6, len);
            SBUtils.__Global.ReleaseArray(ref result);
            // The length passed counts the type byte at offset 5 plus the payload copied from
            // offset 6.
            SSH2SendOnTransportLayer(1 + len);
        }

        /// <summary>
        /// Sends SSH_MSG_SERVICE_ACCEPT, whose only payload is the service name as an SSH string.
        /// </summary>
        protected internal void SSH2SendClientServiceAccept(byte[] Service)
        {
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpingLevel.Disabled))
            {
                DoDebug("Executing SSH2SendClientServiceAccept", 2);
                SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendClientServiceAccept()");
            }
            FOutBuffer[5] = (byte)SBSSHConstants.__Global.SSH_MSG_SERVICE_ACCEPT;
            byte[] data = SBSSHUtils.__Global.WriteString(Service, false);
            int len = (data != null ? data.Length : 0);
            SBUtils.__Global.SBMove(data, 0, FOutBuffer, 6, len);
            SBUtils.__Global.ReleaseArray(ref data);
            // One byte for the message type plus the string-encoded service name.
            SSH2SendOnTransportLayer(1 + len);
        }

        /// <summary>
        /// Builds a key-exchange reply with message number n: string host key blob, string server
        /// ephemeral public value from FECDHParams.Q, and string signature.
        /// </summary>
        protected internal void SSH2SendKexECDHReply(byte[] key, byte[] sign, int n)
        {
            byte[] tmp = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpingLevel.Disabled))
            {
                DoDebug("Executing SSH2SendKexECDHReply", 2);
                SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendKexECDHReply()");
            }
            // ptr tracks the next free byte in FOutBuffer, starting at the message-type slot.
            int ptr = 5;
            FOutBuffer[ptr] = (Byte)n;
            ptr++;
            // Each field is SSH-string encoded, copied at ptr, and ptr advances by its encoded
            // length.
            tmp = SBSSHUtils.__Global.WriteString(key, false);
            SBUtils.__Global.SBMove(tmp, 0, FOutBuffer, ptr, (tmp != null ? tmp.Length : 0));
            ptr += (tmp != null ? tmp.Length : 0);
            SBUtils.__Global.ReleaseArray(ref tmp);

            // FECDHParams.Q must already hold the server's ephemeral public point.
            tmp = SBSSHUtils.__Global.WriteString(FECDHParams.Q, false);
            SBUtils.__Global.SBMove(tmp, 0, FOutBuffer, ptr, (tmp != null ? tmp.Length : 0));
            ptr += (tmp != null ? tmp.Length : 0);
            SBUtils.__Global.ReleaseArray(ref tmp);

            tmp = SBSSHUtils.__Global.WriteString(sign, false);
            SBUtils.__Global.SBMove(tmp, 0, FOutBuffer, ptr, (tmp != null ? tmp.Length : 0));
            // Payload length counted from offset 6. For example, encoded fields of 10, 20 and 30
            // bytes leave ptr at 36 before the signature, so len is 36 + 30 - 6 = 60 and 61 is
            // sent with the type byte.
            var len = ptr + (tmp != null ? tmp.Length : 0) - 6;
            SBUtils.__Global.ReleaseArray(ref tmp);
            SSH2SendOnTransportLayer((len) + 1);

        }

        /// <summary>
        /// Same layout as the ECDH reply, but the server's ephemeral value comes from
        /// FC25519Params.PublicKey.
        /// </summary>
        protected internal void SSH2SendKexC25519Reply(byte[] key, byte[] sign, int n)
        {
            byte[] tmp = null;
            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpingLevel.Disabled))
            {
                DoDebug("Executing SSH2SendKexC25519Reply", 2);
                SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2SendKexC25519Reply()");
            }
            int ptr = 5;
            FOutBuffer[ptr] = (Byte)n;
            ptr++;
            tmp = SBSSHUtils.__Global.WriteString(key, false);
            SBUtils.__Global.SBMove(tmp, 0, FOutBuffer, ptr, (tmp != null ? tmp.Length : 0));
            ptr += (tmp != null ? tmp.Length : 0);
            SBUtils.__Global.ReleaseArray(ref tmp);

            // FC25519Params.PublicKey must be set before this reply is built; it is written as the
            // second string field.
            tmp = SBSSHUtils.__Global.WriteString(FC25519Params.PublicKey, false);
            SBUtils.__Global.SBMove(tmp, 0, FOutBuffer, ptr, (tmp != null ? tmp.Length : 0));
            ptr += (tmp != null ? tmp.Length : 0);
            SBUtils.__Global.ReleaseArray(ref tmp);

            tmp = SBSSHUtils.__Global.WriteString(sign, false);
            SBUtils.__Global.SBMove(tmp, 0, FOutBuffer, ptr, (tmp != null ? tmp.Length : 0));
            // Computed the same way as in the ECDH reply: bytes after the type byte, with the type
            // byte added back when sending.
            var len = ptr + (tmp != null ? tmp.Length : 0) - 6;
            SBUtils.__Global.ReleaseArray(ref tmp);
            SSH2SendOnTransportLayer((len) + 1);

        }
    }
}
