/*
 * Maps SAML 2.0 metadata elements (ContactPerson, AdditionalMetadataLocation, localized names and
 * URIs, several endpoint kinds, RequestedAttribute) between a DOM tree and plain fields. In each
 * class with a LoadFromXML, the method checks the element, calls Clear to reset its state, keeps
 * the source element in FXMLElement, and reads attributes and children into protected fields.
 * SaveToXML does the reverse: it builds a new element in the metadata namespace from those fields.
 * A private Cleanup is shared by Clear and Destroy, so a reload starts from the same empty state
 * as a new object. Many small subclasses only assign FElementName in their constructor to pick the
 * element name their base type works with. Trace lines go to the global Dumper only when one
 * exists and its level is not ddlNone.
 */
using SBDumper;
using SBLists;
using SBStringList;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLMetadata
{
	/// <summary>
	/// ContactPerson element: a required contactType attribute, an optional Extensions block,
	/// optional Company, GivenName and SurName, and any number of EmailAddress and TelephoneNumber
	/// children.
	/// </summary>
	public class TElSAMLContactPersonElement : TElSAMLElement
	{
		protected TSBSAMLContactType FContactType;
		/// <summary>
		/// Holds one TElSAMLElement per foreign-namespace child of Extensions; this object owns
		/// them and releases them through Cleanup.
		/// </summary>
		protected ArrayList FExtensions;
		protected string FCompany;
		protected string FGivenName;
		protected string FSurName;
		/// <summary>
		/// Both string lists keep text content in document order; they are created once in the
		/// constructor, only emptied by Cleanup, and freed in Destroy.
		/// </summary>
		protected TElStringList FEmailAddresses;
		protected TElStringList FTelephoneNumbers;
		/// <summary>
		/// Resets the fields to an empty state but keeps the list objects alive, so the same
		/// instance can be loaded again; FContactType is left as is.
		/// </summary>
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FCompany);
			SBUtils.__Global.ReleaseString(ref FGivenName);
			SBUtils.__Global.ReleaseString(ref FSurName);
			// The extension items are handed to FreeList here, while the ArrayList itself is freed
			// only in Destroy.
			SBXMLSAMLCore.__Global.FreeList(FExtensions);
			FEmailAddresses.Clear();
			FTelephoneNumbers.Clear();
		}

		public TElSAMLContactPersonElement() : base()
		{
			FExtensions = new ArrayList();
			FCompany = SBStrUtils.__Global.EmptyString;
			FGivenName = SBStrUtils.__Global.EmptyString;
			FSurName = SBStrUtils.__Global.EmptyString;
			FEmailAddresses = new TElStringList();
			FTelephoneNumbers = new TElStringList();
		}

		/// <summary>
		/// Cleanup runs first so the contained items and strings are released while the lists still
		/// exist; only then are the lists freed. Each list goes through an object temporary because
		/// FreeAndNil takes an object by ref, and the result is written back to the typed field.
		/// </summary>
		public override void Destroy()
		{
			TElSAMLContactPersonElement o = this;
			o.Cleanup();
			object tmp = FEmailAddresses;
			SBUtils.__Global.FreeAndNil(ref tmp);
			FEmailAddresses = (TElStringList)tmp;
			tmp = FTelephoneNumbers;
			SBUtils.__Global.FreeAndNil(ref tmp);
			FTelephoneNumbers = (TElStringList)tmp;
			tmp = FExtensions;
			SBUtils.__Global.FreeAndNil(ref tmp);
			FExtensions = (ArrayList)tmp;
			base.Destroy();
		}

		/// <summary>
		/// Resets this class's own fields before the base class clears its part.
		/// </summary>
		public override void Clear()
		{
			TElSAMLContactPersonElement o = this;
			o.Cleanup();
			base.Clear();
		}

		/// <summary>
		/// Steps run in a fixed order: trace, null check (725003), name check (725009), then Clear
		/// and the reads. An element rejected by the first two checks leaves the previous content
		/// intact. A missing contactType throws after Clear, so the object is left empty but with
		/// FXMLElement set.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLContactPersonElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			// Only the local name is compared; the namespace of the element itself is not checked
			// here.
			if (Element.LocalName != "ContactPerson")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			// contactType is looked up by its plain, non-namespaced name and is mandatory.
			TElXMLDOMNode attribute = Element.Attributes.GetNamedItem("contactType");
			if (attribute != null)
			{
				FContactType = __Global.StrToContactType(((attribute is TElXMLDOMAttr) ? (TElXMLDOMAttr)attribute : null).Value);
			}
			else
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			TElXMLDOMNode c;
			TElXMLNamespaceMap ns = new TElXMLNamespaceMap();
			TElXMLNodeSet nodes = null;
			// Only element children outside the metadata namespace are kept from Extensions; text
			// nodes, comments and metadata-namespace elements are skipped. Each kept child becomes
			// a generic TElSAMLElement loaded from that child.
			TElXMLDOMElement childElem = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Extensions", "urn:oasis:names:tc:SAML:2.0:metadata");
			if (childElem != null)
			{
				for (c = childElem.FirstChild; c != null; c = c.NextSibling)
				{
					if (c is TElXMLDOMElement && c.NamespaceURI != "urn:oasis:names:tc:SAML:2.0:metadata")
					{
						TElSAMLElement elem = new TElSAMLElement();
						elem.LoadFromXML(c as TElXMLDOMElement);
						FExtensions.Add(elem);
					}
				}
			}
			// Company, GivenName and SurName each take the text of the child found by
			// SamlFindChildElement; when the child is absent the field keeps the empty string set
			// by Clear.
			childElem = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "Company", "urn:oasis:names:tc:SAML:2.0:metadata");
			if (childElem != null)
			{
				FCompany = childElem.TextContent;
			}
			childElem = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "GivenName", "urn:oasis:names:tc:SAML:2.0:metadata");
			if (childElem != null)
			{
				FGivenName = childElem.TextContent;
			}
			childElem = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "SurName", "urn:oasis:names:tc:SAML:2.0:metadata");
			if (childElem != null)
			{
				FSurName = childElem.TextContent;
			}
			// The md prefix must be registered in the map before SelectNodes, or the query cannot
			// resolve it. Each match adds its TextContent; for two EmailAddress children Count is
			// 2, ubnd is 1 and i runs over 0 and 1.
			try
			{
				ns.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
				nodes = Element.SelectNodes("md:EmailAddress", ns);
				if (nodes != null)
				{
					int ubnd = nodes.Count - 1;
					for (int i = 0; i <= ubnd; i++)
					{
						FEmailAddresses.Add((nodes.get_NodeDefault(i) as TElXMLDOMElement).TextContent);
					}
				}
			}
			finally
			{
				// The node set and namespace map are freed even when the query or an Add throws.
				object tmp = nodes;
				SBUtils.__Global.FreeAndNil(ref tmp);
				nodes = (TElXMLNodeSet)tmp;
				tmp = ns;
				SBUtils.__Global.FreeAndNil(ref tmp);
				ns = (TElXMLNamespaceMap)tmp;
			}
			// A fresh namespace map is needed because the previous one was freed in the finally
			// block above.
			ns = new TElXMLNamespaceMap();
			try
			{
				ns.AddNamespace("md", "urn:oasis:names:tc:SAML:2.0:metadata");
				nodes = Element.SelectNodes("md:TelephoneNumber", ns);
				if (nodes != null)
				{
					int ubnd = nodes.Count - 1;
					for (int i = 0; i <= ubnd; i++)
					{
						FTelephoneNumbers.Add((nodes.get_NodeDefault(i) as TElXMLDOMElement).TextContent);
					}
				}
			}
			finally
			{
				object tmp = nodes;
				SBUtils.__Global.FreeAndNil(ref tmp);
				nodes = (TElXMLNodeSet)tmp;
				tmp = ns;
				SBUtils.__Global.FreeAndNil(ref tmp);
				ns = (TElXMLNamespaceMap)tmp;
			}
		}

		/// <summary>
		/// Builds a new ContactPerson element and does not use Formatter. Children are appended in
		/// this order: Extensions, Company, GivenName, SurName, every EmailAddress, then every
		/// TelephoneNumber.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLContactPersonElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "ContactPerson");
			result.SetAttribute("contactType", __Global.ContactTypeToStr(FContactType));
			TElXMLDOMElement childElem;
			int i;
			int ubnd;
			TElXMLDOMElement extensionsElem;
			TElXMLDOMElement extElem;
			// The Extensions wrapper is written only when at least one extension exists; each item
			// is saved through the one-argument SaveToXML.
			if (FExtensions.Count > 0)
			{
				extensionsElem = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "Extensions");
				result.AppendChild(extensionsElem);
				ubnd = FExtensions.Count - 1;
				for (i = 0; i <= ubnd; i++)
				{
					extElem = (FExtensions[i] as TElSAMLElement).SaveToXML(Document);
					extensionsElem.AppendChild(extElem);
				}
			}
			// Null or empty strings produce no element, so an empty Company read on load is
			// dropped on save.
			if ((FCompany != null ? FCompany.Length : 0) > 0)
			{
				childElem = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "Company");
				childElem.TextContent = FCompany;
				result.AppendChild(childElem);
			}
			if ((FGivenName != null ? FGivenName.Length : 0) > 0)
			{
				childElem = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "GivenName");
				childElem.TextContent = FGivenName;
				result.AppendChild(childElem);
			}
			if ((FSurName != null ? FSurName.Length : 0) > 0)
			{
				childElem = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "SurName");
				childElem.TextContent = FSurName;
				result.AppendChild(childElem);
			}
			// One element per list entry, empty strings included; with Count 0, ubnd is -1 and the
			// loop body never runs.
			ubnd = FEmailAddresses.Count - 1;
			for (i = 0; i <= ubnd; i++)
			{
				childElem = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "EmailAddress");
				childElem.TextContent = FEmailAddresses[i];
				result.AppendChild(childElem);
			}
			ubnd = FTelephoneNumbers.Count - 1;
			for (i = 0; i <= ubnd; i++)
			{
				childElem = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "TelephoneNumber");
				childElem.TextContent = FTelephoneNumbers[i];
				result.AppendChild(childElem);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && result != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLContactPersonElement", "SaveToXML", "Result: " + result.InnerXML);
			}
			return result;
		}
	}

	/// <summary>
	/// AdditionalMetadataLocation element: the namespace attribute is required on load and always
	/// written on save.
	/// </summary>
	public class TElSAMLAdditionalMetadataLocationElement : TElSAMLElement
	{
		protected string FNamespace;
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FNamespace);
		}

		public TElSAMLAdditionalMetadataLocationElement() : base()
		{
			FNamespace = SBStrUtils.__Global.EmptyString;
		}

		public override void Destroy()
		{
			TElSAMLAdditionalMetadataLocationElement o = this;
			o.Cleanup();
			base.Destroy();
		}

		public override void Clear()
		{
			TElSAMLAdditionalMetadataLocationElement o = this;
			o.Cleanup();
			base.Clear();
		}

		/// <summary>
		/// Uses the same order as ContactPerson: name and null checks before Clear, then a missing
		/// namespace attribute throws with the object already cleared.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLAdditionalMetadataLocationElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "AdditionalMetadataLocation")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode attribute = Element.Attributes.GetNamedItem("namespace");
			if (attribute != null)
			{
				FNamespace = ((attribute is TElXMLDOMAttr) ? (TElXMLDOMAttr)attribute : null).Value;
			}
			else
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLAdditionalMetadataLocationElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "AdditionalMetadataLocation");
			// The attribute is written even when FNamespace is empty.
			result.SetAttribute("namespace", FNamespace);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && result != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLAdditionalMetadataLocationElement", "SaveToXML", "Result: " + result.InnerXML);
			}
			return result;
		}
	}

	/// <summary>
	/// Localized text element whose name comes from FElementName, which subclasses set; xml:lang is
	/// required and the value is the element's text content.
	/// </summary>
	public class TElSAMLLocalizedNameType : TElSAMLElement
	{
		protected string FElementName;
		protected string FLang;
		protected string FValue;
		/// <summary>
		/// FElementName is not touched here, so Clear keeps the name chosen by the subclass; only
		/// Destroy releases it.
		/// </summary>
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FLang);
			SBUtils.__Global.ReleaseString(ref FValue);
		}

		public TElSAMLLocalizedNameType() : base()
		{
			FLang = SBStrUtils.__Global.EmptyString;
			FValue = SBStrUtils.__Global.EmptyString;
		}

		public override void Destroy()
		{
			TElSAMLLocalizedNameType o = this;
			o.Cleanup();
			SBUtils.__Global.ReleaseString(ref FElementName);
			base.Destroy();
		}

		public override void Clear()
		{
			TElSAMLLocalizedNameType o = this;
			o.Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLLocalizedNameType", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			// The loaded element must carry the local name chosen by the subclass, for example
			// OrganizationName.
			if (Element.LocalName != FElementName)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			// xml:lang is found by the XML namespace URI and local name lang, so the attribute's
			// prefix does not matter. When it is absent, 725009 is thrown after Clear has already
			// run.
			TElXMLDOMNode attribute = Element.Attributes.GetNamedItemNS("http://www.w3.org/XML/1998/namespace", "lang");
			if (attribute != null)
			{
				FLang = ((attribute is TElXMLDOMAttr) ? (TElXMLDOMAttr)attribute : null).Value;
			}
			else
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			// FXMLElement was just set to Element, so this reads the text of the loaded element.
			FValue = FXMLElement.TextContent;
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLLocalizedNameType", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", FElementName);
			// The qualified name xml:lang in the XML namespace is written even when FLang is
			// empty.
			result.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "xml:lang", FLang);
			result.TextContent = FValue;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && result != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLLocalizedNameType", "SaveToXML", "Result: " + result.InnerXML);
			}
			return result;
		}
	}

	/// <summary>
	/// Localized URI element with the same fields, name handling and load/save steps as
	/// TElSAMLLocalizedNameType; it differs only in the class name used in trace output.
	/// </summary>
	public class TElSAMLLocalizedURIType : TElSAMLElement
	{
		protected string FElementName;
		protected string FLang;
		protected string FValue;
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FLang);
			SBUtils.__Global.ReleaseString(ref FValue);
		}

		public TElSAMLLocalizedURIType() : base()
		{
			FLang = SBStrUtils.__Global.EmptyString;
			FValue = SBStrUtils.__Global.EmptyString;
		}

		public override void Destroy()
		{
			TElSAMLLocalizedURIType o = this;
			o.Cleanup();
			SBUtils.__Global.ReleaseString(ref FElementName);
			base.Destroy();
		}

		public override void Clear()
		{
			TElSAMLLocalizedURIType o = this;
			o.Cleanup();
			base.Clear();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLLocalizedURIType", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != FElementName)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode attribute = Element.Attributes.GetNamedItemNS("http://www.w3.org/XML/1998/namespace", "lang");
			if (attribute != null)
			{
				FLang = ((attribute is TElXMLDOMAttr) ? (TElXMLDOMAttr)attribute : null).Value;
			}
			else
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			FValue = Element.TextContent;
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLLocalizedURIType", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", FElementName);
			result.SetAttributeNS("http://www.w3.org/XML/1998/namespace", "xml:lang", FLang);
			result.TextContent = FValue;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && result != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLLocalizedURIType", "SaveToXML", "Result: " + result.InnerXML);
			}
			return result;
		}
	}

	/// <summary>
	/// Holds the encryption algorithm, key size, OAEP parameters and digest method; the constructor
	/// and Clear both return them to empty values and a key size of 0.
	/// </summary>
	public class TElSAMLEncryptionMethodType : TElSAMLElement
	{
		protected string FAlgorithm;
		protected int FKeySize;
		protected byte[] FOAEPparams;
		protected string FDigestMethod;
		public TElSAMLEncryptionMethodType() : base()
		{
			FAlgorithm = SBXMLDefs.__Global.EmptyXMLString;
			FDigestMethod = SBXMLDefs.__Global.EmptyXMLString;
			// Setting the length to 0 leaves an empty array rather than null.
			SBUtils.__Global.SetLength(ref FOAEPparams, 0);
			FKeySize = 0;
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FOAEPparams);
			SBUtils.__Global.ReleaseString(ref FAlgorithm);
			SBUtils.__Global.ReleaseString(ref FDigestMethod);
			base.Destroy();
		}

		/// <summary>
		/// Unlike the other classes, this one clears the base first and then resets its own fields.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			FAlgorithm = SBXMLDefs.__Global.EmptyXMLString;
			FKeySize = 0;
			SBUtils.__Global.SetLength(ref FOAEPparams, 0);
			FDigestMethod = SBXMLDefs.__Global.EmptyXMLString;
		}

		/// <summary>
		/// Read-only; it is 0 after construction or Clear.
		/// </summary>
		public int KeySize
		{
			get
			{
				return FKeySize;
			}
		}
	}

	/// <summary>
	/// Only supplies the element name OrganizationName; Destroy simply delegates to the base.
	/// </summary>
	public class TElSAMLOrganizationNameElement : TElSAMLLocalizedNameType
	{
		public TElSAMLOrganizationNameElement() : base()
		{
			FElementName = "OrganizationName";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// Only supplies the element name OrganizationDisplayName.
	/// </summary>
	public class TElSAMLOrganizationDisplayNameElement : TElSAMLLocalizedNameType
	{
		public TElSAMLOrganizationDisplayNameElement() : base()
		{
			FElementName = "OrganizationDisplayName";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// Only supplies the element name OrganizationURL for the localized URI base.
	/// </summary>
	public class TElSAMLOrganizationURLElement : TElSAMLLocalizedURIType
	{
		public TElSAMLOrganizationURLElement() : base()
		{
			FElementName = "OrganizationURL";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// The endpoint subclasses only assign FElementName, inherited from TElSAMLEndpointType, to
	/// pick which endpoint element they stand for.
	/// </summary>
	public class TElSAMLAuthnQueryServiceElement : TElSAMLEndpointType
	{
		public TElSAMLAuthnQueryServiceElement() : base()
		{
			FElementName = "AuthnQueryService";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	public class TElSAMLAssertionIDRequestServiceElement : TElSAMLEndpointType
	{
		public TElSAMLAssertionIDRequestServiceElement() : base()
		{
			FElementName = "AssertionIDRequestService";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// This subclass has no Destroy override, so the base Destroy runs directly.
	/// </summary>
	public class TElSAMLAuthzServiceElement : TElSAMLEndpointType
	{
		public TElSAMLAuthzServiceElement() : base()
		{
			FElementName = "AuthzService";
		}
	}

	public class TElSAMLManageNameIDServiceElement : TElSAMLEndpointType
	{
		public TElSAMLManageNameIDServiceElement() : base()
		{
			FElementName = "ManageNameIDService";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	public class TElSAMLNameIDMappingServiceElement : TElSAMLEndpointType
	{
		public TElSAMLNameIDMappingServiceElement() : base()
		{
			FElementName = "NameIDMappingService";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// RequestedAttribute element with an optional isRequired flag and an optional Name.
	/// FUseIsRequired records whether the flag was present, so saving writes it back only in that
	/// case.
	/// </summary>
	public class TElSAMLRequestedAttributeElement : TElSAMLAttributeType
	{
		protected bool FIsRequired;
		protected bool FUseIsRequired;
		protected string FName;
		/// <summary>
		/// Both flags go back to false so a reload without isRequired writes no attribute.
		/// </summary>
		private void Cleanup()
		{
			FIsRequired = false;
			FUseIsRequired = false;
			SBUtils.__Global.ReleaseString(ref FName);
		}

		public TElSAMLRequestedAttributeElement() : base()
		{
			FIsRequired = false;
			FUseIsRequired = false;
			FName = SBStrUtils.__Global.EmptyString;
		}

		public override void Destroy()
		{
			TElSAMLRequestedAttributeElement o = this;
			o.Cleanup();
			base.Destroy();
		}

		public override void Clear()
		{
			TElSAMLRequestedAttributeElement o = this;
			o.Cleanup();
			base.Clear();
		}

		/// <summary>
		/// Unlike the other loaders, no attribute is required here. Clear runs this class's Cleanup
		/// and then the base Clear before the attributes are read.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLRequestedAttributeElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			if (Element.LocalName != "RequestedAttribute")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode attribute = Element.Attributes.GetNamedItem("isRequired");
			if (attribute != null)
			{
				// FUseIsRequired becomes true whatever the parsed value, so isRequired="false"
				// survives a load-save round trip instead of being dropped.
				FIsRequired = SBXMLSAMLCore.__Global.XMLStrToBool(((attribute is TElXMLDOMAttr) ? (TElXMLDOMAttr)attribute : null).Value);
				FUseIsRequired = true;
			}
			attribute = Element.Attributes.GetNamedItem("Name");
			if (attribute != null)
			{
				FName = ((attribute is TElXMLDOMAttr) ? (TElXMLDOMAttr)attribute : null).Value;
			}
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLRequestedAttributeElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			TElXMLDOMElement result = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:metadata", "RequestedAttribute");
			// For example, after loading isRequired="true" both flags are true and
			// BoolToXMLStr(true) is written; after loading without the attribute nothing is
			// written.
			if (FUseIsRequired)
			{
				result.SetAttribute("isRequired", SBXMLSAMLCore.__Global.BoolToXMLStr(FIsRequired));
			}
			// Name is written only when non-empty, matching how load leaves it empty when absent.
			if ((FName != null ? FName.Length : 0) > 0)
			{
				result.SetAttribute("Name", FName);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && result != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLMetadata", "TElSAMLRequestedAttributeElement", "SaveToXML", "Result: " + result.InnerXML);
			}
			return result;
		}
	}

	/// <summary>
	/// Only supplies the element name ServiceName.
	/// </summary>
	public class TElSAMLServiceNameElement : TElSAMLLocalizedNameType
	{
		public TElSAMLServiceNameElement() : base()
		{
			FElementName = "ServiceName";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}

	/// <summary>
	/// Only supplies the element name ServiceDescription.
	/// </summary>
	public class TElSAMLServiceDescriptionElement : TElSAMLLocalizedNameType
	{
		public TElSAMLServiceDescriptionElement() : base()
		{
			FElementName = "ServiceDescription";
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}
