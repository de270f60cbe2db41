/*
 * Holds small helpers for PDF documents: a container for one hash value, three comparers used for
 * sorting, and a name/value pair. TAnnotSortFunc orders annotation dictionaries by the name of
 * their topmost form field, then by NM. TEmbeddedFilesSortFunc orders name/value pairs by their
 * name text. TBinaryStrCompare orders strings by their bytes.
 */
using System;
using System.Collections;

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
	internal class TElPDFObjectHash : SBBaseClasses.TSBDisposableBase
	{
		internal byte[] FHash;
		
		/// <summary>
		/// Stores the result of CloneArray on Value; the constructor leaves FHash as a zero-length
		/// array.
		/// </summary>
		internal void  SetHash(byte[] Value)
		{
			FHash = SBUtils.__Global.CloneArray(Value);
		}
		
		public TElPDFObjectHash()
		{
			SBUtils.__Global.SetLength(ref FHash, 0);
		}
		
		public override void  Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FHash);
			base.Destroy();
		}
	}
	
	internal class TBinaryStrCompare : System.Collections.IComparer
	{
		public  int Compare(System.Object X, System.Object Y)
		{
			// Non-string operands throw a plain Exception; strings are compared as the byte arrays
			// returned by BytesOfString.
			if (!((X is System.String)) || !((Y is System.String)))
				throw (new System.Exception("Operands are not strings"));
			return SBUtils.__Global.CompareArr(SBUtils.__Global.BytesOfString((String) X), SBUtils.__Global.BytesOfString((String) Y));
		}
	}
	
	internal class TAnnotSortFunc : System.Collections.IComparer
	{
		public  int Compare(System.Object X, System.Object Y)
		{
			TElPDFDictionary Dict1, Dict2;
			byte[] T1 = null;
			byte[] T2 = null;
			byte[] P1 = default, P2 = default;
			int Result;
			// The same object compares equal at once, without any dictionary being read.
			if (X == Y)
			{
				Result = 0;
				return Result;
			}
			SBUtils.__Global.SetLength(ref T1, 0);
			SBUtils.__Global.SetLength(ref T2, 0);
			try
			{
				Dict1 = X as TElPDFDictionary;
				Dict2 = Y as TElPDFDictionary;
				P1 = GetTopmostFieldName(Dict1);
				P2 = GetTopmostFieldName(Dict2);
				Result = SBUtils.__Global.CompareBuffers(P1, P2);
				// When the field names are equal, the NM entries decide. A missing or empty NM on
				// X sorts X after Y. Otherwise a missing NM on Y sorts Y after X, and two present
				// values are compared as arrays.
				if (Result == 0)
				{
					T1 = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict1, "NM", false);
					T2 = SBPDFCore.__Global.GetStringObjectFromDictionary(Dict2, "NM", false);
					if (T1 == null || T1.Length == 0)
						Result = 1;
					else
					{
						if (T2 == null || T2.Length == 0)
							Result = -1;
						else
							Result = SBUtils.__Global.CompareArrays(T1, T2);
					}
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref T1);
				SBUtils.__Global.ReleaseArray(ref T2);
				SBUtils.__Global.ReleaseArray(ref P1);
				SBUtils.__Global.ReleaseArray(ref P2);
			}
			return Result;
		}

		/// <summary>
		/// Walks up the Parent chain, following references through Obj.Obj, and overwrites the
		/// result with each non-empty T it finds, so the name nearest the root wins. Example: a
		/// widget with T "x", a parent with T "addr" and a grandparent without T give "addr". If no
		/// T exists anywhere, the result is an empty array.
		/// </summary>
		private static byte[] GetTopmostFieldName(TElPDFDictionary Dict)
		{
			TElPDFObject obj_x;
			TElPDFDictionary cd = Dict;
			String s;
			byte[] Result = SBUtils.__Global.EmptyArray();
			while (cd != null)
			{
				obj_x = cd.GetItemByName("T");
				if (obj_x is TElPDFString)
				{
					s = ((TElPDFString) obj_x).Str;
					if (s != null && s.Length > 0)
						Result = SBUtils.__Global.BytesOfString(s);
				}
				obj_x = cd.GetItemByName("Parent");
				if (obj_x is TElPDFRef && ((TElPDFRef) obj_x).Obj != null)
					obj_x = ((TElPDFRef) obj_x).Obj.Obj;
				if (obj_x is TElPDFDictionary)
					cd = obj_x as TElPDFDictionary;
				else
					cd = null;
			}
			return Result;
		}
	}
	
	internal class TEmbeddedFilesSortFunc : System.Collections.IComparer
	{
		public  int Compare(System.Object X, System.Object Y)
		{
			return SBUtils.__Global.CompareStr((X as TElPDFNameValuePair).FName.Str, (Y as TElPDFNameValuePair).FName.Str);
		}
	}
	
	internal class TElPDFNameValuePair : SBBaseClasses.TSBDisposableBase
	{
		protected internal TElPDFString FName;
		protected internal TElPDFObject FValue;
		
		public TElPDFNameValuePair(TElPDFString Name, TElPDFObject Obj)
		{
			FName = Name;
			FValue = Obj;
		}
		
		/// <summary>
		/// Only drops both references; the name and value objects are not freed here.
		/// </summary>
		public override void  Destroy()
		{
			FName = null;
			FValue = null;
			base.Destroy();
		}
	}
}
