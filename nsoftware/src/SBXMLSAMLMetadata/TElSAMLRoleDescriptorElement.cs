/*
 * Models a SAML 2.0 metadata role descriptor element. LoadFromXML checks the element's local name
 * against FElementName, verifies an enveloped signature through the handler when one is present,
 * and reads the attributes and the Extensions, Organization, ContactPerson and KeyDescriptor
 * children into fields. SaveToXML writes those fields into a new element in the metadata namespace
 * and, for an instance loaded with a signature, asks the handler to sign the result as the last
 * step. Cleanup, shared by Clear and Destroy, resets every field and restores the SAML 2.0
 * protocol as the single supported protocol.
 */
using System;
using SBLists;
using SBUtils;
using SBXMLCore;
using SBXMLSAMLCore;
using SBXMLSig;
using SBStringList;
using SBStrUtils;
using SBXMLUtils;
using SBDumper;

namespace SBXMLSAMLMetadata
{
	/* TElSAMLRoleDescriptorElement */
	public class TElSAMLRoleDescriptorElement : TElSAMLElement
	{
		/// <summary>
		/// Local name that LoadFromXML requires and SaveToXML writes.
		/// </summary>
		protected string FElementName;
		/// <summary>
		/// In this class only LoadFromXML sets it, when a Signature child is found; SaveToXML then
		/// passes the output to the handler for signing.
		/// </summary>
		protected bool FSigned;
		protected string FID;
		/// <summary>
		/// EmptyDateTime() means no validUntil; SaveToXML compares against it to decide whether to
		/// write the attribute.
		/// </summary>
		protected DateTime FValidUntil;
		/// <summary>
		/// Kept as the raw attribute text without parsing.
		/// </summary>
		protected string FCacheDuration;
		/// <summary>
		/// Space-separated in the XML attribute, held here as one entry per protocol URN.
		/// </summary>
		protected TElStringList FProtocolSupportEnumeration;
		protected string FErrorURL;
		protected TElXMLSignature FSignature;
		/// <summary>
		/// Generic TElSAMLElement objects for the foreign-namespace children of the Extensions
		/// element.
		/// </summary>
		protected ArrayList FExtensions;
		protected ArrayList FKeyDescriptors;
		protected TElSAMLOrganizationElement FOrganization;
		protected ArrayList FContactPersons;
		
		/// <summary>
		/// Restores the constructor's defaults, including the single default protocol entry, and
		/// frees the signature and organization objects so a new load can create fresh ones.
		/// </summary>
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FID);
			FValidUntil = SBUtils.__Global.EmptyDateTime();
			SBUtils.__Global.ReleaseString(ref FCacheDuration);
			FProtocolSupportEnumeration.Clear();
			FProtocolSupportEnumeration.Add("urn:oasis:names:tc:SAML:2.0:protocol");
			SBUtils.__Global.ReleaseString(ref FErrorURL);
			
			object o_FSignature = FSignature;
			SBUtils.__Global.FreeAndNil(ref o_FSignature);
			FSignature = (TElXMLSignature)o_FSignature;
			
			object o_FOrganization = FOrganization;
			SBUtils.__Global.FreeAndNil(ref o_FOrganization);
			FOrganization = (TElSAMLOrganizationElement)o_FOrganization;
			FSigned = false;
			SBXMLSAMLCore.__Global.FreeList(FExtensions);
			SBXMLSAMLCore.__Global.FreeList(FKeyDescriptors);
			SBXMLSAMLCore.__Global.FreeList(FContactPersons);
		}
		
		public TElSAMLRoleDescriptorElement()
		{
			FElementName = "RoleDescriptor";
			FID = SBStrUtils.__Global.EmptyString;
			FValidUntil = SBUtils.__Global.EmptyDateTime();
			FCacheDuration = SBStrUtils.__Global.EmptyString;
			FProtocolSupportEnumeration = new TElStringList();
			FProtocolSupportEnumeration.Add("urn:oasis:names:tc:SAML:2.0:protocol");
			FErrorURL = SBStrUtils.__Global.EmptyString;
			FSignature = null;
			FOrganization = null;
			FExtensions = new ArrayList();
			FKeyDescriptors = new ArrayList();
			FContactPersons = new ArrayList();
		}
		
		/// <summary>
		/// Cleanup first releases the list contents, the signature and the organization; the lists
		/// themselves, including the protocol list Cleanup has just refilled, are freed afterwards.
		/// </summary>
		public override void Destroy()
		{
			Cleanup();
			
			object o_FExtensions = FExtensions;
			SBUtils.__Global.FreeAndNil(ref o_FExtensions);
			FExtensions = (ArrayList)o_FExtensions;
			
			object o_FProtocolSupportEnumeration = FProtocolSupportEnumeration;
			SBUtils.__Global.FreeAndNil(ref o_FProtocolSupportEnumeration);
			FProtocolSupportEnumeration = (TElStringList)o_FProtocolSupportEnumeration;
			
			object o_FContactPersons = FContactPersons;
			SBUtils.__Global.FreeAndNil(ref o_FContactPersons);
			FContactPersons = (ArrayList)o_FContactPersons;
			
			object o_FKeyDescriptors = FKeyDescriptors;
			SBUtils.__Global.FreeAndNil(ref o_FKeyDescriptors);
			FKeyDescriptors = (ArrayList)o_FKeyDescriptors;
			SBUtils.__Global.ReleaseString(ref FElementName);
			base.Destroy();
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		/// <summary>
		/// The element is validated before anything is cleared, so a null or wrongly named element
		/// leaves the current state intact, while a failure later in parsing leaves the instance
		/// partly filled. Clear is virtual, so an override in a derived class also runs here.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone) && (Element != null)) {
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLRoleDescriptorElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			
			if (Element == null) {
				throw new EElSAMLError(725003, "No XML element available.");
			}
			
			// Only the local name is compared, not the namespace, so an element with the right
			// local name in any namespace passes this check.
			if (Element.LocalName != FElementName) {
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			
			// Clear runs before parsing, and the enumeration is then emptied, which removes the
			// default protocol entry. After a
			// successful load the enumeration therefore holds only the values read from the
			// attribute.
			Clear();
			FProtocolSupportEnumeration.Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attribute;
			TElXMLNamespaceMap ResolveMap;
			TElXMLNodeSet NodeSet = default(TElXMLNodeSet);
			// Looks for a Signature child in the XML-DSig namespace; finding one is enough to mark
			// the instance as signed.
			TElXMLDOMElement SigElm = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Signature", "http://www.w3.org/2000/09/xmldsig#");
			if (SigElm != null) {
				FSigned = true;
				FSignature = new TElXMLSignature();
				FSignature.LoadFromXML(SigElm);
				
				// Unprotect is called only when the handler is a TElSAMLSignatureHandler; with no
				// handler or another handler type the signature is loaded but not checked here. A
				// false result from Unprotect throws.
				if (FHandler != null) {
					if (FHandler is TElSAMLSignatureHandler) {
						if (!FHandler.Unprotect(Element.OwnerDocument, Element, out SigElm)) {
							throw new EElSAMLError("Element signature is invalid");
						}
					}
				}
			}
			
			// Optional attributes are each read only when present; otherwise the value set by
			// Clear stays.
			Attribute = Element.Attributes.GetNamedItem("validUntil");
			if (Attribute != null) {
				FValidUntil = SBXMLUtils.__Global.XMLStringToDateTime((Attribute as TElXMLDOMAttr).Value);
			}
			Attribute = Element.Attributes.GetNamedItem("cacheDuration");
			if (Attribute != null) {
				FCacheDuration = (Attribute as TElXMLDOMAttr).Value; //as string
			}
			Attribute = Element.Attributes.GetNamedItem("ID");
			if (Attribute != null) {
				FID = (Attribute as TElXMLDOMAttr).Value; //as string
			}
			Attribute = Element.Attributes.GetNamedItem("errorURL");
			if (Attribute != null) {
				FErrorURL = (Attribute as TElXMLDOMAttr).Value; //as string
			}
			// Required attribute: its tokens are added in order, and one must exactly equal the
			// SAML 2.0 protocol URN. For example, urn:x followed by
			// urn:oasis:names:tc:SAML:2.0:protocol gives two entries and passes, while urn:x alone
			// is stored and then rejected with 725009.
			Attribute = Element.Attributes.GetNamedItem("protocolSupportEnumeration");
			if (Attribute != null) {
				bool Found = false;
				string[] protocols = SBStrUtils.__Global.StringSplit((Attribute as TElXMLDOMAttr).Value, ' ', true);
				if (protocols != null) {
					for (int i = 0, loopTo = protocols.Length - 1; i <= loopTo; i++) {
						FProtocolSupportEnumeration.Add(protocols[i]);
						if (SBStrUtils.__Global.StringEquals(protocols[i], "urn:oasis:names:tc:SAML:2.0:protocol")) {
							Found = true;
						}
					}
				}
				if (!Found) {
					// urn:oasis:names:tc:SAML:2.0:protocol should be present in attribute protocolSupportEnumeration
					throw new EElSAMLError(725009, "Invalid XML element.");
				}
			}
			else
			{
				// A missing attribute also throws 725009, leaving the enumeration empty after the
				// earlier Clear.
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			// SigElm is reused here as a holder for the Extensions child, because the signature
			// element is no longer needed.
			SigElm = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Extensions", "urn:oasis:names:tc:SAML:2.0:metadata");
			if (SigElm != null)
			{
				TElSAMLElement Ext;
				for (TElXMLDOMNode E = SigElm.FirstChild; E != null; E = E.NextSibling)
				{
					// Keeps only element children outside the metadata namespace; text nodes and
					// metadata-namespace elements inside Extensions are skipped.
					if (((E as TElXMLDOMElement) != null) && (E.NamespaceURI != "urn:oasis:names:tc:SAML:2.0:metadata"))
					{
						Ext = new TElSAMLElement();
						Ext.LoadFromXML(E as TElXMLDOMElement);
						FExtensions.Add(Ext);
					}
				}
			}
			// FOrganization stays null when there is no Organization child, and SaveToXML then
			// writes none.
			SigElm = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Organization", "urn:oasis:names:tc:SAML:2.0:metadata");
			if (SigElm != null)
			{
				FOrganization = new TElSAMLOrganizationElement();
				FOrganization.LoadFromXML(SigElm);
			}
			// Contact persons and key descriptors are matched with the md prefix bound to the
			// metadata namespace, and each finally block frees its node set and map even when a
			// child fails to load.
			ResolveMap = new TElXMLNamespaceMap();
			try
			{
				ResolveMap.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
				NodeSet = Element.SelectNodes("md:ContactPerson", ResolveMap);
				if (NodeSet != null)
				{
					TElSAMLContactPersonElement CP;
					for (int i = 0, loopTo1 = NodeSet.Count - 1; i <= loopTo1; i++)
					{
						CP = new TElSAMLContactPersonElement();
						CP.LoadFromXML(NodeSet.get_NodeDefault(i) as TElXMLDOMElement);
						FContactPersons.Add(CP);
					}
				}
			}
			finally
			{
				object o_NodeSet = NodeSet;
				SBUtils.__Global.FreeAndNil(ref o_NodeSet);
				NodeSet = (TElXMLNodeSet)o_NodeSet;
				object o_ResolveMap = ResolveMap;
				SBUtils.__Global.FreeAndNil(ref o_ResolveMap);
				ResolveMap = (TElXMLNamespaceMap)o_ResolveMap;
			}
			ResolveMap = new TElXMLNamespaceMap();
			try
			{
				ResolveMap.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
				NodeSet = Element.SelectNodes("md:KeyDescriptor", ResolveMap);
				if (NodeSet != null)
				{
					TElSAMLKeyDescriptorElement KD;
					for (int i = 0, loopTo2 = NodeSet.Count - 1; i <= loopTo2; i++)
					{
						KD = new TElSAMLKeyDescriptorElement();
						KD.LoadFromXML(NodeSet.get_NodeDefault(i) as TElXMLDOMElement);
						FKeyDescriptors.Add(KD);
					}
				}
			}
			finally
			{
				object o_NodeSet = NodeSet;
				SBUtils.__Global.FreeAndNil(ref o_NodeSet);
				NodeSet = (TElXMLNodeSet)o_NodeSet;
				object o_ResolveMap = ResolveMap;
				SBUtils.__Global.FreeAndNil(ref o_ResolveMap);
				ResolveMap = (TElXMLNamespaceMap)o_ResolveMap;
			}
		}
		
		/// <summary>
		/// Builds a new element rather than reusing the one stored by LoadFromXML.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone) && (Document != null))
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLRoleDescriptorElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			
			TElXMLDOMElement Root, ExtRoot, RD;
			string protocols;
			Root = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", FElementName);
			protocols = "";
			// Joins the entries with single spaces and no trailing space: entries a and b give "a
			// b", and an empty list gives an empty attribute value, which is still written.
			for (int i = 0, loopTo = FProtocolSupportEnumeration.Count - 1; i <= loopTo; i++)
			{
				if (i < FProtocolSupportEnumeration.Count - 1) {
					protocols = protocols + FProtocolSupportEnumeration[i] + " ";
				} else {
					protocols = protocols + FProtocolSupportEnumeration[i];
				}
			}
			Root.SetAttribute("protocolSupportEnumeration", protocols);
			SBUtils.__Global.ReleaseString(ref protocols);
			// validUntil takes priority, and cacheDuration is written only when no validUntil is
			// set, so when both are set only validUntil appears.
			if (!SBUtils.__Global.DateTimeEquals(FValidUntil, SBUtils.__Global.EmptyDateTime()))
			{
				Root.SetAttribute("validUntil", SBUtils.__Global.DateTimeToString(FValidUntil));
			}
			else if (((FCacheDuration != null) ? FCacheDuration.Length : 0) > 0)
			{
				Root.SetAttribute("cacheDuration", FCacheDuration);
			}
			// ID and errorURL are written only when non-empty, and null counts as empty.
			if (((FID != null) ? FID.Length : 0) > 0)
			{
				Root.SetAttribute("ID", FID);
			}
			if (((FErrorURL != null) ? FErrorURL.Length : 0) > 0)
			{
				Root.SetAttribute("errorURL", FErrorURL);
			}
			// The Extensions wrapper is created only when at least one extension exists, and each
			// stored extension is serialized inside it.
			if (FExtensions.Count > 0)
			{
				ExtRoot = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "Extensions");
				Root.AppendChild(ExtRoot);
				for (int i = 0, loopTo1 = FExtensions.Count - 1; i <= loopTo1; i++)
				{
					RD = (FExtensions[i] as TElSAMLElement).SaveToXML(Document);
					ExtRoot.AppendChild(RD);
				}
			}
			if (FOrganization != null)
			{
				RD = FOrganization.SaveToXML(Document);
				Root.AppendChild(RD);
			}
			// Children are written as Extensions, Organization, ContactPerson, then KeyDescriptor;
			// LoadFromXML looks up each kind separately, so it does not depend on this order.
			for (int i = 0, loopTo2 = FContactPersons.Count - 1; i <= loopTo2; i++)
			{
				RD = (FContactPersons[i] as TElSAMLElement).SaveToXML(Document);
				Root.AppendChild(RD);
			}
			for (int i = 0, loopTo3 = FKeyDescriptors.Count - 1; i <= loopTo3; i++)
			{
				RD = (FKeyDescriptors[i] as TElSAMLElement).SaveToXML(Document);
				Root.AppendChild(RD);
			}
			// Protect is called only after every child has been appended, so it receives the
			// complete element; without a TElSAMLSignatureHandler the output stays unsigned even
			// when FSigned is true.
			if (FSigned && (FHandler != null))
			{
				if (FHandler is TElSAMLSignatureHandler) {
					FHandler.Protect(Document, Root);
				}
			}
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone) && (Root != null))
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLRoleDescriptorElement", "SaveToXML", "Result: " + Root.InnerXML);
			}
			
			return Root;
		}
		
		/// <summary>
		/// Returns EmptyDateTime() when no validUntil attribute was loaded.
		/// </summary>
		public DateTime ValidUntil
		{
			get
			{
				return FValidUntil;
			}
		}

		/// <summary>
		/// Returns the live list, so objects added through it are serialized by SaveToXML and
		/// handed to FreeList by Clear or Destroy.
		/// </summary>
		public ArrayList KeyDescriptors
		{
			get
			{
				return FKeyDescriptors;
			}
		}

		
	} /* TElSAMLRoleDescriptorElement */
}
