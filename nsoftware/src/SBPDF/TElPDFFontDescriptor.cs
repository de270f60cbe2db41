/*
 * Turns the metrics and embedded font programs of one font into a FontDescriptor dictionary. Type,
 * FontName, Flags and ItalicAngle are always written. Most other metrics appear only when
 * positive, Ascent and Descent whenever they are non-zero, and strings only when non-empty. Each
 * non-empty font program becomes its own compressed stream object referenced from the dictionary.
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
	public class TElPDFFontDescriptor : TElPDFCustomFontObject
	{
		protected internal String FFontName;
		protected internal String FFontFamily;
		protected internal String FFontStretch;
		/// <summary>
		/// Written only when above zero, so zero means the weight is left out.
		/// </summary>
		protected internal Int32 FFontWeight;
		/// <summary>
		/// Always written, even when zero.
		/// </summary>
		protected internal Int32 FFlags;
		/// <summary>
		/// Corners of the bounding box; CreateDict decides from these values whether the box is
		/// written at all.
		/// </summary>
		protected internal Int32 FFontBBoxX1;
		protected internal Int32 FFontBBoxX2;
		protected internal Int32 FFontBBoxY1;
		protected internal Int32 FFontBBoxY2;
		protected internal double FItalicAngle;
		protected internal Int32 FAscent;
		protected internal Int32 FDescent;
		protected internal Int32 FLeading;
		protected internal Int32 FCapHeight;
		protected internal Int32 FXHeight;
		/// <summary> Thickness of dominant verticals. </summary>
		protected internal Int32 FStemV;
		/// <summary> Thickness of dominant horizontals. </summary>
		protected internal Int32 FStemH;
		protected internal Int32 FAvgWidth;
		protected internal Int32 FMaxWidth;
		protected internal Int32 FMissingWidth;
		/// <summary>
		/// Raw bytes of up to three font programs, each written under its own key: FontFile,
		/// FontFile2 or FontFile3. Null or empty arrays are skipped.
		/// </summary>
		protected internal byte[] FFontFile;
		protected internal byte[] FFontFile2;
		protected internal byte[] FFontFile3;
		/// <summary>
		/// Written as an encoded binary string, and only when non-empty.
		/// </summary>
		protected internal String FCharSet;

		/// <summary>
		/// Builds a fresh dictionary rather than extending a base one. Subclasses such as the CID
		/// descriptor call this first and then append their own keys.
		/// </summary>
		protected internal override TElPDFDictionary CreateDict(TElPDFDocument Doc)
		{
			TElPDFDictionary Result;
			TElPDFStream FontFile;
			Int32 FontFileNum, FontFileGen;
			FontFileNum = 0;
			FontFileGen = 0;
			Result = new TElPDFDictionary(Doc.FPDFFile);
			Result.Render = true;
			SBPDFCore.__Global.AddNameObjectToDictionary(Result, "Type", "FontDescriptor");
			SBPDFCore.__Global.AddNameObjectToDictionary(Result, "FontName", FFontName);
			if (FFontFamily != null && FFontFamily.Length > 0)
				SBPDFCore.__Global.AddStringObjectToDictionary(Result, "FontFamily", SBPDFCore.__Global.EncodeTextString(FFontFamily), TPDFStringEncoding.seBinary);
			if (FFontStretch != null && FFontStretch.Length > 0)
				SBPDFCore.__Global.AddNameObjectToDictionary(Result, "FontStretch", FFontStretch);
			if (FFontWeight > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "FontWeight", FFontWeight);
			SBPDFCore.__Global.AddIntObjectToDictionary(Result, "Flags", FFlags);
			// The box is written unless X1 equals Y1 and X2 equals Y2, so an all-zero box is left
			// out. When it is written, the order is X1, Y1, X2, Y2.
			if (FFontBBoxX1 != FFontBBoxY1 || FFontBBoxX2 != FFontBBoxY2)
				SBPDFCore.__Global.AddRectangleObjectToDictionary(Result, "FontBBox", FFontBBoxX1, FFontBBoxY1, FFontBBoxX2, FFontBBoxY2);
			SBPDFCore.__Global.AddRealObjectToDictionary(Result, "ItalicAngle", FItalicAngle);
			// Ascent and Descent are tested for non-zero rather than positive, so a negative
			// Descent is still written. The metrics that follow need a value above zero.
			if (FAscent != 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "Ascent", FAscent);
			if (FDescent != 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "Descent", FDescent);
			if (FLeading > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "Leading", FLeading);
			if (FCapHeight > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "CapHeight", FCapHeight);
			if (FXHeight > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "XHeight", FXHeight);
			if (FStemV > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "StemV", FStemV);
			if (FStemH > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "StemH", FStemH);
			if (FAvgWidth > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "AvgWidth", FAvgWidth);
			if (FMaxWidth > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "MaxWidth", FMaxWidth);
			if (FMissingWidth > 0)
				SBPDFCore.__Global.AddIntObjectToDictionary(Result, "MissingWidth", FMissingWidth);
			// The same local number pair is reused for every font program. Each
			// CreateIndirectObject call overwrites it and the reference is built from it
			// immediately, so the create-then-reference order inside each block matters.
			if (FFontFile != null && FFontFile.Length > 0)
			{
				FontFile = SBPDFCore.__Global.CreateStream(Doc.FPDFFile);
				FontFile.Stream = FFontFile;
				SBPDFCore.__Global.CompressStream(FontFile, false);
				Doc.CreateIndirectObject(FontFile, ref FontFileNum, ref FontFileGen);
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "FontFile", Doc.CreateReference(FontFileNum, FontFileGen));
			}
			if (FFontFile2 != null && FFontFile2.Length > 0)
			{
				FontFile = SBPDFCore.__Global.CreateStream(Doc.FPDFFile);
				FontFile.Stream = FFontFile2;
				SBPDFCore.__Global.CompressStream(FontFile, false);
				Doc.CreateIndirectObject(FontFile, ref FontFileNum, ref FontFileGen);
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "FontFile2", Doc.CreateReference(FontFileNum, FontFileGen));
			}
			if (FFontFile3 != null && FFontFile3.Length > 0)
			{
				FontFile = SBPDFCore.__Global.CreateStream(Doc.FPDFFile);
				FontFile.Stream = FFontFile3;
				SBPDFCore.__Global.CompressStream(FontFile, false);
				Doc.CreateIndirectObject(FontFile, ref FontFileNum, ref FontFileGen);
				SBPDFCore.__Global.AddReferenceToDictionary(Result, "FontFile3", Doc.CreateReference(FontFileNum, FontFileGen));
			}
			if (FCharSet != null && FCharSet.Length > 0)
				SBPDFCore.__Global.AddStringObjectToDictionary(Result, "CharSet", SBPDFCore.__Global.EncodeTextString(FCharSet), TPDFStringEncoding.seBinary);
			return Result;
		}
		
		/// <summary>
		/// Releases the font program buffers and strings; the numeric metrics need no cleanup.
		/// </summary>
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FFontFile);
			SBUtils.__Global.ReleaseArray(ref FFontFile2);
			SBUtils.__Global.ReleaseArray(ref FFontFile3);
			
			SBUtils.__Global.ReleaseString(ref FFontName);
			SBUtils.__Global.ReleaseString(ref FFontFamily);
			SBUtils.__Global.ReleaseString(ref FFontStretch);
			
			SBUtils.__Global.ReleaseString(ref FCharSet);
			base.Destroy();
		}
	}
}
