/*
 * Produces the CIDSystemInfo dictionary that identifies a CID font's character collection by
 * registry, ordering and supplement number.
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
	public class TElPDFCIDSystemInfo : TElPDFCustomFontObject
	{
		protected internal String FRegistry;
		protected internal String FOrdering;
		protected internal Int32 FSupplement;

		/// <summary>
		/// All three entries are always written, whatever the field values. An unset Supplement is
		/// written as zero, and both strings pass through EncodeTextString and are stored as binary
		/// strings. The dictionary is returned without being registered; AddToDocument in the base
		/// class does that.
		/// </summary>
		protected internal override TElPDFDictionary CreateDict(TElPDFDocument Doc)
		{
			TElPDFDictionary Result = new TElPDFDictionary(Doc.FPDFFile);
			Result.Render = true;
			SBPDFCore.__Global.AddStringObjectToDictionary(Result, "Registry", SBPDFCore.__Global.EncodeTextString(FRegistry), TPDFStringEncoding.seBinary);
			SBPDFCore.__Global.AddStringObjectToDictionary(Result, "Ordering", SBPDFCore.__Global.EncodeTextString(FOrdering), TPDFStringEncoding.seBinary);
			SBPDFCore.__Global.AddIntObjectToDictionary(Result, "Supplement", FSupplement);
			return Result;
		}
		
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FRegistry);
			SBUtils.__Global.ReleaseString(ref FOrdering);
			base.Destroy();
		}
	}
}
