/*
 * Adds the two CID-specific descriptor entries on top of the general font descriptor. CreateDict
 * first gets the full base dictionary, then appends Lang as a name and CIDSet as a reference, each
 * only when it is non-empty.
 */
using System;
using System.IO;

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
	public class TElPDFCIDFontDescriptor : TElPDFFontDescriptor
	{
		protected internal String FLang;
		protected internal byte[] FCIDSet;

		protected internal override TElPDFDictionary CreateDict(TElPDFDocument Doc)
		{
			TElPDFDictionary Result;
			TElPDFStream CIDSet;
			Int32 CIDSetObjNum, CIDSetGenNum;
			CIDSetObjNum = 0;
			CIDSetGenNum = 0;
			Result = base.CreateDict(Doc);
			if (FLang != null && FLang.Length > 0)
				SBPDFCore.__Global.AddNameObjectToDictionary(Result, "Lang", FLang);
			// The CIDSet bytes are compressed into a stream stored as a separate indirect object.
			// The numbers that CreateIndirectObject fills in are used at once to build the
			// reference.
			if (FCIDSet != null && FCIDSet.Length > 0)
			{
				CIDSet = SBPDFCore.__Global.CreateStream(Doc.FPDFFile);
				CIDSet.Stream = FCIDSet;
				SBPDFCore.__Global.CompressStream(CIDSet, false);
				Doc.CreateIndirectObject(CIDSet, ref CIDSetObjNum, ref CIDSetGenNum);
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "CIDSet", Doc.CreateReference(CIDSetObjNum, CIDSetGenNum));
			}
			return Result;
		}
		
		/// <summary>
		/// Only FLang is released here; the base class then releases the shared descriptor fields.
		/// </summary>
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FLang);
			base.Destroy();
		}
	}
}
