/*
 * Ordered collection of name/value attributes reached by index, each with a mandatory flag, stored
 * as TPubKeyAttr entries in FAttrs. Add appends without checking for existing names, so duplicates
 * are kept in insertion order, and index i reads all three fields from the same entry. The Names
 * indexer, get_Values and get_Mandatory are read-only views over those entries.
 * EElSSHPublicKeyError is the exception type used for public key errors.
 */
namespace SBSSHPubKeyCommon
{
	using System;	

	using SBTypes;
	using SBUtils;

    public class TElSSHPublicKeyAttributes : SBBaseClasses.TSBDisposableBase 
	{
		protected SBLists.ArrayList FAttrs;

		protected int GetCount()
		{
			int Result = 0;
			Result = FAttrs.Count;
			return Result;
		}

		public string GetAttrName(int i)
		{
			string Result = "";
			Result = (FAttrs[i] as TPubKeyAttr).FName;
			return Result;
		}

		public string GetAttrValue(int i)
		{
			string Result = "";
			Result = (FAttrs[i] as TPubKeyAttr).FValue;
			return Result;
		}

		public bool GetAttrMandatory(int i)
		{
			bool Result = false;
			Result = (FAttrs[i] as TPubKeyAttr).FMandatory;
			return Result;
		}
	
	
		public TElSSHPublicKeyAttributes()
		{
			FAttrs = new SBLists.ArrayList();
		}

		public override void Destroy()
		{
			object tmpRef_0 = FAttrs;
			SBUtils.__Global.FreeAndNil(ref tmpRef_0);
			FAttrs = (SBLists.ArrayList)tmpRef_0;
			base.Destroy();
		}

		public void Add(string AName, string AValue, bool AMandatory = false)
		{
			TPubKeyAttr Attr = new TPubKeyAttr();
			FAttrs.Add(Attr);
			Attr.FName = AName;
			Attr.FValue = AValue;
			Attr.FMandatory = AMandatory;
		}

		public int Count
		{
			get
			{
				return GetCount();
			}
		}
		/// <summary>
		/// IndexerName makes other .NET languages see this indexer as Names, which pairs it with
		/// get_Values and get_Mandatory for the other two fields.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Names")]
		public string this[int Index]
		{
			get
			{
				return GetAttrName(Index);
			}
		}
		
		public string get_Values(int Index)
		{
			return GetAttrValue(Index);
		}
		
		
		
		public bool get_Mandatory(int Index)
		{
			return GetAttrMandatory(Index);
		}
	}

	public class EElSSHPublicKeyError : SBBaseClasses.EZalreNoError
	{
		public EElSSHPublicKeyError(string AMessage) : base(AMessage)
		{
		}
	}

	internal class TPubKeyAttr
	{
		protected internal string FName;

		protected internal string FValue;

		protected internal bool FMandatory;

		public TPubKeyAttr()
		{
		}
	}
}
