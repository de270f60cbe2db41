/*
 * Endpoint element type that differs from its base only in its element name, SingleSignOnService.
 */
using SBXMLSAMLCore;

namespace SBXMLSAMLMetadata
{
	/* TElSAMLSingleSignOnServiceElement */
	public class TElSAMLSingleSignOnServiceElement : TElSAMLEndpointType
	{
		public TElSAMLSingleSignOnServiceElement()
		{
			FElementName = "SingleSignOnService";
		}
		
		public override void Destroy()
		{
			base.Destroy();
		}
	} /* TElSAMLSingleSignOnServiceElement */
}
