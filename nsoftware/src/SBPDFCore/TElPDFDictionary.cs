/*
 * Represents a PDF dictionary by reusing the array's child list: each flist entry's string is the
 * key and its object is the value. It is written as '<<', sp_before, '/key value' pairs, then
 * '>>'. Refresh is overridden so it calls this class's WriteChildren, which hides the array
 * version instead of overriding it; without that override the array format would be produced.
 * Lookup by key goes through flist.IndexOf. The AddString, AddName, AddInt and AddBoolean helpers
 * follow a resolved reference and then edit an existing value of the matching type in place.
 */
using System;
using System.IO;
using SBDES;
using SBX509;
using SBPublicKeyCrypto;
using SBRijndael;
using SBSHA;
using SBCustomCertStorage;
using SBCryptoProv;
using SBX509Ext;

namespace SBPDFCore
{
	public class TElPDFDictionary : TElPDFArray
	{
		private String getNames(long Index)
		{
			string result = flist[(int)Index];
			return result;
		}
		
		/// <summary>
		/// Each entry is written as '/', the key passed through FormatName, one space, and the
		/// value's Write output. Nothing separates entries except each value's own sp_after, and
		/// sp_between is not used here.
		/// </summary>
		protected internal void WriteChildren(Stream s)
		{
			int i = 0;
			byte[] space = SBUtils.__Global.BytesOfString("/");
			
			byte[] C;
			String S;
			
			int stop = flist.Count - 1;
			if (i <= stop)
			{
				stop++;
				do
				{
					s.Write(space, 0, space == null ? 0 : space.Length);
					S = __Global.FormatName(flist[i]);
					
					C = SBUtils.__Global.BytesOfString(S);
					__Global.WriteArr(s, C);
					SBUtils.__Global.ReleaseArray(ref C);
					SBUtils.__Global.ReleaseString(ref S);
					C = SBUtils.__Global.BytesOfString(" ");
					__Global.WriteArr(s, C);
					SBUtils.__Global.ReleaseArray(ref C);
					((TElPDFObject)flist.get_Objects(i)).Write(s);
					i++;			
				} while (i != stop);
			}	
		}
		
		protected internal override void Refresh()
		{
			TElPDFDictionary __this = this;
MemoryStream MS;
int Offset, i;
byte[] C = null;

#region Finally block
			if (!fRender)
			{
				return;
			}
			try
			{
				MS = new MemoryStream();
				try
				{
					__this.WriteChildren(MS);
					
					SBUtils.__Global.SetLength(ref C, (int)MS.Length);
					MS.Position = 0;
					__Global.ReadArr(MS, C);
				}
				finally
				{
					object TempStream = MS;
					SBUtils.__Global.FreeAndNil(ref TempStream);
					MS = (MemoryStream)TempStream;
				}

				SBUtils.__Global.SetLength(ref FData, 128);

				Offset = 0;
				__Global.AddB(ref FData, ref Offset, SBUtils.__Global.BytesOfString("<<"));
				__Global.AddB(ref FData, ref Offset, sp_before);
				
				
				i = 0;
				int stop = flist.Count - 1;
				if (i <= stop)
				{
					stop++;
					do
					{
						// Same offset shift as in the array. With an empty sp_before, Offset is 2
						// after '<<', so a value written at stream position 6 ends up with FOffset
						// 8.
						ref long ChildOffset = ref (((TElPDFObject)(flist.get_Objects(i))).FOffset);
						ChildOffset = ChildOffset + Offset;
						i++;
					}
					while (i != stop);
				}

				__Global.AddB(ref FData, ref Offset, C);
				__Global.AddB(ref FData, ref Offset, SBUtils.__Global.BytesOfString(">>"));

				SBUtils.__Global.SetLength(ref FData, Offset);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref C);
			}
#endregion

		}
		
		public override TElPDFObject CreateCopy()
		{
			TElPDFDictionary __this = this;
int i = 0;
TElPDFObject Item, Copy;
			
			TElPDFDictionary Dest = new TElPDFDictionary(FFile);		
			__this.CopyBaseProps(Dest);

			int stop = (int)(__this.Count - 1);
			if (i <= stop)
			{
				stop++;
				do
				{
					// getItems is called directly because this[i] on a dictionary returns the key
					// string, not the value.
					Item = __this.getItems(i);
					Copy = Item.CreateCopy();
					
					((TElPDFDictionary)Dest).flist.AddObject(__this[i], Copy);
					Copy.FParent = Dest;
					i++;
				}
				while (i != stop);
			}		

			((TElPDFDictionary)Dest).fRender = true;
			((TElPDFDictionary)Dest).Refresh();

			return Dest;
		}
		[System.Runtime.CompilerServices.IndexerName("Names")]
		public String this[long Index]
		{
			get
			{
				TElPDFDictionary __this = this;
return __this.getNames(Index);
			}
		}
		
		/// <summary>
		/// Name bytes become the key through StringOfBytes. Unlike SetItemByName, neither Add
		/// overload looks Name up first, so this call does not replace an existing key.
		/// </summary>
		public virtual void Add(byte[] Name, TElPDFObject v)
		{
			flist.AddObject(SBUtils.__Global.StringOfBytes(Name), v);
			v.FParent = this;
			Refresh();
		}
		
		public virtual void Add(String Name, TElPDFObject v)
		{
			flist.AddObject(Name, v);
			v.FParent = this;
			Refresh();
		}
		
		public TElPDFObject GetItemByName(byte[] Name)
		{
			TElPDFDictionary __this = this;
TElPDFObject result = __this.GetItemByName(SBUtils.__Global.StringOfBytes(Name));
			return result;
		}
		
		/// <summary>
		/// Returns the value of the entry flist.IndexOf finds for S, matched case-sensitively, or
		/// null when there is none. A reference value is returned as the reference, not resolved.
		/// </summary>
		public TElPDFObject GetItemByName(String S)
		{
			int N = flist.IndexOf(S);
			TElPDFObject result;
			if (N >= 0)
			{
				result = (TElPDFObject)flist.get_Objects(N);
			}
			else
			{
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// Replaces the value under an existing key, keeping its position, or appends a new key.
		/// Either way Item is reparented to this dictionary and the bytes are rebuilt.
		/// </summary>
		public void SetItemByName(String S, TElPDFObject Item)
		{
			int idx;
			
			idx = flist.IndexOf(S);
			if (idx >= 0)
			{
				flist.set_Objects(idx, Item);
			}
			else
			{
				idx = flist.Add(S);
				flist.set_Objects(idx, Item);
			}
			
			Item.FParent = this;

			Refresh();
		}
		
		public void AddString(String Name, String Data, TPDFStringEncoding Enc = TPDFStringEncoding.seBinary, bool Overwrite = true)
		{
			TElPDFDictionary __this = this;
TElPDFObject E;

			E = __this.GetItemByName(Name);
			// A resolved reference is followed so the referenced object is edited, while the
			// dictionary keeps holding the reference itself.
			if ((E is TElPDFRef) && (((TElPDFRef)E).Obj != null))
			{
				E = ((TElPDFRef)E).Obj.Obj;
			}
			// Only a value of the same type is edited in place, and only when Overwrite is true.
			// Every other case, a missing key included, is handed to AddStringObjectToDictionary.
			if ((E is TElPDFString) && Overwrite)
			{
				((TElPDFString)E).Str = Data;
				((TElPDFString)E).Encoding = Enc;
				((TElPDFString)E).Refresh();
				// The string's own bytes were rebuilt, so this dictionary's FData is rebuilt too.
				Refresh();
			}
			else
			{
				__Global.AddStringObjectToDictionary(this, Name, SBUtils.__Global.BytesOfString(Data), Enc);
			}
		}
		
		public void AddName(String Name, String Data, bool Overwrite = true)
		{
			TElPDFDictionary __this = this;
TElPDFObject E;

			E = __this.GetItemByName(Name);
			if ((E is TElPDFRef) && (((TElPDFRef)E).Obj != null))
			{
				E = ((TElPDFRef)E).Obj.Obj;
			}
			if ((E is TElPDFName) && Overwrite)
			{
				((TElPDFName)E).Name = Data;
				((TElPDFName)E).Refresh();
				Refresh();
			}
			else
			{
				__Global.AddNameObjectToDictionary(this, Name, Data);
			}
		}
		
		public void AddInt(String Name, long Value, bool Overwrite = true)
		{
			TElPDFDictionary __this = this;
TElPDFObject E;

			E = __this.GetItemByName(Name);
			if ((E is TElPDFRef) && (((TElPDFRef)E).Obj != null))
			{
				E = ((TElPDFRef)E).Obj.Obj;
			}
			// An existing integer is looked for as a TElPDFReal and set through IntValue, which
			// keeps the full long.
			if ((E is TElPDFReal) && Overwrite)
			{
				((TElPDFReal)E).IntValue = Value;
				((TElPDFReal)E).Refresh();
				Refresh();
			}
			else
			{
				// Value is narrowed to int here, so only a value within the int range reaches the
				// new entry unchanged.
				__Global.AddIntObjectToDictionary(this, Name, (int)Value);
			}
		}
		
		public void AddBoolean(String Name, bool Value, bool Overwrite = true)
		{
			TElPDFDictionary __this = this;
TElPDFObject E;

			E = __this.GetItemByName(Name);
			if ((E is TElPDFRef) && (((TElPDFRef)E).Obj != null))
			{
				E = ((TElPDFRef)E).Obj.Obj;
			}
			if ((E is TElPDFBoolean) && Overwrite)
			{
				((TElPDFBoolean)E).Bool = Value;
				((TElPDFBoolean)E).Refresh();
				Refresh();
			}
			else
			{
				__Global.AddBooleanObjectToDictionary(this, Name, Value);
			}
		}
		
		public void RemoveItemByName(String S)
		{
			TElPDFDictionary __this = this;
TElPDFObject item = __this.GetItemByName(S);
			// A missing key does nothing. Otherwise the inherited Remove drops the entry and
			// clears its parent.
			if (item != null)
			{
				Remove(item);
			}
		}
		
		public TElPDFDictionary(TElPDFFile Owner) : base(Owner)
		{
		}
	}
}
