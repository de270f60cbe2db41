/*
 * A text-match filter for CardDAV that sets its default collation to Unicode and stores the
 * CardDAV namespace in FNS. Parsing comes from the base class.
 */
using SBConstants;
using SBXMLCore;
using SBXMLUtils;
using System.Resources;
using SBDumper;
using SBUtils;
using SBStrUtils;

namespace SBWebDAVCommon
{
public class TElCardDavTextMatchFilter  : TElWebDAVTextMatchFilter {
	public TElCardDavTextMatchFilter(TElWebDAVFilter Parent )  : base(Parent) {
		FCollation = TSBWebDAVFilterTextMatchCollation.wdfcUnicode;
		FNS = (string) ("urn:ietf:params:xml:ns:") + ("carddav");
	}
	
	public override void  Destroy()
	{
		base.Destroy();
	}
	
}
}
