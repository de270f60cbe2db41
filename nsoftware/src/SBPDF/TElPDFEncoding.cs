/*
 * Writes a PDF Encoding dictionary from an optional base encoding name and a 256-slot table of
 * glyph names indexed by character code. The Differences array is written only if at least one
 * slot is non-empty. The table is filled only through the indexer, which goes through
 * SetDifference and its bounds check.
 */
using System;
using System.Text;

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
	public class TElPDFEncoding : TElPDFCustomFontObject
	{
		protected internal String FBaseEncoding;
		protected internal String[] FDifferences;
		
		protected internal override TElPDFDictionary  CreateDict(TElPDFDocument Doc)
		{
			TElPDFDictionary Result = new TElPDFDictionary(Doc.FPDFFile);
			Result.Render = true;
			SBPDFCore.__Global.AddNameObjectToDictionary(Result, "Type", "Encoding");
			if (FBaseEncoding != null && FBaseEncoding.Length > 0)
				SBPDFCore.__Global.AddNameObjectToDictionary(Result, "BaseEncoding", FBaseEncoding);
			bool HasDifferences = false;
			// This first pass only detects whether any slot holds a name, so an all-empty table
			// produces no Differences entry.
			for (int i = 0, loopTo = (FDifferences != null ? FDifferences.Length : 0) - 1; i <= loopTo; i++)
			{
				if (FDifferences[i] != null && FDifferences[i].Length > 0)
				{
					HasDifferences = true;
					break;
				}
			}
			if (HasDifferences)
			{
				TElPDFArray DiffArr = new TElPDFArray(Doc.FPDFFile);
				DiffArr.Render = true;
				Result.Add(SBUtils.__Global.BytesOfString("Differences"), DiffArr);
				// From here on, HasDifferences means "inside a run of filled slots". A slot's code
				// is written only where a run starts, and every name in the run follows it.
				// Example: slots 65 "A", 66 "B" and 70 "F" give [65 /A /B 70 /F].
				HasDifferences = false;
				for (int i = 0, loopTo1 = (FDifferences != null ? FDifferences.Length : 0) - 1; i <= loopTo1; i++)
				{
					if (FDifferences[i] != null && FDifferences[i].Length > 0)
					{
						if (!HasDifferences)
						{
							SBPDFCore.__Global.AddIntObjectToArray(DiffArr, i);
							HasDifferences = true;
						}
						SBPDFCore.__Global.AddNameObjectToArray(DiffArr, FDifferences[i]);
					}
					else
					{
						HasDifferences = false;
					}
				}
			}
			return Result;
		}
		
		protected internal void  SetDifference(Int32 Index, String Name)
		{
			// Valid indexes are 0 to 255, because the constructor allocates 256 slots; any other
			// index throws EElPDFError with code 720899.
			if (Index >= 0 && Index < (FDifferences != null ? FDifferences.Length : 0))
			{
				FDifferences[Index] = Name;
			}
			else
			{
				throw new SBPDFCore.EElPDFError(720899, "Index out of bounds ({0})", Index);
			}
		}
		
		public TElPDFEncoding()
		{
			FBaseEncoding = SBStrUtils.__Global.EmptyString;
			FDifferences = new String[256];
		}
		
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FDifferences);
			SBUtils.__Global.ReleaseString(ref FBaseEncoding);
			base.Destroy();
		}
		
		public String BaseEncoding
		{
			set
			{
				FBaseEncoding = value;
			}
		}

		[IndexerName("Differences")]
		public String this[Int32 Index]
		{
			set
			{
				SetDifference(Index, value);
			}
		}
	}
}
