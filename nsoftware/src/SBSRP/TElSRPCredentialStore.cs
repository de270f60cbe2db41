/*
 * Keeps a list of SRP credential objects that the store owns. Callers read them by position
 * through the Credentials indexer and Count. Clear frees each credential and then empties the
 * list. Destroy runs Clear before it releases the list itself and then the base component.
 */
using System;

using System.Collections;


using SBBaseClasses;

using SBLists;

using SBUtils;



namespace SBSRP
{
  public class TElSRPCredentialStore : TSBComponentBase
  {
    /// <summary>
    /// Items are read back with an "as" cast, so an item of any other type comes back from the
    /// indexer as null.
    /// </summary>
    protected SBLists.ArrayList FList;

    #region Protected Methods

    /// <summary>
    /// Index goes straight to the list, with no range check of its own.
    /// </summary>
    protected TElSRPCredential GetCredential(int Index)
    {
      TElSRPCredential result;
      result = (TElSRPCredential)(FList[Index] as TElSRPCredential);
      return result;
    }

    protected int GetCount()
    {
      int result;
      result = FList.Count;
      return result;
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Clear must run while FList still exists, so it comes before FreeAndNil. The freed reference
    /// is written back, which leaves FList null.
    /// </summary>
    public override void Destroy()
    {
      TElSRPCredentialStore __tempThis_0 = this;
      __tempThis_0.Clear();
      object __tempobj_0 = (object)(__tempThis_0.FList);
      SBUtils.__Global.FreeAndNil(ref __tempobj_0);
      __tempThis_0.FList = (SBLists.ArrayList)(__tempobj_0);
      base.Destroy();
    }

    public void Clear()
    {
      TElSRPCredentialStore __tempThis_0 = this;
      try
      {
        {
          // For three items, stop is 2, then 3 after the increment, and indexes 0, 1 and 2 are
          // freed. For an empty list, stop is -1 and nothing runs.
          int i = 0;
          int stop = __tempThis_0.FList.Count - 1;
          if (i <= stop)
          {
            stop++;
            do
            {
              (__tempThis_0.FList[i] as TElSRPCredential).Free();
              i++;
            }
            while (i != stop);
          }
        }

      }
      finally
      {
        // This runs even if a Free call throws, so the list is emptied either way.
        __tempThis_0.FList.Clear();
      }
    }

    #endregion


    #region Public Properties

    [System.Runtime.CompilerServices.IndexerName("Credentials")]
    public TElSRPCredential this[int Index]
    {
      get
      {
        TElSRPCredentialStore __tempThis_0 = this;
        return __tempThis_0.GetCredential(Index);
      }
    }

    public int Count
    {
      get
      {
        TElSRPCredentialStore __tempThis_0 = this;
        return __tempThis_0.GetCount();
      }
    }

    #endregion


  }

}
