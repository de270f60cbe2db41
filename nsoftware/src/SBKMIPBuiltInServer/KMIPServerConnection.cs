/*
 * Keeps the data a KMIP server needs for searching and for multi-step crypto operations. A search
 * criterion can be written to the global dumper for debugging. Three list classes each track
 * operations in progress by correlation value, in parallel lists that share one index: encryption
 * state (IV, data buffer, crypto object), signing state (crypto and hash objects) and hashing
 * state (hash object). In each list, Add appends to every list and returns the shared index. Find
 * locates that index by comparing byte content, and Remove frees the owned objects and deletes the
 * entry from every list at once.
 */
using System;

using SBKMIPCommon;

using SBBaseClasses;
using SBLists;
using SBConstants;
using SBUtils;
using SBSocket;
using SBSSLServer;

using SBX509;
using SBKMIP;
using SBKMIPCrypto;
using SBHashFunction;
using SBCustomCrypto;
using SBRSA;
using SBDSA;

using SBKMIPServerTransports;

namespace SBKMIPBuiltInServer
{
	public class __Global
	{
		/// <summary>
		/// Writes every field of a search criterion to the global dumper at the given detail level,
		/// with the caller's package, module, class and method as the source. Which value lines are
		/// written depends on DataType.
		/// </summary>
		static internal void DumperKMIPSearchParam(SBDumper.TSBDumperDetailLevel Level, System.String SourcePackage, System.String SourceModule, System.String SourceClass, System.String SourceMethod, TElKMIPSearchParam SearchParam)
		{
            SBDumper.TElDumper ld = SBDumper.__Global.Dumper;
			// Nothing is formatted when no dumper is installed or its level is ddlNone, so calling
			// this costs little when logging is off.
			if ((ld != null) && (ld.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Name: " + SearchParam.Name);
				ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Count: " + SBStrUtils.__Global.IntToStr(SearchParam.Count));
				ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Multiple: " + SBUtils.__Global.SBBoolToStr(SearchParam.Multiple));
				// DataType 0 to 4 select string, integer range, date range, boolean and byte
				// array. Any other value leaves only the name, count and multiple lines in the
				// log.
				switch(SearchParam.DataType)
				{
					case 0:
                        ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: String");
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + SearchParam.StringValue);
						break;
					case 1:
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: Integer");
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Min value: " + SBStrUtils.__Global.IntToStr(SearchParam.MinIntValue));
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Max value: " + SBStrUtils.__Global.IntToStr(SearchParam.MaxIntValue));
						break;
					case 2:
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: DateTime");
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Min value: " + SBUtils.__Global.DateTimeToString(SearchParam.MinDateTimeValue));
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Max value: " + SBUtils.__Global.DateTimeToString(SearchParam.MaxDateTimeValue));
						break;
					case 3:
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: Boolean");
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value: " + SBUtils.__Global.SBBoolToStr(SearchParam.BoolValue));
						break;
					case 4:
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Type: ByteArray");
						ld.WriteString(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, "Value:");
						// A null ByteValue is written with length 0 instead of dereferencing it.
						ld.WriteBinary(Level, SourcePackage, SourceModule, SourceClass, SourceMethod, SearchParam.ByteValue, 0, (SearchParam.ByteValue != null) ? SearchParam.ByteValue.Length : 0);
						break;
				}
			}
		}
	}

	/// <summary>
	/// One search criterion. DataType decides which value fields apply: 0 uses StringValue, 1 uses
	/// MinIntValue..MaxIntValue, 2 uses MinDateTimeValue..MaxDateTimeValue, 3 uses BoolValue and 4
	/// uses ByteValue.
	/// </summary>
	public class TElKMIPSearchParam : TSBDisposableBase 
	{	
		private System.String FName;
		private int FCount;
		private short FDataType;
		private System.String FStringValue;
		private int FMinIntValue;
		private int FMaxIntValue;
		private System.DateTime FMinDateTimeValue;
		private System.DateTime FMaxDateTimeValue;
		private bool FBoolValue;
		private Byte[] FByteValue;
		private bool FMultiple;

		/// <summary>
		/// Stores the result of CloneArray instead of the caller's array, so changes the caller
		/// makes to its array afterwards do not reach this object.
		/// </summary>
		private void SetByteValue(Byte[] Value)
		{
			FByteValue = SBUtils.__Global.CloneArray(Value);
		}

		public System.String Name
		{
			get { return FName; } 
			set { FName = value; } 
		}

		public int Count
		{
			get { return FCount; } 
			set { FCount = value; } 
		}

		public short DataType
		{
			get { return FDataType; } 
			set { FDataType = value; } 
		}

		public System.String StringValue
		{
			get { return FStringValue; } 
			set { FStringValue = value; } 
		}

		public int MinIntValue
		{
			get { return FMinIntValue; } 
			set { FMinIntValue = value; } 
		}

		public int MaxIntValue
		{
			get { return FMaxIntValue; } 
			set { FMaxIntValue = value; } 
		}

		public System.DateTime MinDateTimeValue
		{
			get { return FMinDateTimeValue; } 
			set { FMinDateTimeValue = value; } 
		}

		public System.DateTime MaxDateTimeValue
		{
			get { return FMaxDateTimeValue; } 
			set { FMaxDateTimeValue = value; } 
		}

		public bool BoolValue
		{
			get { return FBoolValue; } 
			set { FBoolValue = value; } 
		}

		public Byte[] ByteValue
		{
			get { return FByteValue; } 
			set { SetByteValue(value); } 
		}

		public bool Multiple
		{
			get { return FMultiple; } 
			set { FMultiple = value; } 
		}
	}


	/// <summary>
	/// Plain record of an object's index, kind and type, with no behaviour of its own.
	/// </summary>
	class TElKMIPStorageObject : TSBDisposableBase 
	{	
		private int FObjectIndex;
		private short FObjectKind;
		private int FObjectType;

		public int ObjectIndex
		{
			get { return FObjectIndex; } 
			set { FObjectIndex = value; } 
		}

		public short ObjectKind
		{
			get { return FObjectKind; } 
			set { FObjectKind = value; } 
		}

		public int ObjectType
		{
			get { return FObjectType; } 
			set { FObjectType = value; } 
		}
	}

	/// <summary>
	/// The entry at index i of FCorrelationValues, FIVs, FDatas and FCryptoList belongs to one
	/// operation. Every change must touch all four lists so the indexes stay aligned.
	/// </summary>
	public class TElKMIPSavingEncryptList : TSBDisposableBase 
	{	
		protected internal TElByteArrayList FCorrelationValues;
		protected internal TElByteArrayList FIVs;
		protected internal TElByteArrayList FDatas;
		protected internal ArrayList FCryptoList;

		/// <summary>
		/// An index at or beyond the end returns null instead of throwing, and an item that is not
		/// a TElCustomCrypto also yields null through the as cast.
		/// </summary>
		protected internal TElCustomCrypto GetCryptos(int Index)
		{
			TElCustomCrypto Result;
			if(Index < FCryptoList.Count)
				Result = FCryptoList[Index] as TElCustomCrypto;
			else
				Result = null;
			return Result;
		}

		public TElKMIPSavingEncryptList() : base()
		{
			FCorrelationValues = new TElByteArrayList();
			FIVs = new TElByteArrayList();
			FDatas = new TElByteArrayList();
			FCryptoList = new ArrayList();
		}

		/// <summary>
		/// Empties the entries first when there are any, then frees each list, then runs the base
		/// teardown.
		/// </summary>
		public override void Destroy()
		{
			if (FCorrelationValues.Count > 0)
				Clear();
			// FreeAndNil takes an object by ref, so each field goes through a local and is written
			// back. The field ends up holding whatever FreeAndNil leaves in the local.
			object Obj = FCorrelationValues;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCorrelationValues = (TElByteArrayList)Obj;
			Obj = FIVs;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FIVs = (TElByteArrayList)Obj;
			Obj = FDatas;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FDatas = (TElByteArrayList)Obj;
			Obj = FCryptoList;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCryptoList = (ArrayList)Obj;

			base.Destroy();
		}

		/// <summary>
		/// The index returned by the correlation list is valid for all four lists because each gets
		/// exactly one item. Datas starts as an empty array for this entry.
		/// </summary>
		public int Add(Byte[] CorrelationValue, Byte[] IV, TElCustomCrypto Crypto)
		{
			int Result = FCorrelationValues.Add(CorrelationValue);
			FIVs.Add(IV);
			FDatas.Add(SBUtils.__Global.EmptyArray());
			FCryptoList.Add(Crypto);
			return Result;
		}

		/// <summary>
		/// Frees the crypto object first, so the list owns cryptos passed to Add. It then deletes
		/// index Index from every list, and later entries all shift down by one together.
		/// </summary>
		public void Remove(int Index)
		{
			(FCryptoList[Index] as TElCustomCrypto).Free();
			FCryptoList.RemoveAt(Index);
			FCorrelationValues.Delete(Index);
			FIVs.Delete(Index);
			FDatas.Delete(Index);
		}

		public void Clear()
		{
			FCryptoList.Clear();
			FCorrelationValues.Clear();
			FIVs.Clear();
			FDatas.Clear();
		}

		/// <summary>
		/// Linear search by byte content that returns the first match. For example, with stored
		/// values A, B, B, looking up B checks index 0, then 1, and returns 1. It returns -1 when
		/// nothing matches.
		/// </summary>
		public int Find(Byte[] CorrelationValue)
		{
			int I;
			int Result;
			Result = -1;
			I = 0;
			// Skips the do-while on an empty list. Without this guard the loop body would run once
			// and read index 0.
			if (I <= (FCorrelationValues.Count - 1))
			{
				int _I_ = FCorrelationValues.Count;
				do
				{
					if (SBUtils.__Global.CompareContent(FCorrelationValues[I], CorrelationValue))
					{
						Result = I;
						break;
					}
					I++;
				} while (I != _I_);
			}
			return Result;
		}

		/// <summary>
		/// IndexerName makes the indexer appear as a property called Cryptos to other .NET
		/// languages.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Cryptos")]
		public TElCustomCrypto this[int Index]
		{
			get
			{
				return GetCryptos(Index);
			}
		}
		public TElByteArrayList CorrelationValues { get {return FCorrelationValues;} }
		public TElByteArrayList IVs { get {return FIVs;} }
		public TElByteArrayList Datas { get {return FDatas;} }
	}

	/// <summary>
	/// Signing state per correlation value. Index i of FCorrelationValues, FCryptoList and
	/// FHashList describes one operation.
	/// </summary>
	public class TElKMIPSavingSignList : TSBDisposableBase 
	{	
		protected internal TElByteArrayList FCorrelationValues;
		protected internal ArrayList FCryptoList;
		protected internal ArrayList FHashList;

		protected internal TElCustomCrypto GetCryptos(int Index)
		{
			TElCustomCrypto Result;
			if(Index < FCryptoList.Count)
				Result = FCryptoList[Index] as TElCustomCrypto;
			else
				Result = null;
			return Result;
		}

		protected internal TElHashFunction GetHashes(int Index)
		{
			TElHashFunction Result;
			if(Index < FHashList.Count)
				Result = FHashList[Index] as TElHashFunction;
			else
				Result = null;
			return Result;
		}

		public TElKMIPSavingSignList() : base()
		{
			FCorrelationValues = new TElByteArrayList();
			FCryptoList = new ArrayList();
			FHashList = new ArrayList();
		}

		public override void Destroy()
		{
			if (FCorrelationValues.Count > 0)
				Clear();
			object Obj = FCorrelationValues;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCorrelationValues = (TElByteArrayList)Obj;
			Obj = FCryptoList;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCryptoList = (ArrayList)Obj;
			Obj = FHashList;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FHashList = (ArrayList)Obj;

			base.Destroy();
		}

		/// <summary>
		/// Appends one item to each list, so the returned correlation index also addresses the hash
		/// and crypto for this entry.
		/// </summary>
		public int Add(Byte[] CorrelationValue, TElCustomCrypto Crypto, TElHashFunction Hash)
		{
			int Result = FCorrelationValues.Add(CorrelationValue);
			FHashList.Add(Hash);
			FCryptoList.Add(Crypto);
			return Result;
		}

		/// <summary>
		/// Frees both the hash and the crypto at Index before removing them, then drops the
		/// correlation value so all three lists shrink together.
		/// </summary>
		public void Remove(int Index)
		{
			(FHashList[Index] as TElHashFunction).Free();
			FHashList.RemoveAt(Index);
			(FCryptoList[Index] as TElCustomCrypto).Free();
			FCryptoList.RemoveAt(Index);
			FCorrelationValues.Delete(Index);
		}

		public void Clear()
		{
			FHashList.Clear();
			FCryptoList.Clear();
			FCorrelationValues.Clear();
		}

		/// <summary>
		/// Same first-match linear search as the encryption list; it returns -1 when the list is
		/// empty or nothing matches.
		/// </summary>
		public int Find(Byte[] CorrelationValue)
		{
			int I;
			int Result;
			Result = -1;
			I = 0;
			if (I <= (FCorrelationValues.Count - 1))
			{
				int _I_ = FCorrelationValues.Count;
				do
				{
					if (SBUtils.__Global.CompareContent(FCorrelationValues[I], CorrelationValue))
					{
						Result = I;
						break;
					}
					I++;
				} while (I != _I_);
			}
			return Result;
		}

		[System.Runtime.CompilerServices.IndexerName("Cryptos")]
		public TElCustomCrypto this[int Index]
		{
			get { return GetCryptos(Index); }
		}
		/// <summary>
		/// Hashes are exposed as a method because a class can declare only one indexer taking a
		/// single int, and that indexer already returns cryptos.
		/// </summary>
		public TElHashFunction get_Hashes(int Index){return GetHashes(Index);}
		public TElByteArrayList CorrelationValues { get {return FCorrelationValues;} }
	}

	/// <summary>
	/// Hashing state per correlation value, kept in two parallel lists indexed together.
	/// </summary>
	public class TElKMIPSavingHashList : TSBDisposableBase 
	{	
		protected internal TElByteArrayList FCorrelationValues;
		protected internal ArrayList FHashList;

		protected internal TElHashFunction GetHashes(int Index)
		{
			TElHashFunction Result;
			if(Index < FHashList.Count)
				Result = FHashList[Index] as TElHashFunction;
			else
				Result = null;
			return Result;
		}

		public TElKMIPSavingHashList() : base()
		{
			FCorrelationValues = new TElByteArrayList();
			FHashList = new ArrayList();
		}

		public override void Destroy()
		{
			if (FCorrelationValues.Count > 0)
				Clear();
			object Obj = FCorrelationValues;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FCorrelationValues = (TElByteArrayList)Obj;
			Obj = FHashList;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FHashList = (ArrayList)Obj;

			base.Destroy();
		}

		public int Add(Byte[] CorrelationValue, TElHashFunction Hash)
		{
			int Result = FCorrelationValues.Add(CorrelationValue);
			FHashList.Add(Hash);
			return Result;
		}

		/// <summary>
		/// Frees the hash object at Index, then removes it and its correlation value so both lists
		/// stay aligned.
		/// </summary>
		public void Remove(int Index)
		{
			(FHashList[Index] as TElHashFunction).Free();
			FHashList.RemoveAt(Index);
			FCorrelationValues.Delete(Index);
		}

		public void Clear()
		{
			FHashList.Clear();
			FCorrelationValues.Clear();
		}

		public int Find(Byte[] CorrelationValue)
		{
			int I;
			int Result;
			Result = -1;
			I = 0;
			if (I <= (FCorrelationValues.Count - 1))
			{
				int _I_ = FCorrelationValues.Count;
				do
				{
					if (SBUtils.__Global.CompareContent(FCorrelationValues[I], CorrelationValue))
					{
						Result = I;
						break;
					}
					I++;
				} while (I != _I_);
			}
			return Result;
		}

		/// <summary>
		/// Published to other .NET languages as an indexed property named Hashes.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Hashes")]
		public TElHashFunction this[int Index]
		{
			get
			{
				return GetHashes(Index);
			}
		}
		public TElByteArrayList CorrelationValues { get {return FCorrelationValues;} }

	}

}
