/*
 * Models SAML 2.0 assertion elements and moves them between these objects and the library's XML
 * DOM: Conditions with its three condition kinds, EncryptedID, Issuer and Subject. Most classes
 * follow one cycle. LoadFromXML checks the element's local name, calls Clear so that earlier
 * content is freed, keeps the source element in FXMLElement and builds child objects from the
 * child elements. SaveToXML creates a new element in the SAML assertion namespace and appends the
 * children's serialized elements in list order. Child objects are owned by their parent: Cleanup
 * frees them, so Clear, Destroy and the next load release everything loaded or added. When the
 * global dumper is active, most load and save steps write trace output of the XML involved.
 */
using System;
using System.Collections;
using System.Linq;
using SBUtils;
using SBXMLCore;
using SBStrUtils;
using SBXMLUtils;

namespace SBXMLSAMLCore
{
	/// <summary>
	/// Holds an ordered list of Audience children; the list owns them and frees them in Cleanup.
	/// </summary>
	public class TElSAMLAudienceRestrictionElement : TElSAMLConditionAbstractType 
	{
		/// <summary>
		/// Holds TElSAMLAudienceElement objects created by LoadFromXML or AddAudience; SaveToXML
		/// writes them in the order they were added.
		/// </summary>
		protected SBLists.ArrayList FAudienceList;
		
		/// <summary>
		/// Frees each audience through FreeAndNil on an object-typed temporary, because the ref
		/// parameter needs a variable of type object. It then empties the list so that no freed
		/// entries remain; Clear and Destroy both rely on this.
		/// </summary>
		private void Cleanup()
		{
			TElSAMLAudienceElement Audience;
			int i = 0;
			for (i = 0; i <= FAudienceList.Count - 1; i++)
			{
				Audience = (FAudienceList[i] as TElSAMLAudienceElement);
				object TempObj = Audience;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Audience = (TElSAMLAudienceElement) TempObj;
			}
			
			FAudienceList.Clear();
		}
		
		/// <summary>
		/// Returns null instead of throwing for an index outside 0..Count-1; for example, index 2
		/// with two audiences gives null.
		/// </summary>
		protected TElSAMLAudienceElement GetAudience(int Index)
		{
			TElSAMLAudienceElement result;
			if ((Index >= 0) && (Index < FAudienceList.Count))
				result = (FAudienceList[Index] as TElSAMLAudienceElement);
			else
				result = null;
			return result;
		}

		public TElSAMLAudienceRestrictionElement() : base()
		{
			FAudienceList = new SBLists.ArrayList();
		}
		
		/// <summary>
		/// Frees the audiences before the list itself, since only the list references them.
		/// </summary>
		public override void Destroy()
		{
			Cleanup();
			object TempObj = FAudienceList;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FAudienceList = (SBLists.ArrayList) TempObj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		/// <summary>
		/// Only the local name is compared, so an AudienceRestriction element in any namespace is
		/// accepted. Clear runs after validation, so a rejected element leaves the previous content
		/// in place.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			TElSAMLAudienceElement Audience = default(TElSAMLAudienceElement);
			
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			
			if (Element.LocalName != "AudienceRestriction")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}

			Clear();
			
			FXMLElement = Element;
			
			TElXMLDOMNode El = Element.FirstChild;
			// Non-element children such as text or comments are skipped. Any element child that is
			// not a saml Audience aborts with 725009, and audiences loaded before that point stay
			// in the list.
			while (El != null)
			{
				if (El is TElXMLDOMElement)
				{
					if ((El.LocalName == "Audience") && (El.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion"))
					{
						Audience = new TElSAMLAudienceElement();
					}
					else
					{
						throw new EElSAMLError(725009, "Invalid XML element.");
					}
					Audience.LoadFromXML((El as TElXMLDOMElement));
					FAudienceList.Add(Audience);
				}
				
				El = El.NextSibling;
			}
		}

		/// <summary>
		/// Builds a fresh AudienceRestriction element and appends each audience's serialized
		/// element; an empty list yields an empty element. When a dumper with a level other than
		/// none is set, the input document and the resulting XML are traced.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Document != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAudienceRestrictionElement", "SaveToXML", "Document: " + Document.InnerXML);
				}
			}
			TElXMLDOMElement result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "AudienceRestriction");
			int i = 0;
			for (i = 0; i <= FAudienceList.Count - 1; i++)
			{
				TElXMLDOMElement El = (FAudienceList[i] as TElSAMLAudienceElement).SaveToXML(Document, Formatter);
				result.AppendChild(El);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (result != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLAudienceRestrictionElement", "SaveToXML", "Result: " + result.InnerXML);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Appends a new empty audience owned by this object and returns its index, which the
		/// indexer accepts to reach the object and fill it in.
		/// </summary>
		public int AddAudience()
		{
			TElSAMLAudienceElement Audience = new TElSAMLAudienceElement();
			int result = FAudienceList.Add(Audience);
			return result;
		}
		
		/// <summary>
		/// IndexerName makes the indexer appear as AudienceList rather than Item to other .NET
		/// languages.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("AudienceList")]
		public TElSAMLAudienceElement this[int Index]
		{
			get
			{
				return GetAudience(Index);
			}
		}
	}
	

	/// <summary>
	/// A condition with no content: loading only validates the name and records the source element,
	/// and saving writes an empty element.
	/// </summary>
	public class TElSAMLOneTimeUseElement : TElSAMLConditionAbstractType 
	{
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Element != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLOneTimeUseElement", "LoadFromXML", "Element: " + Element.InnerXML);
				}
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}

			if (Element.LocalName != "OneTimeUse")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}

			Clear();
			
			FXMLElement = Element;
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Document != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLOneTimeUseElement", "SaveToXML", "Document: " + Document.InnerXML);
				}
			}
			TElXMLDOMElement result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "OneTimeUse");
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (result != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLOneTimeUseElement", "SaveToXML", "Result: " + result.InnerXML);
				}
			}
			return result;
		}
	}
	

	/// <summary>
	/// Audience list like the audience restriction, plus an optional Count value that is kept apart
	/// from the number of audiences.
	/// </summary>
	public class TElSAMLProxyRestrictionElement : TElSAMLConditionAbstractType 
	{
		/// <summary>
		/// Holds -1 when no Count is set; the constructor and Cleanup reset it to that marker.
		/// </summary>
		protected int FCount;
		protected SBLists.ArrayList FAudienceList;
		
		private void Cleanup()
		{
			TElSAMLAudienceElement Audience;
			int i = 0;
			for (i = 0; i <= FAudienceList.Count - 1; i++)
			{
				Audience = (FAudienceList[i] as TElSAMLAudienceElement);
				object TempObj = Audience;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Audience = (TElSAMLAudienceElement) TempObj;
			}
			
			FAudienceList.Clear();
			// Resetting to -1 keeps a reload from an element without Count from inheriting the
			// previous value.
			FCount = -1;
		}

		public TElSAMLProxyRestrictionElement() : base()
		{
			FAudienceList = new SBLists.ArrayList();
			FCount = -1;
		}
		
		public override void Destroy()
		{
			Cleanup();
			object TempObj = FAudienceList;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FAudienceList = (SBLists.ArrayList) TempObj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			TElSAMLAudienceElement Audience = default(TElSAMLAudienceElement);
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Element != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLProxyRestrictionElement", "LoadFromXML", "Element: " + Element.InnerXML);
				}
			}
			
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			
			if (Element.LocalName != "ProxyRestriction")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}

			Clear();
			
			FXMLElement = Element;
			
			// A present Count is parsed as an integer, and a negative result such as "-3" is
			// rejected with 725009. An absent attribute leaves the -1 set by Clear.
			TElXMLDOMNode Node = Element.Attributes.GetNamedItem("Count");
			if (Node != null)
			{
				FCount = SBStrUtils.__Global.StrToInt(((Node as TElXMLDOMAttr).Value));
				if (FCount < 0)
				{
					throw new EElSAMLError(725009, "Invalid XML element.");
				}
			}
			
			// Children are handled as in the audience restriction: non-elements are skipped and
			// any element other than a saml Audience throws.
			TElXMLDOMNode El = Element.FirstChild;
			while (El != null)
			{
				if (El is TElXMLDOMElement)
				{
					if ((El.LocalName == "Audience") && (El.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion"))
					{
						Audience = new TElSAMLAudienceElement();
					}
					else
					{
						throw new EElSAMLError(725009, "Invalid XML element.");
					}
					Audience.LoadFromXML((El as TElXMLDOMElement));
					FAudienceList.Add(Audience);
				}
				
				El = El.NextSibling;
			}
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Document != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLProxyRestrictionElement", "SaveToXML", "Document: " + Document.InnerXML);
				}
			}
			TElXMLDOMElement result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "ProxyRestriction");
			// Only the -1 marker suppresses the attribute; a Count of 0 is written as "0".
			if (FCount >= 0)
				result.SetAttribute("Count", SBStrUtils.__Global.IntToStr(FCount));
			int i = 0;
			for (i = 0; i <= FAudienceList.Count - 1; i++)
			{
				TElXMLDOMElement El = (FAudienceList[i] as TElSAMLAudienceElement).SaveToXML(Document, Formatter);
				result.AppendChild(El);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (result != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLProxyRestrictionElement", "SaveToXML", "Result: " + result.InnerXML);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Holds a list of condition objects of any of the three kinds, plus optional NotBefore and
	/// NotOnOrAfter bounds where EmptyDateTime means unset.
	/// </summary>
	public class TElSAMLConditionsElement : TElSAMLElement 
	{
		protected SBLists.ArrayList FConditions;
		
		protected DateTime FNotBefore;
		protected DateTime FNotOnOrAfter;

		/// <summary>
		/// Frees every condition and resets both bounds to EmptyDateTime, so a reload without
		/// NotBefore does not keep a bound from earlier content.
		/// </summary>
		private void Cleanup()
		{
			TElSAMLConditionAbstractType Condition;
			int i = 0;
			for (i = 0; i <= FConditions.Count - 1; i++)
			{
				Condition = (FConditions[i] as TElSAMLConditionAbstractType);
				object TempObj = Condition;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				Condition = (TElSAMLConditionAbstractType) TempObj;
			}
			FConditions.Clear();
			FNotBefore = SBUtils.__Global.EmptyDateTime();
			FNotOnOrAfter = SBUtils.__Global.EmptyDateTime();
		}

		public TElSAMLConditionsElement() : base()
		{
			FConditions = new SBLists.ArrayList();
		}
		
		/// <summary>
		/// Frees the conditions before the list that holds them.
		/// </summary>
		public override void Destroy()
		{
			Cleanup();
			object TempObj = FConditions;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FConditions = (SBLists.ArrayList) TempObj;
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Element != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLConditionsElement", "LoadFromXML", "Element: " + Element.InnerXML);
				}
			}
			
			TElSAMLConditionAbstractType Condition = default(TElSAMLConditionAbstractType);
			
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			
			if (Element.LocalName != "Conditions")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}

			Clear();
			
			FXMLElement = Element;
			
			TElXMLDOMNode AttrNotBefore;
			TElXMLDOMNode AttrNotOnOrAfter;
			// The two attributes are read independently; a missing one leaves its bound at
			// EmptyDateTime. Present values are parsed with XMLStringToDateTime.
			AttrNotBefore = Element.Attributes.GetNamedItem("NotBefore");
			if (AttrNotBefore != null)
			{
				FNotBefore = SBXMLUtils.__Global.XMLStringToDateTime((AttrNotBefore as TElXMLDOMAttr).Value);
			}

			AttrNotOnOrAfter = Element.Attributes.GetNamedItem("NotOnOrAfter");
			if (AttrNotOnOrAfter != null)
			{
				FNotOnOrAfter = SBXMLUtils.__Global.XMLStringToDateTime((AttrNotOnOrAfter as TElXMLDOMAttr).Value);
			}
			
			// Each element child is dispatched by local name and assertion namespace to
			// AudienceRestriction, OneTimeUse or ProxyRestriction; any other element throws
			// 725009. The new object then validates and loads its own element before it is added.
			TElXMLDOMNode El = Element.FirstChild;
			while (El != null)
			{
				if (El is TElXMLDOMElement)
				{
					if ((El.LocalName == "AudienceRestriction") && (El.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion"))
					{
						Condition = new TElSAMLAudienceRestrictionElement();
					}
					else if ((El.LocalName == "OneTimeUse") && (El.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion"))
					{
						Condition = new TElSAMLOneTimeUseElement();
					}
					else if ((El.LocalName == "ProxyRestriction") && (El.NamespaceURI == "urn:oasis:names:tc:SAML:2.0:assertion"))
					{
						Condition = new TElSAMLProxyRestrictionElement();
					}
					else
					{
						throw new EElSAMLError(725009, "Invalid XML element.");
					}
					Condition.LoadFromXML((El as TElXMLDOMElement));
					FConditions.Add(Condition);
				}
				
				El = El.NextSibling;
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Document != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLConditionsElement", "SaveToXML", "Document: " + Document.InnerXML);
				}
			}
			TElXMLDOMElement result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Conditions");
			// A bound equal to EmptyDateTime is omitted, so an unset window produces a Conditions
			// element without attributes; set bounds are formatted with DateTimeToString.
			if (FNotBefore != SBUtils.__Global.EmptyDateTime())
				result.SetAttribute("NotBefore", __Global.DateTimeToString(FNotBefore));

			if (FNotOnOrAfter != SBUtils.__Global.EmptyDateTime())
				result.SetAttribute("NotOnOrAfter", __Global.DateTimeToString(FNotOnOrAfter));
			int i = 0;
			// Each condition serializes itself through its own SaveToXML override, so the output
			// order matches the list.
			for (i = 0; i <= FConditions.Count - 1; i++)
			{
				TElXMLDOMElement El = (FConditions[i] as TElSAMLConditionAbstractType).SaveToXML(Document, Formatter);
				result.AppendChild(El);
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (result != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLConditionsElement", "SaveToXML", "Result: " + result.InnerXML);
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the given object itself in the list, and from then on Clear, Destroy or the next
		/// load frees it, so callers must not free it themselves. Returns the new index.
		/// </summary>
		public int AddCondition(TElSAMLConditionAbstractType Cond)
		{
			int result = FConditions.Add(Cond);
			return result;
		}
		
		/// <summary>
		/// Assigning EmptyDateTime has the same effect as leaving the bound unset, because
		/// SaveToXML skips that value.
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
		
	}


	/// <summary>
	/// Pairs the encrypted form of an identifier with the identifier object built from its
	/// decrypted content, when decryption succeeds.
	/// </summary>
	public class TElSAMLEncryptedIDElement : TElSAMLID 
	{
		protected TElSAMLID FID;
		
		protected TElSAMLEncryptedElement FEncryptedElement;
		
		
		/// <summary>
		/// Frees both objects; each load creates them anew.
		/// </summary>
		private void Cleanup()
		{
			object TempObj = FEncryptedElement;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FEncryptedElement = (TElSAMLEncryptedElement) TempObj;
			TempObj = FID;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FID = (TElSAMLID) TempObj;
		}

		public override void Destroy()
		{
			Cleanup();
			base.Destroy();
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}

		/// <summary>
		/// The element name is not checked here; the encrypted element is told to expect
		/// EncryptedID and parses the element itself.
		/// </summary>
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Element != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLEncryptedIDElement", "LoadFromXML", "Element: " + Element.InnerXML);
				}
			}
			Clear();

			FXMLElement = Element;
			
			// parse contents

			FEncryptedElement = new TElSAMLEncryptedElement();
			FEncryptedElement.ElementName = "EncryptedID";
			FEncryptedElement.LoadFromXML(Element);

			// An identifier is built only when decryption succeeded. CreateByName picks the class
			// from the decrypted element's local name; if it returns null, FID stays null and only
			// the encrypted form is kept.
			if (FEncryptedElement.Decrypted)
			{
				FID = TElSAMLID.CreateByName(FEncryptedElement.XMLElement.LocalName);
				if (FID != null)
				{
					FID.LoadFromXML(FEncryptedElement.XMLElement);
				}
			}
		}

		/// <summary>
		/// When an identifier is present, it is serialized afresh and handed to the encrypted
		/// element as its decrypted content, so edits to FID reach the output. Without FID, the
		/// encrypted element saves whatever it already holds.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Document != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLEncryptedIDElement", "SaveToXML", "Document: " + Document.InnerXML);
				}
			}
			TElXMLDOMElement result;
			if (FID != null)
			{
				FEncryptedElement.XMLElement = FID.SaveToXML(Document, Formatter);
				FEncryptedElement.Decrypted =  true;
			}
			result = FEncryptedElement.SaveToXML(Document, Formatter);

			// The freshly serialized identifier served only as content for the encrypted element's
			// save, so it is freed once that save has returned.
			if (FID != null)
			{
				TElXMLDOMElement TempElement = FEncryptedElement.XMLElement;
				object TempObj = TempElement;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				TempElement = (TElXMLDOMElement) TempObj;
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (result != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLEncryptedIDElement", "SaveToXML", "Result: " + result.InnerXML);
				}
			}
			return result;
		}
	}


	/// <summary>
	/// Reuses NameID parsing and saving with the element name Issuer and the entity format as its
	/// default.
	/// </summary>
	public class TElSAMLIssuerElement : TElSAMLNameIDElement 
	{
		public TElSAMLIssuerElement()
		{
			FElementName = "Issuer";
			FFormat = "urn:oasis:names:tc:SAML:2.0:nameid-format:entity";
		}
		
		public override void  LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			
			// After the base load, a format left empty or set to the SAML 1.1 unspecified value is
			// replaced by the entity format, so either case reads back as entity.
			if ((FFormat == SBStrUtils.__Global.EmptyString) || (FFormat == "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified"))
			{
				FFormat = "urn:oasis:names:tc:SAML:2.0:nameid-format:entity";
			}
		}
	}

	/// <summary>
	/// Holds at most one identifier and an ordered list of subject confirmations, all owned and
	/// freed by this object.
	/// </summary>
	public class TElSAMLSubjectElement : TElSAMLElement 
	{
		/// <summary>
		/// Set by LoadFromXML to whether an identifier was found.
		/// </summary>
		protected bool FSequence;
		
		protected TElSAMLID FID;
		
		protected SBLists.ArrayList FSubjectConfirmations;
		
		/// <summary>
		/// Frees the identifier and every confirmation, then empties the list so the object can be
		/// reloaded.
		/// </summary>
		private void Cleanup()
		{
			TElSAMLSubjectConfirmationElement SubjConfirm;
			
			object TempObj = FID;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FID = (TElSAMLID) TempObj;

			int i = 0;
			for (i = 0; i <= FSubjectConfirmations.Count - 1; i++)
			{
				SubjConfirm = (FSubjectConfirmations[i] as TElSAMLSubjectConfirmationElement);
				TempObj = SubjConfirm;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				SubjConfirm = (TElSAMLSubjectConfirmationElement) TempObj;
			}
			
			FSubjectConfirmations.Clear();
		}
		
		/// <summary>
		/// Returns null for an index outside 0..Count-1 rather than throwing.
		/// </summary>
		protected TElSAMLSubjectConfirmationElement GetSubjectConfirmation(int Index)
		{
			TElSAMLSubjectConfirmationElement result;
			if ((Index >= 0) && (Index < FSubjectConfirmations.Count))
				result = (FSubjectConfirmations[Index] as TElSAMLSubjectConfirmationElement);
			else
				result = null;
			return result;
		}

		public TElSAMLSubjectElement() : base()
		{
			FSubjectConfirmations = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			Cleanup();
			object TempObj = FSubjectConfirmations;
			SBUtils.__Global.FreeAndNil(ref TempObj);
			FSubjectConfirmations = (SBLists.ArrayList) TempObj;
			base.Destroy();
		}
		
		public override void Clear()
		{
			Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Element != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectElement", "LoadFromXML", "Element: " + Element.InnerXML);
				}
			}
			
			TElSAMLSubjectConfirmationElement SubjConf;
			TElXMLNamespaceMap NSMap = new TElXMLNamespaceMap();
			TElXMLNodeSet NodeSet = default(TElXMLNodeSet);
			
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			
			if (Element.LocalName != "Subject")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}

			Clear();
			
			FXMLElement = Element;
			
			TElXMLDOMElement BaseIDElement;
			TElXMLDOMElement NameIDElement;
			TElXMLDOMElement EncryptedIDElement;
			
			// Looks for the identifier in the order BaseID, NameID, EncryptedID, and loads only
			// the first kind found. For example, a Subject with both NameID and EncryptedID keeps
			// the NameID.
			BaseIDElement = __Global.SamlFindChildElement(Element, "BaseID", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (BaseIDElement != null)
			{
				FID = new TElSAMLBaseIDElement();
				FID.LoadFromXML(BaseIDElement);
			}
			else
			{
				NameIDElement = __Global.SamlFindChildElement(Element, "NameID", "urn:oasis:names:tc:SAML:2.0:assertion");
				if (NameIDElement != null)
				{
					FID = new TElSAMLNameIDElement();
					FID.LoadFromXML(NameIDElement);
				}
				else
				{
					EncryptedIDElement = __Global.SamlFindChildElement(Element, "EncryptedID", "urn:oasis:names:tc:SAML:2.0:assertion");
					if (EncryptedIDElement != null)
					{
						FID = new TElSAMLEncryptedIDElement();
						FID.LoadFromXML(EncryptedIDElement);
					}
				}
			}

			FSequence = FID != null;
			
			
			// Binding the saml prefix lets the relative path select SubjectConfirmation children
			// in the assertion namespace. The finally block frees the node set and the map even
			// when a confirmation fails to load.
			NSMap.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
			try
			{
				NodeSet = Element.SelectNodes("saml:SubjectConfirmation", NSMap);
				if (NodeSet != null)
				{
					int i = 0;
					for (i = 0; i <= NodeSet.Count - 1; i++)
					{
						SubjConf = new TElSAMLSubjectConfirmationElement();
						SubjConf.LoadFromXML((NodeSet.get_NodeDefault(i) as TElXMLDOMElement));
						FSubjectConfirmations.Add(SubjConf);
					}
				}
			}
			finally
			{
				object TempObj = NodeSet;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				NodeSet = (TElXMLNodeSet) TempObj;
				TempObj = NSMap;
				SBUtils.__Global.FreeAndNil(ref TempObj);
				NSMap = (TElXMLNamespaceMap) TempObj;
			}
			
			// A Subject needs an identifier or at least one confirmation. An empty Subject element
			// throws 725009 here, after Clear has already discarded the previous content.
			if ((!FSequence) && (FSubjectConfirmations.Count == 0))
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
		}
		
		/// <summary>
		/// Writes the identifier first and then the confirmations in list order; when a dumper is
		/// active, the input document and the result are traced.
		/// </summary>
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Document != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectElement", "SaveToXML", "Document: " + Document.InnerXML);
				}
			}
			TElXMLDOMElement Result;
			TElXMLDOMElement Element;
			TElSAMLSubjectConfirmationElement SubjConfirm;

			Result = __Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:assertion", "Subject");

			// A Subject loaded with confirmations only, or built without assigning ID, has a null
			// FID here and is saved without an identifier.
			if (FID != null)
			{
				Element = FID.SaveToXML(Document, Formatter);
				Result.AppendChild(Element);
			}

			int i = 0;
			for (i = 0; i <= FSubjectConfirmations.Count - 1; i++)
			{
				SubjConfirm = (FSubjectConfirmations[i] as TElSAMLSubjectConfirmationElement);
				Element = SubjConfirm.SaveToXML(Document, Formatter);
				Result.AppendChild(Element);
			}

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Result != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSubjectElement", "SaveToXML", "Result: " + Result.InnerXML);
				}
			}
			return Result;
		}

		/// <summary>
		/// Appends a new empty confirmation owned by this object and returns its index for use with
		/// the indexer.
		/// </summary>
		public int AddSubjectConfirmation()
		{
			TElSAMLSubjectConfirmationElement SubjConfirm = new TElSAMLSubjectConfirmationElement();
			int result = FSubjectConfirmations.Add(SubjConfirm);
			return result;
		}

		/// <summary>
		/// An assigned identifier is owned by this object from then on and is freed by Clear,
		/// Destroy or the next LoadFromXML.
		/// </summary>
		public TElSAMLID ID
		{
			get
			{
				return FID;
			}
			set
			{
				FID = value;
			}
		}
		
		/// <summary>
		/// IndexerName exposes this indexer as SubjectConfirmations to other .NET languages.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("SubjectConfirmations")]
		public TElSAMLSubjectConfirmationElement this[int Index]
		{
			get
			{
				return GetSubjectConfirmation(Index);
			}
		}
	}

}
