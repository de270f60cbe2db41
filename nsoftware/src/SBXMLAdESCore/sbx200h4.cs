/*
 * Builds and configures an XAdES signer from settings held in this object, and collects what the
 * signer and its HTTPS connection report during signing. A signer is first attached with a(bool)
 * or a(TElXAdESSigner, string), and b(hashAlgorithm) then copies every stored setting (version,
 * form, policy, production place, roles, IDs, timestamp client) into it and hooks its events, so b
 * must not run while signer is null. During signing, the validation callbacks fill
 * chainValidationResult, chainValidationDetails and chainValidationLog, which i() resets. The
 * store callbacks pass certificates, CRLs and OCSP responses with their URIs to the registered
 * handlers. The TLS callbacks on httpClient let a handler accept or reject the server certificate
 * and supply the client certificate chain, and a9() releases the owned objects.
 */
using System;
using System.Runtime.CompilerServices;
using SBArrayUtils;
using SBASN1Tree;
using SBBaseClasses;
using SBCRL;
using SBCertValidator;
using SBCustomCertStorage;
using SBHTTPSClient;
using SBHTTPTSPClient;
using SBOCSPClient;
using SBSimpleSSL;
using SBSSLClient;
using SBStrUtils;
using SBTSPClient;
using SBUtils;
using SBX509;
using SBXMLAdES;
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLSec;
using SBXMLUtils;

namespace SBXMLAdESCore
{
    /// <summary>
    /// Keeps signing settings between calls, wires signer and TLS events to handler delegates, and
    /// records validation outcomes. The accessor methods near the end expose these fields one by
    /// one.
    /// </summary>
    public class sbx200h4 : sbx200h5
    {
        #region properties

        /// <summary>
        /// Multicast delegate built by a(sbx200h9) and b(sbx200h9); it is null until a handler is
        /// added, so callers check for null before invoking it.
        /// </summary>
        protected sbx200h9 storeCertificateHandler;

        protected sbx200ia storeCrlHandler;

        protected sbx200ib storeOcspResponseHandler;

        protected sbx200ic tlsCertificateValidateHandler;

        /// <summary>
        /// Signer that b(hashAlgorithm) configures; it is either created by a(bool) or supplied
        /// from outside, and ownsSigner records which.
        /// </summary>
        protected TElXAdESSigner signer;

        /// <summary>
        /// When true, a9, m, a(bool) and a(TElXAdESSigner, string) pass the current signer through
        /// sbx200hu.a before dropping it; when false the signer is left alone for its creator to
        /// handle.
        /// </summary>
        protected bool ownsSigner;

        protected TElHTTPSClient httpClient;

        protected TElHTTPTSPClient tspClient;

        /// <summary>
        /// Created lazily in b only when a claimed role is set, because FillClaimedRoles needs a
        /// document to parse and build XML nodes.
        /// </summary>
        protected TElXMLDOMDocument xmlDocument;

        /// <summary>
        /// Holds the signing certificate and its chain as filled by a(sbx200v, sbx200t), and is
        /// handed to the signer as SigningCertificates in b.
        /// </summary>
        protected TElMemoryCertStorage signingCertificates;

        protected short xadesVersion;

        protected short xadesForm;

        /// <summary>
        /// Overwritten by each signer validation callback, so after signing it reflects the most
        /// recent validation; i() sets it back to 3.
        /// </summary>
        protected int chainValidationResult;

        protected int chainValidationDetails;

        /// <summary>
        /// Grows by appending each validator's log text, so several validations in one signing all
        /// stay in it until i() empties it.
        /// </summary>
        protected string chainValidationLog;

        /// <summary>
        /// Object this class owns for the TLS client chain; SetTLSClientChain loads caller chains
        /// into it instead of keeping the caller's object.
        /// </summary>
        protected sbx200t tlsClientChainStorage;

        /// <summary>
        /// Either points at tlsClientChainStorage or is null; null makes the TLS callbacks clear
        /// the client certificate storage.
        /// </summary>
        protected sbx200t tlsClientChain;

        /// <summary>
        /// Receives the server certificate each time a TLS validation callback runs.
        /// </summary>
        protected sbx200t tlsServerChain;

        protected TElMemoryCertStorage tlsClientCertStorage;

        protected sbx200bi tlsSettings;

        /// <summary>
        /// Used as the signing time unless sbx200hu.c reports true for it, in which case b takes
        /// the current UTC time.
        /// </summary>
        protected DateTime claimedSigningTime;

        protected string timestampServer;

        protected bool ignoreTimestampFailure;

        protected bool forceCompleteChainValidation;

        protected string productionPlace;

        protected string policyIdentifier;

        protected byte[] policyHash;

        protected string policyHashAlgorithm;

        protected string policyUri;

        protected string policyExplicitText;

        /// <summary>
        /// Non-empty array alone is enough for b to add a user notice policy qualifier, even with
        /// no text or organization.
        /// </summary>
        protected int[] policyNoticeNumbers;

        protected string policyNoticeOrganization;

        protected string claimedRoleText;

        /// <summary>
        /// Raw XML for signer roles; FillClaimedRoles takes ClaimedRole elements from it or,
        /// failing that, wraps the whole string as one role.
        /// </summary>
        protected string claimedRoleXml;

        /// <summary>
        /// Template that b clones into each signature only when it is not empty; the original stays
        /// here for reuse.
        /// </summary>
        protected TElXMLDataObjectFormat dataObjectFormat;

        protected string xadesPrefix;

        protected string xadesV141Prefix;

        protected string signedPropertiesId;

        protected string signedSignaturePropertiesId;

        protected string qualifyingPropertiesId;

        #endregion

        #region internal methods

        /// <summary>
        /// Converts the stored short form value to int through sbx200h6.c; SetXAdESFormValue goes
        /// the other way through sbx200h6.b.
        /// </summary>
        protected int GetXAdESFormValue()
        {
            int result;
            result = sbx200h6.c(xadesForm);
            return result;
        }

        /// <summary>
        /// Version conversion mirrors the form one, using sbx200h6.d to read and sbx200h6.c to
        /// store.
        /// </summary>
        protected int GetXAdESVersionValue()
        {
            int result;
            result = sbx200h6.d(xadesVersion);
            return result;
        }

        protected void SetXAdESFormValue(int value)
        {
            xadesForm = sbx200h6.b(value);
        }

        protected void SetXAdESVersionValue(int value)
        {
            xadesVersion = sbx200h6.c(value);
        }

        /// <summary>
        /// Exposes claimedSigningTime as a string via sbx200hu.b; the setter parses back with
        /// sbx200hu.s.
        /// </summary>
        protected string GetClaimedSigningTimeString()
        {
            string result;
            result = sbx200hu.b(claimedSigningTime);
            return result;
        }

        protected void SetClaimedSigningTimeString(string value)
        {
            claimedSigningTime = sbx200hu.s(value);
        }

        /// <summary>
        /// The policy hash is not stored as given but as the result of sbx200hu.a on the incoming
        /// bytes.
        /// </summary>
        protected void SetPolicyHashBytes(byte[] value)
        {
            policyHash = sbx200hu.a(value);
        }

        /// <summary>
        /// When set, this returns tlsClientChainStorage rather than any object a caller passed to
        /// the setter.
        /// </summary>
        protected sbx200t GetTLSClientChain()
        {
            sbx200t result;
            result = tlsClientChain;
            return result;
        }

        /// <summary>
        /// The identity check makes passing the current value a no-op, which matters because after
        /// a non-null set tlsClientChain is the storage object itself, and loading the storage into
        /// itself is skipped. A non-null value is handed to tlsClientChainStorage.a and the field
        /// then points at that storage; null clears the storage and sets the field to null.
        /// </summary>
        protected void SetTLSClientChain(sbx200t value)
        {
            if (value != tlsClientChain) {
                if (value != null) {
                    tlsClientChainStorage.a(value);
                    tlsClientChain = tlsClientChainStorage;
                } else {
                    tlsClientChainStorage.Clear();
                    tlsClientChain = null;
                }
            }
        }

        protected sbx200t GetTLSServerChain()
        {
            sbx200t result;
            result = tlsServerChain;
            return result;
        }

        /// <summary>
        /// Adds claimed roles to the given list from two sources: the plain text, if any, as one
        /// text role, and then the XML string. It uses signer.XAdESVersion and xmlDocument, so b
        /// sets up the signer and creates the document before calling it.
        /// </summary>
        protected void FillClaimedRoles(TElXMLClaimedRolesList roles)
        {
            if (!SBStrUtils.__Global.StringIsEmpty(claimedRoleText))
                roles.AddText(signer.XAdESVersion,xmlDocument,claimedRoleText);
            if (!SBStrUtils.__Global.StringIsEmpty(claimedRoleXml)) {
                TElXMLDOMNodeList nodes;
                TElXMLDOMNode node;
                TElXMLClaimedRole role;
                int index;
                bool added;
                added = false;
                // A null result skips the loop entirely, which leaves added false and sends the
                // XML to the fallback below.
                nodes = SBXMLUtils.__Global.ParseNodeListFromXMLString(claimedRoleXml,xmlDocument);
                int limit;
                object temp;
                if (nodes != null) {
                    try {
                        // Loop runs from 0 to Length - 1 and is skipped when the list is empty;
                        // for 3 nodes limit becomes 2, then 3 after the increment, and the
                        // do-while visits indices 0, 1 and 2.
                        limit = nodes.Length - 1;
                        index = 0;
                        if (index <= limit) {
                            limit++;
                            do {
                                node = nodes.get_ItemDefault(index);
                                // Only element nodes (type 1) whose local name is ClaimedRole
                                // become roles; text, comments and other elements are passed over.
                                if ((node.NodeType == 1) && (node.LocalName == "ClaimedRole")) {
                                    role = new TElXMLClaimedRole(signer.XAdESVersion);
                                    try {
                                        // A deep clone is stored so the role does not keep the
                                        // node that belongs to the parsed list released in the
                                        // finally block.
                                        role.Value = node.CloneNode(true);
                                        roles.Add(role);
                                        added = true;
                                    } catch (Exception) {
                                        temp = role;
                                        sbx200hu.a(ref temp);
                                        role = (TElXMLClaimedRole)temp;
                                        throw;
                                    }
                                }
                                index++;
                            } while (index != limit);
                        }
                    } finally {
                        // Runs on both normal and exception paths so the parsed node list is
                        // always passed to sbx200hu.a once the loop is done.
                        temp = nodes;
                        sbx200hu.a(ref temp);
                        nodes = (TElXMLDOMNodeList)temp;
                    }
                }
                // Fallback when no ClaimedRole element was found: the whole XML string becomes the
                // inner XML of a new element named temp, added as one role.
                if (!added) {
                    role = new TElXMLClaimedRole(signer.XAdESVersion);
                    try {
                        role.Value = xmlDocument.CreateElement("temp");
                        (role.Value as TElXMLDOMElement).InnerXML = claimedRoleXml;
                        roles.Add(role);
                    } catch (Exception) {
                        temp = role;
                        sbx200hu.a(ref temp);
                        role = (TElXMLClaimedRole)temp;
                        throw;
                    }
                }
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Called by the signer before it validates a certificate; it passes the validator and
        /// base-class settings to sbx200h2.a and then the validator to chu.a, which pairs with
        /// chu.b in OnSignerAfterCertificateValidate.
        /// </summary>
        protected void OnSignerBeforeCertificateValidate(object sender, TElX509Certificate certificate, TElX509CertificateValidator validator)
        {
            sbx200h4 self = this;
            sbx200h2.a(validator,cho,self.cd(),self.ce(),self.cb(),chi,chk,chl,chm,chj);
            chu.a(validator);
        }

        protected void OnSignerAfterCertificateValidate(object sender, TElX509Certificate certificate, TElX509CertificateValidator validator, TSBCertificateValidity validity, int reason)
        {
            // Appends rather than replaces, so logs from every certificate validated in one
            // signing accumulate until i() is called.
            chainValidationLog = chainValidationLog + validator.InternalLogger.Log.Text;
            chainValidationResult = sbx200h2.a(validity);
            chainValidationDetails = sbx200h2.q(reason);
            chu.b(validator);
        }

        /// <summary>
        /// Handles certificate checks on httpClient when no validator-based path decides them. Only
        /// the leaf certificate is judged: one with no chain, or the first in its chain, goes
        /// through the handler; every other certificate in the chain is marked cvOk so that only
        /// the leaf's result counts.
        /// </summary>
        protected void OnTlsCertificateValidate(object sender, TElX509Certificate certificate, ref TSBCertificateValidity validity, ref int reason)
        {
            // Events from any sender that is not a TElCustomSimpleSSLClient leave validity and
            // reason unchanged.
            if (!(sender is TElCustomSimpleSSLClient))
                return;
            bool isValid;
            bool[] accept;
            TElCustomSimpleSSLClient client = sender as TElCustomSimpleSSLClient;
            // Records whether the server asked for a client certificate before the decision is
            // made.
            tlsSettings.afp = client.ConnectionInfo.ClientAuthRequested;
            if ((certificate.Chain != null ? certificate.Chain[0].Equals(certificate) : true)) {
                sbx200h3.a(certificate,tlsServerChain,true);
                isValid = validity == TSBCertificateValidity.cvOk;
                // The decision is passed as an array so the handler can change it in place, and
                // the value read back from that same array decides validity.
                accept = sbx200hu.a(isValid);
                if (tlsCertificateValidateHandler != null)
                    tlsCertificateValidateHandler(client.RemoteHost,client.RemoteIP,accept);
                if (sbx200hu.a(accept)) {
                    validity = TSBCertificateValidity.cvOk;
                    // On acceptance the client certificate storage is refilled from
                    // tlsClientChain, or emptied when no chain is set, and assigned to the
                    // connection so it can be offered to the server.
                    if (tlsClientChain != null)
                        sbx200h3.a(tlsClientChain,tlsClientCertStorage,true);
                    else
                        tlsClientCertStorage.Clear();
                    client.ClientCertStorage = tlsClientCertStorage;
                } else
                    validity = TSBCertificateValidity.cvInvalid;
            } else
                validity = TSBCertificateValidity.cvOk;
        }

        /// <summary>
        /// Pairs with the chu.b call at the end of OnTlsCertValidatorFinished, mirroring how the
        /// signer validation callbacks are paired.
        /// </summary>
        protected void OnTlsCertValidatorPrepared(object sender, ref TElX509CertificateValidator validator, TElX509Certificate certificate)
        {
            chu.a(validator);
        }

        /// <summary>
        /// Runs after the TLS validator finishes: it appends the validator log to tlsSettings
        /// through e and bk, stores the result and details through l and m, and copies the
        /// certificate into tlsServerChain. The handler is asked to accept or reject only when
        /// self.ch().av() is true; otherwise validity stays as the validator left it.
        /// </summary>
        protected void OnTlsCertValidatorFinished(object sender, TElX509CertificateValidator validator, TElX509Certificate certificate, ref TSBCertificateValidity validity, ref int reason)
        {
            sbx200h4 self = this;
            if (!(sender is TElCustomSimpleSSLClient))
                return;
            bool[] accept;
            TElCustomSimpleSSLClient client = sender as TElCustomSimpleSSLClient;
            // Concatenates the existing bk() text with this validator's log, so logs from
            // successive TLS validations build up.
            tlsSettings.e(tlsSettings.bk() + validator.InternalLogger.Log.Text);
            tlsSettings.l(sbx200h2.a(validity));
            tlsSettings.m(sbx200h2.q(reason));
            tlsSettings.afp = client.ConnectionInfo.ClientAuthRequested;
            sbx200h3.a(certificate,tlsServerChain,true);
            if (self.ch().av()) {
                if (validity == TSBCertificateValidity.cvOk)
                    accept = sbx200hu.a(true);
                else
                    accept = sbx200hu.a(false);
                if (tlsCertificateValidateHandler != null)
                    tlsCertificateValidateHandler(client.RemoteHost,client.RemoteIP,accept);
                if (sbx200hu.a(accept)) {
                    validity = TSBCertificateValidity.cvOk;
                    if (tlsClientChain != null)
                        sbx200h3.a(tlsClientChain,tlsClientCertStorage,true);
                    else
                        tlsClientCertStorage.Clear();
                    client.ClientCertStorage = tlsClientCertStorage;
                } else
                    validity = TSBCertificateValidity.cvInvalid;
            }
            // Reached on every path past the sender check, whether or not the handler decision was
            // made.
            chu.b(validator);
        }

        /// <summary>
        /// Gives the handler the DER bytes of a certificate the signer wants to store, along with
        /// its URI split by sbx200hu.o into an array. The ref uri is rebuilt from that same array
        /// after the handler returns, so changes the handler makes to its elements reach the
        /// signer.
        /// </summary>
        protected void OnSignerStoreCertificate(object sender, TElX509Certificate certificate, ref string uri)
        {
            if (certificate == null)
                return;
            byte[] data;
            string[] uris;
            data = certificate.CertificateBinary;
            uris = sbx200hu.o(uri);
            if (storeCertificateHandler != null)
                storeCertificateHandler(data,uris);
            uri = sbx200hu.a(uris);
        }

        protected void OnSignerStoreCRL(object sender, TElAbstractCRL crl, ref string uri)
        {
            // A null CRL returns at once and leaves uri unchanged, like the certificate and OCSP
            // variants.
            if (crl == null)
                return;
            byte[] data;
            string[] uris;
            data = crl.SaveToBuffer();
            uris = sbx200hu.o(uri);
            if (storeCrlHandler != null)
                storeCrlHandler(data,uris);
            uri = sbx200hu.a(uris);
        }

        protected void OnSignerStoreOCSPResponse(object sender, TElOCSPResponse response, ref string uri)
        {
            byte[] data = null;
            string[] uris;
            if (response == null)
                return;
            // Save is called twice: the first call starts with a null buffer and size 0, and the
            // size it leaves is used to grow the buffer before the second call writes into it; the
            // final SetLength trims data to the size from the second call.
            int size = 0;
            response.Save(ref data,0,ref size);
            SBUtils.__Global.SetLength(ref data, size);
            response.Save(ref data,0,ref size);
            SBUtils.__Global.SetLength(ref data, size);
            uris = sbx200hu.o(uri);
            if (storeOcspResponseHandler != null)
                storeOcspResponseHandler(data,uris);
            uri = sbx200hu.a(uris);
        }

        #endregion

        /// <summary>
        /// Sets defaults: no signer, a TSP client that uses the HTTPS client created here, whose
        /// certificate events are routed to this object, empty strings for the optional settings,
        /// and validation state equal to what i() sets. The chain and storage objects created here
        /// stay in place for the object's lifetime and are released in a9.
        /// </summary>
        public sbx200h4()
        {
            signer = null;
            ownsSigner = false;
            tspClient = new TElHTTPTSPClient();
            httpClient = new TElHTTPSClient();
            httpClient.OnCertificateValidate += new TSBCertificateValidateEvent(OnTlsCertificateValidate);
            httpClient.OnCertValidatorPrepared += new TSBSSLCertValidatorPreparedEvent(OnTlsCertValidatorPrepared);
            httpClient.OnCertValidatorFinished += new TSBSSLCertValidatorFinishedEvent(OnTlsCertValidatorFinished);
            tspClient.HTTPClient = httpClient;
            // Fixed hash algorithm value for timestamp requests; b does not change it.
            tspClient.HashAlgorithm = 28932;
            xmlDocument = null;
            signingCertificates = new TElMemoryCertStorage(null);
            xadesVersion = 3;
            xadesForm = 2;
            chainValidationResult = 3;
            chainValidationDetails = 0;
            chainValidationLog = "";
            tlsClientChainStorage = new sbx200t();
            tlsClientChain = tlsClientChainStorage;
            tlsServerChain = new sbx200t();
            tlsClientCertStorage = new TElMemoryCertStorage(null);
            tlsSettings = new sbx200bi();
            timestampServer = "";
            ignoreTimestampFailure = false;
            forceCompleteChainValidation = true;
            xadesPrefix = "xades";
            xadesV141Prefix = "xadesv141";
            signedPropertiesId = "";
            signedSignaturePropertiesId = "";
            qualifyingPropertiesId = "";
            productionPlace = "";
            policyIdentifier = "";
            policyHash = sbx200hu.g();
            policyHashAlgorithm = "";
            policyUri = "";
            policyExplicitText = "";
            policyNoticeNumbers = new int[0];
            claimedRoleText = "";
            claimedRoleXml = "";
            // Template created with version 3, matching the default xadesVersion set above.
            dataObjectFormat = new TElXMLDataObjectFormat((short)3);
        }

        /// <summary>
        /// Releases everything this object holds by passing each field through sbx200hu.a and
        /// writing the result back, then calls the base a9. The signer is passed only when owned,
        /// but the field is cleared in both cases.
        /// </summary>
        public override void a9()
        {
            object temp;
            if (ownsSigner) {
                temp = signer;
                sbx200hu.a(ref temp);
                signer = (TElXAdESSigner)temp;
            }
            signer = null;
            temp = dataObjectFormat;
            sbx200hu.a(ref temp);
            dataObjectFormat = (TElXMLDataObjectFormat)temp;
            temp = tlsClientChainStorage;
            sbx200hu.a(ref temp);
            tlsClientChainStorage = (sbx200t)temp;
            temp = tlsServerChain;
            sbx200hu.a(ref temp);
            tlsServerChain = (sbx200t)temp;
            temp = tlsClientCertStorage;
            sbx200hu.a(ref temp);
            tlsClientCertStorage = (TElMemoryCertStorage)temp;
            temp = tlsSettings;
            sbx200hu.a(ref temp);
            tlsSettings = (sbx200bi)temp;
            temp = xmlDocument;
            sbx200hu.a(ref temp);
            xmlDocument = (TElXMLDOMDocument)temp;
            temp = tspClient;
            sbx200hu.a(ref temp);
            tspClient = (TElHTTPTSPClient)temp;
            temp = httpClient;
            sbx200hu.a(ref temp);
            httpClient = (TElHTTPSClient)temp;
            temp = signingCertificates;
            sbx200hu.a(ref temp);
            signingCertificates = (TElMemoryCertStorage)temp;
            base.a9();
        }

        /// <summary>
        /// Resets the validation result, details and log to their constructor values; b calls it
        /// before each signing and m calls it on detach.
        /// </summary>
        public void i()
        {
            chainValidationLog = "";
            chainValidationResult = 3;
            chainValidationDetails = 0;
        }

        /// <summary>
        /// Replaces the contents of signingCertificates: the certificate from bj() first, if
        /// present, then the certificates of chain through sbx200h3.a. Passing a null certificate
        /// leaves only the chain.
        /// </summary>
        public void a(sbx200v certificate, sbx200t chain)
        {
            signingCertificates.Clear();
            if (certificate != null && certificate.bj() != null)
                signingCertificates.Add((TElX509Certificate)certificate.bj(),false);
            sbx200h3.a(chain,signingCertificates,false,false);
        }

        /// <summary>
        /// Creates a new signer and makes it current, first releasing the old one if this object
        /// owned it. With ownsNewSigner false the returned signer is never passed through
        /// sbx200hu.a here, so the caller keeps responsibility for it.
        /// </summary>
        public TElXAdESSigner a(bool ownsNewSigner = true)
        {
            object temp;
            if (ownsSigner) {
                temp = signer;
                sbx200hu.a(ref temp);
                signer = (TElXAdESSigner)temp;
            }
            ownsSigner = ownsNewSigner;
            signer = new TElXAdESSigner(null);
            TElXAdESSigner result = signer;
            return result;
        }

        /// <summary>
        /// Drops the current signer, releasing it only if owned, clears ownership and resets
        /// validation state, leaving b unusable until a signer is attached again.
        /// </summary>
        public void m()
        {
            sbx200h4 self = this;
            if (ownsSigner) {
                object temp = signer;
                sbx200hu.a(ref temp);
                signer = (TElXAdESSigner)temp;
            }
            signer = null;
            ownsSigner = false;
            self.i();
        }

        /// <summary>
        /// Copies all settings into the current signer and hooks its events; signer must already be
        /// set by a(bool) or a(TElXAdESSigner, string). The same digest method, taken from
        /// hashAlgorithm, is used for the SignedProperties reference and for the signing
        /// certificate digests.
        /// </summary>
        public void b(string hashAlgorithm)
        {
            sbx200h4 self = this;
            self.i();
            signer.XAdESVersion = xadesVersion;
            signer.OfflineMode = chp;
            signer.GracePeriod = chn;
            signer.SignedPropertiesReferenceDigestMethod = SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(hashAlgorithm));
            signer.SigningCertificatesDigestMethod = signer.SignedPropertiesReferenceDigestMethod;
            signer.SigningCertificates = signingCertificates;
            signer.ForceCompleteChainValidation = forceCompleteChainValidation;
            signer.OnBeforeCertificateValidate += new TSBXAdESBeforeCertificateValidateEvent(OnSignerBeforeCertificateValidate);
            signer.OnAfterCertificateValidate += new TSBXAdESAfterCertificateValidateEvent(OnSignerAfterCertificateValidate);
            signer.OnStoreCertificate += new TSBXAdESStoreCertificateEvent(OnSignerStoreCertificate);
            signer.OnStoreCRL += new TSBXAdESStoreCRLEvent(OnSignerStoreCRL);
            signer.OnStoreOCSPResponse += new TSBXAdESStoreOCSPResponseEvent(OnSignerStoreOCSPResponse);
            // Timestamping is enabled only when the timestamp server passes the sbx200hu.u check
            // and the form is at least 4 by XAdESFormGreaterOrEqual; otherwise any TSP client on
            // the signer is removed.
            if (!sbx200hu.u(timestampServer) && SBXMLAdES.__Global.XAdESFormGreaterOrEqual(xadesForm,4)) {
                self.n();
                signer.TSPClient = tspClient;
            } else
                signer.TSPClient = null;
            // Included starts from 0 and gains one bit per optional property: 8 or 2 for
            // production place, 4 or 1 for claimed roles, the higher value in each pair on
            // extended forms. For example, an extended form with both set gives 8 | 4 = 12, a
            // plain form gives 2 | 1 = 3.
            signer.Included = 0;
            int included;
            if (!SBStrUtils.__Global.StringIsEmpty(productionPlace)) {
                included = signer.Included;
                if (SBXMLAdES.__Global.IsExtendedXAdESForm(xadesForm)) {
                    included = included | 8;
                    signer.ProductionPlaceV2.LoadFromDNString(productionPlace);
                } else {
                    included = included | 2;
                    signer.ProductionPlace.LoadFromDNString(productionPlace);
                }
                signer.Included = included;
            }
            signer.PolicyId.SigPolicyId.Identifier = policyIdentifier;
            bool hasPolicyHash;
            // The policy hash is written only when both an algorithm name and at least one hash
            // byte are present; a hash with no algorithm is ignored.
            if (!SBStrUtils.__Global.StringIsEmpty(policyHashAlgorithm)) {
                byte[] hashBytes = policyHash;
                int hashLength;
                if (hashBytes != null)
                    hashLength = hashBytes.Length;
                else
                    hashLength = 0;
                hasPolicyHash = hashLength > 0;
            } else
                hasPolicyHash = false;
            if (hasPolicyHash) {
                // The hash is cloned so later changes to policyHash do not alter the signer's
                // copy.
                signer.PolicyId.SigPolicyHash.DigestValue = SBUtils.__Global.CloneArray(policyHash);
                signer.PolicyId.SigPolicyHash.DigestMethod = SBXMLSec.__Global.DigestMethodToURI(SBXMLSec.__Global.HashAlgorithmToDigestMethod(sbx200h2.d(policyHashAlgorithm)));
            }
            TElXMLSigPolicyQualifier qualifier;
            // Qualifier type 1 carries the policy URI and is added only for a non-empty URI; each
            // call adds new qualifiers to the existing list.
            if (!SBStrUtils.__Global.StringIsEmpty(policyUri)) {
                qualifier = new TElXMLSigPolicyQualifier(signer.XAdESVersion);
                signer.PolicyId.SigPolicyQualifiers.Add(qualifier);
                qualifier.QualifierType = 1;
                qualifier.SigPolicyURI.URI = policyUri;
            }
            bool hasUserNotice;
            // A user notice qualifier (type 2) is added when any one of text, organization or
            // notice numbers is present, and it always carries all three.
            if ((!SBStrUtils.__Global.StringIsEmpty(policyExplicitText) ? true : !SBStrUtils.__Global.StringIsEmpty(policyNoticeOrganization)))
                hasUserNotice = true;
            else {
                int[] numbers = policyNoticeNumbers;
                int numberCount;
                if (numbers != null)
                    numberCount = numbers.Length;
                else
                    numberCount = 0;
                hasUserNotice = numberCount > 0;
            }
            if (hasUserNotice) {
                qualifier = new TElXMLSigPolicyQualifier(signer.XAdESVersion);
                signer.PolicyId.SigPolicyQualifiers.Add(qualifier);
                qualifier.QualifierType = 2;
                qualifier.SigPolicyUserNotice.ExplicitText = policyExplicitText;
                qualifier.SigPolicyUserNotice.NoticeRef.Organization = policyNoticeOrganization;
                qualifier.SigPolicyUserNotice.NoticeRef.NoticeNumbers = policyNoticeNumbers;
            }
            // Role properties are used only if text or XML roles exist; the XML document is
            // created here because FillClaimedRoles needs it.
            if ((!SBStrUtils.__Global.StringIsEmpty(claimedRoleText) ? true : !SBStrUtils.__Global.StringIsEmpty(claimedRoleXml))) {
                if (xmlDocument == null)
                    xmlDocument = new TElXMLDOMDocument();
                included = signer.Included;
                if (SBXMLAdES.__Global.IsExtendedXAdESForm(xadesForm)) {
                    included = included | 4;
                    self.FillClaimedRoles(signer.SignerRoleV2.ClaimedRoles);
                } else {
                    included = included | 1;
                    self.FillClaimedRoles(signer.SignerRole.ClaimedRoles);
                }
                signer.Included = included;
            }
            signer.IgnoreTimestampFailure = ignoreTimestampFailure;
            signer.IgnoreChainValidationErrors = chq;
            if (sbx200hu.c(claimedSigningTime))
                signer.SigningTime = SBUtils.__Global.DateTimeUtcNow();
            else
                signer.SigningTime = claimedSigningTime;
            // Generate runs with the chosen form after every property above is set; the prefixes,
            // IDs and data object format below are applied afterward to its QualifyingProperties.
            signer.Generate(xadesForm);
            signer.QualifyingProperties.XAdESPrefix = xadesPrefix;
            signer.QualifyingProperties.XAdESv141Prefix = xadesV141Prefix;
            // An empty ID setting, as judged by sbx200hu.u, leaves that element's ID as the signer
            // set it.
            if (!sbx200hu.u(qualifyingPropertiesId))
                signer.QualifyingProperties.ID = qualifyingPropertiesId;
            if (!sbx200hu.u(signedPropertiesId))
                signer.QualifyingProperties.SignedProperties.ID = signedPropertiesId;
            if (!sbx200hu.u(signedSignaturePropertiesId))
                signer.QualifyingProperties.SignedProperties.SignedSignatureProperties.ID = signedSignaturePropertiesId;
            // Only a non-empty template is added, as a clone for the signer's version so the
            // stored template is not shared.
            if (!dataObjectFormat.IsEmpty())
                signer.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormats.Add((TElXMLDataObjectFormat)dataObjectFormat.Clone(signer.XAdESVersion));
            tlsSettings.at();
        }

        /// <summary>
        /// Uses a signer supplied by the caller: the old signer is released if owned, ownership is
        /// set to false, and b configures the new one at once.
        /// </summary>
        public void a(TElXAdESSigner externalSigner, string hashAlgorithm)
        {
            sbx200h4 self = this;
            if (ownsSigner) {
                object temp = signer;
                sbx200hu.a(ref temp);
                signer = (TElXAdESSigner)temp;
            }
            ownsSigner = false;
            signer = externalSigner;
            self.b(hashAlgorithm);
        }

        /// <summary>
        /// Points the TSP client at timestampServer and passes httpClient with base-class settings
        /// to sbx200i1.a; b calls this just before it attaches the TSP client.
        /// </summary>
        public void n()
        {
            tspClient.URL = timestampServer;
            sbx200i1.a(httpClient,chs,chr,cht);
        }

        [SpecialName]
        public TElHTTPTSPClient o()
        {
            return tspClient;
        }

        [SpecialName]
        public int p()
        {
            sbx200h4 self = this;
            return self.GetXAdESVersionValue();
        }

        [SpecialName]
        public void c(int value)
        {
            sbx200h4 self = this;
            self.SetXAdESVersionValue(value);
        }

        [SpecialName]
        public int q()
        {
            sbx200h4 self = this;
            return self.GetXAdESFormValue();
        }

        [SpecialName]
        public void d(int value)
        {
            sbx200h4 self = this;
            self.SetXAdESFormValue(value);
        }

        [SpecialName]
        public string r()
        {
            sbx200h4 self = this;
            return self.GetClaimedSigningTimeString();
        }

        [SpecialName]
        public void c(string value)
        {
            sbx200h4 self = this;
            self.SetClaimedSigningTimeString(value);
        }

        [SpecialName]
        public int s()
        {
            return chainValidationResult;
        }

        [SpecialName]
        public void f(int value)
        {
            chainValidationResult = value;
        }

        [SpecialName]
        public int t()
        {
            return chainValidationDetails;
        }

        [SpecialName]
        public void g(int value)
        {
            chainValidationDetails = value;
        }

        [SpecialName]
        public string u()
        {
            return chainValidationLog;
        }

        [SpecialName]
        public void d(string value)
        {
            chainValidationLog = value;
        }

        [SpecialName]
        public string v()
        {
            return timestampServer;
        }

        [SpecialName]
        public void e(string value)
        {
            timestampServer = value;
        }

        [SpecialName]
        public bool w()
        {
            return ignoreTimestampFailure;
        }

        [SpecialName]
        public void b(bool value)
        {
            ignoreTimestampFailure = value;
        }

        [SpecialName]
        public bool x()
        {
            return forceCompleteChainValidation;
        }

        [SpecialName]
        public void c(bool value)
        {
            forceCompleteChainValidation = value;
        }

        [SpecialName]
        public string aa()
        {
            return xadesPrefix;
        }

        [SpecialName]
        public void f(string value)
        {
            xadesPrefix = value;
        }

        [SpecialName]
        public string ab()
        {
            return xadesV141Prefix;
        }

        [SpecialName]
        public void g(string value)
        {
            xadesV141Prefix = value;
        }

        [SpecialName]
        public string ad()
        {
            return signedPropertiesId;
        }

        [SpecialName]
        public void h(string value)
        {
            signedPropertiesId = value;
        }

        [SpecialName]
        public string ag()
        {
            return signedSignaturePropertiesId;
        }

        [SpecialName]
        public void i(string value)
        {
            signedSignaturePropertiesId = value;
        }

        [SpecialName]
        public string an()
        {
            return qualifyingPropertiesId;
        }

        [SpecialName]
        public void j(string value)
        {
            qualifyingPropertiesId = value;
        }

        [SpecialName]
        public string ao()
        {
            return productionPlace;
        }

        [SpecialName]
        public void k(string value)
        {
            productionPlace = value;
        }

        [SpecialName]
        public string ap()
        {
            return policyIdentifier;
        }

        [SpecialName]
        public void l(string value)
        {
            policyIdentifier = value;
        }

        [SpecialName]
        public byte[] aq()
        {
            return policyHash;
        }

        [SpecialName]
        public void b(byte[] value)
        {
            sbx200h4 self = this;
            self.SetPolicyHashBytes(value);
        }

        [SpecialName]
        public string @as()
        {
            return policyHashAlgorithm;
        }

        [SpecialName]
        public void m(string value)
        {
            policyHashAlgorithm = value;
        }

        [SpecialName]
        public string at()
        {
            return policyUri;
        }

        [SpecialName]
        public void n(string value)
        {
            policyUri = value;
        }

        [SpecialName]
        public string au()
        {
            return policyExplicitText;
        }

        [SpecialName]
        public void o(string value)
        {
            policyExplicitText = value;
        }

        [SpecialName]
        public int[] av()
        {
            return policyNoticeNumbers;
        }

        [SpecialName]
        public void a(int[] value)
        {
            policyNoticeNumbers = value;
        }

        [SpecialName]
        public string ay()
        {
            return policyNoticeOrganization;
        }

        [SpecialName]
        public void p(string value)
        {
            policyNoticeOrganization = value;
        }

        [SpecialName]
        public string a6()
        {
            return claimedRoleText;
        }

        [SpecialName]
        public void q(string value)
        {
            claimedRoleText = value;
        }

        [SpecialName]
        public string a7()
        {
            return claimedRoleXml;
        }

        [SpecialName]
        public void r(string value)
        {
            claimedRoleXml = value;
        }

        [SpecialName]
        public TElXMLDataObjectFormat a8()
        {
            return dataObjectFormat;
        }

        [SpecialName]
        public sbx200t ba()
        {
            sbx200h4 self = this;
            return self.GetTLSClientChain();
        }

        [SpecialName]
        public void b(sbx200t value)
        {
            sbx200h4 self = this;
            self.SetTLSClientChain(value);
        }

        [SpecialName]
        public sbx200t bb()
        {
            sbx200h4 self = this;
            return self.GetTLSServerChain();
        }

        [SpecialName]
        public sbx200bi bc()
        {
            return tlsSettings;
        }

        [SpecialName]
        public void a(sbx200h9 value)
        {
            storeCertificateHandler = Delegate.Combine(storeCertificateHandler,value) as sbx200h9;
        }

        [SpecialName]
        public void b(sbx200h9 value)
        {
            storeCertificateHandler = Delegate.Remove(storeCertificateHandler,value) as sbx200h9;
        }

        [SpecialName]
        public void a(sbx200ia value)
        {
            storeCrlHandler = Delegate.Combine(storeCrlHandler,value) as sbx200ia;
        }

        [SpecialName]
        public void b(sbx200ia value)
        {
            storeCrlHandler = Delegate.Remove(storeCrlHandler,value) as sbx200ia;
        }

        [SpecialName]
        public void a(sbx200ib value)
        {
            storeOcspResponseHandler = Delegate.Combine(storeOcspResponseHandler,value) as sbx200ib;
        }

        [SpecialName]
        public void b(sbx200ib value)
        {
            storeOcspResponseHandler = Delegate.Remove(storeOcspResponseHandler,value) as sbx200ib;
        }

        [SpecialName]
        public void a(sbx200ic value)
        {
            tlsCertificateValidateHandler = Delegate.Combine(tlsCertificateValidateHandler,value) as sbx200ic;
        }

        [SpecialName]
        public void b(sbx200ic value)
        {
            tlsCertificateValidateHandler = Delegate.Remove(tlsCertificateValidateHandler,value) as sbx200ic;
        }
    }
}
