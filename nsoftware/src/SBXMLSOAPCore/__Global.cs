using SBXMLCore;
using SBXMLDefs;
using SBXMLUtils;
using SBUtils;
using SBXMLSecurity;
using SBStrUtils;

using System;

namespace SBXMLSOAPCore
{
	public class __Global
	{
		// Returns the default SOAP namespace URI for the given version of SOAP.
		public static string GetSOAPNamespaceURI(short Version)
		{
			switch (Version)
			{
				case 1:
					return "http://schemas.xmlsoap.org/soap/envelope/";
					
				case 2:
					// Version 1 and any unknown version fall back to the SOAP 1.1 envelope
					// namespace; only version 2 gives the 1.2 one.
					return SBXMLDefs.__Global.xmlSOAPEnvelopeNamespace_v1_2.DefaultVersion;
			}
			
			return "http://schemas.xmlsoap.org/soap/envelope/";
		}

		// Returns ID associated with the given element.
		// Returns an empty string if no ID is associated with the element.
		// An EElXMLSOAPError exception is raised in case of error.
		public static string SOAPSecGetElementId(TElXMLDOMElement Element)
		{
			if (Element == null)
				throw new EElXMLSOAPError(725003, "No XML element available.");
			
			TElXMLDOMNode Attr;
			string Result;

			Result = "";
			for (int _I = 0; _I < Element.Attributes.Count; _I++) // Iterator
			{
				Attr = Element.Attributes.get_ItemDefault(_I);

				// Matches Id, ID or id either with no namespace or in the SOAP security namespace;
				// the first matching attribute wins.
				if (((Attr.NodeType == 2) &&
					((Attr.LocalName == "Id") || (Attr.LocalName == "ID") || (Attr.LocalName == "id"))) &&
					(Attr.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12" || (SBStrUtils.__Global.StringIsEmpty(Attr.NamespaceURI))))
				{
					Result = Attr.NodeValue;
					return Result;
				}
			}
			// An empty string means no matching ID attribute was found.
			return Result;
		}

		// Sets the given element's ID.
		// An EElXMLSOAPError exception is raised in case of error.
		public static void SOAPSecSetElementId(TElXMLDOMElement Element, string Value)
		{
			if (Element == null)
				throw new EElXMLSOAPError(725003, "No XML element available.");
			
			TElXMLDOMNode Attr;

			for (int _I = 0; _I < Element.Attributes.Count; _I++) // Iterator
			{
				Attr = Element.Attributes.get_ItemDefault(_I);

				// An existing ID attribute found by the same rules as SOAPSecGetElementId is
				// updated in place, so no second ID attribute is added.
				if (((Attr.NodeType == 2) &&
					((Attr.LocalName == "Id") || (Attr.LocalName == "ID") || (Attr.LocalName == "id"))) &&
					((Attr.NamespaceURI == "http://schemas.xmlsoap.org/soap/security/2000-12") || (SBStrUtils.__Global.StringIsEmpty(Attr.NamespaceURI))))
				{
					Attr.NodeValue = Value;
					return;
				}
			}
			// A new ID is always written as Id in the SOAP security namespace.
			Element.SetAttributeNS("http://schemas.xmlsoap.org/soap/security/2000-12", "Id", Value);
		}
	}
}
