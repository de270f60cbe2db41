/*
 * Keeps an ordered list of TElXMLReference objects that it owns. Add and Insert store non-null
 * references, Delete and Clear call Free on them, and Destroy runs Clear before freeing the list.
 * Clear is virtual and Destroy calls it normally, so a subclass override of Clear also runs during
 * destruction.
 */
namespace SBXMLSec
{
	using System;
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBUtils;
	using SBConstants;
	using SBXMLDefs;
	using SBLists;
	using SBCustomCertStorage;
	using SBBaseClasses;

	#endregion
	
	public class TElXMLReferenceList : SBBaseClasses.TSBDisposableBase
	{
		protected ArrayList FRefs;
		
		protected int GetCount()
		{
			int result = FRefs.Count;
			return result;
		}
		
		protected TElXMLReference GetReference(int Index)
		{
			TElXMLReference result;
			// Indices outside 0 to Count-1 throw. For example, with 2 references, index 2 throws
			// rather than returning null.
			if ((Index >= 0) && (Index < Count))
			{
				result = FRefs[Index] as TElXMLReference;
			}
			else
			{
				throw new EElXMLError(724995, "Index out of bounds ({0}).", Index);
			}
			return result;
		}
		
		public TElXMLReferenceList() : base()
		{
			
			FRefs = new ArrayList();
		}
		
		public override void Destroy()
		{
			Clear();

			{   object __tmp_19_20 = FRefs;
				SBUtils.__Global.FreeAndNil(ref __tmp_19_20);
				FRefs = (ArrayList)(__tmp_19_20); }

			base.Destroy();
		}
		
		public int Add(TElXMLReference AReference)
		{
			int result;
			if (AReference != null)
			{
				result = FRefs.Add(AReference);
			}
			else
			{
				// A null reference is not stored and gives -1.
				result = -1;
			}
			return result;
		}
		
		public void Insert(int Index, TElXMLReference AReference)
		{
			// Null is skipped without error. Otherwise the reference goes before the item now at
			// Index, and the list takes ownership of it.
			if (AReference != null)
			{
				FRefs.Insert(Index, AReference);
			}
		}
		
		public void Delete(int Index)
		{
			// Frees the reference before removing its slot. An index outside 0 to Count-1 throws
			// and leaves the list unchanged.
			if ((Index >= 0) && (Index < Count))
			{
				(FRefs[Index] as TElXMLReference).Free();
				FRefs.RemoveAt(Index);
			}
			else
			{
				throw new EElXMLError(724995, "Index out of bounds ({0}).", Index);
			}
		}
		
		public virtual void Clear()
		{

			// Each reference is freed and its slot set to null before the list is emptied.
			for (int I = 0; I <= FRefs.Count - 1; I++)
			{
				(FRefs[I] as TElXMLReference).Free();
				FRefs[I] = null;
			}

			FRefs.Clear();
		}
		
		public int Count
		{
			get
			{
				{   TElXMLReferenceList __d1__t1__ = this;   int __r1__t1__ = __d1__t1__.GetCount();   return __r1__t1__;   }
			}
		}
		[System.Runtime.CompilerServices.IndexerName("Reference")]
		public TElXMLReference this[int Index] 
		{
			get
			{
				{   TElXMLReferenceList __d1__t1__ = this;   TElXMLReference __r1__t1__ = __d1__t1__.GetReference(Index);   return __r1__t1__;   }
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public TElXMLReference get_ReferenceDefault(int Index)
		{
			return GetReference(Index);
		}
		
	}
}
