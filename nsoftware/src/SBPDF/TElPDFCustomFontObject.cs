/*
 * Base class for font-related PDF objects that are written as indirect objects. A subclass
 * supplies CreateDict. AddToDocument calls it, registers the dictionary with the document, and
 * stores the assigned object and generation numbers in FObjNum and FGenNum. Other objects read
 * those numbers to build references, so AddToDocument has to run first.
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
	public abstract class TElPDFCustomFontObject : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Both stay zero until AddToDocument fills them through the ref arguments of
		/// CreateIndirectObject.
		/// </summary>
		protected internal Int32 FObjNum;
		protected internal Int32 FGenNum;
		
		protected internal abstract TElPDFDictionary CreateDict(TElPDFDocument Doc);

		protected internal TElPDFIndirect AddToDocument(TElPDFDocument Doc)
		{
			TElPDFIndirect Result;
			TElPDFDictionary Dict;
			Dict = CreateDict(Doc);
			Result = Doc.CreateIndirectObject(Dict, ref FObjNum, ref FGenNum);
			return Result;
		}
		
		public TElPDFCustomFontObject()
		{
			FObjNum = 0;
			FGenNum = 0;
		}
	}
}
