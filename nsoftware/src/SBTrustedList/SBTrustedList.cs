/*
 * Declares the trusted-list manager's error events and an enum of XML signature validation
 * outcomes, in which zero means Unknown.
 */
using System;
namespace SBTrustedList
{
	public delegate void TSBTSLManagerErrorEvent(Object Sender, int ErrorCode, string ErrorMsg);
	public delegate void TSBTSLManagerHTTPErrorEvent(Object Sender, int ResponseCode);
	public enum TSBTSLXMLSignatureValidationStatus : int
	{
		Unknown = 0,
		Valid = 1,
		InvalidSignature = 2,
		NoCertificate = 3,
		InvalidReferenceDigest = 4
	}
}
