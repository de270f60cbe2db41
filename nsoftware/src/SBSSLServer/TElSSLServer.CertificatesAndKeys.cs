/*
 * Chooses which configured server certificate or key fits the negotiated key exchange and
 * signature algorithm, builds and records the certificate chain to send, and runs the server's RSA
 * decrypt and sign operations. Three selection methods scan X.509 certificate storage, a
 * certificate-type handler's keys, or raw key storage. Each writes the chosen position into
 * FCertificateIndex and may copy DH, DSA or EC key material into FDHParams, FDSSParams or
 * FECParams as a side effect. CheckForCertificatePresence13 does the same selection for TLS 1.3
 * signature schemes. GetCertificateChain depends on FCertificateIndex already pointing into
 * FCertStorage and walks issuer links from that certificate. RequestKey and DoRenegotiationStart
 * forward to user event handlers, and the setters install the storages the selection code reads.
 */
using System;
using SBSSLCommon;
using SBX509;
using SBCustomCrypto;
using SBCustomCertStorage;
using SBSessionPool;
using SBPublicKeyCrypto;
using SBAlgorithmIdentifier;
using SBLists;

namespace SBSSLServer
{
    /// <summary>
    /// A base class for server-side TLS implementations.
    /// </summary>
    public partial class TElSSLServer : TElSSLClass
    {
        // certificate public key algorithms
        private const int CertAlgorithmRSA = 0;
        /// <summary>
        /// These values are compared against a certificate's PublicKeyAlgorithm and against the
        /// handler's GetPublicKeyAlgorithm(). DSASHA1 is consulted only when GetCertificateChain
        /// picks which parameters to copy.
        /// </summary>
        private const int CertAlgorithmDSA = 4;
        private const int CertAlgorithmDSASHA1 = 5;
        private const int CertAlgorithmDH = 6;
        private const int CertAlgorithmRSAPSS = 11;
        private const int CertAlgorithmEC = 21;
        private const int CertAlgorithmEd25519 = 88;
        private const int CertAlgorithmEd448 = 89;

        // key material algorithms
        private const int KeyAlgorithmRSA = 0x7401;
        /// <summary>
        /// These values are compared against TElKeyMaterial.Algorithm in the raw-key scan. EC and
        /// ECDSA are both accepted for ECDSA-based key exchanges.
        /// </summary>
        private const int KeyAlgorithmDSA = 0x7402;
        private const int KeyAlgorithmEC = 0x7405;
        private const int KeyAlgorithmECDSA = 0x7406;
        private const int KeyAlgorithmDH = 0x7407;

        // TLS 1.3 signature schemes
        private const int TLS13SigRsaPkcs1Sha1 = 0x0201;
        /// <summary>
        /// These are signature scheme codes compared against the TLS13SigAlgorithm argument. The
        /// PKCS1 and RsaPssRsae codes need an RSA certificate, the RsaPssPss codes need an RSA-PSS
        /// certificate, the ECDSA codes also need a matching named curve, and the Ed codes need an
        /// EdDSA key of the same kind.
        /// </summary>
        private const int TLS13SigRsaPkcs1Sha256 = 0x0401;
        private const int TLS13SigRsaPkcs1Sha384 = 0x0501;
        private const int TLS13SigRsaPkcs1Sha512 = 0x0601;
        private const int TLS13SigRsaPssRsaeSha256 = 0x0804;
        private const int TLS13SigRsaPssRsaeSha384 = 0x0805;
        private const int TLS13SigRsaPssRsaeSha512 = 0x0806;
        private const int TLS13SigRsaPssPssSha256 = 0x0809;
        private const int TLS13SigRsaPssPssSha384 = 0x0810;
        private const int TLS13SigRsaPssPssSha512 = 0x0811;
        private const int TLS13SigEcdsaSecp256r1Sha256 = 0x0403;
        private const int TLS13SigEcdsaSecp384r1Sha384 = 0x0503;
        private const int TLS13SigEcdsaSecp521r1Sha512 = 0x0603;
        private const int TLS13SigEd25519 = 0x0807;
        private const int TLS13SigEd448 = 0x0808;

        /// <summary>
        /// Decides whether FCertStorage holds a certificate with a private key that suits key
        /// exchange KA and signature SA. When NameExt is given, the certificate must also match the
        /// requested server name. Anonymous, PSK and NULL exchanges need no certificate. Otherwise
        /// the matching certificate's position goes into FCertificateIndex, and its DH, DSA or EC
        /// key material is copied into the corresponding parameter object.
        /// </summary>
        protected internal bool CheckForCertificatePresense(TSBKeyExchangeAlgorithm KA, TSBSignatureAlgorithm SA, TElServerNameSSLExtension NameExt)
        {
            int i;
            TElX509Certificate Cert;
            int RetIndex;

            // These anonymous and PSK exchanges are refused when FClientAuthentication is set.
            // kaNULL and kaECDH_anon are not in this list, so they still succeed through the next
            // check.
            if ((KA == TSBKeyExchangeAlgorithm.kaDHanon || KA == TSBKeyExchangeAlgorithm.kaPSK ||
                    KA == TSBKeyExchangeAlgorithm.kaDHEPSK || KA == TSBKeyExchangeAlgorithm.kaECDHE_PSK) && FClientAuthentication)
            {
                return false;
            }

            // Certificate-less exchanges succeed without a selection, and -1 marks that no
            // certificate was chosen. Example: KA = kaPSK with client authentication off returns
            // true here.
            if (KA == TSBKeyExchangeAlgorithm.kaDHanon || KA == TSBKeyExchangeAlgorithm.kaNULL ||
                KA == TSBKeyExchangeAlgorithm.kaPSK || KA == TSBKeyExchangeAlgorithm.kaECDH_anon ||
                KA == TSBKeyExchangeAlgorithm.kaDHEPSK || KA == TSBKeyExchangeAlgorithm.kaECDHE_PSK ||
                (KA == TSBKeyExchangeAlgorithm.kaNULL && SA == TSBSignatureAlgorithm.saNULL))
            {
                FCertificateIndex = -1;
                return true;
            }

            // Without a certificate storage, no certificate-based exchange can be served.
            if (FCertStorage == null)
                return false;

            bool result = false;
            RetIndex = -1;

            // The scan runs in storage order. Most matching branches below break out of the loop,
            // so the first certificate that passes every check is normally the one kept.
            for (i = 0; i <= FCertStorage.Count - 1; i++)
            {
                Cert = FCertStorage[i];
                
                // A certificate without its private key cannot decrypt or sign on the server side,
                // so it is skipped.
                if (!Cert.PrivateKeyExists)
                    continue;
                
                // An RSA certificate serves RSA key transport directly, and serves DHE, ECDHE_RSA
                // and SRP when SA is saRSA. A DSA certificate serves DSA-signed exchanges other
                // than static DH, and a DH certificate serves static DH. An EC certificate serves
                // the ECDSA or ECDH_RSA exchanges only if the applicability helpers accept it.
                // Example: KA = kaDHE, SA = saRSA with an RSA certificate takes the second branch.
                bool publicKeyMatchesKa;
                
                if (Cert.PublicKeyAlgorithm == CertAlgorithmRSA && (KA == TSBKeyExchangeAlgorithm.kaRSA || KA == TSBKeyExchangeAlgorithm.kaRSAPSK))
                    publicKeyMatchesKa = true;
                else if (Cert.PublicKeyAlgorithm == CertAlgorithmRSA && SA == TSBSignatureAlgorithm.saRSA && (KA == TSBKeyExchangeAlgorithm.kaDHE || KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA || KA == TSBKeyExchangeAlgorithm.kaSRP))
                    publicKeyMatchesKa = true;
                else if (Cert.PublicKeyAlgorithm == CertAlgorithmDSA && SA == TSBSignatureAlgorithm.saDSA && !(KA == TSBKeyExchangeAlgorithm.kaDH))
                    publicKeyMatchesKa = true;
                else if (Cert.PublicKeyAlgorithm == CertAlgorithmDH && KA == TSBKeyExchangeAlgorithm.kaDH)
                    publicKeyMatchesKa = true;
                else if (Cert.PublicKeyAlgorithm == CertAlgorithmEC && (KA == TSBKeyExchangeAlgorithm.kaECDH_ECDSA || KA == TSBKeyExchangeAlgorithm.kaECDHE_ECDSA) && CheckForECDHDSSApplicability(Cert))
                    publicKeyMatchesKa = true;
                else if (Cert.PublicKeyAlgorithm == CertAlgorithmEC && KA == TSBKeyExchangeAlgorithm.kaECDH_RSA && CheckForECDHRSAApplicability(Cert))
                    publicKeyMatchesKa = true;
                else if (Cert.PublicKeyAlgorithm == CertAlgorithmRSA && KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA && CheckForECDHRSAApplicability(Cert))
                    publicKeyMatchesKa = true;
                else
                    publicKeyMatchesKa = false;

                // result reflects only the certificate in hand, so it is overwritten on every
                // pass.
                result = publicKeyMatchesKa;

                // Certificates whose algorithm does not fit are passed over before the name check.
                if (!result && !(RetIndex == i))
                    continue;

                // When the client sent a server name, a certificate that does not match it is
                // skipped even if its algorithm fits. result is cleared so the method does not
                // report success for a certificate rejected by name.
                if (NameExt != null && !CertMatchesServerName(Cert, NameExt))
                {
                    result = false;
                    continue;
                }

                // The selection is recorded before the parameter copying, so FCertificateIndex is
                // set even on paths that do not break.
                if (result || RetIndex == i)
                    FCertificateIndex = i;

                // For static DH, the certificate's DH key material is copied into FDHParams for
                // the key exchange before the scan stops.
                if (KA == TSBKeyExchangeAlgorithm.kaDH && Cert.PublicKeyAlgorithm == CertAlgorithmDH)
                {
                    FDHParams.Assign((TElKeyMaterial)Cert.KeyMaterial);
                    if (result)
                        break;
                }
                else
                {
                    // For DSA-signed exchanges, the DSA key material goes into FDSSParams for
                    // signing.
                    if (SA == TSBSignatureAlgorithm.saDSA && Cert.PublicKeyAlgorithm == CertAlgorithmDSA)
                    {
                        FDSSParams.Assign((TElKeyMaterial)Cert.KeyMaterial);
                        if (result)
                            break;
                    }
                    else
                    {
                        // For EC certificates used with the ECDH or ECDHE exchanges listed here,
                        // the EC key material goes into FECParams.
                        if ((Cert.PublicKeyAlgorithm == CertAlgorithmEC) &&
                            (KA == TSBKeyExchangeAlgorithm.kaECDH_ECDSA ||
                            KA == TSBKeyExchangeAlgorithm.kaECDHE_ECDSA ||
                            KA == TSBKeyExchangeAlgorithm.kaECDH_RSA ||
                            KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA ||
                            KA == TSBKeyExchangeAlgorithm.kaECDH_anon))
                        {
                            FECParams.Assign((TElKeyMaterial)Cert.KeyMaterial);
                            if (result)
                                break;
                        }
                        else
                        {
                            // RSA-based and SRP exchanges need no parameter copy; a match simply
                            // ends the scan.
                            if ((KA == TSBKeyExchangeAlgorithm.kaRSA ||
                                KA == TSBKeyExchangeAlgorithm.kaRSAPSK ||
                                KA == TSBKeyExchangeAlgorithm.kaSRP ||
                                KA == TSBKeyExchangeAlgorithm.kaDHE ||
                                KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA) && SA != TSBSignatureAlgorithm.saDSA)
                            {
                                if (result)
                                    break;
                            }
                        }
                    }
                }
            }

            // The return value is the outcome for the certificate the loop ended on.
            return result;
        }

        /// <summary>
        /// Performs the same selection as CheckForCertificatePresense, but over the keys exposed by
        /// a certificate-type handler. It has no server-name filter and no EC branch. Unlike the
        /// X.509 scan, kaSRP is treated here as certificate-less. FCertificateIndex receives the
        /// handler's key position, not a storage index.
        /// </summary>
        protected internal bool CheckForHandlerCertificatePresense(TElSSLCertificateTypeHandler TH, TSBKeyExchangeAlgorithm KA, TSBSignatureAlgorithm SA)
        {
            int i;

            int curIndex;
            bool result = false;

            // These anonymous and PSK exchanges are rejected under client authentication, as in
            // the X.509 scan.
            if ((KA == TSBKeyExchangeAlgorithm.kaDHanon || KA == TSBKeyExchangeAlgorithm.kaPSK ||
                KA == TSBKeyExchangeAlgorithm.kaDHEPSK || KA == TSBKeyExchangeAlgorithm.kaECDHE_PSK) && 
                FClientAuthentication)
            {
                return false;
            }

            // Certificate-less exchanges, now including SRP, succeed with FCertificateIndex set to
            // -1.
            if (KA == TSBKeyExchangeAlgorithm.kaDHanon || KA == TSBKeyExchangeAlgorithm.kaSRP || 
                KA == TSBKeyExchangeAlgorithm.kaPSK || KA == TSBKeyExchangeAlgorithm.kaNULL ||
                KA == TSBKeyExchangeAlgorithm.kaDHEPSK || KA == TSBKeyExchangeAlgorithm.kaECDHE_PSK)
            {
                FCertificateIndex = -1;
                return true;
            }

            // With no handler there are no keys to examine.
            if (TH == null)
                return false;

            // The handler's current key position is saved because the scan moves KeyIndex across
            // every key.
            curIndex = TH.KeyIndex;

            // The finally block restores KeyIndex even if a handler call throws, so the caller's
            // cursor is never left moved.
            try
            {
                for (i = 0; i <= TH.KeyCount - 1; i++)
                {
                    // Setting KeyIndex selects which key the following GetPublicKeyAlgorithm and
                    // GetKeyMaterial calls describe.
                    TH.KeyIndex = i;
                    // An RSA key matches RSA key transport or any RSA-signed exchange. A DSA key
                    // matches any DSA-signed exchange, and a DH key matches static DH. Example: KA
                    // = kaECDHE_RSA, SA = saRSA with an RSA key takes the first branch.
                    if ((TH.GetPublicKeyAlgorithm() == CertAlgorithmRSA && (KA == TSBKeyExchangeAlgorithm.kaRSA || KA == TSBKeyExchangeAlgorithm.kaRSAPSK)) ||
                        (TH.GetPublicKeyAlgorithm() == CertAlgorithmRSA && SA == TSBSignatureAlgorithm.saRSA))
                        result = true;
                    else if (TH.GetPublicKeyAlgorithm() == CertAlgorithmDSA && SA == TSBSignatureAlgorithm.saDSA)
                        result = true;
                    else if (TH.GetPublicKeyAlgorithm() == CertAlgorithmDH && KA == TSBKeyExchangeAlgorithm.kaDH)
                        result = true;
                    else
                        result = false;

                    // Only a matching key updates FCertificateIndex and the parameter objects.
                    if (result)
                    {
                        FCertificateIndex = i;
                        // Static DH copies the handler's DH key material into FDHParams and stops
                        // at this key.
                        if (KA == TSBKeyExchangeAlgorithm.kaDH && TH.GetPublicKeyAlgorithm() == CertAlgorithmDH)
                        {
                            FDHParams.Assign(TH.GetKeyMaterial());

                            break;
                        }
                        else
                        {
                            // DSA signing copies the DSA key material into FDSSParams and stops.
                            if (SA == TSBSignatureAlgorithm.saDSA && TH.GetPublicKeyAlgorithm() == CertAlgorithmDSA)
                            {
                                FDSSParams.Assign(TH.GetKeyMaterial());
                                break;
                            }
                            else
                            {
                                // RSA-style exchanges need no parameters, so a match just ends the
                                // loop.
                                if ((KA == TSBKeyExchangeAlgorithm.kaRSA || KA == TSBKeyExchangeAlgorithm.kaRSAPSK || KA == TSBKeyExchangeAlgorithm.kaSRP || KA == TSBKeyExchangeAlgorithm.kaDHE || KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA) && SA != TSBSignatureAlgorithm.saDSA)
                                {
                                    if (result)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // The caller's original key position is restored on every exit.
                TH.KeyIndex = curIndex;
            }

            return result;
        }

        /// <summary>
        /// Selects a raw public key from FKeyStorage for KA and SA instead of an X.509 certificate.
        /// Anonymous, PSK and NULL exchanges are handled as in the certificate scan.
        /// FCertificateIndex receives the position within FKeyStorage.
        /// </summary>
        protected internal bool CheckForRawKeyCertificatePresense(TSBKeyExchangeAlgorithm KA, TSBSignatureAlgorithm SA)
        {
            int i;
            TElKeyMaterial Cert;

            if ((KA == TSBKeyExchangeAlgorithm.kaDHanon || KA == TSBKeyExchangeAlgorithm.kaPSK ||
                    KA == TSBKeyExchangeAlgorithm.kaDHEPSK || KA == TSBKeyExchangeAlgorithm.kaECDHE_PSK) && FClientAuthentication)
            {
                return false;
            }
            if (KA == TSBKeyExchangeAlgorithm.kaDHanon || KA == TSBKeyExchangeAlgorithm.kaECDH_anon ||
                KA == TSBKeyExchangeAlgorithm.kaPSK || KA == TSBKeyExchangeAlgorithm.kaNULL ||
                KA == TSBKeyExchangeAlgorithm.kaDHEPSK || KA == TSBKeyExchangeAlgorithm.kaECDHE_PSK ||
                (KA == TSBKeyExchangeAlgorithm.kaNULL && SA == TSBSignatureAlgorithm.saNULL))
            {
                FCertificateIndex = -1;
                return true;
            }

            // With no key storage, nothing can be selected.
            if (FKeyStorage == null)
                return false;

            bool result = false;

            for (i = 0; i <= FKeyStorage.Count - 1; i++)
            {
                Cert = FKeyStorage[i];

                // Only RSA, DSA and EC key material is considered, and each must then report
                // PublicKey as true before its algorithm is checked.
                if (!((Cert is TElRSAKeyMaterial) || (Cert is TElDSAKeyMaterial) || (Cert is TElECKeyMaterial)))
                    continue;

                if (!((TElPublicKeyMaterial)Cert).PublicKey)
                    continue;

                bool certIsAppropriate;

                // An RSA key fits RSA key transport or any RSA-signed exchange, and a DSA key fits
                // any DSA-signed one. An EC or ECDSA key fits only ECDH_ECDSA or ECDHE_ECDSA.
                // Example: an EC key with KA = kaECDHE_RSA is not appropriate here.
                if (Cert.Algorithm == KeyAlgorithmRSA && ((KA == TSBKeyExchangeAlgorithm.kaRSA || KA == TSBKeyExchangeAlgorithm.kaRSAPSK) || SA == TSBSignatureAlgorithm.saRSA))
                    certIsAppropriate = true;
                
                else if (Cert.Algorithm == KeyAlgorithmDSA && SA == TSBSignatureAlgorithm.saDSA)
                    certIsAppropriate = true;
                
                else if ((Cert.Algorithm == KeyAlgorithmEC || Cert.Algorithm == KeyAlgorithmECDSA) && (KA == TSBKeyExchangeAlgorithm.kaECDH_ECDSA || KA == TSBKeyExchangeAlgorithm.kaECDHE_ECDSA))
                    certIsAppropriate = true;
                
                else
                    certIsAppropriate = false;


                // The result is overwritten per key. Since the loop stops at the first match, the
                // returned value is true exactly when some key matched.
                result = certIsAppropriate;

                // if we've selected the match, update state
                if (result)
                {
                    // This index refers to FKeyStorage, not FCertStorage.
                    FCertificateIndex = i;
                    if (KA == TSBKeyExchangeAlgorithm.kaDH && Cert.Algorithm == KeyAlgorithmDH)
                    {
                        FDHParams.Assign(Cert);
                    }
                    else
                    {
                        if (SA == TSBSignatureAlgorithm.saDSA && Cert.Algorithm == KeyAlgorithmDSA)
                        {
                            FDSSParams.Assign(Cert);
                            break;
                        }
                        else
                        {
                            // EC key material is copied into FECParams for the EC-based exchanges
                            // listed here.
                            if ((Cert.Algorithm == KeyAlgorithmEC || Cert.Algorithm == KeyAlgorithmECDSA) &&
                                (KA == TSBKeyExchangeAlgorithm.kaECDH_ECDSA || KA == TSBKeyExchangeAlgorithm.kaECDHE_ECDSA ||
                                KA == TSBKeyExchangeAlgorithm.kaECDH_RSA || KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA ||
                                KA == TSBKeyExchangeAlgorithm.kaECDH_anon))
                            {
                                FECParams.Assign((TElECKeyMaterial)Cert);
                                break;
                            }
                            else
                            {
                                if ((KA == TSBKeyExchangeAlgorithm.kaRSA ||
                                    KA == TSBKeyExchangeAlgorithm.kaRSAPSK ||
                                    KA == TSBKeyExchangeAlgorithm.kaSRP ||
                                    KA == TSBKeyExchangeAlgorithm.kaDHE ||
                                    KA == TSBKeyExchangeAlgorithm.kaECDHE_RSA) && SA != TSBSignatureAlgorithm.saDSA)
                                {
                                    if (result)
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                    continue;

                // Any match that did not break above still ends the scan here, so the first
                // appropriate key is always the one kept.
                break;
            }
            return result;
        }

        /// <summary>
        /// TLS 1.3 selection, where the signature scheme alone decides and no key-exchange argument
        /// is involved. The first certificate in storage order that has a private key, fits
        /// TLS13SigAlgorithm and, when a server name was sent, matches it becomes
        /// FCertificateIndex. No parameter objects are touched.
        /// </summary>
        protected internal bool CheckForCertificatePresence13(TElServerNameSSLExtension NameExt, int TLS13SigAlgorithm)
        {
            int i;
            TElX509Certificate Cert;
            bool result = false;

            // A missing storage returns false before FCertificateIndex is consulted.
            if (FCertStorage == null)
            {
                return result;
            }

            for (i = 0; i <= FCertStorage.Count - 1; i++)
            {
                Cert = FCertStorage[i];

                if (!Cert.PrivateKeyExists)
                    continue;

                bool matches;
                // RSA certificates cover the PKCS1 and RsaPssRsae codes, while RSA-PSS
                // certificates cover only the RsaPssPss codes. ECDSA codes also require the
                // certificate's curve OID to match. Example: a certificate on secp384r1 matches
                // TLS13SigEcdsaSecp384r1Sha384 but is skipped for TLS13SigEcdsaSecp256r1Sha256.
                // EdDSA certificates must match the Ed25519 or Ed448 algorithm exactly.
                if ((
                        Cert.PublicKeyAlgorithm == CertAlgorithmRSA &&
                        (TLS13SigAlgorithm == TLS13SigRsaPkcs1Sha1 ||
                        TLS13SigAlgorithm == TLS13SigRsaPkcs1Sha256 ||
                        TLS13SigAlgorithm == TLS13SigRsaPkcs1Sha384 ||
                        TLS13SigAlgorithm == TLS13SigRsaPkcs1Sha512 ||
                        TLS13SigAlgorithm == TLS13SigRsaPssRsaeSha256 ||
                        TLS13SigAlgorithm == TLS13SigRsaPssRsaeSha384 ||
                        TLS13SigAlgorithm == TLS13SigRsaPssRsaeSha512)) ||
                        (Cert.PublicKeyAlgorithm == CertAlgorithmRSAPSS &&
                        (TLS13SigAlgorithm == TLS13SigRsaPssPssSha256 ||
                        TLS13SigAlgorithm == TLS13SigRsaPssPssSha384 ||
                        TLS13SigAlgorithm == TLS13SigRsaPssPssSha512)) ||
                     (Cert.PublicKeyAlgorithmIdentifier is TElECAlgorithmIdentifier &&
                      ((TLS13SigAlgorithm == TLS13SigEcdsaSecp256r1Sha256 &&
                        SBUtils.__Global.CompareContent(((TElECAlgorithmIdentifier)Cert.PublicKeyAlgorithmIdentifier).Curve, SBConstants.__Global.SB_OID_EC_SECP256R1)) ||
                       (TLS13SigAlgorithm == TLS13SigEcdsaSecp384r1Sha384 &&
                        SBUtils.__Global.CompareContent(((TElECAlgorithmIdentifier)Cert.PublicKeyAlgorithmIdentifier).Curve, SBConstants.__Global.SB_OID_EC_SECP384R1)) ||
                       (TLS13SigAlgorithm == TLS13SigEcdsaSecp521r1Sha512 &&
                        SBUtils.__Global.CompareContent(((TElECAlgorithmIdentifier)Cert.PublicKeyAlgorithmIdentifier).Curve, SBConstants.__Global.SB_OID_EC_SECP521R1)))) ||
                      (Cert.PublicKeyAlgorithmIdentifier is TElEdDSAAlgorithmIdentifier &&
                        (TLS13SigAlgorithm == TLS13SigEd25519 && Cert.PublicKeyAlgorithm == CertAlgorithmEd25519 ||
                         TLS13SigAlgorithm == TLS13SigEd448 && Cert.PublicKeyAlgorithm == CertAlgorithmEd448))
                    )
                {
                    matches = true;
                }
                else
                {
                    matches = false;
                }

                if (!matches)
                {
                    continue;
                }

                // When the client named a server, an otherwise fitting certificate with a
                // different name is skipped and the scan goes on.
                if (NameExt != null)
                {
                    if (!CertMatchesServerName(Cert, NameExt))
                        continue;
                }
                FCertificateIndex = i;
                break;
            }
            // Success is read from FCertificateIndex after the loop rather than from a flag set
            // inside it.
            if (FCertificateIndex >= 0)
                result = true;

            return result;
        }

        /// <summary>
        /// Fills List with the selected certificate followed by its issuers found in FCertStorage,
        /// leaf first. FCertificateIndex must already point at a valid storage entry. A first pass
        /// maps each stored certificate to its stored issuer. A second pass measures issuer-chain
        /// lengths for certificates that have a private key and the same public-key algorithm as
        /// the selection, and returns false if none qualifies. For DH and DSA leaves, the key
        /// material is also copied into FCertDHParams or FDSSParams.
        /// </summary>
        protected internal bool GetCertificateChain(ArrayList List)
        {
            ArrayList List2;
            int RetIndex;
            int j, len, i, CurIndex;
            TElX509Certificate Cert, Issuer;

            // Get certificate which public key algorithm equals to the one of the selected

            int cryptAlg = FCertStorage[FCertificateIndex].PublicKeyAlgorithm;

            // List2[i] holds the issuer of FCertStorage[i] within the same storage, or null when
            // none is stored. Later walks follow these links instead of searching for issuers
            // again.
            List2 = new ArrayList();
            for (i = 0; i <= FCertStorage.Count - 1; i++)
            {
                CurIndex = FCertStorage.GetIssuerCertificate(FCertStorage[i]);
                if (CurIndex >= 0)
                {
                    List2.Add(FCertStorage[CurIndex]);
                }
                else
                {
                    List2.Add(null);
                }
            }

            // now get longest of them...
            len = 0;
            RetIndex = -1;
            // Here j counts certificates in the chain, including the starting one. Example: leaf,
            // intermediate and root, with no issuer recorded for the root, gives j = 3 after three
            // passes of the do loop.
            for (i = 0; i <= FCertStorage.Count - 1; i++)
            {
                if (!(FCertStorage[i].PrivateKeyExists && FCertStorage[i].PublicKeyAlgorithm == cryptAlg))
                    continue;

                j = 0;
                CurIndex = i;
                do
                {
                    Issuer = List2[CurIndex] as TElX509Certificate;
                    if (Issuer != null)
                    {
                        CurIndex = FCertStorage.IndexOf(Issuer);
                    }
                    else
                    {
                        CurIndex = -1;
                    }
                    j++;
                }
                while (Issuer != null);

                // A strictly greater test keeps the earliest certificate among chains of equal
                // length.
                if (j > len)
                {
                    len = j;
                    RetIndex = i;
                }
            }

            // False means no stored certificate with a private key shares the selected algorithm.
            if (RetIndex == -1 || len == 0)
            {
                return false;
            }

            // Output starts from the previously selected certificate, not from the longest chain
            // found above; the length pass only decides whether the method succeeds.
            RetIndex = FCertificateIndex;
            CurIndex = RetIndex;
            // List is cleared first, so it holds only this chain with the leaf at position 0.
            List.Clear();
            List.Add(FCertStorage[CurIndex]);
            // Each found issuer is appended and then becomes the next step, and the walk ends at
            // the first certificate with no stored issuer.
            do
            {
                Issuer = List2[CurIndex] as TElX509Certificate;
                if (Issuer != null)
                {
                    List.Add(Issuer);
                    CurIndex = FCertStorage.IndexOf(Issuer);
                }
                else
                {
                    CurIndex = -1;
                }
            }
            while (Issuer != null);

            // The selection stays on the certificate chosen earlier by name or signature scheme,
            // whose chain was built above.
            FCertificateIndex = RetIndex;

            // select appropriate parameters
            switch (FCertStorage[FCertificateIndex].PublicKeyAlgorithm)
            {
                // Only DH and DSA leaves copy parameters. DH goes into FCertDHParams rather than
                // FDHParams, and RSA, EC and other leaves leave the parameter objects unchanged.
                case CertAlgorithmDH:
                    Cert = FCertStorage[FCertificateIndex];
                    FCertDHParams.Assign(Cert.KeyMaterial);
                    break;

                case CertAlgorithmDSA:
                case CertAlgorithmDSASHA1:
                    Cert = FCertStorage[FCertificateIndex];
                    FDSSParams.Assign(Cert.KeyMaterial);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Replaces FLastChain with List's contents in order. The second argument to Add is true
        /// only for the first element, the leaf. Entries that are not TElX509Certificate reach Add
        /// as null through the as cast.
        /// </summary>
        protected internal void SaveCertificateChain(ArrayList List)
        {
            int i;

            FLastChain.Clear();
            for (i = 0; i <= List.Count - 1; i++)
            {
                FLastChain.Add(List[i] as TElX509Certificate, i == 0);
            }
        }

        /// <summary>
        /// Records a one-certificate chain, added with the same flag the leaf gets in
        /// SaveCertificateChain.
        /// </summary>
        protected internal void SaveCertificate(TElX509Certificate Cert)
        {
            FLastChain.Clear();
            FLastChain.Add(Cert, true);
        }

        //
        // RSA encryption and decryption routines
        // 
        protected internal bool DecryptRSA(TElX509Certificate Certificate, byte[] Buffer, int StartIndex, int Size, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize)
        {
            // Decrypts Size bytes of Buffer from StartIndex with the certificate's RSA key. It
            // copies the key material into a temporary TElRSAKeyMaterial and wraps it in a
            // TElRSAPublicKeyCrypto, and both are freed in finally blocks. A null certificate
            // gives false with OutSize 0. Exceptions go to DefaultExceptionHandler, which decides
            // whether to rethrow; otherwise the method returns false.
            TElRSAPublicKeyCrypto CO;
            TElRSAKeyMaterial KeyMaterial;

            if (Certificate == null)
            {
                OutSize = 0;
                return false;
            }

            try
            {
                // The certificate's key material is copied into a local object, so the
                // certificate's own key object is not attached to the crypto object.
                KeyMaterial = new TElRSAKeyMaterial(null);
                try
                {
                    KeyMaterial.Assign(Certificate.KeyMaterial);
                    CO = new TElRSAPublicKeyCrypto(null);
                    try
                    {
                        CO.KeyMaterial = KeyMaterial;
                        CO.Decrypt(Buffer, StartIndex, Size, ref OutBuffer, OutStartIndex, ref OutSize);

                        return true;
                    }
                    finally
                    {
                        // FreeAndNil takes a ref object, so the typed variable is routed through
                        // an object local and reassigned afterwards, as C# ref arguments require
                        // an exact type match.
                        object tmpObj = CO;
                        SBUtils.__Global.FreeAndNil(ref tmpObj);
                        CO = (TElRSAPublicKeyCrypto)tmpObj;
                    }
                }
                finally
                {
                    object tmpObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref tmpObj);
                    KeyMaterial = (TElRSAKeyMaterial)tmpObj;
                }
            }
            catch (Exception E)
            {
                // When the handler returns true the original exception is rethrown with its stack;
                // otherwise failure is reported as false.
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                return false;
            }
        }

        /// <summary>
        /// Works like DecryptRSA but takes key material directly, which suits keys selected from
        /// FKeyStorage rather than from certificates. A null key gives false with OutSize 0.
        /// </summary>
        protected internal bool DecryptRSAKey(TElKeyMaterial CertKeyMaterial, byte[] Buffer, int StartIndex, int Size, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize)
        {
            TElRSAPublicKeyCrypto CO;
            TElRSAKeyMaterial KeyMaterial;

            if (CertKeyMaterial == null)
            {
                OutSize = 0;
                return false;
            }

            try
            {
                KeyMaterial = new TElRSAKeyMaterial(null);
                try
                {
                    KeyMaterial.Assign(CertKeyMaterial);
                    CO = new TElRSAPublicKeyCrypto(null);
                    try
                    {
                        CO.KeyMaterial = KeyMaterial;
                        CO.Decrypt(Buffer, StartIndex, Size, ref OutBuffer, OutStartIndex, ref OutSize);

                        return true;
                    }
                    finally
                    {
                        object tmpObj = CO;
                        SBUtils.__Global.FreeAndNil(ref tmpObj);
                        CO = (TElRSAPublicKeyCrypto)tmpObj;
                    }
                }
                finally
                {
                    object tmpObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref tmpObj);
                    KeyMaterial = (TElRSAKeyMaterial)tmpObj;
                }
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                return false;
            }
        }

        /// <summary>
        /// Signs an already computed digest, since InputIsHash is set, with the certificate's RSA
        /// key. When FVersion is not 16, it uses the SSL3 crypto type without an algorithm prefix.
        /// When FVersion is 16, it uses PKCS1 with the algorithm prefix and FCertHashAlgorithm.
        /// There is no null guard, so a null Certificate raises an exception that goes through the
        /// same handler as other failures.
        /// </summary>
        protected internal bool SignRSA(TElX509Certificate Certificate, byte[] Buffer, int StartIndex, int Size, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize)
        {
            TElRSAPublicKeyCrypto CO;
            TElRSAKeyMaterial KeyMaterial;

            try
            {
                KeyMaterial = new TElRSAKeyMaterial(null);
                try
                {
                    KeyMaterial.Assign(Certificate.KeyMaterial);
                    CO = new TElRSAPublicKeyCrypto(null);
                    try
                    {
                        CO.KeyMaterial = KeyMaterial;
                        CO.InputIsHash = true;
                        if (FVersion != 16)
                        {
                            CO.UseAlgorithmPrefix = false;
                            CO.CryptoType = TSBRSAPublicKeyCryptoType.rsapktSSL3;
                        }
                        else
                        {
                            CO.UseAlgorithmPrefix = true;
                            CO.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
                            CO.HashAlgorithm = FCertHashAlgorithm;
                        }

                        CO.SignDetached(Buffer, StartIndex, Size, ref OutBuffer, OutStartIndex, ref OutSize);
                        return true;
                    }
                    finally
                    {
                        object tmpObj = CO;
                        SBUtils.__Global.FreeAndNil(ref tmpObj);
                        CO = (TElRSAPublicKeyCrypto)tmpObj;
                    }
                }
                finally
                {
                    object tmpObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref tmpObj);
                    KeyMaterial = (TElRSAKeyMaterial)tmpObj;
                }

            }
            catch (Exception E)
            {

                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                return false;
            }
        }

        /// <summary>
        /// Works like SignRSA but takes key material directly and uses parameterless constructors.
        /// FCertHashAlgorithm is set before the version check, so it applies in both branches.
        /// </summary>
        protected internal bool SignRSAKey(TElKeyMaterial CertKeyMaterial, byte[] Buffer, int StartIndex, int Size, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize)
        {
            TElRSAPublicKeyCrypto CO;
            TElRSAKeyMaterial KeyMaterial;

            try
            {
                KeyMaterial = new TElRSAKeyMaterial();
                try
                {
                    KeyMaterial.Assign(CertKeyMaterial);
                    CO = new TElRSAPublicKeyCrypto();
                    try
                    {
                        CO.KeyMaterial = KeyMaterial;
                        CO.InputIsHash = true;
                        CO.HashAlgorithm = FCertHashAlgorithm;
                        if (FVersion != 16)
                        {
                            CO.UseAlgorithmPrefix = false;
                            CO.CryptoType = TSBRSAPublicKeyCryptoType.rsapktSSL3;
                        }
                        else
                        {
                            CO.UseAlgorithmPrefix = true;
                            CO.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
                            CO.HashAlgorithm = FCertHashAlgorithm;
                        }
                        CO.SignDetached(Buffer, StartIndex, Size, ref OutBuffer, OutStartIndex, ref OutSize);
                        return true;
                    }
                    finally
                    {
                        object tmpObj = CO;
                        SBUtils.__Global.FreeAndNil(ref tmpObj);
                        CO = (TElRSAPublicKeyCrypto)tmpObj;
                    }
                }
                finally
                {
                    object tmpObj = KeyMaterial;
                    SBUtils.__Global.FreeAndNil(ref tmpObj);
                    KeyMaterial = (TElRSAKeyMaterial)tmpObj;
                }

            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                    throw;
                return false;
            }
        }

        /// <summary>
        /// Performs a linear lookup of CS in the global TLS1Suites table and converts the digest
        /// stored at the same index in TLS1SuitesDigests. Only indices 0 through 237, i.e. 238
        /// entries, are searched. 0x7fff is returned when CS is not among them.
        /// </summary>
        protected internal int TLS1GetHashAlgorithmFromCipherSuite(short CS)
        {
            int i;
            int result = 0x7fff;

            for (i = 0; i <= 237; i++)
            {
                if (SBSSLServer.__Global.TLS1Suites[i] == CS)
                {
                    result = SBSSLCommon.__Global.ConvertSSLDigestAlgorithm(SBSSLServer.__Global.TLS1SuitesDigests[i]);
                    break;
                }
            }
            return result;
        }

        // methods for DH cipher suites
        protected internal void GenerateDHPrivateAndPublicValues(TElDHKeyMaterial KeyMaterial, int BitsHint)
        {
            // The flag is set before Generate, which receives BitsHint unchanged; the caller's key
            // material object is modified in place.
            KeyMaterial.PreserveGroupParameters = true;
            KeyMaterial.Generate(BitsHint);
        }

        /// <summary>
        /// Asks the FOnKeyNeeded handler for the key belonging to Identity, and the handler may
        /// also change CipherSuite. The result is a separate copy of the returned bytes. When no
        /// handler is set, or it leaves the key null or empty, a zero-length result is returned
        /// instead.
        /// </summary>
        protected internal byte[] RequestKey(byte[] Identity, ref int CipherSuite)
        {
            byte[] Key = null;
            // Key starts at zero length, so a handler that does not assign it yields the empty
            // result.
            SBUtils.__Global.SetLength(ref Key, 0);
            if (FOnKeyNeeded != null)
            {
                FOnKeyNeeded(this, Identity, ref Key, ref CipherSuite);
            }
            byte[] Result = null;
            // A length of 0 is used when Key is null, so a null from the handler takes the empty
            // branch.
            if ((Key != null ? Key.Length : 0) > 0)
            {
                SBUtils.__Global.SetLength(ref Result, (Key != null ? Key.Length : 0));
                SBUtils.__Global.SBMove(Key, 0, Result, 0, (Result != null ? Result.Length : 0));
            }
            else
            {
                SBUtils.__Global.SetLength(ref Result, 0);
            }
            Key = null;
            return Result;
        }

        /// <summary>
        /// Renegotiation is allowed by default. When FOnRenegotiationStart is assigned, it receives
        /// Safe and can set Allow to false to refuse.
        /// </summary>
        protected internal bool DoRenegotiationStart(bool Safe)
        {
            bool Allow = true;
            if (FOnRenegotiationStart != null)
            {
                FOnRenegotiationStart(this, Safe, ref Allow);
            }
            bool Result = Allow;
            return Result;
        }

        /// <summary>
        /// Read-only property; indicates the certificate chain passed to the server during SSL handshake.
        /// </summary>
        protected internal TElX509CertificateChain Chain
        {
            get
            {
                return FChain;
            }

        }

        /// <summary>
        /// Sets up the certificate storage which holds the server's certificate for Server Authentication.
        /// </summary>
        /// <param name="Storage">The custom certificate storage.</param>
        protected internal void SetCertStorage(TElCustomCertStorage Storage)
        {
            // Only the reference is stored. CheckForCertificatePresense and
            // CheckForCertificatePresence13 return false while it is null, and GetCertificateChain
            // reads it by index.
            FCertStorage = Storage;
        }

        /// <summary>
        /// Sets the server's private key storage.
        /// </summary>
        /// <param name="Storage">The private key (potentially, the whole chain) storage.</param>
        protected internal void SetKeyStorage(TElKeyMaterialStorage Storage)
        {
            // Only the reference is stored, and CheckForRawKeyCertificatePresense returns false
            // while it is null.
            FKeyStorage = Storage;
        }

        /// <summary>
        /// Sets the session pool used for session resumption.
        /// </summary>
        /// <param name="SessionPool">New session pool.</param>
        protected internal void SetSessionPool(TElSessionPool SessionPool)
        {
            FSessionPool = SessionPool;
        }

        /// <summary>
        /// Sets up the certificate storage which holds the trusted authorities.
        /// </summary>
        /// <param name="Storage">The certificate storage.</param>
        protected internal void SetClientCertStorage(TElCustomCertStorage Storage)
        {
            FClientCertStorage = Storage;
        }
    }
}
