/*
 * Holds a lock-guarded list of key materials, each stored as a clone of the key passed in. Reads
 * take the shared read lock and changes take the write lock. Destroy frees each remaining entry,
 * then the list and the lock.
 */
using System;
using Microsoft.Win32.SafeHandles;
using SBUtils;
using SBCustomCrypto;
using SBLists;
using System.Runtime.CompilerServices;
using SBStrUtils;
using SBTypes;
using SBBaseClasses;
using SBSharedResource;
using static SBUtils.__Global;

namespace SBCustomCrypto
{
    [PopulateAsyncMethods(true)]
	public partial class TElKeyMaterialStorage : TSBControlBase
    {
        protected internal TElSharedResource FSharedResource;

		protected int GetCount()
		{
			int __result = 0;
			__result = FKeyList.Count;
			return __result;
		}

		/// <summary>
		/// Returns null instead of throwing for an index outside 0..Count-1.
		/// </summary>
		public TElKeyMaterial GetKeys(int Index)
		{
			FSharedResource.WaitToRead();
			try
			{
				if (Index < 0 || Index >= FKeyList.Count)
				{
					return null;
				}
				else
				{
					return FKeyList[Index] as TElKeyMaterial;
				}
			}
			finally
			{
				FSharedResource.Done();
			}
		}

        public TElKeyMaterialStorage(Component Owner) : base()
        {
            FSharedResource = new TElSharedResource();
            FKeyList = new TSBDisposableObjectList();
		}

		/// <summary>
		/// Each entry is extracted from the list before it is freed, so the list no longer holds it
		/// when it is released. After the loop the list and the lock themselves are freed.
		/// </summary>
		public override void Destroy()
		{
			object localKeyMaterial;

			while (FKeyList.Count > 0)
            {
                localKeyMaterial = FKeyList[0];
                FKeyList.Extract(FKeyList[0]);
                FreeAndNil(ref localKeyMaterial);
            }
            object keyListObject = FKeyList;
            FreeAndNil(ref keyListObject);
            FKeyList = (TSBDisposableObjectList)keyListObject;
            object sharedResourceObject = FSharedResource;
            FreeAndNil(ref sharedResourceObject);
            FSharedResource = (TElSharedResource)sharedResourceObject;
			base.Destroy();
		}

		/// <summary>
		/// Removes from the end, one index at a time, until Count is 0. Each Remove takes the write
		/// lock on its own.
		/// </summary>
		public void Clear()
		{
			while (Count > 0)
			{
				Remove(Count - 1);
			}
		}

		/// <summary>
		/// Copies by calling Add, so each imported key is cloned again and the source keeps its own
		/// objects. Count is read once, at the start.
		/// </summary>
		public void ImportFrom(TElKeyMaterialStorage KeyStorage)
		{
			int i = 0;

            var stop = KeyStorage.Count - 1;
            if (i <= stop)
                do
                {
                    Add(KeyStorage[i]);
                    i++;
                } while (!(i == stop + 1));
		}

		/// <summary>
		/// A null key is ignored. The clone, not the caller's object, is what enters the list.
		/// </summary>
		public void Add(TElKeyMaterial Key)
		{
			TElKeyMaterial toAdd;

			if (Key == null)
			{
				return;
			}

			FSharedResource.WaitToWrite();
			try
			{
				toAdd = Key.Clone();

				FKeyList.Add(toAdd);
			}
			finally
			{
				FSharedResource.Done();
			}
		}

		public void Remove(int Index)
		{
			TElKeyMaterial toRemove;

			FSharedResource.WaitToWrite();
			try
			{
				// An index at or beyond Count is ignored.
				if (Index < FKeyList.Count)
				{
					toRemove = FKeyList[Index] as TElKeyMaterial;
					FKeyList.RemoveAt(Index);
				}

			}
			finally
			{
				FSharedResource.Done();
			}
		}

        public int Count => GetCount();

        [IndexerName("Keys")]
        public TElKeyMaterial this[int Index] => GetKeys(Index);
    }
}
