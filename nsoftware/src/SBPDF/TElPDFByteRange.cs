/*
 * Holds a single byte range as a start offset plus a byte count. Both properties just store and
 * return their integer fields with no range checks, so negative, zero or overlapping values are
 * kept exactly as assigned.
 */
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
	public class TElPDFByteRange : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Both fields stay zero until they are assigned.
		/// </summary>
		int FStartOffset, FCount;
		
		public int StartOffset
		{
			get
			{
				return FStartOffset;
			}
			
			set
			{
				FStartOffset = value;
			}
		}
		
		public int Count
		{
			get
			{
				return FCount;
			}
			
			set
			{
				FCount = value;
			}
		}
	}
}
