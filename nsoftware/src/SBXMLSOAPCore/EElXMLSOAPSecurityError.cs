/*
 * Security-specific SOAP error that forwards a code and message to EElXMLSOAPError.
 */
namespace SBXMLSOAPCore
{
	public class EElXMLSOAPSecurityError : EElXMLSOAPError
	{
		public EElXMLSOAPSecurityError(int AErrorCode, string AMessage)
			: base (AErrorCode, AMessage)
		{
		}
	}
}
