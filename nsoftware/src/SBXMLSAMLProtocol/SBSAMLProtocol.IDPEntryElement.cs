/*
 * Reads and writes an IDPEntry element made of three attributes: a required ProviderID and
 * optional Name and Loc. LoadFromXML checks the element, clears earlier values, records the source
 * element and copies the attributes into string fields. SaveToXML builds a new element in the SAML
 * 2.0 protocol namespace from those fields. In both directions, an empty string stands for an
 * absent optional attribute.
 */
using SBUtils;
using SBStrUtils;
using SBDumper;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLIDPEntryElement : TElSAMLElement
    {
		/// <summary>
		/// Required on load, and written on every save even when it is empty.
		/// </summary>
		protected string FProviderID;
		protected string FName;
		protected string FLoc;
		
		private void Cleanup()
		{
			SBUtils.__Global.ReleaseString(ref FProviderID);
			SBUtils.__Global.ReleaseString(ref FName);
			SBUtils.__Global.ReleaseString(ref FLoc);
		}
		
		public TElSAMLIDPEntryElement() : base()
		{
			
			FProviderID = SBStrUtils.__Global.EmptyString;
			FName = SBStrUtils.__Global.EmptyString;
			FLoc = SBStrUtils.__Global.EmptyString;
		}
		
		public override void Destroy()
		{
			TElSAMLIDPEntryElement intf = this;
			intf.Cleanup();
			base.Destroy();
		}
		
		public override void Clear()
		{
			TElSAMLIDPEntryElement intf = this;
			intf.Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			TElXMLDOMAttr attr;
			// The trace dump runs before the null check, so it guards on Element itself.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Element != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLIDPEntryElement", "LoadFromXML", "Element: " + Element.InnerXML);
			}
			if (Element == null)
			{
				throw new EElSAMLError(725003, "No XML element available.");
			}
			// Only the local name is compared, so an IDPEntry element in any namespace passes.
			if (Element.LocalName != "IDPEntry")
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			// Clear runs before any attribute is read. A missing ProviderID then throws before
			// Name and Loc are read.
			Clear();
			FXMLElement = Element;
			attr = Element.Attributes.GetNamedItem("ProviderID") as TElXMLDOMAttr;
			if (attr != null)
				FProviderID = attr.Value;
			else
			{
				throw new EElSAMLError("Missing required attribute");
			}
			attr = Element.Attributes.GetNamedItem("Name") as TElXMLDOMAttr;
			// Name and Loc are optional. When either is absent, it keeps whatever Clear left.
			if (attr != null)
				FName = attr.Value;
			attr = Element.Attributes.GetNamedItem("Loc") as TElXMLDOMAttr;
			if (attr != null)
				FLoc = attr.Value;
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement result;
			TElXMLDOMElement el;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && Document != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLIDPEntryElement", "SaveToXML", "Document: " + Document.InnerXML);
			}
			el = SBXMLSAMLCore.__Global.CreateElementNS(Document, "urn:oasis:names:tc:SAML:2.0:protocol", "IDPEntry");
			el.SetAttribute("ProviderID", FProviderID);
			// Optional attributes are left out when they equal the empty string. For example, an
			// element loaded with Name="" is written back without a Name attribute.
			if (FName != SBStrUtils.__Global.EmptyString)
				el.SetAttribute("Name", FName);
			if (FLoc != SBStrUtils.__Global.EmptyString)
				el.SetAttribute("Loc", FLoc);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && el != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLIDPEntryElement", "SaveToXML", "Result: " + el.InnerXML);
			}
			result = el;
			return result;
		}
	}
	
	
}
