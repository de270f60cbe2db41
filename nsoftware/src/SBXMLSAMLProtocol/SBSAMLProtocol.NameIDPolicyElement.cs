/*
 * Reads and writes a NameIDPolicy element from three optional attributes: Format, SPNameQualifier
 * and the boolean AllowCreate. LoadFromXML checks the element, clears earlier values, records the
 * source element and copies whichever attributes exist. SaveToXML builds a new element in the SAML
 * 2.0 protocol namespace and writes only the attributes that hold a value. An empty string marks
 * an absent text attribute. A separate flag marks whether AllowCreate is present at all, since a
 * bool alone cannot express that.
 */
using SBUtils;
using SBStrUtils;
using SBDumper;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLNameIDPolicyElement : TElSAMLElement
    {
		protected string FFormat;
		protected string FSPNameQualifier;
		/// <summary>
		/// The AllowCreate value. It only matters while FUseAllowCreate is true.
		/// </summary>
		protected bool FAllowCreate;
		/// <summary>
		/// True when AllowCreate should appear in the XML. It is set by loading the attribute or
		/// through UseAllowCreate, and cleared by Cleanup.
		/// </summary>
		protected bool FUseAllowCreate;
		
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FFormat);
			SBUtils.__Global.ReleaseString(ref FSPNameQualifier);
			// FAllowCreate is left as it is here. With the flag off, its value is not written on
			// save.
			FUseAllowCreate = false;
		}
		
		public TElSAMLNameIDPolicyElement() : base()
		{
			
			FFormat = SBStrUtils.__Global.EmptyString;
			FSPNameQualifier = SBStrUtils.__Global.EmptyString;
			FUseAllowCreate = false;
		}
		
		public override void Destroy()
		{
			TElSAMLNameIDPolicyElement intf = this;
			intf.Cleanup();
			base.Destroy();
		}
		
		public override void Clear()
		{
			TElSAMLNameIDPolicyElement intf = this;
			intf.Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			TElXMLDOMAttr attr;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLNameIDPolicyElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			// Only the local name is checked; the namespace is not compared.
			if (Element.LocalName != "NameIDPolicy")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			Clear();
			FXMLElement = Element;
			attr = Element.Attributes.GetNamedItem("Format") as TElXMLDOMAttr;
			if (attr != null)
				FFormat = attr.Value;
			attr = Element.Attributes.GetNamedItem("SPNameQualifier") as TElXMLDOMAttr;
			if (attr != null)
				FSPNameQualifier = attr.Value;
			// The presence of the attribute alone turns the flag on, whatever value it parses to.
			// For example, AllowCreate="false" gives FAllowCreate false and FUseAllowCreate true,
			// so a later save writes it back.
			attr = Element.Attributes.GetNamedItem("AllowCreate") as TElXMLDOMAttr;
			if (attr != null)
			{
				FAllowCreate = SBXMLSAMLCore.__Global.XMLStrToBool(attr.Value);
				FUseAllowCreate = true;
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement result;
			TElXMLDOMElement el;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLNameIDPolicyElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			el = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "NameIDPolicy");
			// Format is read through its property, which returns FFormat, so the check and the
			// written value agree.
			if (Format != SBStrUtils.__Global.EmptyString)
				el.SetAttribute("Format", FFormat);
			if (FSPNameQualifier != SBStrUtils.__Global.EmptyString)
				el.SetAttribute("SPNameQualifier", FSPNameQualifier);
			// AllowCreate is written only when the flag is set, converted back with BoolToXMLStr.
			// Setting AllowCreate without UseAllowCreate writes nothing.
			if (FUseAllowCreate)
			{
				el.SetAttribute("AllowCreate", SBXMLSAMLCore.__Global.BoolToXMLStr(FAllowCreate));
			}
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && el != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLNameIDPolicyElement", "SaveToXML", "Result: " + el.InnerXML);
			}
			result = el;
			return result;
		}
		
		public string Format
		{
			get { return FFormat; }
			set { FFormat = value; }
		}
		
		public string SPNameQualifier
		{
			get { return FSPNameQualifier; }
			set { FSPNameQualifier = value; }
		}
		
		public bool AllowCreate
		{
			get { return FAllowCreate; }
			set { FAllowCreate = value; }
		}
		
		/// <summary>
		/// Must be true for an AllowCreate value assigned in code to be saved.
		/// </summary>
		public bool UseAllowCreate
		{
			get { return FUseAllowCreate; }
			set { FUseAllowCreate = value; }
		}
	}
	
	
}
