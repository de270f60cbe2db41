/*
 * Represents a PDF array as an ordered list of child objects held in flist, and turns it into
 * bytes in FData: '[', sp_before, the children, then ']'. Refresh renders the children into a
 * memory stream through WriteChildren. Each child's Write records its stream position in FOffset,
 * and Refresh then shifts those offsets to count from the start of FData. Rendering is off after
 * construction, and Refresh returns at once until Render is set to true. Until then Add, Remove
 * and Clear change only the list and the parent links.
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
using SBStringList;

namespace SBPDFCore
{
	/// <summary>
	/// A complex PDF object describing an array.
	/// </summary>
	public class TElPDFArray : TElPDFCpxObj
	{
		
		/// <summary>
		/// Casts Index to int. Any exception from the list goes to DefaultExceptionHandler, and the
		/// getter returns null whenever that handler does not ask for a rethrow.
		/// </summary>
		protected internal virtual TElPDFObject getItems(long Index)
		{
			TElPDFObject result;
			try
			{
				result = (TElPDFObject)flist.get_Objects((int)Index);
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E)) throw;
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// Turning rendering on rebuilds FData at once, so edits made while it was off show up.
		/// Turning it off leaves the last FData as it was.
		/// </summary>
		protected internal virtual void setRender(bool v)
		{
			fRender = v;
			if (v)
			{
				Refresh();
			}
		}
		
		protected internal void WriteChildren(Stream s)
		{
			byte[] S;
			int i = 0;

			int stop = flist.Count - 1;
			// Counted loop over indices 0 to Count-1. An empty list skips it.
			if (i <= stop) {
				stop++;

				do {
					// A space is added only when nothing else separates two children: no
					// sp_between, no sp_after on the previous child, the current child is not a
					// name, and neither side is a hex string or an array.
					if ( 

					// add a space after if two consequent objects are:
					//	-	separate names (valid)
					//  - separate strings (valid if the second is hex, but we always assume text)
					//	-	separate array (definitely invalid)
					//	-	separate numbers (invalid, otherwise they'll merge to a single number)
					//	b. See at the end of section 3.2.5: The delimiter characters in Table 3.2 (and of course
					//  white-space chars in Table 3.1) separate the objects.
						(i > 0) && ((sp_between == null ? 0 : sp_between.Length) == 0)
						&& 
						((((TElPDFObject)flist.get_Objects(i - 1)).sp_after == null ? 0 : ((TElPDFObject)flist.get_Objects(i - 1)).sp_after.Length) == 0)
						&& (!(flist.get_Objects(i) is TElPDFName))
						&& (!((flist.get_Objects(i - 1) is TElPDFString)
						&& ((((TElPDFString)flist.get_Objects(i - 1)).Encoding) == TPDFStringEncoding.seHex)))
						&& (!((flist.get_Objects(i) is TElPDFString)
						&& ((((TElPDFString)flist.get_Objects(i)).Encoding) == TPDFStringEncoding.seHex)))
						&& (!(flist.get_Objects(i - 1) is TElPDFArray))
						&& (!(flist.get_Objects(i) is TElPDFArray))) {
						S = SBUtils.__Global.BytesOfString(" ");
						s.Write(S, 0, S == null ? 0 : S.Length);
						SBUtils.__Global.ReleaseArray(ref S);
					}

					((TElPDFObject)flist.get_Objects(i)).Write(s);

					// sp_between goes after every child except the last.
					if ( (sp_between == null ? 0 : sp_between.Length) > 0 && i < flist.Count - 1) {
						s.Write(sp_between, 0, sp_between == null ? 0 : sp_between.Length);
					}

					i++;
				} while (i != stop);
			}

		}
		
		protected internal override void Refresh()
		{
			TElPDFArray __this = this;
MemoryStream MS;
byte[] C = null;
#region Finally block
			// While rendering is off, FData keeps what it held, which is empty after construction.
			if (!fRender)
			{
				return;
			}
			try
			{	
				MS = new MemoryStream();
				int Offset, i;
				try
				{
					__this.WriteChildren(MS);
					
					// C receives the whole rendered child sequence. The stream is freed in the
					// finally block even if a child's Write throws.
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

				// 128 bytes is only a starting buffer. The SetLength to Offset at the end trims
				// FData to the bytes actually written.
				SBUtils.__Global.SetLength(ref FData, 128);

				Offset = 0;
				__Global.AddB(ref FData, ref Offset, (byte)91);
				__Global.AddB(ref FData, ref Offset, sp_before);

				i = 0;
				int stop = flist.Count - 1;
				if (i <= stop)
				{
					stop++;
					do
					{
						// Example: with a one-byte sp_before, Offset is 2 after '[' and sp_before.
						// A child written at position 3 of the memory stream therefore gets
						// FOffset 5, its position inside FData.
						ref long ChildOffset = ref (((TElPDFObject)(flist.get_Objects(i))).FOffset);
						ChildOffset = ChildOffset + Offset;
						i++;
					}
					while (i != stop);
				}

				__Global.AddB(ref FData, ref Offset, C);
				__Global.AddB(ref FData, ref Offset, (byte)93);


				SBUtils.__Global.SetLength(ref FData, Offset);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref C);
			}
#endregion

		}

		protected internal long GetCount()
		{
			long result = flist.Count;

			return result;
		}
		
		public TElPDFArray(TElPDFFile Owner) : base(Owner)
		{
			// The array's own separators start empty, so adjacent children are split only by each
			// child's sp_after (the file's NewLine by default) or by the space rule in
			// WriteChildren.
			SBUtils.__Global.SetLength(ref sp_after, 0);
			sp_between = SBUtils.__Global.EmptyArray();
			flist = new TElStringList();
			// Keys are compared case-sensitively. This matters to the dictionary subclass, which
			// looks entries up by name in this list.
			flist.CaseSensitive = true;
			fRender = false;
		}
		
		/// <summary>
		/// Only the list is freed here. The children are not destroyed, and each was registered in
		/// its file's FOwnedObjects when it was built.
		/// </summary>
		public override void Destroy()
		{
			
			object TempList = flist;
			SBUtils.__Global.FreeAndNil(ref TempList);
			flist = (TElStringList)TempList;
			base.Destroy();
		}
		
		/// <summary>
		/// Deep copy: each child is copied through its own CreateCopy and reparented to the new
		/// array. The copy has rendering switched on and its FData built at once, whatever the
		/// source's Render state.
		/// </summary>
		public override TElPDFObject CreateCopy()
		{
			TElPDFArray __this = this;
int i = 0;
TElPDFObject Item, Copy;
			
			TElPDFArray Dest = new TElPDFArray(FFile);
			
			__this.CopyBaseProps(Dest);

			int stop = (int)(__this.Count - 1);
			if (i <= stop)
			{
				stop++;
				do
				{
					Item = __this[i];
					Copy = Item.CreateCopy();
					
					((TElPDFArray)Dest).flist.AddObject("", Copy);
					Copy.FParent = Dest;
					i++;
				}
				while (i != stop);
			}

			((TElPDFArray)Dest).fRender = true;
			((TElPDFArray)Dest).Refresh();

			return Dest;
		}
		
		public virtual void Add(TElPDFObject v)
		{
			// Appends v at the end under an empty key and makes this array its parent.
			flist.AddObject("", v);
			v.FParent = this;
			Refresh();
		}
		
		public virtual void Remove(TElPDFObject v)
		{
			flist.RemoveAt(flist.IndexOfObject(v));
			v.FParent = null;
			Refresh();
		}
		
		/// <summary>
		/// Parents are cleared before the list is emptied, so the removed children no longer point
		/// at this array.
		/// </summary>
		public virtual void Clear()
		{
			int i = 0;

			int stop = flist.Count - 1;
			if (i <= stop)
			{
				stop++;
				do
				{
					((TElPDFObject)flist.get_Objects(i)).FParent = null;
					i++;
				}
				while (i != stop);
			}
			flist.Clear();
			Refresh();
		}
		[System.Runtime.CompilerServices.IndexerName("Items")]
		public TElPDFObject this[long Index]
		{
			get
			{
				return getItems(Index);
			}
		}
		public long Count
		{
			get
			{
				TElPDFArray __this = this;
return __this.GetCount();
			}
		}
		
		protected internal TElStringList flist;
		
		protected internal bool fRender;
		public bool Render
		{

			set
			{
				setRender(value);
			}
		}
	}
}
