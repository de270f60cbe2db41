using SBXMLCore;
using SBXMLDefs;
using SBXMLUtils;
using SBUtils;

namespace SBXMLSOAPCore
{
	// Represents a SOAP Envelope element.
	public class TElXMLSOAPEnvelope : TElXMLSOAPElement
	{
		private TElXMLSOAPHeader FHeader;
		private TElXMLSOAPBody FBody;
	
		/// <summary>
		/// An envelope built without a document is filled only through LoadFromXML.
		/// </summary>
		public TElXMLSOAPEnvelope(short AVersion, string ANamespaceURI)
			: this(AVersion, ANamespaceURI, "Envelope")
		{
		}
		
		public TElXMLSOAPEnvelope(short AVersion, string ANamespaceURI, string AName)
			: base(AVersion, ANamespaceURI, AName)
		{
		}
		
		public TElXMLSOAPEnvelope(TElXMLDOMDocument Document, short AVersion, string ANamespaceURI)
			: this(Document, AVersion, ANamespaceURI, "Envelope")
		{
		}
		
		public TElXMLSOAPEnvelope(TElXMLDOMDocument Document, short AVersion, string ANamespaceURI, string AName)
			: base(AVersion, ANamespaceURI, AName)
		{
			// The envelope must become the root element, so the document has to exist and must not
			// have a root yet.
			if (Document == null)
				throw new EElXMLSOAPError(725002, "No XML document available.");
			if (Document.DocumentElement != null)
				throw new EElXMLSOAPError(729099, "The XML document already contains a DocumentElement");
			
			// The element is created with the namespace resolved by the base constructor, so an
			// empty URI gives the version default.
			FXMLElement = Document.CreateElementNS(FNamespaceURI, FName);
			Document.AppendChild(FXMLElement);
		}

		// Public destructor.
		public override void  Destroy()
		{
			// Clear frees the header and body wrappers before the base releases the name and
			// namespace strings.
			Clear();
			base.Destroy();
		}

		// Clears this element.
		// Use this method to clear the element before releasing it.
		public override void Clear()
		{
			base.Clear();
			object Obj = FHeader;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FHeader = (TElXMLSOAPHeader)Obj;
			Obj = FBody;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FBody = (TElXMLSOAPBody)Obj;
		}
		
		// Loads an element from the XML DOM element.
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			TElXMLDOMElement E;

			base.LoadFromXML(Element);
			
			// Header and Body are matched by local name and the envelope's own namespace; a child
			// in another namespace is ignored and its field stays null.
			E = SBXMLUtils.__Global.FindChildElement(Element, "Header", FNamespaceURI, "");
			if (E != null)
			{
				FHeader = new TElXMLSOAPHeader(FVersion, FNamespaceURI);
				FHeader.LoadFromXML(E);
			}
			
			E = SBXMLUtils.__Global.FindChildElement(Element, "Body", FNamespaceURI, "");
			if (E != null)
			{
				FBody = new TElXMLSOAPBody(FVersion, FNamespaceURI);
				FBody.LoadFromXML(E);
			}
		}

		// Creates a Header element and adds it to this envelope element.
		public void CreateHeader()
		{
			// Only one header is allowed per envelope.
			if (FHeader != null)
				throw new EElXMLSOAPError(729101, "SOAP envelope already contain a Header element");

			// When a body already exists, the header is inserted before it so Header comes first
			// in the envelope; otherwise it is appended.
			if (Body != null)
				FHeader = new TElXMLSOAPHeader(XMLElement, Body.XMLElement, SOAPVersion, NamespaceURI, "Header");
			else
				FHeader = new TElXMLSOAPHeader(XMLElement, SOAPVersion, NamespaceURI);
		}
		
		// Creates a Body element and adds it to this envelope element.
		public void CreateBody()
		{
			// Only one body is allowed; it is always appended after any existing children.
			if (FBody != null)
				throw new EElXMLSOAPError(729100, "SOAP envelope already contain a Body element");

			FBody = new TElXMLSOAPBody(XMLElement, SOAPVersion, NamespaceURI);
		}
		
		// An instance of the TElXMLSOAPHeader class.
		public TElXMLSOAPHeader Header
		{
			get
			{
				return FHeader;
			}
		}

		// An instance of the TElXMLSOAPBody class.
		public TElXMLSOAPBody Body
		{
			get
			{
				return FBody;
			}
		}
	}
}
