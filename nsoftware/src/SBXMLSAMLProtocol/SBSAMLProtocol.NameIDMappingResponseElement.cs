/*
 * Parses and rebuilds a name identifier mapping response: the base status response plus one
 * identifier, either NameID or EncryptedID from the SAML 2.0 assertion namespace. LoadFromXML
 * prefers NameID when both appear and throws when neither does. SaveToXML appends the stored
 * identifier after the base output. Cleanup releases the identifier object.
 */
using SBUtils;
using SBStrUtils;
using SBDumper;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLNameIDMappingResponseElement : TElSAMLStatusResponseType
    {
		/// <summary>
		/// After a load this is a TElSAMLNameIDElement or a TElSAMLEncryptedIDElement. It must be
		/// non-null before SaveToXML, which dereferences it.
		/// </summary>
		protected TElSAMLID FNameID;
		
		private void Cleanup()
		{
			object id = FNameID;
			SBUtils.__Global.FreeAndNil(ref id);
			FNameID = id as TElSAMLID;
		}
		
		public TElSAMLNameIDMappingResponseElement() : base()
		{
			
			FElementName = "NameIDMappingResponse";
		}
		
		public override void Destroy()
		{
			TElSAMLNameIDMappingResponseElement intf = this;
			intf.Cleanup();
			base.Destroy();
		}
		
		public override void Clear()
		{
			TElSAMLNameIDMappingResponseElement intf = this;
			intf.Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			TElXMLDOMElement el;
			// Unlike the mapping request, BaseID is not accepted here. Only NameID is tried, and
			// then EncryptedID.
			el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "NameID", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (el != null)
			{
				FNameID = new TElSAMLNameIDElement();
				FNameID.LoadFromXML(el);
			}
			else {
				el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "EncryptedID", "urn:oasis:names:tc:SAML:2.0:assertion");
				if (el != null)
				{
					FNameID = new TElSAMLEncryptedIDElement();
					FNameID.LoadFromXML(el);
				}
			}
			if (FNameID == null)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement result;
			TElXMLDOMElement element;
			TElXMLDOMElement el;
			el = base.SaveToXML(Document, Formatter);
			element = FNameID.SaveToXML(Document, Formatter);
			el.AppendChild(element);
			DoAfterSave(Document, el);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && el != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLNameIDMappingResponseElement", "SaveToXML", "Result: " + el.InnerXML);
			}
			result = el;
			return result;
		}
	}
	
	
}
