/*
 * Signs SOAP messages following the WS-Security layout. The XML signature is placed inside a
 * wsse:Security header block, and the signing certificate can travel in a BinarySecurityToken that
 * KeyInfo points to through a SecurityTokenReference. The public Sign overloads make sure a
 * security header exists, create or reuse the token, and prepare the token reference. They then
 * call the inherited signing routine with the header as parent, and DoBeforeSign moves the pending
 * token reference into the signature's KeyInfo. For verification, LoadCertificates follows
 * SecurityTokenReference entries back to tokens in the message's security headers to collect
 * certificates, and ResolveReferences finds referenced elements by their wsu or wsse id.
 */
using System;
using System.Runtime.InteropServices;
using SBCustomCertStorage;
using SBSMIMEUtils;
using SBX509;
using SBSocket;
using SBPKCS7Utils;
using SBPKCS12;
using SBPEM;
using SBArrayList;
using SBPublicKeyCrypto;
using SBStrUtils;
using SBConstants;
using SBSMIMEMessage;
using SBCRLCommon;
using SBASN1Tree;
using SBCMS;
using SBSHA;
using SBAlgorithm;
using SBBaseClasses;
using SBMD;
using SBDC;
using SBSSLCommon;
using SBCore;
using SBUtils;
using SBDES;
using SBRandom;
using SBRC2;
using SBPGPKeyRing;
using SBPGPKeys;
using SBPGPUtils;
using SBLDAP;
using SBLDAPUtils;
using SBXMLDefs;
using SBXMLWriter;
using SBXMLDefsImpl;
using SBXMLCore;
using SBXMLParser;
using SBXMLReader;
using SBRDN;
using SBDSUtils;
using SBWinsock;
using SBCRLStorage;
using SBLDAPStorage;
using SBX501;
using SBASN1;
using SBRadixCacher;
using SBRadix32Cacher;
using SBRadix64Cacher;
using SBDHCommon;
using SBMsXmlDom;
using SBXMLEC;
using SBXMLC14N;
using SBXMLSerializer;
using SBXMLPdu;
using SBXPathCore;
using SBXPathParser;
using SBXPathEvaluator;
using SBXMLC14N10;
using SBXMLC14N11;
using SBXPath;
using SBXMLTrfrm;
using SBXMLEnvTrfrm;
using SBXMLC14NCmn;
using SBXMLC14NTrfrm;
using SBXMLNamespaceMgr;
using SBQualifiedNamesUtils;
using SBXSDTypes;
using SBXPathExprEvaluator;
using SBXSLTConst;
using SBXDTM;
using SBVCardTypes;
using SBVCardContainers;
using SBVCardUtils;
using SBVCard;
using SBXMLSec;
using SBXMLSig;
using SBXMLEnc;
using SBTimestampCommon;
using SBXSLTTrfrm;
using SBGZIP;
using SBXMLAC;
using SBXMLWSSCore;
using SBSOAPTypes;
using SBXMLSOAPCore;
using SBXMLSOAP;
using SBXMLSOAPSecurity;
using SBMIMEConst;
using SBVCalendarTypes;
using SBVCalendarContainers;
using SBVCalendarUtils;
using SBASN1Tags;
using SBCalendarTZ;
using SBVCalendar;
using SBPGPCmn;
using SBASN1Templates;
using SBPGP;
using SBMIMECore;
using SBMHTMLMessage;
using SBMHTMLReader;
using SBMHTMLCreator;
using SBMIMEStreamParser;
using SBCalendarRecurrence;
using SBiCalendarReader;
using SBiCalendarWriter;
using SBWebCollecting;
using SBMIMEMessages;
using SBStrList;
using SBCryptoProv;
using SBRSA;
using SBTSPCommon;
using SBTSPClient;
using SBCMSCertCollector;
namespace SBXMLSOAPSecurity
{
    public class TElXMLWSSSignatureHandler : SBXMLSOAP.TElXMLSOAPBaseSignatureHandler
    {
        /// <summary>
        /// Security block the signature is written into; it is set through SecurityHeader or
        /// created on the first Sign by EnsureSecurityHeader.
        /// </summary>
        protected SBXMLWSSCore.TElXMLWSSESecurity FSecurityHeader;
        /// <summary>
        /// Token reference built by Sign and waiting to be placed in KeyInfo. DoBeforeSign hands it
        /// over and clears the field, and Reset frees it if it was never handed over.
        /// </summary>
        protected SBXMLWSSCore.TElXMLWSSESecurityTokenReference FSecurityTokenReference;
        /// <summary>
        /// Ids use the wsu helpers, the same namespace Sign searches when it looks up an existing
        /// token by TokenID.
        /// </summary>
        protected override String GetStandardElementId(SBXMLCore.TElXMLDOMElement Element)
        {
            String Result = SBXMLWSSCore.__Global.WSUGetElementId(Element);
            return Result;
        }
        
        protected override void SetStandardElementId(SBXMLCore.TElXMLDOMElement Element, String Value)
        {
            SBXMLWSSCore.__Global.WSUSetElementId(Element, Value);
        }
        
        protected override SBXMLSec.TElXMLReference CreateStandardReference()
        {
            SBXMLSec.TElXMLReference Result = base.CreateStandardReference();
            // Standard references get a canonicalization transform built with argument 3, the same
            // value DoPrepareSignature sets as the signer's canonicalization method.
            Result.TransformChain.Add(new SBXMLTransform.TElXMLC14NTransform(3));
            return Result;
        }
        
        protected override void LoadCertificates()
        {
            int I = 0;
            int J = 0;
            SBXMLWSSCore.TElXMLWSSESecurityTokenReference TokenRef = default(SBXMLWSSCore.TElXMLWSSESecurityTokenReference);
            SBXMLWSSCore.TElXMLWSSEBaseToken Token = default(SBXMLWSSCore.TElXMLWSSEBaseToken);
            SBXMLSec.TElXMLKeyInfoNode KeyInfoNode = default(SBXMLSec.TElXMLKeyInfoNode);
            SBXMLCore.TElXMLNodeSet NodeSet = default(SBXMLCore.TElXMLNodeSet);
            // The base collects its certificates first; the loop below adds those reachable
            // through WS-Security token references to the same FCertificates list.
            base.LoadCertificates();
            for (I = 0; I <= FVerifier.Signature.KeyInfo.Count - 1; I++)
            {
                if (FVerifier.Signature.KeyInfo[I] is SBXMLSec.TElXMLKeyInfoNode)
                {
                    KeyInfoNode = FVerifier.Signature.KeyInfo[I] as SBXMLSec.TElXMLKeyInfoNode;
                    // Only KeyInfo entries holding a wsse SecurityTokenReference element are
                    // followed; any other entry is left as the base handled it.
                    if ((KeyInfoNode.Value is SBXMLCore.TElXMLDOMElement) && (KeyInfoNode.Value.LocalName == "SecurityTokenReference") && (KeyInfoNode.Value.NamespaceURI == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"))
                    {
                        // The parsed reference is temporary and is disposed in the finally block
                        // below, whatever the outcome.
                        TokenRef = new SBXMLWSSCore.TElXMLWSSESecurityTokenReference(true);
                        try 
                        {
                            TokenRef.LoadFromXML(KeyInfoNode.Value);
                            // Reference type 2 carries its certificate data in KeyIdentifier.
                            // Every other type is turned into token elements through
                            // CollectTokenNodes.
                            if (TokenRef.ReferenceType == 2)
                            {
                                TokenRef.KeyIdentifier.ExtractCertificates(FCertificates);
                            }
                            else
                            {
                                NodeSet = CollectTokenNodes(TokenRef);
                                try 
                                {
                                    for (J = 0; J <= NodeSet.Count - 1; J++)
                                    {
                                        // Each collected element is matched to a token object
                                        // already loaded in the message's security headers. Only
                                        // binary security tokens yield certificates; an element
                                        // with no matching token gives null, which fails the is
                                        // test and is skipped.
                                        Token = GetTokenForElement(NodeSet[J] as SBXMLCore.TElXMLDOMElement);
                                        if (Token is SBXMLWSSCore.TElXMLWSSEBinarySecurityToken)
                                        {
                                            (Token as SBXMLWSSCore.TElXMLWSSEBinarySecurityToken).ExtractCertificates(FCertificates);
                                        }
                                    }
                                }
                                finally
                                {
                                    // The node set returned by CollectTokenNodes belongs to this
                                    // method and is released here.
                                    if (NodeSet != null)
                                        NodeSet.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            if (TokenRef != null)
                                TokenRef.Dispose();
                        }
                    }
                }
            }
        }
        
        protected override void ResolveReferences()
        {
            TElXMLWSSSignatureHandler obj = this;
            SBXMLSec.TElXMLReferenceList Refs = default(SBXMLSec.TElXMLReferenceList);
            SBXMLSec.TElXMLReference Ref = default(SBXMLSec.TElXMLReference);
            string Id = null;
            // Only references the base resolution left unresolved are handled; an empty but
            // present URI again means the whole document.
            base.ResolveReferences();
            Refs = obj.References;
            if (Refs == null)
                return;
            for (int i = 0; i <= Refs.Count - 1; i++)
            {
                Ref = Refs[i];
                if (!Ref.IsURIResolved())
                {
                    if (String.IsNullOrEmpty(Ref.URI) && Ref.HasURI)
                    {
                        // Same-document reference
                        Ref.URINode = FXMLElement.OwnerDocument.DocumentElement;
                    }
                    else if (SBXMLUtils.__Global.ExtractIdFromLocalURI(Ref.URI, out Id) && (String.IsNullOrEmpty(Id) == false))
                    {
                        // Ids are searched in up to four steps, stopping at the first hit: the wsu
                        // id under this handler's element, then the wsu id in the whole envelope,
                        // then the same two searches with the wsse namespace.
                        Ref.URINode = SBXMLUtils.__Global.FindElementById(FXMLElement, Id, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
                        if (Ref.URINode == null)
                            Ref.URINode = SBXMLUtils.__Global.FindElementById(FSOAPMessage.Envelope.XMLElement, Id, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
                        if (Ref.URINode == null)
                        {
                            Ref.URINode = SBXMLUtils.__Global.FindElementById(FXMLElement, Id, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
                            if (Ref.URINode == null)
                                Ref.URINode = SBXMLUtils.__Global.FindElementById(FSOAPMessage.Envelope.XMLElement, Id, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
                        }
                    }
                }
            }
            SBUtils.__Global.ReleaseString(ref Id);
        }
        
        protected override void DoPrepareSignature(SBXMLSig.TElXMLSigner Signer)
        {
            // The canonicalization method is set to 3 before the base preparation runs, so the
            // base works with this value already in place.
            Signer.CanonicalizationMethod = 3;
            base.DoPrepareSignature(Signer);
        }
        
        protected override void DoBeforeSign(SBXMLSig.TElXMLSigner Signer)
        {
            if (FSecurityTokenReference != null)
            {
                // Adding the reference to KeyInfo and then clearing the field means it is added at
                // most once, and Reset will not free it while KeyInfo lists it.
                Signer.Signature.KeyInfo.Add(FSecurityTokenReference);
                FSecurityTokenReference = null;
            }
            base.DoBeforeSign(Signer);
        }
        
        /// <summary>
        /// Guarantees FSecurityHeader is usable before signing. It throws when no message or
        /// envelope is attached, and keeps any header already set through SecurityHeader.
        /// </summary>
        protected void EnsureSecurityHeader()
        {
            if ((FSOAPMessage == null) || (FSOAPMessage.Envelope == null))
                throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729602, "The signature handler is not attached to the envelope");
            if (FSecurityHeader == null)
            {
                // AddSecurityHeader returns the index of the new block; that block is fetched and
                // kept so later Sign calls reuse it.
                int Index = FSOAPMessage.AddSecurityHeader();
                FSecurityHeader = FSOAPMessage.get_SecurityHeaders(Index);
            }
        }
        
        protected void SetSecurityHeader(SBXMLWSSCore.TElXMLWSSESecurity Value)
        {
            TElXMLWSSSignatureHandler obj = this;
            // Replacing the header is refused once IsCalculated is true.
            if (obj.IsCalculated)
                throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729613, "Failed to change security header block for calculated signature");
            FSecurityHeader = Value;
        }
        
        public override void Reset()
        {
            base.Reset();
            // Drops the header reference without freeing it, then frees any token reference that
            // DoBeforeSign never consumed.
            FSecurityHeader = null;
            // FreeAndNil takes an object by ref, so the field goes through a local and is written
            // back, ending as null.
            object _FSecurityTokenReference = FSecurityTokenReference;
            SBUtils.__Global.FreeAndNil(ref _FSecurityTokenReference);
            FSecurityTokenReference = (SBXMLWSSCore.TElXMLWSSESecurityTokenReference)_FSecurityTokenReference;
        }
        
        public SBDC.TElDCAsyncState InitiateAsyncSign(SBDCSec.TElDCParameters Pars, SBX509.TElX509Certificate Certificate, TSBXMLWSSEmbedCertificate EmbedCertificate, SBXMLWSSCore.TSBXMLWSSETokenType TokenType, String TokenID, byte[] AdditionalData)
        {
            TElXMLWSSSignatureHandler obj = this;
            // Same Begin, Sign, End order as the storage overload below. The async operation is
            // closed in finally even if Sign throws, and then no state is returned.
            BeginAsyncOperation(Pars, AdditionalData);
            SBDC.TElDCAsyncState Result = default(SBDC.TElDCAsyncState);
            try
            {
                obj.Sign(Certificate, EmbedCertificate, TokenType, TokenID);
            }
            finally
            {
                Result = obj.EndAsyncOperation();
            }
            return Result;
        }
        
        public SBDC.TElDCAsyncState InitiateAsyncSign(SBDCSec.TElDCParameters Pars, SBCustomCertStorage.TElCustomCertStorage CertStorage, TSBXMLWSSEmbedCertificate EmbedCertificate, SBXMLWSSCore.TSBXMLWSSETokenType TokenType, String TokenID, byte[] AdditionalData)
        {
            TElXMLWSSSignatureHandler obj = this;
            BeginAsyncOperation(Pars, AdditionalData);
            SBDC.TElDCAsyncState Result = default(SBDC.TElDCAsyncState);
            try
            {
                obj.Sign(CertStorage, EmbedCertificate, TokenType, TokenID);
            }
            finally
            {
                Result = obj.EndAsyncOperation();
            }
            return Result;
        }
        
        public void Sign(SBX509.TElX509Certificate Certificate, TSBXMLWSSEmbedCertificate EmbedCertificate)
        {
            TElXMLWSSSignatureHandler obj = this;
            // Defaults to an X509v3 token and an empty TokenID, so a fresh id is generated.
            obj.Sign(Certificate, EmbedCertificate, SBXMLWSSCore.TSBXMLWSSETokenType.X509v3, "");
        }
        
        public void Sign(SBX509.TElX509Certificate Certificate, TSBXMLWSSEmbedCertificate EmbedCertificate, SBXMLWSSCore.TSBXMLWSSETokenType TokenType, String TokenID)
        {
            TElXMLWSSSignatureHandler obj = this;
            // The header must exist before the token lookup and creation below, which write into
            // it.
            obj.EnsureSecurityHeader();
            SBXMLWSSCore.TElXMLWSSEBinarySecurityToken BinToken = default(SBXMLWSSCore.TElXMLWSSEBinarySecurityToken);
            SBXMLSec.TElXMLReference Ref = default(SBXMLSec.TElXMLReference);
            SBXMLCore.TElXMLDOMElement TokenElement = default(SBXMLCore.TElXMLDOMElement);
            bool InKeyInfo = false;
            // With ecSCTR no token is looked up or created here, and the certificate goes only
            // into KeyInfo.
            if (EmbedCertificate != TSBXMLWSSEmbedCertificate.ecSCTR)
            {
                TokenElement = null;
                // A caller-supplied TokenID first looks for an existing element with that wsu id
                // anywhere in the envelope. When one is found it is reused as is, and the
                // certificate is not written into it.
                if (SBUtils.__Global.DStrLen(TokenID) > 0)
                    TokenElement = SBXMLUtils.__Global.FindElementById(FSOAPMessage.Envelope.XMLElement, TokenID, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
                if (TokenElement == null)
                {
                    // Without an id, a new one is generated from SBRndGenerate bounded by
                    // 2147483647, for example "id-12345". A new binary token carrying the
                    // certificate under that id is then added to the security header.
                    if (SBUtils.__Global.DStrLen(TokenID) == 0)
                        TokenID = "id-" + SBStrUtils.__Global.IntToStr(SBRandom.__Global.SBRndGenerate(2147483647u));
                    BinToken = new SBXMLWSSCore.TElXMLWSSEBinarySecurityToken();
                    FSecurityHeader.AddToken(BinToken);
                    TokenElement = BinToken.XMLElement;
                    BinToken.SetCertificate(Certificate, TokenType);
                    BinToken.ID = TokenID;
                }
                // Only ecInBST adds a reference to the token element, so the token itself is
                // covered by the signature; the reference is pointed at TokenElement directly
                // rather than resolved later.
                if (EmbedCertificate == TSBXMLWSSEmbedCertificate.ecInBST)
                {
                    Ref = obj.CreateStandardReference();
                    FReferences.Add(Ref);
                    Ref.URI = "#" + TokenID;
                    Ref.URINode = TokenElement;
                }
                // The token reference points at the token by "#" plus TokenID, for example
                // "#id-12345", with a ValueType derived from TokenType. It waits in the field
                // until DoBeforeSign.
                FSecurityTokenReference = new SBXMLWSSCore.TElXMLWSSESecurityTokenReference(true);
                FSecurityTokenReference.ReferenceType = 1;
                FSecurityTokenReference.Reference.URI = "#" + TokenID;
                FSecurityTokenReference.Reference.ValueType = SBXMLWSSCore.__Global.WSSETokenTypeToURI(TokenType);
            }
            // The certificate is also put into KeyInfo for every mode except ecInBST and
            // ecInBSTNoRef, where the binary token holds it.
            if ((EmbedCertificate != TSBXMLWSSEmbedCertificate.ecInBST) && (EmbedCertificate != TSBXMLWSSEmbedCertificate.ecInBSTNoRef))
                InKeyInfo = true;
            // Calls the base Sign directly with the security header element as parent, always
            // requesting the key value and passing 8 as IncludeDataParams; this bypasses the
            // throwing overrides below.
            base.Sign(FSecurityHeader.XMLElement, Certificate, InKeyInfo, true, 8);
        }
        
        public void Sign(SBCustomCertStorage.TElCustomCertStorage CertStorage, TSBXMLWSSEmbedCertificate EmbedCertificate)
        {
            TElXMLWSSSignatureHandler obj = this;
            // Defaults to a PKCS7 token and an empty TokenID, so a fresh id is generated.
            obj.Sign(CertStorage, EmbedCertificate, SBXMLWSSCore.TSBXMLWSSETokenType.PKCS7, "");
        }
        
        /// <summary>
        /// Follows the certificate overload step for step, except that a newly created token
        /// receives the storage's certificates through SetCertificates.
        /// </summary>
        public void Sign(SBCustomCertStorage.TElCustomCertStorage CertStorage, TSBXMLWSSEmbedCertificate EmbedCertificate, SBXMLWSSCore.TSBXMLWSSETokenType TokenType, String TokenID)
        {
            TElXMLWSSSignatureHandler obj = this;
            obj.EnsureSecurityHeader();
            SBXMLWSSCore.TElXMLWSSEBinarySecurityToken BinToken = default(SBXMLWSSCore.TElXMLWSSEBinarySecurityToken);
            SBXMLSec.TElXMLReference Ref = default(SBXMLSec.TElXMLReference);
            SBXMLCore.TElXMLDOMElement TokenElement = default(SBXMLCore.TElXMLDOMElement);
            bool InKeyInfo = false;
            if (EmbedCertificate != TSBXMLWSSEmbedCertificate.ecSCTR)
            {
                TokenElement = null;
                if (SBUtils.__Global.DStrLen(TokenID) > 0)
                    TokenElement = SBXMLUtils.__Global.FindElementById(FSOAPMessage.Envelope.XMLElement, TokenID, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
                if (TokenElement == null)
                {
                    if (SBUtils.__Global.DStrLen(TokenID) == 0)
                        TokenID = "id-" + SBStrUtils.__Global.IntToStr(SBRandom.__Global.SBRndGenerate(2147483647u));
                    BinToken = new SBXMLWSSCore.TElXMLWSSEBinarySecurityToken();
                    FSecurityHeader.AddToken(BinToken);
                    TokenElement = BinToken.XMLElement;
                    BinToken.SetCertificates(CertStorage, TokenType);
                    BinToken.ID = TokenID;
                }
                if (EmbedCertificate == TSBXMLWSSEmbedCertificate.ecInBST)
                {
                    Ref = obj.CreateStandardReference();
                    FReferences.Add(Ref);
                    Ref.URI = "#" + TokenID;
                    Ref.URINode = TokenElement;
                }
                FSecurityTokenReference = new SBXMLWSSCore.TElXMLWSSESecurityTokenReference(true);
                FSecurityTokenReference.ReferenceType = 1;
                FSecurityTokenReference.Reference.URI = "#" + TokenID;
                FSecurityTokenReference.Reference.ValueType = SBXMLWSSCore.__Global.WSSETokenTypeToURI(TokenType);
            }
            if ((EmbedCertificate != TSBXMLWSSEmbedCertificate.ecInBST) && (EmbedCertificate != TSBXMLWSSEmbedCertificate.ecInBSTNoRef))
                InKeyInfo = true;
            base.Sign(FSecurityHeader.XMLElement, CertStorage, InKeyInfo, true, 8);
        }
        
        public override void Sign(SBXMLCore.TElXMLDOMElement ParentElement, SBX509.TElX509Certificate Certificate, bool IncludeKey, bool IncludeKeyValue, short IncludeDataParams)
        {
            // Both parent-element overloads are blocked because the parent is always the security
            // header; callers must use the Sign overloads above.
            throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729612, "This combination of parameters could not be used for this signature handler");
        }
        
        public override void Sign(SBXMLCore.TElXMLDOMElement ParentElement, SBCustomCertStorage.TElCustomCertStorage CertStorage, bool IncludeKey, bool IncludeKeyValue, short IncludeDataParams)
        {
            throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729612, "This combination of parameters could not be used for this signature handler");
        }
        
        /// <summary>
        /// Write-only; assignment goes through SetSecurityHeader and is rejected once IsCalculated
        /// is true.
        /// </summary>
        public SBXMLWSSCore.TElXMLWSSESecurity SecurityHeader { set { SetSecurityHeader(value); } }

        public TElXMLWSSSignatureHandler(SBBaseClasses.TSBComponentBase Owner)
            : base(Owner)
        {
        }
        
        /// <summary>
        /// No owner is passed, so the parameterless base constructor runs.
        /// </summary>
        public TElXMLWSSSignatureHandler()
        {
        }

        public static bool IsWSSSignatureElement(SBXMLSOAP.TElXMLSOAPCustomSignatureHandler.MetaClass _, SBXMLCore.TElXMLDOMElement SignatureElement)
        {
            // True only when the element's direct parent is a wsse Security element; the element's
            // own name is not checked.
            bool Result = (SignatureElement != null) &&
              (SignatureElement.ParentNode != null) && (SignatureElement.ParentNode.LocalName == "Security") &&
              (SignatureElement.ParentNode.NamespaceURI == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            return Result;
        }

        public static string GetWSSHandlerName(SBXMLSOAP.TElXMLSOAPCustomSignatureHandler.MetaClass _)
        {
            String Result = "WSS Signature Handler";
            return Result;
        }
        
        /// <summary>
        /// Returns a new node set that the caller must dispose, as LoadCertificates does. Type 1
        /// references are resolved by id over the whole document, first as a wsu id and then by the
        /// lookup without a namespace argument. Type 3 yields the element children of the embedded
        /// node, and any other type gives an empty set.
        /// </summary>
        public SBXMLCore.TElXMLNodeSet CollectTokenNodes(SBXMLWSSCore.TElXMLWSSESecurityTokenReference TokenRef)
        {
            SBXMLCore.TElXMLDOMElement TokenElement = default(SBXMLCore.TElXMLDOMElement);
            SBXMLCore.TElXMLDOMNode Child = default(SBXMLCore.TElXMLDOMNode);
            String Id = "";
            SBXMLCore.TElXMLNodeSet Result = new SBXMLCore.TElXMLNodeSet(false);
            if (TokenRef.ReferenceType == 1)
            {
                if (SBXMLUtils.__Global.ExtractIdFromLocalURI(TokenRef.Reference.URI, out Id) && (String.IsNullOrEmpty(Id) == false))
                {
                    TokenElement = SBXMLUtils.__Global.FindElementById(FXMLElement.OwnerDocument.DocumentElement, Id, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
                    if (TokenElement == null)
                        TokenElement = SBXMLUtils.__Global.FindElementById(FXMLElement.OwnerDocument.DocumentElement, Id);
                    if (TokenElement != null)
                        Result.Add(TokenElement);
                    SBUtils.__Global.ReleaseString(ref Id);
                }
            }
            else if (TokenRef.ReferenceType == 3 && TokenRef.EmbeddedNode != null)
            {
                for (Child = TokenRef.EmbeddedNode.FirstChild; Child != null; Child = Child.NextSibling)
                {
                    // Node type 1 is an element in DOM numbering, so text and comment children are
                    // skipped.
                    if (Child.NodeType == 1)
                        Result.Add(Child);
                }
            }
            return Result;
        }
        
        /// <summary>
        /// Linear scan of every token in every security header of the message, comparing XML
        /// elements by reference. It returns null when none matches, and its cost grows with
        /// headers times tokens.
        /// </summary>
        public SBXMLWSSCore.TElXMLWSSEBaseToken GetTokenForElement(SBXMLCore.TElXMLDOMElement Element)
        {
            int I = 0;
            int J = 0;
            SBXMLWSSCore.TElXMLWSSESecurity SecHeader = default(SBXMLWSSCore.TElXMLWSSESecurity);
            for (I = 0; I <= FSOAPMessage.SecurityHeaderCount - 1; I++)
            {
                SecHeader = FSOAPMessage.get_SecurityHeaders(I);
                for (J = 0; J <= SecHeader.TokenCount - 1; J++)
                {
                    if (SecHeader[J].XMLElement == Element)
                        return SecHeader[J];
                }
            }
            return null;
        }

        public new class MetaClass : SBXMLSOAP.TElXMLSOAPBaseSignatureHandler.MetaClass
        {
            /// <summary>
            /// Shared descriptor instance; this is the object handed to the registration in the
            /// module initializer.
            /// </summary>
            public static readonly MetaClass Instance = new TElXMLWSSSignatureHandler.MetaClass();

            protected MetaClass()
            {
                ;
            }

            protected internal override bool IsSignatureSupported(SBXMLCore.TElXMLDOMElement SignatureElement)
            {
                // Delegates to the static test, so only signatures sitting directly in a wsse
                // Security block are claimed.
                return IsWSSSignatureElement(this, SignatureElement);
            }

            public override string GetName()
            {
                return GetWSSHandlerName(this);
            }

            public override object @new()
            {
                // Creates a handler with no owner through the parameterless constructor.
                return new TElXMLWSSSignatureHandler();
            }
        }
    }
}
