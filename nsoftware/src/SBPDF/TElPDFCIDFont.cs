/*
 * Builds the font dictionary of a CID-keyed font by taking the dictionary from the base font class
 * and appending CID-specific entries. The CIDSystemInfo and FontDescriptor entries are written as
 * references built from the object and generation numbers those objects hold. Those numbers stay
 * zero until AddToDocument has run on each object, so both must be added to the document before
 * CreateFontDict is called. The width tables come from the two metric objects. The CID-to-GID map
 * is written either as an embedded stream or as a name. Destroy frees the metric objects but only
 * unlinks the system info and descriptor.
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
	public class TElPDFCIDFont : TElPDFCustomFont
	{
		protected internal TElPDFCIDSystemInfo FCIDSystemInfo;
		protected internal TElPDFCIDFontDescriptor FFontDescriptor;
		protected internal Int32 FDW;
		protected internal TElPDFMetricW FW;
		protected internal Int32[] FDW2;
		protected internal TElPDFMetricW2 FW2;
		protected internal String FCIDToGIDMap;
		protected internal byte[] FCIDToGIDMapData;
		
		/// <summary>
		/// Each optional entry is written only when it carries data: DW when it is above zero, W
		/// and W2 when their metric objects hold entries, and DW2 when exactly two values are
		/// present.
		/// </summary>
		protected internal override TElPDFDictionary CreateFontDict(TElPDFDocument Doc)
		{
			TElPDFCIDFont LThis = this;
			TElPDFDictionary Result;
			TElPDFArray DW2;
			TElPDFStream CIDToGIDMap;
			Int32 ObjNum, GenNum;
			ObjNum = 0;
			GenNum = 0;
			Result = base.CreateFontDict(Doc);
			if (FCIDSystemInfo != null)
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "CIDSystemInfo", Doc.CreateReference(FCIDSystemInfo.FObjNum, FCIDSystemInfo.FGenNum));
			if (FFontDescriptor != null)
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "FontDescriptor", Doc.CreateReference(FFontDescriptor.FObjNum, FFontDescriptor.FGenNum));
			if (FDW > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "DW", FDW);
			if (FW.FCount > 0)
				Result.Add(SBUtils.__Global.BytesOfString("W"), FW.CreateWidthArray(Doc));
			// A DW2 array of any length other than two is dropped without being reported.
			if (FDW2 != null && FDW2.Length == 2)
			{
				DW2 = new TElPDFArray(Doc.FPDFFile);
				DW2.Render = true;
				SBPDFCore.__Global.AddIntObjectToArray(DW2, FDW2[0]);
				SBPDFCore.__Global.AddIntObjectToArray(DW2, FDW2[1]);
				Result.Add(SBUtils.__Global.BytesOfString("DW2"), DW2);
			}
			if (FW2.FCount > 0)
				Result.Add(SBUtils.__Global.BytesOfString("W2"), FW2.CreateWidthArray(Doc));
			// Raw map bytes take precedence over the map name. When both are set, only the
			// compressed stream is written, as its own indirect object referenced from the
			// dictionary.
			if (LThis.CIDToGIDMapData != null && LThis.CIDToGIDMapData.Length > 0)
			{
				CIDToGIDMap = SBPDFCore.__Global.CreateStream(Doc.FPDFFile);
				CIDToGIDMap.Stream = FCIDToGIDMapData;
				SBPDFCore.__Global.CompressStream(CIDToGIDMap, false);
				Doc.CreateIndirectObject(CIDToGIDMap, ref ObjNum, ref GenNum);
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "CIDToGIDMap", Doc.CreateReference(ObjNum, GenNum));
			}
			else if (LThis.CIDToGIDMap != null && LThis.CIDToGIDMap.Length > 0)
			{
				SBPDFCore.__Global.AddNameObjectToDictionary(Result, "CIDToGIDMap", FCIDToGIDMap);
			}
			return Result;
		}
		
		public override void  Destroy()
		{
			// FreeAndNil takes an object by reference, so each field passes through a temporary
			// and is cast back, ending up null.
			object tempRefParam = FW;
			SBUtils.__Global.FreeAndNil(ref tempRefParam);
			FW = (TElPDFMetricW) tempRefParam;
			object tempRefParam2 = FW2;
			SBUtils.__Global.FreeAndNil(ref tempRefParam2);
			FW2 = (TElPDFMetricW2) tempRefParam2;
			SBUtils.__Global.ReleaseString(ref FCIDToGIDMap);
			SBUtils.__Global.ReleaseArray(ref FCIDToGIDMapData);
			SBUtils.__Global.ReleaseArray(ref FDW2);
			
			// These two are only unlinked, not freed, so their lifetime is managed outside this
			// font.
			FCIDSystemInfo = null;
			FFontDescriptor = null;
			base.Destroy();
		}
		
		public String CIDToGIDMap
		{
			get
			{
				return FCIDToGIDMap;
			}
		}
		
		public byte[] CIDToGIDMapData
		{
			get
			{
				return FCIDToGIDMapData;
			}
		}
	}
}
