/*
 * Stores glyph widths for a CID font as three parallel arrays of FCount entries and turns them
 * into a PDF W array. An entry whose last CID is zero stands for a single CID. A non-zero last CID
 * gives a range of CIDs that share one width.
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
	public class TElPDFMetricW : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Number of valid entries; FCIDFirst, FCIDLast and FWidth must each hold at least this
		/// many items.
		/// </summary>
		protected internal Int32 FCount;
		protected internal Int32[] FCIDFirst;
		protected internal Int32[] FCIDLast;
		protected internal Int32[] FWidth;

		protected internal TElPDFArray CreateWidthArray(TElPDFDocument Doc)
		{
			TElPDFArray Result, SubArray;
			TElPDFReal ValueObj;
			Int32 i, j;
			Result = new TElPDFArray(Doc.FPDFFile);
			Result.Before = SBUtils.__Global.EmptyArray();
			Result.After = SBUtils.__Global.BytesOfString(Doc.FPDFFile.NewLine);
			Result.Between = SBConstants.__Global.SpaceByteArray;
			// Rendering stays off while items are added and is switched on just before returning.
			// Elements are separated by spaces, and a newline follows the array.
			Result.Render = false;
			for (i = 0; i < FCount; i++)
			{
				// Single CIDs with consecutive numbers merge into one "first [w1 w2 ...]" group.
				// The inner loop advances i itself, so the outer loop resumes after the run.
				// Example: (10,0,500), (11,0,600), (20,30,700) give [10 [500 600] 20 30 700]. A
				// range whose last CID is 0 cannot be told apart from a single entry.
				if (FCIDLast[i] == 0)
				{
					ValueObj = new TElPDFReal(Doc.FPDFFile);
					ValueObj.IntValue = FCIDFirst[i];
					ValueObj.After = SBUtils.__Global.EmptyArray();
					Result.Add(ValueObj);
					SubArray = new TElPDFArray(Doc.FPDFFile);
					SubArray.Render = true;
					SubArray.Between = SBConstants.__Global.SpaceByteArray;
					SubArray.Before = SBUtils.__Global.EmptyArray();
					SubArray.After = SBUtils.__Global.EmptyArray();
					SBPDFCore.__Global.AddIntObjectToArray(SubArray, FWidth[i]);
					while (i + 1 < FCount && FCIDLast[i + 1] == 0 && FCIDFirst[i + 1] == FCIDFirst[i] + 1)
					{
						i++;
						SBPDFCore.__Global.AddIntObjectToArray(SubArray, FWidth[i]);
					}
					for (j = 0; j < SubArray.Count; j++)
					{
						SubArray[j].After = SBUtils.__Global.EmptyArray();
					}
					Result.Add(SubArray);
				}
				else
				{
					ValueObj = new TElPDFReal(Doc.FPDFFile);
					ValueObj.IntValue = FCIDFirst[i];
					ValueObj.After = SBUtils.__Global.EmptyArray();
					Result.Add(ValueObj);
					ValueObj = new TElPDFReal(Doc.FPDFFile);
					ValueObj.IntValue = FCIDLast[i];
					ValueObj.After = SBUtils.__Global.EmptyArray();
					Result.Add(ValueObj);
					ValueObj = new TElPDFReal(Doc.FPDFFile);
					ValueObj.IntValue = FWidth[i];
					ValueObj.After = SBUtils.__Global.EmptyArray();
					Result.Add(ValueObj);
				}
			}
			Result.Render = true;
			return Result;
		}
		
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FCIDFirst);
			SBUtils.__Global.ReleaseArray(ref FCIDLast);
			SBUtils.__Global.ReleaseArray(ref FWidth);
			
			base.Destroy();
		}
	}
}
