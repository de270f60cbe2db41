using SBXMLCore;
using SBXMLDefs;
using SBUtils;


namespace SBXMLSOAPCore
{
	// Represents a header block inside the SOAP header.
	public class TElXMLSOAPHeaderBlock : TElXMLCustomElement
	{
		// Namespace of the SOAP protocol.
		private string FSOAPNamespaceURI;
		
		// Constructor for internal use only.
		public TElXMLSOAPHeaderBlock(string ASOAPNamespaceURI)
		{
			FSOAPNamespaceURI = ASOAPNamespaceURI;
		}
		
		// Called internally to free all memory allocated for the object instance.
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FSOAPNamespaceURI);
			base.Destroy();
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			// Only null is rejected; any element is accepted as a header block.
			Clear();

			if (Element == null)
				throw new EElXMLSOAPError(725003, "No XML element available.");
			
			FXMLElement = Element;
		}

		// Unavailable.
		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			throw new EElXMLSOAPError(729093, "This operation is not supported");
		}
	}
}
