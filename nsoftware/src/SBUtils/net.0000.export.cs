/*
 * Provides a default processing unit whose metaclass singleton builds new instances, and a
 * read-only integer list backed by a 64-slot buffer. Reads are bounds-checked against the count,
 * not the buffer size.
 */
using System;

using SBUtils;
using SBBaseClasses;

namespace SBUtils {
  internal class TElSwSDefaultProcessingUnit : TElSwSBaseProcessingUnit {
    public TElSwSDefaultProcessingUnit /* .ctor */ () {
    }
    public class MetaClass : TElSwSBaseProcessingUnit.MetaClass {
      public static readonly TElSwSDefaultProcessingUnit.MetaClass Instance;
      protected MetaClass /* .ctor */ () {
      }
      static MetaClass /* .cctor */ () {
        Instance = new TElSwSDefaultProcessingUnit.MetaClass();
      }
      public override Object @new () {
        return new TElSwSDefaultProcessingUnit();
      }
    }
  }
  public class TElIntegerArray : TSBDisposableBase {
    protected internal int[] /* TIntegerArray */ FArray;
    protected internal int FCount;
    protected internal int GetItem /* function(Index: Integer): Integer */ (int /* Integer */ Index) {
      // The check uses FCount, not the buffer length, so a new array with FCount 0 rejects index 0
      // even though 64 slots exist.
      if (Index >= FCount || Index < 0) {
        throw new EZalreNoError("Index out of bounds");
      }
      return FArray[Index];
    }
    public TElIntegerArray /* .ctor */ () {
      FCount = 0;
      __Global.SetLength(ref FArray, 64);
      int[] /* TIntegerArray */ tmpvar_2 = FArray;
      int /* Integer */ tmpvar_3;
      if (tmpvar_2 == null) {
        tmpvar_3 = 0;
      } else {
        tmpvar_3 = tmpvar_2.Length;
      }
      // Covers every buffer slot, indices 0 to 63.
      for (int i = 0; i <= tmpvar_3 - 1; ++i) {
        FArray[i] = 0;
      }
    }
    /// <summary>
    /// Empties the buffer and resets the count, so every later read throws.
    /// </summary>
    public override void Destroy /* procedure Destroy; override */ () {
      __Global.SetLength(ref FArray, 0);
      FCount = 0;
      base.Destroy();
    }
    public int FirstIndexOf (int Value) {
      int i = 0;
      // Scans linearly from index 0. For the values 5, 7, 5, a search for 5 returns 0. A search
      // for 9 stops at i = 3, which is not less than Count, so the method returns -1.
      while (i < Count && this[i] /* Property */ != Value) {
        i++;
      }
      if (i >= Count) {
        i = -1;
      }
      return i;
    }
    [System.Runtime.CompilerServices.IndexerName("Items")]
    public int this[int Index] { /* Integer */
      get {
        return GetItem(Index);
      }
    }
    public int Count { /* Integer */
      get {
        return FCount;
      }
    }
  }
}
