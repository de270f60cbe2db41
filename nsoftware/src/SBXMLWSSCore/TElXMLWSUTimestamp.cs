/*
 * Reads a WS-Security Timestamp in the WSS utility namespace into optional Created and Expires
 * date-time wrappers. After the base load, LoadFromXML looks up each child by local name in the
 * utility namespace and wraps it only if it is present. Clear and Destroy free both wrappers.
 */
using SBXMLCore;
using SBXMLDefs;
using SBXMLUtils;
using SBUtils;

using SBXMLSOAPCore;
using SBXMLSecurity;


namespace SBXMLWSSCore
{
	public class TElXMLWSUTimestamp : TElXMLWSSEBaseToken
	{
		protected internal TElXMLWSUDateTime FCreated;
		protected internal TElXMLWSUDateTime FExpires;

		public TElXMLWSUTimestamp()
			: this("Timestamp")
		{

		}
		
		// Public constructor
		public TElXMLWSUTimestamp(string AName)
			: base(AName)
		{
			// This assignment comes after the base constructor, so the utility namespace takes
			// precedence over any value the base set.
			FNamespaceURI = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
		}
		
		// Public destructor.
		public override void Destroy()
		{
			object Obj = FCreated;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCreated = (TElXMLWSUDateTime)Obj;
			Obj = FExpires;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FExpires = (TElXMLWSUDateTime)Obj;
			
			base.Destroy();
		}
		
		// Clears this element.
		// Use this method to clear the element before releasing it.
		public override void Clear()
		{
			base.Clear();
			
			object Obj = FCreated;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCreated = (TElXMLWSUDateTime)Obj;
			Obj = FExpires;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FExpires = (TElXMLWSUDateTime)Obj;
		}
		
		public override void LoadFromXML(TElXMLDOMElement Element)
		{
			base.LoadFromXML(Element);
			
			TElXMLDOMElement E;
			
			// Created and Expires are read independently; on a new object, a timestamp with only
			// Expires leaves FCreated null.
			E = SBXMLUtils.__Global.FindChildElement(Element, "Created", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd", "");
			if (E != null)
			{
				FCreated = new TElXMLWSUDateTime("Created");
				FCreated.LoadFromXML(E);
			}
			
			E = SBXMLUtils.__Global.FindChildElement(Element, "Expires", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd", "");
			if (E != null)
			{
				FExpires = new TElXMLWSUDateTime("Expires");
				FExpires.LoadFromXML(E);
			}
		}
	}
}
