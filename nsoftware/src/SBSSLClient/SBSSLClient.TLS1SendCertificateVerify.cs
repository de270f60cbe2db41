/*
 * Builds and sends client handshake messages for TLS 1.x: CertificateVerify, ChangeCipherSpec,
 * Finished and the client CertificateURL message. TLS1SendCertificateVerify hashes the handshake
 * bytes recorded in FByteHandshakeBuffer. It then takes a key from the first client certificate, a
 * raw public key entry, a certificate-type handler or the first certificate URL entry, and signs
 * the hash locally or through SignRemote. It lays out the body in FOutBuffer from index 9 and
 * passes it to TLS1SendOnHandshakeLayer. TLS1SendClientFinished writes the 12-byte finished digest
 * through the same buffer and advances FTLS1State, while TLS1SendClientCertificateURLs builds its
 * own array from FExtensions.ClientCertURLs.
 */
using System;
using SBBaseClasses;
using SBCryptoProv;
using SBCustomCrypto;
using SBDumper;
using SBHashFunction;
using SBPublicKeyCrypto;
using SBSSLCommon;
using SBUtils;
using SBX509;

namespace SBSSLClient
{
    public partial class TElSSLClient
    {
        /// <summary>
        /// Builds the CertificateVerify body in FOutBuffer starting at index 9 and sends it.
        /// signatureLen first holds the size of the algorithm bytes (0 or 2) and ends as the full
        /// body length. A TLS 1.2 hashing failure, a missing raw key or a missing certificate-type
        /// handler sends a fatal alert and closes the connection instead.
        /// </summary>
        protected internal void TLS1SendCertificateVerify()
        {
            #region Setup
            // FVersion is compared with this value throughout. It chooses between the TLS 1.2
            // layout (two algorithm bytes and one hash) and the earlier layout (MD5 and SHA-1
            // concatenated, no algorithm bytes).
            const short TLS12Version = 16;
            // Stays null, so every hash, key material and crypto object below is constructed with
            // a null provider.
            TElCustomCryptoProvider cryptoProvider = null;
            byte[] handshakeHash = null;
            byte[] md5Hash = null;
            byte[] sha1Hash = null;
            int hashAlg;
            TElKeyMaterial remoteKey;
            int signatureLen = 0;
            int outLen;
            // FreeAndNil takes its argument by ref as an object, so each object is routed through
            // this holder and cast back into its typed local.
            object freedObject;

            remoteKey = null;
            #endregion

            // Tracing happens only when a dumper exists and its level is not dlNone.
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1SendCertificateVerify", "Start");
            }

            try
            {
                // Only the TLS 1.2 branch below replaces this initial value; the earlier-version
                // path keeps it.
                hashAlg = 32767;
                // Starts empty; local signing resizes it, and SignRemote replaces it with the
                // array it returns.
                byte[] sgn = SBUtils.__Global.EmptyArray();

                // Before TLS 1.2 the hashed value is 36 bytes: MD5 in bytes 0..15 and SHA-1 in
                // bytes 16..35.
                if (FVersion != TLS12Version)
                {
                    SBUtils.__Global.SetLength(ref handshakeHash, 36);
                    var h = new TElHashFunction(28930, cryptoProvider); // MD5
                    try
                    {
                        // Only the first FByteHandshakeBufferIndex bytes are hashed, which are the
                        // handshake bytes recorded so far.
                        h.Update(FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
                        md5Hash = h.Finish();
                    }
                    finally
                    {
                        // Frees the MD5 object in finally even if Update or Finish throws.
                        freedObject = h;
                        SBUtils.__Global.FreeAndNil(ref freedObject);
                        h = (TElHashFunction)freedObject;
                    }

                    // The same handshake bytes are hashed a second time with SHA-1.
                    h = new TElHashFunction(28929, cryptoProvider); // SHA-1
                    try
                    {
                        h.Update(FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
                        sha1Hash = h.Finish();
                    }
                    finally
                    {
                        freedObject = h;
                        SBUtils.__Global.FreeAndNil(ref freedObject);
                        h = (TElHashFunction)freedObject;
                    }

                    // MD5's 16 bytes fill bytes 0..15 and SHA-1's 20 bytes fill bytes 16..35,
                    // giving 16 + 20 = 36 and filling the buffer sized above.
                    SBUtils.__Global.SBMove(md5Hash, 0, handshakeHash, 0, 16);
                    SBUtils.__Global.SBMove(sha1Hash, 0, handshakeHash, 16, 20);
                }
                else
                {
                    // TLS 1.2 uses one hash. A DSA client certificate forces SHA-1 whatever
                    // FClientCertHashAlgorithm holds; any other algorithm maps
                    // FClientCertHashAlgorithm through cve.
                    if (FClientCertSigAlgorithm == TSBSignatureAlgorithm.saDSA)
                    {
                        // DSA signatures are made over a SHA-1 hash
                        hashAlg = 28929;
                    }
                    else
                    {
                        hashAlg = cve(FClientCertHashAlgorithm);
                    }

                    // If creating or running the hash throws, the handshake is aborted here before
                    // any key is looked up.
                    try
                    {
                        var h = new TElHashFunction(hashAlg, cryptoProvider);
                        try
                        {
                            h.Update(FByteHandshakeBuffer, 0, FByteHandshakeBufferIndex);
                            handshakeHash = h.Finish();
                        }
                        finally
                        {
                            freedObject = h;
                            SBUtils.__Global.FreeAndNil(ref freedObject);
                            h = (TElHashFunction)freedObject;
                        }

                    }
                    catch (Exception E)
                    {
                        // When DefaultExceptionHandler returns true the exception propagates.
                        // Otherwise a fatal handshake_failure alert is sent, the error is
                        // reported, the connection closes, and the method returns without sending
                        // CertificateVerify.
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
                        SSLSendAlert(TSBAlertLevel.alFatal, TSBAlertDescription.adHandshakeFailure);
                        DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(TSBAlertDescription.adHandshakeFailure), true, false);
                        DoCloseConnection(TSBCloseReason.crError);
                        return;
                    }
                }

                // True only when both this side and the peer enable client certificate URLs; the
                // key then comes from the first URL entry rather than from the certificate sources
                // below.
                bool remoteSign = FExtensions.ClientCertURLs.Enabled && FPeerExtensions.ClientCertURLs.Enabled;

                // True when the peer sent no client certificate type extension or chose PKIX. The
                // key then comes from FClientCertificates[0].
                bool certListMissing = !FPeerExtensions.ClientCertificateType.Enabled ||
                                        (FPeerExtensions.ClientCertificateType.CertType == TClientCertificateType.ccPKIX);

                // True only when the peer enabled the extension and chose raw public keys; the key
                // then comes from FClientRawKeys.
                bool certListRawPublicKey = FPeerExtensions.ClientCertificateType.Enabled && (FPeerExtensions.ClientCertificateType.CertType == TClientCertificateType.ccRawPublicKey);

                TElSSLCertificateTypeHandler certTypeHandler = null;
                TElX509Certificate clientCert = null;

                // we need a key in the private cert to sign the hash
                if (!remoteSign)
                {
                    // Three key sources follow from the two flags: certListMissing uses the X.509
                    // certificate, certListRawPublicKey uses the selected raw key, and any other
                    // negotiated type uses a certificate-type handler.
                    if (!certListMissing)
                    {
                        if (certListRawPublicKey)
                        {
                            // An index of -1 means no raw key is selected. That ends the handshake
                            // with a fatal bad_certificate alert and nothing is sent.
                            if (FClientRawKeyIndex == -1)
                            {
                                SSLSendAlert(TSBAlertLevel.alFatal, TSBAlertDescription.adBadCertificate);
                                DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(TSBAlertDescription.adBadCertificate), true, false);
                                DoCloseConnection(TSBCloseReason.crError);
                                return;
                            }
                            // remoteKey holds a reference into FClientRawKeys; its contents are
                            // copied below with Assign before signing.
                            remoteKey = FClientRawKeys[FClientRawKeyIndex];
                        }
                        else
                        {
                            // Any other negotiated certificate type needs a registered handler; a
                            // null handler is treated as a bad certificate.
                            certTypeHandler = GetCertTypeHandler(FPeerExtensions.ClientCertificateType.CertType);
                            if (certTypeHandler == null)
                            {
                                SSLSendAlert(TSBAlertLevel.alFatal, TSBAlertDescription.adBadCertificate);
                                DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(TSBAlertDescription.adBadCertificate), true, false);
                                DoCloseConnection(TSBCloseReason.crError);
                                return;
                            }
                        }
                    }
                    else
                        clientCert = FClientCertificates[0];


                    // decide on the signature algorithm
                    try
                    {
                        // The same three-source test is repeated for RSA, DSA and EC keys, and the
                        // first match wins. The chosen key is copied with Assign into a new key
                        // material object that this method frees in finally.
                        if (((certListMissing && clientCert.KeyMaterial is TElRSAKeyMaterial) || ((!certListMissing) && certListRawPublicKey && remoteKey is TElRSAKeyMaterial)) || ((!certListMissing) && (!certListRawPublicKey) && certTypeHandler.GetKeyMaterial() is TElRSAKeyMaterial))
                        {
                            // RSA signature
                            TElRSAKeyMaterial RSAKeyMaterial = new TElRSAKeyMaterial(cryptoProvider);
                            try
                            {
                                if (!certListMissing)
                                {
                                    if (certListRawPublicKey)
                                        RSAKeyMaterial.Assign(remoteKey);
                                    else
                                        RSAKeyMaterial.Assign(certTypeHandler.GetKeyMaterial());
                                }
                                else
                                {
                                    RSAKeyMaterial.Assign(clientCert.KeyMaterial);
                                }

                                TElRSAPublicKeyCrypto RSACrypto = new TElRSAPublicKeyCrypto(cryptoProvider);
                                try
                                {
                                    // Before TLS 1.2, RSA signs with the SSL3 style and no
                                    // algorithm prefix, and no algorithm bytes are written. TLS
                                    // 1.2 uses PKCS#1 with a prefix for hashAlg and writes two
                                    // algorithm bytes at indexes 9 and 10, which moves the length
                                    // field to index 11.
                                    if (FVersion != TLS12Version)
                                    {
                                        RSACrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktSSL3;
                                        RSACrypto.UseAlgorithmPrefix = false;
                                        signatureLen = 0;
                                    }
                                    else
                                    {
                                        RSACrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
                                        RSACrypto.UseAlgorithmPrefix = true;
                                        RSACrypto.HashAlgorithm = hashAlg;
                                        signatureLen = 2;
                                        // The byte cvb returns for hashAlg goes first and the
                                        // signature byte second.
                                        FOutBuffer[9] = cvb(hashAlg);
                                        FOutBuffer[10] = 1; // RSA signature
                                    }

                                    // handshakeHash is already a digest, so the crypto object
                                    // signs it as given instead of hashing it again.
                                    RSACrypto.InputIsHash = true;
                                    RSACrypto.KeyMaterial = RSAKeyMaterial;


                                    // Caps the signature size: 65527 - 2 - 2 = 65523 bytes for TLS
                                    // 1.2 and 65527 - 0 - 2 = 65525 before it.
                                    outLen = 65527 - signatureLen - 2;
                                    // Signs locally when there is no remote-signing certificate
                                    // index or no FOnRemoteSign handler; otherwise it calls
                                    // SignRemote. Both paths leave outLen as the signature length
                                    // and copy the signature after the two length bytes.
                                    if (((FRemoteSigningParams.CertificateIndex < 0) || (FOnRemoteSign == null)))
                                    {
                                        SBUtils.__Global.SetLength(ref sgn, outLen);
                                        // RSA signs the whole handshakeHash: all 36 bytes before
                                        // TLS 1.2, or the full single digest in TLS 1.2.
                                        RSACrypto.SignDetached(handshakeHash, 0, handshakeHash.Length, ref sgn, 0, ref outLen);
                                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);
                                    }
                                    else
                                    {
                                        sgn = SignRemote(RSAKeyMaterial, RSACrypto, handshakeHash);
                                        // A remote signature longer than the capacity raises an
                                        // internal exception, which the catch below handles. A
                                        // null result counts as length 0.
                                        if ((sgn != null ? sgn.Length : 0) > outLen)
                                            RaiseInternalException();
                                        outLen = (sgn != null ? sgn.Length : 0);
                                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);
                                    }

                                    // Writes the signature length as a big-endian 16-bit value.
                                    // For example, 256 gives bytes 0x01 and 0x00 at indexes 11 and
                                    // 12 under TLS 1.2.
                                    FOutBuffer[9 + signatureLen + 0] = (byte)(outLen >> 8);
                                    FOutBuffer[9 + signatureLen + 1] = (byte)(outLen & 0xff);
                                }
                                finally
                                {
                                    // The crypto object is freed before the key material it points
                                    // to, because the finally blocks are nested.
                                    freedObject = RSACrypto;
                                    SBUtils.__Global.FreeAndNil(ref freedObject);
                                    RSACrypto = (TElRSAPublicKeyCrypto)freedObject;
                                }
                            }
                            finally
                            {
                                freedObject = RSAKeyMaterial;
                                SBUtils.__Global.FreeAndNil(ref freedObject);
                                RSAKeyMaterial = (TElRSAKeyMaterial)freedObject;
                            }

                        }
                        else if (((certListMissing && clientCert.KeyMaterial is TElDSAKeyMaterial) || ((!certListMissing) && certListRawPublicKey && remoteKey is TElDSAKeyMaterial)) || ((!certListMissing) && (!certListRawPublicKey) && certTypeHandler.GetKeyMaterial() is TElDSAKeyMaterial))
                        {
                            // DSA signature
                            TElDSAKeyMaterial DSAKeyMaterial = new TElDSAKeyMaterial(cryptoProvider);
                            try
                            {
                                if (!certListMissing)
                                {
                                    if (certListRawPublicKey)
                                        DSAKeyMaterial.Assign(remoteKey);
                                    else
                                        DSAKeyMaterial.Assign(certTypeHandler.GetKeyMaterial());
                                }
                                else
                                {
                                    DSAKeyMaterial.Assign(clientCert.KeyMaterial);
                                }

                                // A DSA signature under TLS 1.2 is always labelled SHA-1, which
                                // matches the forced SHA-1 hash above.
                                if (FVersion != TLS12Version)
                                    signatureLen = 0;
                                else
                                {
                                    signatureLen = 2;
                                    FOutBuffer[9] = cvb(28929); // SHA-1
                                    FOutBuffer[10] = 2; // DSS signature
                                }

                                TElDSAPublicKeyCrypto DSSCrypto = new TElDSAPublicKeyCrypto(cryptoProvider);
                                try
                                {
                                    DSSCrypto.InputIsHash = true;
                                    DSSCrypto.KeyMaterial = DSAKeyMaterial;

                                    outLen = 65527 - signatureLen - 2;
                                    // Before TLS 1.2 the index 16 selects the SHA-1 half of the
                                    // 36-byte concatenation. Under TLS 1.2 handshakeHash is itself
                                    // the SHA-1 digest, so it starts at 0. In both cases 20 bytes
                                    // are signed.
                                    int startIdx;
                                    if (FVersion != TLS12Version)
                                        startIdx = 16;
                                    else
                                        startIdx = 0;

                                    if (((FRemoteSigningParams.CertificateIndex < 0) || (FOnRemoteSign == null)))
                                    {
                                        SBUtils.__Global.SetLength(ref sgn, outLen);
                                        DSSCrypto.SignDetached(handshakeHash, startIdx, 20, ref sgn, 0, ref outLen);
                                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);
                                    }
                                    else
                                    {
                                        // CloneArray copies just the 20-byte slice, so SignRemote
                                        // receives the digest rather than the whole buffer.
                                        sgn = SignRemote(DSAKeyMaterial, DSSCrypto, SBUtils.__Global.CloneArray(handshakeHash, startIdx, 20));
                                        if ((sgn != null ? sgn.Length : 0) > outLen)
                                            RaiseInternalException();
                                        outLen = (sgn != null ? sgn.Length : 0);
                                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);
                                    }

                                    FOutBuffer[9 + signatureLen + 0] = (byte)(outLen >> 8);
                                    FOutBuffer[9 + signatureLen + 1] = (byte)(outLen & 0xff);
                                }
                                finally
                                {
                                    freedObject = DSSCrypto;
                                    SBUtils.__Global.FreeAndNil(ref freedObject);
                                    DSSCrypto = (TElDSAPublicKeyCrypto)freedObject;
                                }
                            }
                            finally
                            {
                                freedObject = DSAKeyMaterial;
                                SBUtils.__Global.FreeAndNil(ref freedObject);
                                DSAKeyMaterial = (TElDSAKeyMaterial)freedObject;
                            }

                        }
                        else if (((certListMissing && clientCert.KeyMaterial is TElECKeyMaterial) || ((!certListMissing) && certListRawPublicKey && remoteKey is TElECKeyMaterial)) || ((!certListMissing) && (!certListRawPublicKey) && certTypeHandler.GetKeyMaterial() is TElECKeyMaterial))
                        {
                            TElECKeyMaterial ecKeyMaterial = new TElECKeyMaterial(cryptoProvider);
                            try
                            {
                                if (!certListMissing)
                                {
                                    if (certListRawPublicKey)
                                        ecKeyMaterial.Assign(remoteKey);
                                    else
                                        ecKeyMaterial.Assign(certTypeHandler.GetKeyMaterial());

                                }
                                else
                                {
                                    ecKeyMaterial.Assign(clientCert.KeyMaterial);
                                }

                                // version-specific handling
                                if (FVersion != TLS12Version)
                                    signatureLen = 0;
                                else
                                {
                                    signatureLen = 2;
                                    // ECDSA is labelled with hashAlg, which under TLS 1.2 is the
                                    // negotiated hash unless the certificate algorithm is DSA.
                                    FOutBuffer[9] = cvb(hashAlg);
                                    FOutBuffer[10] = 3; // ECDSA signature
                                }

                                TElECDSAPublicKeyCrypto ecdsaCrypto = new TElECDSAPublicKeyCrypto(cryptoProvider);
                                try
                                {
                                    ecdsaCrypto.InputIsHash = true;
                                    ecdsaCrypto.KeyMaterial = ecKeyMaterial;
                                    // Unlike DSA, the EC crypto object is also told hashAlg.
                                    ecdsaCrypto.HashAlgorithm = hashAlg;


                                    outLen = 65527 - signatureLen - 2;
                                    int startIdx;
                                    int dataSize;

                                    // Before TLS 1.2 the SHA-1 slice of the 36-byte concatenation
                                    // is signed. Under TLS 1.2 the whole digest is signed, at
                                    // whatever length the chosen hash produced.
                                    if (FVersion != TLS12Version)
                                    {
                                        startIdx = 16;
                                        dataSize = 20;
                                    }
                                    else
                                    {
                                        startIdx = 0;
                                        dataSize = (handshakeHash != null ? handshakeHash.Length : 0);
                                    }

                                    if (((FRemoteSigningParams.CertificateIndex < 0) || (FOnRemoteSign == null)))
                                    {
                                        SBUtils.__Global.SetLength(ref sgn, outLen);
                                        ecdsaCrypto.SignDetached(handshakeHash, startIdx, dataSize, ref sgn, 0, ref outLen);
                                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);
                                    }
                                    else
                                    {
                                        // The remote signer receives a copy of exactly the bytes
                                        // that local signing would have used.
                                        sgn = SignRemote(ecKeyMaterial, ecdsaCrypto, SBUtils.__Global.CloneArray(handshakeHash, startIdx, dataSize));
                                        if ((sgn != null ? sgn.Length : 0) > outLen)
                                            RaiseInternalException();
                                        outLen = (sgn != null ? sgn.Length : 0);
                                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);
                                    }

                                    FOutBuffer[9 + signatureLen + 0] = (byte)(outLen >> 8);
                                    FOutBuffer[9 + signatureLen + 1] = (byte)(outLen & 0xff);
                                }
                                finally
                                {
                                    freedObject = ecdsaCrypto;
                                    SBUtils.__Global.FreeAndNil(ref freedObject);
                                    ecdsaCrypto = (TElECDSAPublicKeyCrypto)freedObject;
                                }
                            }
                            finally
                            {
                                freedObject = ecKeyMaterial;
                                SBUtils.__Global.FreeAndNil(ref freedObject);
                                ecKeyMaterial = (TElECKeyMaterial)freedObject;
                            }

                        }
                        else
                        {
                            // invalid key material in the client certificate
                            outLen = 0;
                        }
                    }
                    catch (Exception E)
                    {
                        // Unless the exception is rethrown, a signing failure gives an empty
                        // signature and zeroes both algorithm bytes. The message is still sent
                        // below.
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
                        outLen = 0;

                        FOutBuffer[9] = 0;
                        FOutBuffer[10] = 0;
                    }

                    // Total body size is the algorithm bytes plus the 2 length bytes plus the
                    // signature. A 256-byte RSA signature under TLS 1.2 gives 2 + 256 + 2 = 260; a
                    // 46-byte signature before TLS 1.2 gives 0 + 46 + 2 = 48.
                    signatureLen = signatureLen + outLen + 2;
                }
                else
                {
                    // If the first URL entry does not qualify, signatureLen stays 0 and an empty
                    // body is sent.
                    signatureLen = 0;

                    // Only a secret RSA or DSA key in the first URL entry qualifies.
                    if ((FExtensions.ClientCertURLs.Count > 0) && (FExtensions.ClientCertURLs[0].PrivateKey.SecretKey && (FExtensions.ClientCertURLs[0].PrivateKey is TElRSAKeyMaterial || FExtensions.ClientCertURLs[0].PrivateKey is TElDSAKeyMaterial)))
                    {
                        try
                        {
                            // This path uses the entry's key directly for RSA, without copying it
                            // first.
                            if (FExtensions.ClientCertURLs[0].PrivateKey is TElRSAKeyMaterial)
                            {
                                // RSA signature
                                TElRSAPublicKeyCrypto RSACrypto = new TElRSAPublicKeyCrypto(cryptoProvider);
                                try
                                {
                                    RSACrypto.KeyMaterial = FExtensions.ClientCertURLs[0].PrivateKey;
                                    RSACrypto.InputIsHash = true;
                                    if (FVersion != TLS12Version)
                                    {
                                        RSACrypto.UseAlgorithmPrefix = false;
                                        RSACrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktSSL3;
                                    }
                                    else
                                    {
                                        RSACrypto.UseAlgorithmPrefix = true;
                                        RSACrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
                                        RSACrypto.HashAlgorithm = hashAlg;
                                        signatureLen = 2;
                                        FOutBuffer[9] = cvb(hashAlg);
                                        FOutBuffer[10] = 1; // RSA signature
                                    }

                                    if (((FRemoteSigningParams.CertificateIndex < 0) || (FOnRemoteSign == null)))
                                    {
                                        // The first call runs with outLen 0, and the outLen it
                                        // leaves is used to size sgn before the second call
                                        // produces the signature.
                                        outLen = 0;
                                        RSACrypto.SignDetached(handshakeHash, 0, handshakeHash.Length, ref sgn,
                                          0, ref outLen);
                                        SBUtils.__Global.SetLength(ref sgn, outLen);
                                        RSACrypto.SignDetached(handshakeHash, 0, handshakeHash.Length, ref sgn, 0, ref outLen);
                                    }
                                    else
                                    {
                                        // The capacity check applies only to the remote result
                                        // here, because local RSA signing sizes sgn from the first
                                        // call.
                                        outLen = 65527 - signatureLen - 2;
                                        sgn = SignRemote(RSACrypto.KeyMaterial, RSACrypto, handshakeHash);
                                        if ((sgn != null ? sgn.Length : 0) > outLen)
                                            RaiseInternalException();
                                        outLen = (sgn != null ? sgn.Length : 0);
                                    }
                                }
                                finally
                                {
                                    freedObject = RSACrypto;
                                    SBUtils.__Global.FreeAndNil(ref freedObject);
                                    RSACrypto = (TElRSAPublicKeyCrypto)freedObject;
                                }
                            }
                            else if (FExtensions.ClientCertURLs[0].PrivateKey is TElDSAKeyMaterial)
                            {
                                // DSA signature

                                if (FVersion == TLS12Version)
                                {
                                    // As on the certificate path, DSA under TLS 1.2 is labelled
                                    // SHA-1 with signature byte 2.
                                    signatureLen = 2;
                                    FOutBuffer[9] = cvb(28929); // SHA-1
                                    FOutBuffer[10] = 2; // DSS signature
                                }
                                else
                                    signatureLen = 0;

                                TElDSAKeyMaterial DSAKeyMaterial = new TElDSAKeyMaterial(cryptoProvider);
                                try
                                {
                                    // The DSA key is copied into a new object, so freeing it in
                                    // finally leaves the URL entry's key untouched.
                                    DSAKeyMaterial.Assign(FExtensions.ClientCertURLs[0].PrivateKey);
                                    TElDSAPublicKeyCrypto DSSCrypto = new TElDSAPublicKeyCrypto(cryptoProvider);
                                    try
                                    {
                                        DSSCrypto.InputIsHash = true;
                                        DSSCrypto.KeyMaterial = DSAKeyMaterial;

                                        outLen = 65527 - signatureLen - 2;
                                        int startIdx;
                                        if (FVersion != TLS12Version)
                                            startIdx = 16;
                                        else
                                            startIdx = 0;
                                        // Neither branch copies the signature into FOutBuffer
                                        // here; the length bytes and signature are written once
                                        // after the try for both RSA and DSA.
                                        if (((FRemoteSigningParams.CertificateIndex < 0) || (FOnRemoteSign == null)))
                                        {
                                            SBUtils.__Global.SetLength(ref sgn, outLen);
                                            DSSCrypto.SignDetached(handshakeHash, startIdx, 20, ref sgn, 0, ref outLen);

                                        }
                                        else
                                        {
                                            // The same 20-byte slice as local signing is passed to
                                            // SignRemote, with the start chosen by protocol
                                            // version as above.
                                            sgn = SignRemote(DSAKeyMaterial, DSSCrypto, SBUtils.__Global.CloneArray(handshakeHash, startIdx, 20));
                                            if ((sgn != null ? sgn.Length : 0) > outLen)
                                                RaiseInternalException();
                                            outLen = (sgn != null ? sgn.Length : 0);
                                        }
                                    }
                                    finally
                                    {
                                        freedObject = DSSCrypto;
                                        SBUtils.__Global.FreeAndNil(ref freedObject);
                                        DSSCrypto = (TElDSAPublicKeyCrypto)freedObject;
                                    }
                                }
                                finally
                                {
                                    freedObject = DSAKeyMaterial;
                                    SBUtils.__Global.FreeAndNil(ref freedObject);
                                    DSAKeyMaterial = (TElDSAKeyMaterial)freedObject;
                                }
                            }
                            else
                            {
                                outLen = 0;
                            }
                        }
                        catch (Exception E)
                        {
                            // Unless the exception is rethrown, a failure leaves outLen at 0. The
                            // length bytes are then written as 0x00 0x00 and no signature bytes
                            // are copied.
                            if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
                            outLen = 0;
                        }

                        // On this path the length field and the signature are written together,
                        // after the key-type branches, at the same offsets the certificate path
                        // uses.
                        FOutBuffer[9 + signatureLen + 0] = (byte)(outLen >> 8);
                        FOutBuffer[9 + signatureLen + 1] = (byte)(outLen & 0xff);
                        SBUtils.__Global.SBMove(sgn, 0, FOutBuffer, 9 + signatureLen + 2, outLen);

                        // Same total as the certificate path: algorithm bytes + 2 length bytes +
                        // signature length.
                        signatureLen = signatureLen + outLen + 2;
                    }
                }

                // The body starts at index 9 in every case, and signatureLen bytes are sent. When
                // neither path wrote anything, the length is 0.
                TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htCertificateVerify, FOutBuffer, 9, signatureLen);
            }
            finally
            {
                // The hash buffers are released in finally, so this runs on the early returns
                // after alerts as well.
                SBUtils.__Global.ReleaseArray(ref handshakeHash);
                SBUtils.__Global.ReleaseArray(ref md5Hash);
                SBUtils.__Global.ReleaseArray(ref sha1Hash);
            }
        }

        /// <summary>
        /// Only traces and delegates to the ChangeCipherSpec layer; no client state changes here.
        /// </summary>
        protected internal void TLS1SendChangeCipherSpec()
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1SendChangeCipherSpec", "Start");
            }

            TLS1SendOnChangeCipherSpecLayer();
        }

        /// <summary>
        /// Sends the client Finished message and moves the handshake state forward. It computes
        /// keys on the first handshake only.
        /// </summary>
        protected internal void TLS1SendClientFinished()
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone)
            {
                SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "TLS1SendClientFinished", "Start");
            }
            // The client sequence number restarts at 0 only when FSecureHandshake is set.
            if (FSecureHandshake)
            {
                FTLS1ClientSeqNum = 0;
            }
            // Keys are calculated here only on the initial handshake; during renegotiation this
            // step is skipped. On the initial handshake it runs before the finished digest is
            // computed.
            if (!FRenegotiating)
            {
                TLS1CalculateKeys();
            }
            // The digest is kept in FLastClientVerify after the method returns. Its first 12 bytes
            // are copied to index 9 and sent as the whole Finished body.
            FLastClientVerify = TLS1CalculateFinishedDigest(TSBRole.sClient);
            SBUtils.__Global.SBMove(FLastClientVerify, 0, FOutBuffer, 9, 12);
            TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htFinished, FOutBuffer, 9, 12);
            // The state first becomes st3FinishedSent. A renegotiating client then moves straight
            // on to encrypted data transfer.
            FTLS1State = TSSL3State.st3FinishedSent;
            if (FRenegotiating)
            {
                FTLS1State = TSSL3State.st3EncryptedDataTransfer;
            }
            // The DTLS handshake message sequence counter restarts at 0 after Finished is sent.
            FDTLSHandshakeMessageSeq = 0;
        }

        /// <summary>
        /// Encodes FExtensions.ClientCertURLs into a CertificateURL body and sends it. It returns
        /// without sending when the chain type is neither individual certificates nor a PKCS7
        /// chain.
        /// </summary>
        protected internal void TLS1SendClientCertificateURLs()
        {
            int i;
            byte[] urlData = null, urlListData = null, extData = null;
            try
            {
                // The 3-byte header holds the chain type in byte 0 and the total length of the URL
                // list in bytes 1 and 2; those length bytes are filled after the loop.
                SBUtils.__Global.SetLength(ref extData, 3);
                // Individual certificates are encoded as 0 and a PKCS7 chain as 1. Any other chain
                // type returns here, and finally still releases the arrays.
                if (FExtensions.ClientCertURLs.ChainType == TCertChainType.cctIndividualCerts)
                {
                    extData[0] = 0;
                }
                else if (FExtensions.ClientCertURLs.ChainType == TCertChainType.cctPKCS7Chain)
                {
                    extData[0] = 1;
                }
                else
                {
                    return;
                }
                SBUtils.__Global.SetLength(ref urlData, 0);
                int urlLen, offset = 0;
                // Each entry is a 2-byte big-endian URL length, the URL bytes and one flag byte.
                // When the flag is 1, a 20-byte hash follows.
                for (i = 0; i <= FExtensions.ClientCertURLs.Count - 1; i++)
                {
                    // The URL string is converted with BytesOfString; its byte count, not the
                    // string length, goes into the length field.
                    urlData = SBUtils.__Global.BytesOfString(FExtensions.ClientCertURLs[i].URL);
                    urlLen = (urlData != null ? (urlData.Length) : 0);
                    // Sized for two length bytes, the URL and one flag byte; for a 10-byte URL
                    // that is 13.
                    SBUtils.__Global.SetLength(ref urlListData, urlLen + 3);
                    urlListData[0] = (byte)(urlLen >> 8);
                    urlListData[1] = (byte)(urlLen & 0xff);
                    SBUtils.__Global.SBMove(urlData, 0, urlListData, 2, urlLen);
                    byte[] hash = FExtensions.ClientCertURLs[i].Hash;
                    // Only a hash of exactly 20 bytes is sent, with flag 1 and the array grown by
                    // 20. A null hash or one of any other length gets flag 0 and no hash bytes.
                    if ((hash != null ? hash.Length : 0) == 20)
                    {
                        SBUtils.__Global.SetLength(ref urlListData, urlLen + 23);
                        urlListData[urlLen + 2] = 1;
                        SBUtils.__Global.SBMove(FExtensions.ClientCertURLs[i].Hash, 0, urlListData, urlLen + 3, 20);
                    }
                    else
                    {
                        urlListData[urlLen + 2] = 0;
                    }
                    // urlLen is reused as the full entry length. For a 10-byte URL with a hash
                    // that is 10 + 23 = 33.
                    urlLen = (urlListData != null ? (urlListData.Length) : 0);
                    // extData grows by each entry, which is appended at 3 + offset so it follows
                    // the header and earlier entries.
                    SBUtils.__Global.SetLength(ref extData, 3 + offset + urlLen);
                    SBUtils.__Global.SBMove(urlListData, 0, extData, 3 + offset, urlLen);
                    offset += urlLen;
                }
                // offset now holds the total list length. One 33-byte entry gives bytes 0x00 and
                // 0x21; an empty list gives 0x00 0x00 and a 3-byte body.
                extData[1] = (byte)(offset >> 8);
                extData[2] = (byte)(offset & 0xff);
                // Unlike the other messages, this body is sent from index 0 of its own array
                // rather than from FOutBuffer.
                TLS1SendOnHandshakeLayer(TSSL3HandshakeType.htCertificateURL, extData, 0, (extData != null ? (extData.Length) : 0));
            }
            finally
            {
                // All three working arrays are released in finally, including on the early return
                // for an unknown chain type.
                SBUtils.__Global.ReleaseArray(ref urlData);
                SBUtils.__Global.ReleaseArray(ref urlListData);
                SBUtils.__Global.ReleaseArray(ref extData);
            }
        }
    }
}
