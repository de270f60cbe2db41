/*
 * Base for SOAP element wrappers that records a SOAP version, an element name and a namespace,
 * using the version's default SOAP namespace when none is given. The first constructor only
 * records these values for a later LoadFromXML. The second also creates the DOM element in the
 * parent's document and inserts it. LoadFromXML accepts only an element whose local name and
 * namespace match the recorded ones, and SaveToXML is not supported.
 */
using SBXMLCore;
using SBXMLDefs;
using SBUtils;


using SBXMLUtils;

namespace SBXMLSOAPCore
{
	// Represents a XML SOAP Element. This is a base class for all SOAP elements.
	public abstract class TElXMLSOAPElement : TElXMLCustomElement
	{
		protected internal string FName;
		protected internal string FNamespaceURI;
		protected internal short FVersion;
		
		public TElXMLSOAPElement(short AVersion, string ANamespaceURI, string AName)
		{
			FVersion = AVersion;
			FName = AName;

			// A null or empty namespace both select the default: version 2 gives the SOAP 1.2
			// envelope namespace, and any other value gives the same namespace as version 1.
			if (string.IsNullOrEmpty(ANamespaceURI))
				FNamespaceURI = __Global.GetSOAPNamespaceURI(FVersion);
			else
				FNamespaceURI = ANamespaceURI;
		}

		public TElXMLSOAPElement(TElXMLDOMElement ParentElement, TElXMLDOMElement BeforeChild, short AVersion, string ANamespaceURI, string AName)
		{
			if (ParentElement == null)
				throw new EElXMLSOAPError(725003, "No XML element available.");
			
			FVersion = AVersion;
			FName = AName;

			if (string.IsNullOrEmpty(ANamespaceURI))
				FNamespaceURI = __Global.GetSOAPNamespaceURI(FVersion);
			else
				FNamespaceURI = ANamespaceURI;

			// The element is created in ParentElement's owner document, so it belongs to the same
			// document as its parent.
			FXMLElement = ParentElement.OwnerDocument.CreateElementNS(FNamespaceURI, FName);
			
			// Without BeforeChild the element becomes the last child; otherwise it is placed right
			// before BeforeChild.
			if (BeforeChild == null)
				ParentElement.AppendChild(FXMLElement);
			else
				ParentElement.InsertBefore(FXMLElement, BeforeChild);
		}

		// Frees all memory associated with this object and finishes its execution.
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FName);
			SBUtils.__Global.ReleaseString(ref FNamespaceURI);

			base.Destroy();
		}
		
		// Loads an element from the XML DOM element.
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			// Clear runs before validation, so a rejected element still leaves this object
			// cleared.
			Clear();

			if (Element == null)
				throw new EElXMLSOAPError(725003, "No XML element available.");
			
			if ((Element.LocalName != FName) || (Element.NamespaceURI != FNamespaceURI))
				throw new EElXMLSOAPError(725009, "Invalid XML element.");

			FXMLElement = Element;
		}

		public override TElXMLDOMElement SaveToXML(TElXMLDOMDocument Document, TElXMLCustomFormatter Formatter)
		{
			throw new EElXMLSOAPError(729093, "This operation is not supported");
		}

		public short SOAPVersion
		{
			get
			{
				return FVersion;
			}
		}

		public string NamespaceURI
		{
			get
			{
				return FNamespaceURI;
			}
		}
	}
}
