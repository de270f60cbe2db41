/*
 * Date-time WSS element whose namespace is set to the WSS utility namespace after its base
 * constructor runs.
 */
using SBXMLCore;
using SBUtils;

using SBXMLSecurity;

namespace SBXMLWSSCore
{
	public class TElXMLWSUDateTime : TElXMLWSSEElement
	{
		public TElXMLWSUDateTime(string AName)
			: base(AName)
		{
			FNamespaceURI = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
		}
	}
}
