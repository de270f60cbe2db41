/*
 * Declares the MIME enums: data and header encodings, lexer token kinds, message priority, the
 * parser's internal states, and the stages reported while a message is assembled or parsed.
 */
using System.Net.Sockets;
using SBUtils;

using SBMIME;
using SBUtils;
using SBStrUtils;
using SBBase64;
using SBTypes;
using SBMIMEStream;
using SBConstants;
using SBUtilConstants;

namespace SBMIME
{
	/// <summary>
	/// Internal to this assembly; it has no auto-detect member, unlike TElHeaderEncoding.
	/// </summary>
	internal enum TElDataEnc
	{
		de7Bit,
		de8Bit,
		deBase64,
		deQuotedPrintable
	}
	public enum TElHeaderEncoding
	{
		heAutoDetect,
		he8bit,
		heBase64,
		heQuotedPrintable
	}
	public enum TElLexToken
	{
		ltChar,
		ltCRLF,
		ltTabOrSpace,
		ltSpecials,
		ltEos
	}
	/// <summary>
	/// mpNormal is 2, in the middle of the five levels, but the default value is mpLowest.
	/// </summary>
	public enum TElMIMEMessagePriority
	{
		mpLowest,
		mpLow,
		mpNormal,
		mpHigh,
		mpHighest
	}
	public enum TElOnAssembleState
	{
		astBefore,
		astAfter,
		astHeaderBefore,
		astHeaderAfter,
		astAddressFieldBefore,
		astAddressFieldItem,
		astAddressFieldAfter,
		astHeaderFieldsBefore,
		astHeaderFieldItem,
		astHeaderFieldsAfter,
		astBodyBefore,
		astBodyAfter,
		astBodyAfterFirstBoundary,
		astBodyPartBefore,
		astBodyPartAfter
	}
	/// <summary>
	/// Lists the same stages as TElOnAssembleState in the same order, then adds pstDecode, so
	/// values match member for member up to pstBodyPartAfter.
	/// </summary>
	public enum TElOnParseState
	{
		pstBefore,
		pstAfter,
		pstHeaderBefore,
		pstHeaderAfter,
		pstAddressFieldBefore,
		pstAddressFieldItem,
		pstAddressFieldAfter,
		pstHeaderFieldsBefore,
		pstHeaderFieldItem,
		pstHeaderFieldsAfter,
		pstBodyBefore,
		pstBodyAfter,
		pstBodyAfterFirstBoundary,
		pstBodyPartBefore,
		pstBodyPartAfter,
		pstDecode
	}
	/// <summary>
	/// psMain is 0 and so is the default state.
	/// </summary>
	public enum TElParseState
	{
		psMain,
		psFieldValue,
		psComment,
		psQuotedString,
		psParamName,
		psParamValue,
		psGroup,
		psNameAddr,
		psEncodedWord,
		psEnd
	}
}
