/*
 * Signs SOAP messages by placing an XML signature inside a SOAP-SEC:Signature wrapper element in
 * the envelope header, and reads such signatures back for verification. Signing creates the
 * wrapper, passes it to the inherited signing routine, and removes the wrapper again if that
 * routine throws. Loading descends from the wrapper to one of its children before the inherited
 * load runs. It then points FXMLElement back at the wrapper, so reference resolution searches the
 * wrapper first and then the whole envelope. The nested MetaClass lets a caller test whether an
 * element is such a signature and create a handler for it.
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
    public class TElXMLSOAPSignatureHandler : SBXMLSOAP.TElXMLSOAPBaseSignatureHandler
    {
        /// <summary>
        /// Actor, mustUnderstand and id values written onto the wrapper element; each is written
        /// only when non-empty, and mustUnderstand defaults to "1".
        /// </summary>
        protected string FActor;
        protected string FMustUnderstand;
        protected String FID;

        /// <summary>
        /// Element ids are read and written through the SOAP-SEC helpers, so references made by
        /// this handler use that id attribute.
        /// </summary>
        protected override String GetStandardElementId(SBXMLCore.TElXMLDOMElement Element)
        {
            String Result = SBXMLSOAPCore.__Global.SOAPSecGetElementId(Element);
            return Result;
        }

        protected override void SetStandardElementId(SBXMLCore.TElXMLDOMElement Element, String Value)
        {
            SBXMLSOAPCore.__Global.SOAPSecSetElementId(Element, Value);
        }
        
        protected override SBXMLSec.TElXMLReference CreateStandardReference()
        {
            SBXMLSec.TElXMLReference Result = base.CreateStandardReference();
            // Every standard reference gets a canonicalization transform built with argument 1,
            // appended after whatever the base reference already carries.
            Result.TransformChain.Add(new SBXMLTransform.TElXMLC14NTransform(1));
            return Result;
        }
        
        protected override void ResolveReferences()
        {
            TElXMLSOAPSignatureHandler obj = this;
            SBXMLSec.TElXMLReferenceList Refs = default(SBXMLSec.TElXMLReferenceList);
            SBXMLSec.TElXMLReference Ref = default(SBXMLSec.TElXMLReference);
            string Id = null;
            // The base resolution runs first; only references it left unresolved are handled
            // below.
            base.ResolveReferences();
            Refs = obj.References;
            if (Refs == null)
                return;
            for (int i = 0; i <= Refs.Count - 1; i++)
            {
                Ref = Refs[i];
                if (!Ref.IsURIResolved())
                {
                    // A URI that is present but empty stands for the whole document, so the
                    // document element becomes the target node.
                    if (String.IsNullOrEmpty(Ref.URI) && Ref.HasURI)
                    {
                        // Same-document reference
                        Ref.URINode = FXMLElement.OwnerDocument.DocumentElement;
                    }
                    else if (SBXMLUtils.__Global.ExtractIdFromLocalURI(Ref.URI, out Id) && (String.IsNullOrEmpty(Id) == false))
                    {
                        // A fragment id is looked up first under this handler's own element and
                        // then across the whole envelope; if both lookups fail, the reference
                        // stays unresolved.
                        Ref.URINode = SBXMLUtils.__Global.FindElementById(FXMLElement, Id, "http://schemas.xmlsoap.org/soap/security/2000-12");
                        if (Ref.URINode == null)
                            Ref.URINode = SBXMLUtils.__Global.FindElementById(FSOAPMessage.Envelope.XMLElement, Id, "http://schemas.xmlsoap.org/soap/security/2000-12");
                    }
                }
            }
            SBUtils.__Global.ReleaseString(ref Id);
        }
        
        /// <summary>
        /// Builds the wrapper and appends it as the last child of the header, creating the header
        /// first if the envelope has none. It throws when no message or envelope is attached. Actor
        /// and mustUnderstand are set in the envelope's own namespace, while id is set without a
        /// namespace.
        /// </summary>
        protected SBXMLCore.TElXMLDOMElement CreateSOAPSignatureElement()
        {
            if ((FSOAPMessage == null) || (FSOAPMessage.Envelope == null))
                throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729602, "The signature handler is not attached to the envelope");
            if (FSOAPMessage.Envelope.Header == null)
                FSOAPMessage.Envelope.CreateHeader();
            SBXMLCore.TElXMLDOMElement Result = FSOAPMessage.Envelope.XMLElement.OwnerDocument.CreateElementNS("http://schemas.xmlsoap.org/soap/security/2000-12", "SOAP-SEC:Signature");
            FSOAPMessage.Envelope.Header.XMLElement.AppendChild(Result);
            if (SBUtils.__Global.DStrLen(FActor) > 0)
                Result.SetAttributeNS(FSOAPMessage.Envelope.NamespaceURI, "actor", FActor);
            if (SBUtils.__Global.DStrLen(FMustUnderstand) > 0)
                Result.SetAttributeNS(FSOAPMessage.Envelope.NamespaceURI, "mustUnderstand", FMustUnderstand);
            if (SBUtils.__Global.DStrLen(FID) > 0)
                Result.SetAttribute("id", FID);
            return Result;
        }
        
        public TElXMLSOAPSignatureHandler(SBBaseClasses.TSBComponentBase Owner)
            : base(Owner)
        {
            // Same defaults as Reset: empty actor and id, and mustUnderstand "1".
            FActor = SBXMLDefs.__Global.EmptyXMLString;
            FID = SBXMLDefs.__Global.EmptyXMLString;
            FMustUnderstand = "1";
        }
        
        public TElXMLSOAPSignatureHandler()
            : this((TSBComponentBase)null)
        {
        }
        
        public override void Destroy()
        {
            SBUtils.__Global.ReleaseString(ref FActor);
            SBUtils.__Global.ReleaseString(ref FID);
            base.Destroy();
        }
        
        public override void LoadFromXML(SBXMLCore.TElXMLDOMElement SignatureElement, SBXMLSOAP.TElXMLSOAPMessage Msg)
        {
            SBXMLCore.TElXMLDOMNode SigNode = default(SBXMLCore.TElXMLDOMNode);
            if (SignatureElement == null)
                throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(725003, "No XML element available.");
            // When handed the outer SOAP-SEC wrapper, a child of it is chosen as the signature
            // element to load; any other element is passed to the base unchanged.
            if ((SignatureElement.LocalName == "Signature") && (SignatureElement.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12"))
            {
                SigNode = SignatureElement.FirstChild;
                while ((SigNode != null) && (SigNode.NodeType != 1) &&
                  (SigNode.LocalName != "Signature") && (SigNode.NamespaceURI != "http://www.w3.org/2000/09/xmldsig#"))
                    SigNode = SigNode.NextSibling;
                if (SigNode != null)
                    SignatureElement = SigNode as SBXMLCore.TElXMLDOMElement;
            }
            base.LoadFromXML(SignatureElement, Msg);
            // After loading, FXMLElement is moved up to its parent, which for a wrapped signature
            // is the SOAP-SEC wrapper; ResolveReferences starts its id search from this element.
            if (FXMLElement != null && ((FXMLElement.ParentNode is SBXMLCore.TElXMLDOMElement)))
                FXMLElement = FXMLElement.ParentNode as SBXMLCore.TElXMLDOMElement;
        }
        
        public override void Reset()
        {
            // Clears the base state and then restores the constructor defaults, so the handler can
            // sign again with a fresh wrapper.
            base.Reset();
            FActor = SBXMLDefs.__Global.EmptyXMLString;
            FID = SBXMLDefs.__Global.EmptyXMLString;
            FMustUnderstand = "1";
        }
        
        public SBDC.TElDCAsyncState InitiateAsyncSign(SBDCSec.TElDCParameters Pars, SBCustomCertStorage.TElCustomCertStorage CertStorage, bool IncludeKey, bool IncludeKeyValue, short IncludeDataParams, byte[] AdditionalData)
        {
            TElXMLSOAPSignatureHandler obj = this;
            // BeginAsyncOperation must come before Sign and EndAsyncOperation after it. The
            // finally block closes the async operation even when Sign throws; in that case the
            // exception propagates and no state is returned.
            BeginAsyncOperation(Pars, AdditionalData);
            SBDC.TElDCAsyncState Result = default(SBDC.TElDCAsyncState);
            try
            {
                obj.Sign(CertStorage, IncludeKey, IncludeKeyValue, IncludeDataParams);
            }
            finally
            {
                Result = obj.EndAsyncOperation();
            }
            return Result;
        }
        
        /// <summary>
        /// Public signing entry point. It builds the wrapper and calls the base Sign directly,
        /// which bypasses the throwing overrides below.
        /// </summary>
        public void Sign(SBCustomCertStorage.TElCustomCertStorage CertStorage, bool IncludeKey, bool IncludeKeyValue, short IncludeDataParams)
        {
            TElXMLSOAPSignatureHandler obj = this;
            SBXMLCore.TElXMLDOMElement SigElement = obj.CreateSOAPSignatureElement();
            try
            {
                base.Sign(SigElement, CertStorage, IncludeKey, IncludeKeyValue, IncludeDataParams);
            }
            catch (Exception)
            {
                // Removing the half-built wrapper keeps a failed attempt from leaving an empty
                // Signature element in the header; the original exception is then rethrown.
                SigElement.ParentNode.RemoveChild(SigElement);
                throw;
            }
        }
        
        /// <summary>
        /// Both parent-element overloads are blocked because this handler chooses its own parent
        /// element; callers must use the four-argument Sign above.
        /// </summary>
        public override void Sign(SBXMLCore.TElXMLDOMElement ParentElement, SBX509.TElX509Certificate Certificate, bool IncludeKey, bool IncludeKeyValue, short IncludeDataParams)
        {
            throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729612, "This combination of parameters could not be used for this signature handler");
        }
        
        public override void Sign(SBXMLCore.TElXMLDOMElement ParentElement, SBCustomCertStorage.TElCustomCertStorage CertStorage, bool IncludeKey, bool IncludeKeyValue, short IncludeDataParams)
        {
            throw new SBXMLSOAPCore.EElXMLSOAPSecurityError(729612, "This combination of parameters could not be used for this signature handler");
        }

        public static bool IsSOAPSignatureElement(SBXMLSOAP.TElXMLSOAPCustomSignatureHandler.MetaClass _, SBXMLCore.TElXMLDOMElement SignatureElement)
        {
            // True when the element's parent is a SOAP-SEC Signature element, or when the element
            // itself is one. The && groups bind before ||, so either case is enough.
            bool Result = SignatureElement != null &&
              (SignatureElement.ParentNode is SBXMLCore.TElXMLDOMElement) && (SignatureElement.ParentNode.LocalName == "Signature") &&
              (SignatureElement.ParentNode.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12") ||
              (SignatureElement.LocalName == "Signature" && SignatureElement.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12");
            return Result;
        }

        public static string GetSOAPHandlerName(SBXMLSOAP.TElXMLSOAPCustomSignatureHandler.MetaClass _)
        {
            String Result = "SOAP Signature Handler";
            return Result;
        }

        public new class MetaClass : SBXMLSOAP.TElXMLSOAPBaseSignatureHandler.MetaClass
        {
            /// <summary>
            /// Shared descriptor instance; this is the object handed to the registration in the
            /// module initializer.
            /// </summary>
            public static readonly MetaClass Instance = new TElXMLSOAPSignatureHandler.MetaClass();

            protected MetaClass()
            {
                ;
            }

            protected internal override bool IsSignatureSupported(SBXMLCore.TElXMLDOMElement SignatureElement)
            {
                // Delegates to the static test, so a wrapped dsig signature and the wrapper itself
                // are both accepted.
                return IsSOAPSignatureElement(this, SignatureElement);
            }

            public override object @new() { 
                // Creates a handler with no owner through the parameterless constructor.
                return new TElXMLSOAPSignatureHandler(); 
            }

            public override string GetName()
            {
                return GetSOAPHandlerName(this);
            }
        }
	}
}
