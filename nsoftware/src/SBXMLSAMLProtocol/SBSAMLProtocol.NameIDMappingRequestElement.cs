/*
 * Parses and rebuilds a name identifier mapping request: the base request fields plus one
 * identifier and a required name identifier policy. LoadFromXML lets the base read the common
 * parts. It then searches the SAML 2.0 assertion namespace for an identifier child in the fixed
 * order BaseID, NameID, EncryptedID, and searches the protocol namespace for NameIDPolicy; missing
 * either one throws. SaveToXML dereferences both objects, so both must be set before saving.
 * Cleanup releases both child objects.
 */
using SBUtils;
using SBStrUtils;
using SBDumper;
using SBXMLCore;
using SBXMLSAMLCore;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLNameIDMappingRequestElement : TElSAMLRequestAbstractType
    {
		/// <summary>
		/// Holds whichever of the three identifier kinds was found first. Its concrete type follows
		/// that first match.
		/// </summary>
		protected TElSAMLID FNameID;
		protected TElSAMLNameIDPolicyElement FNameIDPolicy;
		
		private void Cleanup()
		{
			// FreeAndNil needs an object reference, so each field passes through tmp and is cast
			// back afterward.
			object tmp = FNameID;
			SBUtils.__Global.FreeAndNil(ref tmp);
			FNameID = tmp as TElSAMLID;
			tmp = FNameIDPolicy;
			SBUtils.__Global.FreeAndNil(ref tmp);
			FNameIDPolicy = tmp as TElSAMLNameIDPolicyElement;
		}
		
		public TElSAMLNameIDMappingRequestElement() : base()
		{
			
			FElementName = "NameIDMappingRequest";
		}
		
		public override void Destroy()
		{
			TElSAMLNameIDMappingRequestElement intf = this;
			intf.Cleanup();
			base.Destroy();
		}
		
		public override void Clear()
		{
			TElSAMLNameIDMappingRequestElement intf = this;
			intf.Cleanup();
			base.Clear();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			TElXMLDOMElement el;
			// Search order matters when several identifier kinds are present: BaseID wins over
			// NameID, and NameID wins over EncryptedID.
			el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "BaseID", "urn:oasis:names:tc:SAML:2.0:assertion");
			if (el != null)
			{
				FNameID = new TElSAMLBaseIDElement();
				FNameID.LoadFromXML(el);
			}
			else
			{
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
			}
			// FNameID is null here only when none of the three identifier kinds was found.
			if (FNameID == null)
			{
				throw new EElSAMLError(725009, "Invalid XML element.");
			}
			// The policy is mandatory. Without it the load throws even though the identifier has
			// already been set.
			el = SBXMLSAMLCore.__Global.SamlFindChildElement(Element, "NameIDPolicy", "urn:oasis:names:tc:SAML:2.0:protocol");
			if (el != null)
			{
				FNameIDPolicy = new TElSAMLNameIDPolicyElement();
				FNameIDPolicy.LoadFromXML(el);
			}
			else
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
			// Writes the identifier first and then the policy, both after the base output.
			element = FNameID.SaveToXML(Document, Formatter);
			el.AppendChild(element);
			element = FNameIDPolicy.SaveToXML(Document, Formatter);
			el.AppendChild(element);
			DoAfterSave(Document, el);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone && el != null)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol", "TElSAMLNameIDMappingRequestElement", "SaveToXML", "Result: " + el.InnerXML);
			}
			result = el;
			return result;
		}
	}
	
	
}
