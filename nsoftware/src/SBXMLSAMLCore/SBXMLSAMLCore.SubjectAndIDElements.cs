/*
 * Maps several SAML 2.0 assertion-namespace elements (Evidence, BaseID, NameID,
 * SubjectConfirmation, SubjectConfirmationData, Audience) between DOM elements and fields. Each
 * LoadFromXML rejects a null element or a wrong local name, calls Clear to discard what was loaded
 * before, stores the source element in FXMLElement and then reads attributes and children. Each
 * SaveToXML builds a fresh element in the assertion namespace from the fields and leaves out
 * attributes that are empty strings or empty date-times. Cleanup is shared by Clear and Destroy;
 * Destroy also frees the owned lists themselves. CreateByName picks an identifier subclass by
 * element name.
 */
using System;
using SBUtils;
using SBXMLCore;
namespace SBXMLSAMLCore {
	public class TElSAMLEvidenceElement : TElSAMLElement {
		
		/// <summary>
		/// Owned assertion objects: Cleanup frees each entry, and Destroy frees the list after
		/// that.
		/// </summary>
		protected SBLists.ArrayList FAssertions;
		
		/// <summary>
		/// Frees every entry and then empties the list, so the list object stays usable for the
		/// next LoadFromXML.
		/// </summary>
		private void  Cleanup()
		{
			// Loop idiom used throughout: with Count 3, i__ is 2, becomes 3, and the body runs for
			// i = 0, 1, 2; with an empty list i__ is -1, so the guard skips the body.
			int i__ = FAssertions.Count - 1;
			int i = 0;
			if (i <= i__)
			{
				i__++;
				do 
				{
					TElSAMLAssertionType Assertion = FAssertions[i] as TElSAMLAssertionType;
					// FreeAndNil takes a ref object, so the value goes through a local; writing it
					// back clears only the local, and the list still holds the reference until
					// Clear below.
					object __LocalObject = Assertion;
					SBUtils.__Global.FreeAndNil(ref __LocalObject);
					Assertion = (TElSAMLAssertionType) __LocalObject;
					i++;
				}
				while (i != i__);
			}
			// Removing the freed references keeps later count-based loops from touching freed
			// objects.
			FAssertions.Clear();
		}
		
		public TElSAMLEvidenceElement()
		{
			FAssertions = new SBLists.ArrayList();
		}
		
		public override void  Destroy()
		{
			// Cleanup runs before the list is freed because it indexes into the list.
			Cleanup();
			object __LocalObject = FAssertions;
			SBUtils.__Global.FreeAndNil(ref __LocalObject);
			FAssertions = (SBLists.ArrayList) __LocalObject;
			base.Destroy();
		}
		
		public override void  Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			// Trace output is built only when a dumper exists and its level is not ddlNone; the
			// Element != null guard lets this run before the null check.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Element != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLEvidenceElement", "LoadFromXML", "Element: " + Element.InnerXML);
			if (Element == null)
				throw new EElSAMLError(725003, "No XML element available.");
			if (Element.LocalName != "Evidence")
				throw new EElSAMLError(725009, "Invalid XML element.");
			// Clearing first makes a reload replace the earlier assertions instead of appending to
			// them.
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Node = Element.FirstChild;
			while (Node != null)
			{
				// Non-element nodes and elements from other namespaces are skipped without error;
				// an unknown local name inside the assertion namespace throws 725009.
				if (Node is TElXMLDOMElement && Node.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion")
				{
					TElSAMLAssertionType NewItem;
					if (Node.LocalName == "AssertionIDRef")
						NewItem = new TElSAMLAssertionIDRefElement();
					else if (Node.LocalName == "AssertionURIRef")
						NewItem = new TElSAMLAssertionURIRefElement();
					else if (Node.LocalName == "Assertion")
						NewItem = new TElSAMLAssertionElement();
					else if (Node.LocalName == "EncryptedAssertion")
						NewItem = new TElSAMLEncryptedAssertionElement();
					else
						throw new EElSAMLError(725009, "Invalid XML element.");
					// The item is loaded before it is added, so the list holds only items whose
					// load finished.
					NewItem.LoadFromXML(Node as TElXMLDOMElement);
					FAssertions.Add(NewItem);
				}
				Node = Node.NextSibling;
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLEvidenceElement", "SaveToXML", "Document: " + Document.InnerXML);
			// Only the local name was checked on load, but the output always uses the assertion
			// namespace.
			TElXMLDOMElement Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Evidence");
			TElXMLDOMElement NewNode;
			int i__ = FAssertions.Count - 1;
			int i = 0;
			if (i <= i__)
			{
				i__++;
				do 
				{
					// Children are written in list order, which is their document order from
					// LoadFromXML.
					NewNode = (FAssertions[i] as TElSAMLAssertionType).SaveToXML(Document, Formatter);
					Result.AppendChild(NewNode);
					i++;
				}
				while (i != i__);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLEvidenceElement", "SaveToXML", "Result: " + Result.InnerXML);
			return Result;
		}
	}
	
	public class TElSAMLID : TElSAMLElement {
		
		/// <summary>
		/// Exact string comparison: "NameID" yields a TElSAMLNameIDElement, while "nameid" or any
		/// other name returns null, so callers must check the result.
		/// </summary>
		public static TElSAMLID CreateByName(string Name)
		{
			TElSAMLID Result;
			if (Name == "BaseID")
				Result = new TElSAMLBaseIDElement();
			else if (Name == "NameID")
				Result = new TElSAMLNameIDElement();
			else if (Name == "EncryptedID")
				Result = new TElSAMLEncryptedIDElement();
			else
				Result = null;
			return Result;
		}
	}
	
	public class TElSAMLNameIDElement : TElSAMLID {
		
		/// <summary>
		/// The local name that LoadFromXML expects and SaveToXML writes, so both always agree;
		/// Assign copies it and Cleanup leaves it alone.
		/// </summary>
		protected string FElementName;
		
		protected string FValue;
		
		protected string FNameQualifier;
		
		protected string FSPNameQualifier;
		
		protected string FFormat;
		
		protected string FSPProvidedID;
		
		/// <summary>
		/// Releases the data strings but not FElementName, so Clear keeps the element name and only
		/// Destroy releases it.
		/// </summary>
		private void  Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FValue);
			SBUtils.__Global.ReleaseString(ref FNameQualifier);
			SBUtils.__Global.ReleaseString(ref FSPNameQualifier);
			SBUtils.__Global.ReleaseString(ref FFormat);
			SBUtils.__Global.ReleaseString(ref FSPProvidedID);
		}
		
		public TElSAMLNameIDElement()
		{
			FElementName = "NameID";
			// Because the default Format is non-empty, a new NameID saves with an explicit Format
			// attribute.
			FFormat = "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified";
			FValue = string.Empty;
			FNameQualifier = string.Empty;
			FSPNameQualifier = string.Empty;
			FSPProvidedID = string.Empty;
		}
		
		public override void  Destroy()
		{
			Cleanup();
			SBUtils.__Global.ReleaseString(ref FElementName);
			base.Destroy();
		}
		
		public override void  Assign(TElSAMLElement Other)
		{
			// The type check comes before base.Assign, so a wrong type is rejected before any
			// state changes.
			if (!(Other is TElSAMLNameIDElement))
				throw new EElSAMLError("Invalid type cast");
			base.Assign(Other);
			Cleanup();
			TElSAMLNameIDElement o = Other as TElSAMLNameIDElement;
			// .NET strings are immutable, so sharing these references with the source object is
			// enough.
			FElementName = o.FElementName;
			FValue = o.FValue;
			FNameQualifier = o.FNameQualifier;
			FSPNameQualifier = o.FSPNameQualifier;
			FFormat = o.FFormat;
			FSPProvidedID = o.FSPProvidedID;
		}
		
		public override void  Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Element != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLNameIDElement", "LoadFromXML", "Element: " + Element.InnerXML);
			if (Element == null)
				throw new EElSAMLError(725003, "No XML element available.");
			// Compared with FElementName, not a literal, so the accepted name follows whatever the
			// field holds.
			if (Element.LocalName != FElementName)
				throw new EElSAMLError(725009, "Invalid XML element.");
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attr;
			Attr = Element.Attributes.GetNamedItem("NameQualifier");
			if (Attr != null)
				FNameQualifier = (Attr as TElXMLDOMAttr).Value;
			Attr = Element.Attributes.GetNamedItem("SPNameQualifier");
			if (Attr != null)
				FSPNameQualifier = (Attr as TElXMLDOMAttr).Value;
			// With no Format attribute, the field is reset to the unspecified URI, so such an
			// element is saved back with that Format written out.
			Attr = Element.Attributes.GetNamedItem("Format");
			if (Attr != null)
				FFormat = (Attr as TElXMLDOMAttr).Value;
			else
				FFormat = "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified";
			Attr = Element.Attributes.GetNamedItem("SPProvidedID");
			if (Attr != null)
				FSPProvidedID = (Attr as TElXMLDOMAttr).Value;
			// The identifier text is the element's TextContent.
			FValue = Element.TextContent;
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLNameIDElement", "SaveToXML", "Document: " + Document.InnerXML);
			TElXMLDOMElement Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", FElementName);
			// String attributes are written only when not equal to string.Empty; Format is written
			// whenever it is non-empty.
			if (FNameQualifier != string.Empty)
				Result.SetAttribute("NameQualifier", FNameQualifier);
			if (FSPNameQualifier != string.Empty)
				Result.SetAttribute("SPNameQualifier", FSPNameQualifier);
			if (FFormat != string.Empty)
				Result.SetAttribute("Format", FFormat);
			if (FSPProvidedID != string.Empty)
				Result.SetAttribute("SPProvidedID", FSPProvidedID);
			Result.TextContent = FValue;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLNameIDElement", "SaveToXML", "Result: " + Result.InnerXML);
			return Result;
		}
		
		public string Value
		{
			get
			{
				return FValue;
			}
			
			set
			{
				FValue = value;
			}
			
		}
		
		public string Format
		{
			get
			{
				return FFormat;
			}
			
			set
			{
				FFormat = value;
			}
			
		}
	}
	
	public class TElSAMLSubjectConfirmationElement : TElSAMLElement {
		
		/// <summary>
		/// Holds at most one identifier; LoadFromXML fills it from the first kind it finds in the
		/// order BaseID, NameID, EncryptedID.
		/// </summary>
		protected TElSAMLID FID;
		
		protected TElSAMLSubjectConfirmationDataElement FSubjectConfirmationData;
		
		protected string FMethod;
		
		/// <summary>
		/// Frees both child objects and releases Method; Clear and Destroy share it, so a reload
		/// drops the previous children.
		/// </summary>
		private void  Cleanup()
		{
			object __LocalObject = FSubjectConfirmationData;
			SBUtils.__Global.FreeAndNil(ref __LocalObject);
			FSubjectConfirmationData = (TElSAMLSubjectConfirmationDataElement) __LocalObject;
			__LocalObject = FID;
			SBUtils.__Global.FreeAndNil(ref __LocalObject);
			FID = (TElSAMLID) __LocalObject;
			SBUtils.__Global.ReleaseString(ref FMethod);
		}
		
		public override void  Destroy()
		{
			Cleanup();
			base.Destroy();
		}
		
		public override void  Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			if (Element == null)
				throw new EElSAMLError(725003, "No XML element available.");
			if (Element.LocalName != "SubjectConfirmation")
				throw new EElSAMLError(725009, "Invalid XML element.");
			// Clear runs before the Method check below, so a failing load still leaves the earlier
			// content discarded and FXMLElement set.
			Clear();
			FXMLElement = Element;
			// Method is required, and a missing attribute throws.
			TElXMLDOMNode Attr = Element.Attributes.GetNamedItem("Method");
			if (Attr != null)
				FMethod = (Attr as TElXMLDOMAttr).Value;
			else
				throw new EElSAMLError("Missing required attribute");
			// If both a BaseID and a NameID child are present, only the BaseID is loaded; later
			// kinds are searched only when earlier ones are absent.
			TElXMLDOMElement Elem = __Global.SamlFindChildElement(Element, "BaseID", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Elem != null)
			{
				FID = new TElSAMLBaseIDElement();
				FID.LoadFromXML(Elem);
			}
			else
			{
				Elem = __Global.SamlFindChildElement(Element, "NameID", "urn:oasis:names:tc:SAML:2.0:assertion");
				if (Elem != null)
				{
					FID = new TElSAMLNameIDElement();
					FID.LoadFromXML(Elem);
				}
				else
				{
					Elem = __Global.SamlFindChildElement(Element, "EncryptedID", "urn:oasis:names:tc:SAML:2.0:assertion");
					if (Elem != null)
					{
						FID = new TElSAMLEncryptedIDElement();
						FID.LoadFromXML(Elem);
					}
				}
			}
			// Optional child: when it is absent the field stays null after Clear, and SaveToXML
			// then omits it.
			Elem = __Global.SamlFindChildElement(Element, "SubjectConfirmationData", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (Elem != null)
			{
				FSubjectConfirmationData = new TElSAMLSubjectConfirmationDataElement();
				FSubjectConfirmationData.LoadFromXML(Elem);
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectConfirmationElement", "SaveToXML", "Document: " + Document.InnerXML);
			TElXMLDOMElement NewNode;
			TElXMLDOMElement Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "SubjectConfirmation");
			// Method is written without an emptiness check, unlike the optional attributes of the
			// other elements.
			Result.SetAttribute("Method", FMethod);
			// The identifier is appended before SubjectConfirmationData, so the output order is
			// fixed whatever the source order was.
			if (FID != null)
			{
				NewNode = FID.SaveToXML(Document, Formatter);
				Result.AppendChild(NewNode);
			}
			if (FSubjectConfirmationData != null)
			{
				NewNode = FSubjectConfirmationData.SaveToXML(Document, Formatter);
				Result.AppendChild(NewNode);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectConfirmationElement", "SaveToXML", "Result: " + Result.InnerXML);
			return Result;
		}

		/// <summary>
		/// The assigned object becomes owned by this element and is freed by Clear or Destroy, so
		/// the caller must not free it separately.
		/// </summary>
		public TElSAMLSubjectConfirmationDataElement SubjectConfirmationData{
			get{
				return FSubjectConfirmationData;
			}
			set
			{
				FSubjectConfirmationData = value;
			}
		}
		/// <summary>
		/// Write-only; this is how Method is set when building an element in code rather than
		/// loading it.
		/// </summary>
		public string _Method
		{
			set
			{
				FMethod = value;
			}
		}
	}
	
	public class TElSAMLSubjectConfirmationDataElement : TElSAMLElement {
		
		/// <summary>
		/// Value of the xsi:type attribute; it also chooses the KeyInfo filtering rule on load.
		/// </summary>
		protected string FType;
		
		/// <summary>
		/// Wrappers around child elements; SaveToXML writes each one out as a child.
		/// </summary>
		protected SBLists.ArrayList FArbitraryElements;
		
		/// <summary>
		/// Cloned attribute nodes from namespaces other than the assertion namespace.
		/// </summary>
		protected SBLists.ArrayList FArbitraryAttributes;
		
		protected DateTime FNotBefore;
		
		protected DateTime FNotOnOrAfter;
		
		protected string FRecipient;
		
		protected string FInResponseTo;
		
		protected string FAddress;
		
		/// <summary>
		/// The two lists go to FreeList, but the list objects survive until Destroy; the dates are
		/// reset to EmptyDateTime, which SaveToXML treats as unset.
		/// </summary>
		private void  Cleanup()
		{
			__Global.FreeList(FArbitraryElements);
			__Global.FreeList(FArbitraryAttributes);
			SBUtils.__Global.ReleaseString(ref FType);
			SBUtils.__Global.ReleaseString(ref FRecipient);
			SBUtils.__Global.ReleaseString(ref FInResponseTo);
			SBUtils.__Global.ReleaseString(ref FAddress);
			FNotBefore = SBUtils.__Global.EmptyDateTime();
			FNotOnOrAfter = SBUtils.__Global.EmptyDateTime();
		}
		
		public TElSAMLSubjectConfirmationDataElement()
		{
			FArbitraryElements = new SBLists.ArrayList();
			FArbitraryAttributes = new SBLists.ArrayList();
			FType = string.Empty;
			FRecipient = string.Empty;
			FInResponseTo = string.Empty;
			FAddress = string.Empty;
		}
		
		public override void  Destroy()
		{
			Cleanup();
			object __LocalObject = FArbitraryElements;
			SBUtils.__Global.FreeAndNil(ref __LocalObject);
			FArbitraryElements = (SBLists.ArrayList) __LocalObject;
			__LocalObject = FArbitraryAttributes;
			SBUtils.__Global.FreeAndNil(ref __LocalObject);
			FArbitraryAttributes = (SBLists.ArrayList) __LocalObject;
			base.Destroy();
		}
		
		public override void  Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			if (Element == null)
				throw new EElSAMLError(725003, "No XML element available.");
			if (Element.LocalName != "SubjectConfirmationData")
				throw new EElSAMLError(725009, "Invalid XML element.");
			Clear();
			FXMLElement = Element;
			TElXMLCustomElement Elem;
			
			// xsi:type is looked up by namespace and local name; the other attributes are looked
			// up by plain name.
			TElXMLDOMNode Attr = Element.Attributes.GetNamedItemNS("http://www.w3.org/2001/XMLSchema-instance", "type");
			if (Attr != null)
				FType = (Attr as TElXMLDOMAttr).Value;
			Attr = Element.Attributes.GetNamedItem("NotBefore");
			if (Attr != null)
				FNotBefore = SBXMLUtils.__Global.XMLStringToDateTime((Attr as TElXMLDOMAttr).Value);
			Attr = Element.Attributes.GetNamedItem("NotOnOrAfter");
			if (Attr != null)
				FNotOnOrAfter = SBXMLUtils.__Global.XMLStringToDateTime((Attr as TElXMLDOMAttr).Value);
			Attr = Element.Attributes.GetNamedItem("Recipient");
			if (Attr != null)
				FRecipient = (Attr as TElXMLDOMAttr).Value;
			Attr = Element.Attributes.GetNamedItem("InResponseTo");
			if (Attr != null)
				FInResponseTo = (Attr as TElXMLDOMAttr).Value;
			Attr = Element.Attributes.GetNamedItem("Address");
			if (Attr != null)
				FAddress = (Attr as TElXMLDOMAttr).Value;
			// Copies each attribute whose namespace is non-empty and not the assertion namespace;
			// plain attributes such as Recipient are skipped, while xsi:type qualifies and so is
			// stored both in FType and here.
			int i__ = Element.Attributes.Count - 1;
			int i = 0;
			if (i <= i__)
			{
				i__++;
				do 
				{
					if (!string.IsNullOrEmpty(Element.Attributes[i].NamespaceURI) && Element.Attributes[i].NamespaceURI != "urn:oasis:names:tc:SAML:2.0:assertion")
					{
						// A deep clone, so the stored attribute does not depend on the source
						// element.
						Attr = Element.Attributes[i].CloneNode(true);
						FArbitraryAttributes.Add(Attr);
					}
					i++;
				}
				while (i != i__);
			}
			// Exact match that includes the "saml:" prefix: a type written as
			// "saml2:KeyInfoConfirmationDataType" leaves IsKeyInfo false, and then every child
			// element is kept.
			bool IsKeyInfo = SBStrUtils.__Global.StringEquals(FType, "saml:KeyInfoConfirmationDataType");
			TElXMLDOMNode Node = Element.FirstChild;
			while (Node != null)
			{
				if (Node is TElXMLDOMElement)
				{
					// For the KeyInfo type only ds:KeyInfo children are kept; for any other type
					// every element child is kept.
					if ((IsKeyInfo && Node.LocalName == "KeyInfo" && Node.NamespaceURI == "http://www.w3.org/2000/09/xmldsig#") || (!IsKeyInfo))
					{
						// Unlike the attributes, children are not cloned: the wrapper points at
						// the original DOM node.
						Elem = new TElSAMLElement();
						Elem.XMLElement = Node as TElXMLDOMElement;
						FArbitraryElements.Add(Elem);
					}
				}
				Node = Node.NextSibling;
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectConfirmationDataElement", "SaveToXML", "Document: " + Document.InnerXML);
			TElXMLDOMElement NewNode;
			TElXMLDOMElement Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "SubjectConfirmationData");
			// Each optional attribute is written only when its field differs from the empty value
			// that Cleanup and the constructor set.
			if (FType != string.Empty)
				Result.SetAttributeNS("http://www.w3.org/2001/XMLSchema-instance", "type", FType);
			if (FNotBefore != SBUtils.__Global.EmptyDateTime())
				Result.SetAttribute("NotBefore", __Global.DateTimeToString(FNotBefore));
			if (FNotOnOrAfter != SBUtils.__Global.EmptyDateTime())
				Result.SetAttribute("NotOnOrAfter", __Global.DateTimeToString(FNotOnOrAfter));
			if (FRecipient != string.Empty)
				Result.SetAttribute("Recipient", FRecipient);
			if (FInResponseTo != string.Empty)
				Result.SetAttribute("InResponseTo", FInResponseTo);
			if (FAddress != string.Empty)
				Result.SetAttribute("Address", FAddress);
			int i__ = FArbitraryAttributes.Count - 1;
			int i = 0;
			if (i <= i__)
			{
				i__++;
				do 
				{
					// The stored foreign attributes are added after the named ones.
					Result.SetAttributeNode(FArbitraryAttributes[i] as TElXMLDOMAttr);
					i++;
				}
				while (i != i__);
			}
			i__ = FArbitraryElements.Count - 1;
			i = 0;
			if (i <= i__)
			{
				i__++;
				do 
				{
					// Each wrapper renders its own node into Document, and children follow the
					// attributes.
					NewNode = (FArbitraryElements[i] as TElXMLCustomElement).SaveToXML(Document, Formatter);
					Result.AppendChild(NewNode);
					i++;
				}
				while (i != i__);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectConfirmationDataElement", "SaveToXML", "Result: " + Result.InnerXML);
			return Result;
		}
		
		/// <summary>
		/// Returns the index given by ArrayList.Add; SaveToXML appends the added element after the
		/// loaded ones.
		/// </summary>
		public int AddArbitraryElement(TElXMLCustomElement Elem)
		{
			int Result = FArbitraryElements.Add(Elem);
			return Result;
		}
		
		/// <summary>
		/// Write-only; setting EmptyDateTime makes SaveToXML omit the attribute.
		/// </summary>
		public DateTime NotBefore
		{
			set
			{
				FNotBefore = value;
			}
			
		}
		
		public DateTime NotOnOrAfter
		{
			set
			{
				FNotOnOrAfter = value;
			}
			
		}
		
		public string Recipient
		{
			set
			{
				FRecipient = value;
			}
			
		}
		
		public string InResponseTo
		{
			set
			{
				FInResponseTo = value;
			}
			
		}
	}
	
	/// <summary>
	/// Carries only the two qualifier attributes; the saved BaseID element gets no text or
	/// children.
	/// </summary>
	public class TElSAMLBaseIDElement : TElSAMLID {
		
		protected string FNameQualifier;
		
		protected string FSPNameQualifier;
		
		private void  Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FNameQualifier);
			SBUtils.__Global.ReleaseString(ref FSPNameQualifier);
		}
		
		public override void  Destroy()
		{
			Cleanup();
			base.Destroy();
		}
		
		public override void  Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		/// <summary>
		/// Unlike NameID, the name is checked against a literal, and no Format or text is read.
		/// </summary>
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Element != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLBaseIDElement", "LoadFromXML", "Element: " + Element.InnerXML);
			if (Element == null)
				throw new EElSAMLError(725003, "No XML element available.");
			if (Element.LocalName != "BaseID")
				throw new EElSAMLError(725009, "Invalid XML element.");
			Clear();
			FXMLElement = Element;
			TElXMLDOMNode Attr;
			Attr = Element.Attributes.GetNamedItem("NameQualifier");
			if (Attr != null)
				FNameQualifier = (Attr as TElXMLDOMAttr).Value;
			Attr = Element.Attributes.GetNamedItem("SPNameQualifier");
			if (Attr != null)
				FSPNameQualifier = (Attr as TElXMLDOMAttr).Value;
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLBaseIDElement", "SaveToXML", "Document: " + Document.InnerXML);
			TElXMLDOMElement Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "BaseID");
			if (FNameQualifier != string.Empty)
				Result.SetAttribute("NameQualifier", FNameQualifier);
			if (FSPNameQualifier != string.Empty)
				Result.SetAttribute("SPNameQualifier", FSPNameQualifier);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLBaseIDElement", "SaveToXML", "Result: " + Result.InnerXML);
			return Result;
		}
	}
	
	/// <summary>
	/// Adds no members to TElSAMLElement.
	/// </summary>
	public class TElSAMLConditionAbstractType : TElSAMLElement {
	}
	
	/// <summary>
	/// Holds a single text value read from and written to the Audience element's text content.
	/// </summary>
	public class TElSAMLAudienceElement : TElSAMLElement {
		
		protected string FValue;
		
		private void  Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FValue);
		}
		
		public override void  Destroy()
		{
			Cleanup();
			base.Destroy();
		}
		
		public override void  Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Element != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAudienceElement", "LoadFromXML", "Element: " + Element.InnerXML);
			if (Element == null)
				throw new EElSAMLError(725003, "No XML element available.");
			if (Element.LocalName != "Audience")
				throw new EElSAMLError(725009, "Invalid XML element.");
			Clear();
			FXMLElement = Element;
			// The whole text content becomes the value, with no trimming here.
			FValue = Element.TextContent;
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Document != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAudienceElement", "SaveToXML", "Document: " + Document.InnerXML);
			TElXMLDOMElement Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Audience");
			// The value is written even when empty; there is no emptiness check.
			Result.TextContent = FValue;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAudienceElement", "SaveToXML", "Result: " + Result.InnerXML);
			return Result;
		}

		/// <summary>
		/// Write-only; the value is read back only through SaveToXML output.
		/// </summary>
		public string Value{
			set
			{
				FValue = value;
			}
		}
	}
	
}
