/*
 * Declares the content encoding choice; etNotEncoded is 0, the default.
 */
using System.Net.Sockets;
using SBUtils;

using SBMIMEEnc;
using SBUtilConstants;
using SBUtils;
using SBUtilConstants;

namespace SBMIMEEnc
{
	public enum TElEncodingType
	{
		etNotEncoded,
		etQuotedPrintable,
		etBase64
	}
}
