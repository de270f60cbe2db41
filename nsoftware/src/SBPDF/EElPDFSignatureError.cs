/*
 * Defines the exception raised for signature-related PDF failures. It adds nothing of its own and
 * passes the numeric error code and message straight to EElPDFError, so handlers that catch that
 * base type also catch this one.
 */
using System;

using SBUtils;
using SBPDFCore;
using System.Runtime.CompilerServices;
using SBSSLConstants;
using SBStrUtils;
using SBArchiveCommon;
using SBLDAPUtils;
using SBSSLCommon;
using SBStringList;
using SBASN1Tree;
using SBConstants;
using SBX509;
using SBPEM;
using SBLDAP;
using SBAES;
using SBASN1;
using SBCMS;
using SBSHA;
using SBPDFFonts;
using SBLogger;
using SBHTTPCommon;
using SBRandom;
using SBZlibCommon;
using SBWideStrUtils;
using SBStrList;
using SBMD5;
using SBFileStream;

namespace SBPDF
{
	public class EElPDFSignatureError : SBPDFCore.EElPDFError
	{
		public EElPDFSignatureError(Int32 AErrorCode, String AMessage) : base(AErrorCode, AMessage)
		{
		}
	}
}
