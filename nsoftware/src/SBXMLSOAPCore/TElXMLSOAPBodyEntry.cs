/*
 * Wraps one child element of a SOAP Body without checking its name or namespace. Loading clears
 * the wrapper and stores the DOM element, and saving always throws; the stored namespace is only
 * released on Destroy.
 */
using SBXMLCore;
using SBXMLDefs;
using SBUtils;


namespace SBXMLSOAPCore
{
	public class TElXMLSOAPBodyEntry : TElXMLCustomElement
	{
		private string FNamespaceURI;
		
		public TElXMLSOAPBodyEntry(string ANamespaceURI)
		{
			FNamespaceURI = ANamespaceURI;
		}
		
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FNamespaceURI);
			base.Destroy();
		}

		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			Clear();

			if (Element == null)
				throw new EElXMLSOAPError(725003, "No XML element available.");

			FXMLElement = Element;
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			throw new EElXMLSOAPError(729093, "This operation is not supported");
		}
	}
}
