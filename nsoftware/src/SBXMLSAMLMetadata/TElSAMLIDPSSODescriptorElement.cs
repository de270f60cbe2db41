/*
 * Represents an identity-provider SSO descriptor in SAML 2.0 metadata, built on top of the base
 * descriptor type. LoadFromXML lets the base parse first, then reads the WantAuthnRequestsSigned
 * attribute and five kinds of child elements into lists; SaveToXML writes those lists back in the
 * same order. Both directions require at least one SingleSignOnService and throw error 725009 when
 * there is none. Clear and Destroy share Cleanup, which empties the lists, and Destroy then also
 * releases the list objects themselves.
 */
using System;
using SBLists;
using SBXMLCore;
using SBXMLSAMLCore;
using SBStringList;
using SBDumper;

namespace SBXMLSAMLMetadata
{
	/* TElSAMLIDPSSODescriptorElement */
	public class TElSAMLIDPSSODescriptorElement : TElSAMLSSODescriptorType
	{
		/// <summary>
		/// Value of the WantAuthnRequestsSigned attribute; it reaches the output only when
		/// FUseWantAuthnRequestsSigned is true.
		/// </summary>
		protected bool FWantAuthnRequestsSigned;
		/// <summary>
		/// Set by LoadFromXML when the attribute is present and checked by SaveToXML, so an
		/// attribute that was absent stays absent on a round trip.
		/// </summary>
		protected bool FUseWantAuthnRequestsSigned;
		/// <summary>
		/// LoadFromXML fills this with TElSAMLSingleSignOnServiceElement objects; both LoadFromXML
		/// and SaveToXML reject an empty list.
		/// </summary>
		protected ArrayList FSingleSignOnServices;
		protected ArrayList FNameIDMappingServices;
		protected ArrayList FAssertionIDRequestServices;
		/// <summary>
		/// Plain strings taken from the text content of each AttributeProfile child, not element
		/// objects.
		/// </summary>
		protected TElStringList FAttributeProfiles;
		/// <summary>
		/// Attribute elements from the SAML assertion namespace, unlike the other lists, whose
		/// elements come from the metadata namespace.
		/// </summary>
		protected ArrayList FAttributes;
		
		/// <summary>
		/// Shared by Clear and Destroy: resets both flags and empties every list but keeps the list
		/// objects in the fields, so the instance can be loaded again.
		/// </summary>
		private void Cleanup()
		{
			FWantAuthnRequestsSigned = false;
			FUseWantAuthnRequestsSigned = false;
			SBXMLSAMLCore.__Global.FreeList(FSingleSignOnServices);
			SBXMLSAMLCore.__Global.FreeList(FNameIDMappingServices);
			SBXMLSAMLCore.__Global.FreeList(FAssertionIDRequestServices);
			SBXMLSAMLCore.__Global.FreeList(FAttributes);
			FAttributeProfiles.Clear();
		}
		
		public TElSAMLIDPSSODescriptorElement()
		{
			FElementName = "IDPSSODescriptor";
			FUseWantAuthnRequestsSigned = false;
			FUseWantAuthnRequestsSigned = false;
			FSingleSignOnServices = new ArrayList();
			FNameIDMappingServices = new ArrayList();
			FAssertionIDRequestServices = new ArrayList();
			FAttributeProfiles = new TElStringList();
			FAttributes = new ArrayList();
		}
		
		/// <summary>
		/// Cleanup runs first so the list contents are handed to FreeList before FreeAndNil
		/// releases the lists that hold them.
		/// </summary>
		public override void Destroy()
		{
			Cleanup();
			
			object o_FSingleSignOnServices = FSingleSignOnServices;
			SBUtils.__Global.FreeAndNil(ref o_FSingleSignOnServices);
			FSingleSignOnServices = (ArrayList)o_FSingleSignOnServices;
			
			object o_FNameIDMappingServices = FNameIDMappingServices;
			SBUtils.__Global.FreeAndNil(ref o_FNameIDMappingServices);
			FNameIDMappingServices = (ArrayList)o_FNameIDMappingServices;
			
			object o_FAssertionIDRequestServices = FAssertionIDRequestServices;
			SBUtils.__Global.FreeAndNil(ref o_FAssertionIDRequestServices);
			FAssertionIDRequestServices = (ArrayList)o_FAssertionIDRequestServices;
			
			object o_FAttributeProfiles = FAttributeProfiles;
			SBUtils.__Global.FreeAndNil(ref o_FAttributeProfiles);
			FAttributeProfiles = (TElStringList)o_FAttributeProfiles;
			
			object o_FAttributes = FAttributes;
			SBUtils.__Global.FreeAndNil(ref o_FAttributes);
			FAttributes = (ArrayList)o_FAttributes;
			SBUtils.__Global.ReleaseString(ref FElementName);
			base.Destroy();
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		/// <summary>
		/// Calls the base parser first, then appends to each list in the same order in which
		/// SaveToXML writes the children back.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			
			// A missing attribute leaves both flag fields unchanged; a present one also sets the
			// Use flag so the value is written back on save.
			TElXMLDOMNode WantAuthnRequestsSigned = Element.Attributes.GetNamedItem("WantAuthnRequestsSigned");
			if (WantAuthnRequestsSigned != null) {
				FWantAuthnRequestsSigned = SBXMLSAMLCore.__Global.XMLStrToBool((WantAuthnRequestsSigned as TElXMLDOMAttr).Value);
				FUseWantAuthnRequestsSigned = true;
			}
			TElSAMLElement Ele;
			TElXMLNamespaceMap ResolveMap = new TElXMLNamespaceMap();
			TElXMLNodeSet NodeSet = default(TElXMLNodeSet);
			try
			{
				// Binding the md prefix to the metadata namespace makes the relative path in
				// SelectNodes match child elements by namespace and local name.
				ResolveMap.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
				NodeSet = Element.SelectNodes("md:SingleSignOnService", ResolveMap);
				if (NodeSet != null)
				{
					for (int i = 0, loopTo = NodeSet.Count - 1; i <= loopTo; i++)
					{
						Ele = new TElSAMLSingleSignOnServiceElement();
						Ele.LoadFromXML(NodeSet.get_NodeDefault(i) as TElXMLDOMElement);
						FSingleSignOnServices.Add(Ele);
					}
				}
			}
			finally
			{
				// The finally block frees the node set and the namespace map even when a child
				// fails to load, which is why each later block builds a fresh map.
				object o_NodeSet = NodeSet;
				SBUtils.__Global.FreeAndNil(ref o_NodeSet);
				NodeSet = (TElXMLNodeSet)o_NodeSet;
				object o_ResolveMap = ResolveMap;
				SBUtils.__Global.FreeAndNil(ref o_ResolveMap);
				ResolveMap = (TElXMLNamespaceMap)o_ResolveMap;
			}
			// Checked after the finally block, so the temporary objects are already released when
			// error 725009 is thrown for an element that has no SingleSignOnService child.
			if (FSingleSignOnServices.Count < 1)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			ResolveMap = new TElXMLNamespaceMap();
			try
			{
				ResolveMap.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
				NodeSet = Element.SelectNodes("md:AssertionIDRequestService", ResolveMap);
				if (NodeSet != null)
				{
					for (int i = 0, loopTo1 = NodeSet.Count - 1; i <= loopTo1; i++)
					{
						Ele = new TElSAMLAssertionIDRequestServiceElement();
						Ele.LoadFromXML(NodeSet.get_NodeDefault(i) as TElXMLDOMElement);
						FAssertionIDRequestServices.Add(Ele);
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
				NodeSet = Element.SelectNodes("md:NameIDMappingService", ResolveMap);
				if (NodeSet != null)
				{
					for (int i = 0, loopTo2 = NodeSet.Count - 1; i <= loopTo2; i++)
					{
						Ele = new TElSAMLNameIDMappingServiceElement();
						Ele.LoadFromXML(NodeSet.get_NodeDefault(i) as TElXMLDOMElement);
						FNameIDMappingServices.Add(Ele);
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
				NodeSet = Element.SelectNodes("md:AttributeProfile", ResolveMap);
				if (NodeSet != null)
				{
					for (int i = 0, loopTo3 = NodeSet.Count - 1; i <= loopTo3; i++)
					{
						// Only the text is kept, so any attributes on an AttributeProfile element
						// are not stored.
						FAttributeProfiles.Add((NodeSet.get_NodeDefault(i) as TElXMLDOMElement).TextContent);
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
				// Attribute children belong to the assertion namespace, so this block binds the
				// saml prefix instead of md.
				ResolveMap.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
				NodeSet = Element.SelectNodes("saml:Attribute", ResolveMap);
				if (NodeSet != null)
				{
					for (int i = 0, loopTo4 = NodeSet.Count - 1; i <= loopTo4; i++)
					{
						Ele = new TElSAMLAttributeElement();
						Ele.LoadFromXML(NodeSet.get_NodeDefault(i) as TElXMLDOMElement);
						FAttributes.Add(Ele);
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
		/// The base builds the root element, and everything added here follows whatever the base
		/// wrote. The child order is SingleSignOnService, AssertionIDRequestService,
		/// NameIDMappingService, AttributeProfile, then Attribute.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement El, Result = base.SaveToXML(Document, Formatter);
			if (FUseWantAuthnRequestsSigned) {
				Result.SetAttribute("WantAuthnRequestsSigned", SBXMLSAMLCore.__Global.BoolToXMLStr(FWantAuthnRequestsSigned));
			}
			// Checked before any child is appended, so an empty list throws 725009 and no partly
			// built element is returned.
			if (FSingleSignOnServices.Count < 1)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			for (int i = 0, loopTo = FSingleSignOnServices.Count - 1; i <= loopTo; i++)
			{
				// Each entry is cast to TElSAMLElement and serialized without the formatter that
				// was passed to the base.
				El = (FSingleSignOnServices[i] as TElSAMLElement).SaveToXML(Document);
				Result.AppendChild(El);
			}
			for (int i = 0, loopTo1 = FAssertionIDRequestServices.Count - 1; i <= loopTo1; i++)
			{
				El = (FAssertionIDRequestServices[i] as TElSAMLElement).SaveToXML(Document);
				Result.AppendChild(El);
			}
			for (int i = 0, loopTo2 = FNameIDMappingServices.Count - 1; i <= loopTo2; i++)
			{
				El = (FNameIDMappingServices[i] as TElSAMLElement).SaveToXML(Document);
				Result.AppendChild(El);
			}
			for (int i = 0, loopTo3 = FAttributeProfiles.Count - 1; i <= loopTo3; i++)
			{
				// Profiles are stored as plain strings, so each one gets a new AttributeProfile
				// element in the metadata namespace with the string as its text.
				El = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "AttributeProfile");
				El.TextContent = FAttributeProfiles[i];
				Result.AppendChild(El);
			}
			for (int i = 0, loopTo4 = FAttributes.Count - 1; i <= loopTo4; i++)
			{
				El = (FAttributes[i] as TElSAMLElement).SaveToXML(Document);
				Result.AppendChild(El);
			}
			// The finished XML is traced only when a dumper exists and its level is not dlNone.
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != TSBDumperLevel.dlNone) && (Result != null))
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLIDPSSODescriptorElement", "SaveToXML", "Result: " + Result.InnerXML);
			}
			
			return Result;
		}
		
		/// <summary>
		/// Write-only, and setting it does not set the Use flag: setting it to true while
		/// UseWantAuthnRequestsSigned is false still produces no attribute.
		/// </summary>
		public bool WantAuthnRequestsSigned
		{
			set
			{
				FWantAuthnRequestsSigned = value;
			}
		}

		public bool UseWantAuthnRequestsSigned
		{
			set
			{
				FUseWantAuthnRequestsSigned = value;
			}
		}

		/// <summary>
		/// Returns the live list, so entries added through it are serialized by SaveToXML; it must
		/// hold at least one entry before saving.
		/// </summary>
		public ArrayList SingleSignOnServices
		{
			get
			{
				return FSingleSignOnServices;
			}
		}
		
		
	} /* TElSAMLIDPSSODescriptorElement */
}
