/*
 * Keeps an ordered list of property objects that it owns, along with an ID and name, namespace and
 * prefix strings that subclasses fill in. Entries enter through Add. They are read back by index
 * through the bounds-checked GetPropery, which backs both the indexer and get_PropertiesDefault.
 * They are freed by ClearProperties, which Clear and Destroy both call. Clear empties the list and
 * the ID but leaves the three naming strings as they are.
 */
namespace SBXMLSec
{
	using System;
	#pragma warning disable 1573
	#pragma warning disable 1591

	#region Import

	using SBConstants;
	using SBXMLCore;
	using SBUtils;
	using SBXMLDefs;
	using SBLists;

	#endregion
	
	public class TElXMLProperties : SBXMLCore.TElXMLCustomElement
	{
		
		protected string FNamePrefix;
		protected string FNamespaceURI;
		protected string FPrefix;
		protected string FID;
		
		/// <summary>
		/// Holds only TElXMLProperty instances. Add refuses null, so every slot is non-null and
		/// ClearProperties can call Free on each one.
		/// </summary>
		protected SBLists.ArrayList FProperies;
		
		protected void ClearProperties()
		{
			// Each entry is freed and its slot set to null before the list itself is cleared, so
			// the list never holds a freed object once this returns.
			for (int I = 0; I <= FProperies.Count - 1; I++)
			{
				(FProperies[I] as TElXMLProperty).Free();
				FProperies[I] = null;
			}
			FProperies.Clear();
		}
		
		protected int GetCount()
		{
			int result = FProperies.Count;
			return result;
		}
		
		protected TElXMLProperty GetPropery(int Index)
		{
			TElXMLProperty result;
			// The valid range is 0 to Count-1. With 3 entries, index 3 or -1 throws instead of
			// reaching the list.
			if ((Index >= 0) && (Index < Count))
			{
				result = FProperies[Index] as TElXMLProperty;
			}
			else
			{
				throw new EElXMLError(724995, "Index out of bounds ({0}).", Index);
			}
			return result;
		}
		
		public TElXMLProperties() : base()
		{
			
			FProperies = new SBLists.ArrayList();
		}
		
		public override void Destroy()
		{
			{   TElXMLProperties __d1__t1__ = this;   __d1__t1__.ClearProperties();   }
			{   object __tmp_20_21 = FProperies;
				SBUtils.__Global.FreeAndNil(ref __tmp_20_21);
				FProperies = (SBLists.ArrayList)(__tmp_20_21); }

			SBUtils.__Global.ReleaseString(ref FID);
			SBUtils.__Global.ReleaseString(ref FNamePrefix);
			SBUtils.__Global.ReleaseString(ref FNamespaceURI);
			SBUtils.__Global.ReleaseString(ref FPrefix);

			base.Destroy();
		}
		
		public bool IsEmpty()
		{
            // Only the ID and the entry count decide the result; the name prefix, namespace and
            // prefix strings are not checked.
            bool result = (string.IsNullOrEmpty(FID) && FProperies.Count == 0);
        
			return result;
		}
		
		public int Add(TElXMLProperty AProperty)
		{
			int result;
			if (AProperty != null)
			{
				result = FProperies.Add(AProperty);
			}
			else
			{
				// A null property is not stored and gives -1.
				result = -1;
			}
			return result;
		}
		
		public override void Clear()
		{
			{   TElXMLProperties __d1__t1__ = this;   __d1__t1__.ClearProperties();   }
			FID = SBXMLDefs.__Global.EmptyXMLString;
		}
		
		public int Count
		{
			get
			{
				{   TElXMLProperties __d1__t1__ = this;   int __r1__t1__ = __d1__t1__.GetCount();   return __r1__t1__;   }
			}
		}
		/// <summary>
		/// Gives the indexer the CLR name Properties, which languages that reach indexers by name
		/// will use.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Properties")]
		public TElXMLProperty this[int Index] 
		{
			get
			{
				{   TElXMLProperties __d1__t1__ = this;   TElXMLProperty __r1__t1__ = __d1__t1__.GetPropery(Index);   return __r1__t1__;   }
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public TElXMLProperty get_PropertiesDefault(int Index)
		{
			return GetPropery(Index);
		}
		
	}
}
