/*
 * Builds the SAML 2.0 protocol AuthnQuery element on top of the subject query base type. It adds
 * an optional SessionIndex attribute and an optional RequestedAuthnContext child, reading both in
 * LoadFromXML and writing them in SaveToXML after the base has written its own content. Cleanup
 * frees the owned context object and the session index, and both Clear and Destroy call it.
 */
using SBConstants;
using SBUtils;
using SBStrUtils;
using System.Runtime.CompilerServices;
using SBXMLCore;
using SBXMLDefs;
using SBXMLEvents;
using SBXMLUtils;
using SBXMLEnc;
using SBXMLProc;
using SBXMLSAMLCore;
using SBAsn1;
using SBX509;
using SBXSTypes;

namespace SBXMLSAMLProtocol
{
	public class TElSAMLAuthnQueryElement : TElSAMLSubjectQueryAbstractType
	{
	    protected TElSAMLRequestedAuthnContextElement FRequestedAuthnContext;
		protected string FSessionIndex;

		private void Cleanup()
		{
			// FreeAndNil takes an object reference, so the field goes through a local and is cast
			// back to pick up the null.
			object Obj = FRequestedAuthnContext;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FRequestedAuthnContext = (TElSAMLRequestedAuthnContextElement)Obj;
            SBUtils.__Global.ReleaseString(ref FSessionIndex);
		}

		public TElSAMLAuthnQueryElement() : base()
		{
			FElementName = "AuthnQuery";
			FSessionIndex = SBStrUtils.__Global.EmptyString;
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

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);

            TElXMLDOMNode Nd = Element.Attributes.GetNamedItem("SessionIndex");
            // If the attribute is absent, FSessionIndex keeps whatever value it already had.
            if (Nd != null)
                FSessionIndex = (Nd as TElXMLDOMAttr).Value;

			TElXMLDOMElement Child = SBXMLSAMLCore.__Global.SamlFindChildElement(Element,
				"RequestedAuthnContext", "urn:oasis:names:tc:SAML:2.0:protocol");
			if (Child != null)
			{
				// This object owns the context element created here, and Cleanup frees it.
				FRequestedAuthnContext = new TElSAMLRequestedAuthnContextElement();
				FRequestedAuthnContext.LoadFromXML(Child);
			}
		}
		
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			TElXMLDOMElement Result, Child;
			Result = base.SaveToXML(Document, Formatter);

            // An empty session index means no attribute is written.
            if (FSessionIndex != SBStrUtils.__Global.EmptyString)
		        Result.SetAttribute("SessionIndex", FSessionIndex);

            // These additions come after base.SaveToXML has already run DoAfterSave, so that hook
            // sees the element without SessionIndex or RequestedAuthnContext.
            if (FRequestedAuthnContext != null)
			{
				Child = FRequestedAuthnContext.SaveToXML(Document, Formatter);
				Result.AppendChild(Child);
			}

            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone && Result != null)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", "SBXMLSAMLProtocol",
                    "TElSAMLAuthnQueryElement", "SaveToXML", "Result: " + Result.InnerXML);
            }
            return Result;
		}
	}
}
