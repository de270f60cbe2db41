/*
 * Property list for signatures: the constructor sets the name prefix Signature, the
 * XMLNamespace_DSIG namespace and the fixed two-character prefix, and the base Clear leaves all
 * three untouched.
 */
namespace SBXMLSig
{
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBUtils;
	using SBXMLDefs;
	using SBXMLSec;

	#endregion
	
	public class TElXMLSignatureProperties : SBXMLSec.TElXMLProperties
	{
		public TElXMLSignatureProperties() : base()
		{
			
			FNamePrefix = "Signature";
			FNamespaceURI = SBXMLDefs.__Global.XMLNamespace_DSIG;
			FPrefix = new string(new char[] { (char)(100), (char)(115) });
		}
	}
}
