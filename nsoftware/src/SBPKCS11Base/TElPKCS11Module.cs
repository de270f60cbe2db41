/*
 * Wraps one loaded PKCS#11 provider library, identified by FHLib, and routes every native call
 * through the shared proxy manager. InitModule reinitializes the library and reads its
 * description. It then fetches the slot list in two calls, first the count and then the IDs, and
 * creates or updates one slot object per ID. OpenSessionEx opens a session on a chosen slot and
 * adds it to FSessionList. In on-demand mode it only records the flags and a placeholder handle.
 * CloseSession closes, unlists and frees a session, FinalModule calls C_Finalize only while FInit
 * is set, and Destroy disposes the slots and frees both lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using SBPKCS11Common;
using SBLDAPUtils;
using SBActiveUtils;
using SBUtils;
using SBConstants;
using SBAsn1Tree;
using SBAsn1;
using SBX509;
using SBTypes;
using SBStrUtils;
using SBTimeUtils;
using SBSimpleBuffer;
using SBPKCS11Typedefs;
using SBBaseClasses;


namespace SBPKCS11Base
{
	public partial class TElPKCS11Module : SBBaseClasses.TSBDisposableBase
	{
	  /// <summary>
	  /// Provider library handle, passed as the first argument of every proxy call.
	  /// </summary>
	  internal long FHLib;
	  internal int UseCount;
	  internal string Name;
	  /// <summary>
	  /// Set only after Reinitialize succeeds and cleared by FinalModule, so C_Finalize runs at
	  /// most once per initialization.
	  /// </summary>
	  internal bool FInit;
	  internal SBLists.ArrayList FSessionList;
	  internal SBLists.ArrayList FSlotList;
	  internal byte[] FUniqueID;
	  internal bool FAutoRefreshSlotInfo;
	  internal bool FNoImplicitSlotInfoUpdates;
	  internal bool FOnDemandMode;
	  internal bool FUseGetFunctionList;
	  internal TSBPKCS11ProcAccess FProcAccess;
	  /// <summary>
	  /// Cast to IntPtr, this becomes the application pointer given to C_OpenSession when
	  /// notifications are requested.
	  /// </summary>
	  internal GCHandle gchSelf;
	  internal bool FAutoDetectStructAlignment;
	  internal int FPlatformPointerSize;
	  internal int FPlatformLongIntSize;
	  internal int FPlatformAlignment;
	  protected internal string FProviderDescription;

	  #region protected portion

	  /// <summary>
	  /// Takes index 0 each time, disposing and removing it until the list is empty.
	  /// </summary>
	  protected internal void ReleaseSlots()
	  {
	    while (this.FSlotList.Count > 0)
	    {
	      ((TElPKCS11SlotInfo)(FSlotList[0])).Dispose();
	      this.FSlotList.RemoveAt(0);
	    }
	  }
	
	  protected internal void InitModule()
	  {

		  int i; // iterators

		  int e;
		  TElPKCS11SlotInfo slot;
		  uint slotCount = 0;
		  uint[] slotList = null;

		  e = (int)__Global.PKCS11ProxyManager.Reinitialize(this.FHLib);
		  // FinalModule finalizes only if FInit is still true from an earlier successful
		  // initialization.
		  if (e != 0)
		  {
			  this.FinalModule();
			  throw new EElPKCS11ModuleError(e, "PKCS#11 provider DLL function returned fatal error");
		  }
		  this.FInit = true;

		  TPKCS11Info info = new TPKCS11Info(this.PlatformAlignment, this.PlatformPointerSize, this.PlatformLongIntSize);
		  try
		  {
			  // init the info structure and get module's info
			  IntPtr infoPtr = info.GetPointer();
			  __Global.PKCS11ProxyManager.C_GetInfo(this.HLib, infoPtr);
			  info.Deserialize();
			  // CK_INFO.libraryDescription is a fixed 32-character, blank-padded field, hence the
			  // explicit length.
			  this.FProviderDescription = __Global.GetPKCS11String(info.libraryDescription, 32);

		  }
		  finally
		  {
			  // The native structure is freed in the finally block, even when C_GetInfo or
			  // Deserialize throws.
			  object infoObj = info;
			  SBUtils.__Global.FreeAndNil(ref infoObj);
		  }

		  // init the slot list
		  __Global.PKCS11CheckError(this.HLib, 4,
			  __Global.PKCS11ProxyManager.C_GetSlotList(this.HLib, 0, IntPtr.Zero, ref slotCount));
		  // The call above passed a null array, so the library filled in only slotCount. A second
		  // call fills the array, and tokenPresent 0 lists every slot, with or without a token.
		  if (slotCount > 0)
		  {
			  SBUtils.__Global.SetLength(ref slotList, (int)(slotCount));
			  // Pinned so the collector cannot move the array while native code writes into it;
			  // the handle is freed in the finally block.
			  GCHandle slotListH = GCHandle.Alloc(slotList, GCHandleType.Pinned);
			  try
			  {
				  __Global.PKCS11CheckError(this.HLib, 4,
					  __Global.PKCS11ProxyManager.C_GetSlotList(this.HLib, 0, Marshal.UnsafeAddrOfPinnedArrayElement(slotList, 0), ref slotCount));
			  }
			  finally
			  {
				  slotListH.Free();
			  }

			  // see if we need to re-init the slot array
			  if ((this.FSlotList.Count != 0 ? this.FSlotList.Count != (int)slotCount : false))
			  {
				  // On re-initialization the count must match the existing slot objects. With 2
				  // slots already held and 3 reported, this throws. An empty list means first
				  // initialization.
				  throw new EElPKCS11Error("Number of available slots changed");
			  }

			  // On the first pass new slot objects are created; later passes update them in place
			  // by index, so outside references to them stay valid.
			  bool createSlot = (this.FSlotList.Count == 0);
			  if (slotCount > 0)
			  {
				  for (i = 0; i <= (int)(slotCount) - 1; i++)
				  {
					  if (createSlot)
					  {
						  slot = new TElPKCS11SlotInfo();
						  this.FSlotList.Add(slot);
						  slot.FModule = this;
					  }
					  else
						  slot = ((TElPKCS11SlotInfo)(FSlotList[i]));
					  slot.FSlotID = slotList[i];
					  slot.FAutoRefreshSupportedAlgorithms = true;
					  // With FNoImplicitSlotInfoUpdates set, slot IDs are updated but slot details
					  // are not re-read.
					  if (!this.FNoImplicitSlotInfoUpdates)
						  slot.Refresh();
				  }
			  }
		  }

		  slotList = null; // release
	  }

	  protected internal void FinalModule()
	  {
	    if (this.FInit)
	    {
		    // The 0 argument is the reserved pointer PKCS#11 expects to be null.
		    __Global.PKCS11ProxyManager.C_Finalize(this.HLib, 0);
		    this.FInit = false;
	    }
	  }

	  protected internal void AllocateHandle()
	  {
		  // A normal (unpinned) handle, which keeps this module reachable while native code holds
		  // its address.
		  gchSelf = GCHandle.Alloc(this);
	  }

	  protected internal TElPKCS11SessionInfo GetSession(int Index)
	  {
      TElPKCS11SessionInfo result = ((TElPKCS11SessionInfo)(FSessionList[Index]));
	    return result;
	  }

	  protected internal int GetSessionCount()
	  {
	    int result = FSessionList.Count;
	    return result;
	  }

	  protected internal TElPKCS11SlotInfo GetSlot(int Index)
	  {
      TElPKCS11SlotInfo result = ((TElPKCS11SlotInfo)(FSlotList[Index]));
	    return result;
	  }

	  protected internal int GetSlotCount()
	  {
	    int result = FSlotList.Count;
	    return result;
	  }
	  #endregion

    #region Public Portion

    	
	  public TElPKCS11Module() : base()
	  {
		FSlotList = new SBLists.ArrayList();
		FSessionList = new SBLists.ArrayList();
		
	    // default values
	    this.FAutoDetectStructAlignment = false;

		// Defaults are 1-byte alignment, this process's pointer size and a 4-byte long. They size
		// the native structures, so overrides must be set before InitModule or OpenSessionEx.
		this.FPlatformAlignment = 1;
		this.FPlatformPointerSize = IntPtr.Size;
		this.FPlatformLongIntSize = 4;

	    // Sixteen random bytes.
	    SBUtils.__Global.SetLength(ref FUniqueID, 16);
	    SBRandom.__Global.SBRndGenerate(ref FUniqueID, (FUniqueID == null) ? 0 : FUniqueID.Length);
		this.cok = false;

	    this.AllocateHandle();

	    this.FAutoRefreshSlotInfo = true;
		this.FNoImplicitSlotInfoUpdates = false;
		this.FUseGetFunctionList = true;
	    this.FProcAccess = TSBPKCS11ProcAccess.ppaAuto;
	  }

	
	  public override void Destroy()
	  {
	    // Slots are disposed before the list object itself is freed.
	    this.ReleaseSlots();
		object list = FSlotList;
		SBUtils.__Global.FreeAndNil(ref list);
		FSlotList = (SBLists.ArrayList)list;
		list = FSessionList;
		SBUtils.__Global.FreeAndNil(ref list);
		FSessionList = (SBLists.ArrayList)list;

	    SBUtils.__Global.ReleaseArray(ref FUniqueID);

	    base.Destroy();
	  }

	  public bool CloseSession(TElPKCS11SessionInfo SessionInfo)
	  {
	    // Whatever Close returns, the session is still removed from the list and freed.
	    bool result = SessionInfo.Close();
	    FSessionList.Remove(SessionInfo);
	    object sessionObj = SessionInfo;
	    SBUtils.__Global.FreeAndNil(ref sessionObj);
	    return result;
	  }

	  public TElPKCS11SessionInfo OpenSessionEx(int SlotIndex, bool ReadOnly, TElPKCS11Consumer Consumer, bool RequestNotifications)
	  {
      SBUtils.__Global.CheckLicenseKey();

      if (SBUtils.__Global.SwSLicenseKeySet() && (!SBUtils.__Global.SwSPackageIncluded(1)))
			  throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
      // Valid indexes run from 0 to SlotCount - 1.
      if (SlotIndex < 0 || SlotIndex > FSlotList.Count - 1)
			  throw new EElPKCS11Error(88104, "Index out of bounds");
      // In on-demand mode a second session is rejected, and so is any request with ReadOnly false.
      if (FOnDemandMode && FSessionList.Count > 0)
			  throw new EElPKCS11Error(88104, "Only one session is allowed in on-demand mode");
      if (FOnDemandMode && ReadOnly == false)
			  throw new EElPKCS11Error(88104, "Read-only sessions are only allowed in on-demand mode");

	    TElPKCS11SlotInfo slot = ((TElPKCS11SlotInfo)(FSlotList[SlotIndex]));
      TPKCS11SessionInfo sessionInfo;

      // CKF_SERIAL_SESSION is always set; CKF_RW_SESSION is added for writable sessions.
      uint flags = (uint)(__Global.CKF_SERIAL_SESSION);
	    if (!ReadOnly)
	      flags |= __Global.CKF_RW_SESSION;

	    TElPKCS11SessionInfo result = new TElPKCS11SessionInfo();

	    try
	    {
	      // The session is listed before any native call, so the outer catch can unlist it on any
	      // failure.
	      FSessionList.Add(result);
	      result.FSlot = slot;
	      result.UpdateTokenInfo();

	      slot.FReadOnly = ReadOnly;
	      result.FOnDemandMode = FOnDemandMode;

        if (!FOnDemandMode)
        {
	        try
	        {
            if (RequestNotifications)
            {
	              __Global.PKCS11CheckError(this.HLib, 12, __Global.PKCS11ProxyManager.C_OpenSession(this.HLib, slot.FSlotID, flags, (IntPtr)gchSelf,
                __Global.PKCS11NotifyCallbackEvent, ref result.FHandle));
            }
            else
            {
	            __Global.PKCS11CheckError(this.HLib, 12,
                __Global.PKCS11ProxyManager.C_OpenSession(this.HLib, slot.FSlotID, flags, IntPtr.Zero, IntPtr.Zero, ref result.FHandle));
            }
	        }
	        catch (EZalreNoError E)
	        {
		        // A write-protected token marks the slot read-only before the error is rethrown,
		        // so callers can see why the open failed.
		        if (E.ErrorCode == __Global.__c.CKR_TOKEN_WRITE_PROTECTED)
		          slot.FReadOnly = true;
		        throw;
	        }
	        // Session info is read only to confirm the new handle works; the structure is freed
	        // straight afterwards.
	        sessionInfo = new TPKCS11SessionInfo(this.PlatformAlignment, this.PlatformPointerSize, this.PlatformLongIntSize);
	        try
	        {
	          IntPtr sessionInfoPtr = sessionInfo.GetPointer();
	          __Global.PKCS11CheckError(this.HLib, 15,
		            __Global.PKCS11ProxyManager.C_GetSessionInfo(this.HLib, result.Handle, sessionInfoPtr));
	          sessionInfo.Deserialize();
	        }
	        finally
	        {
		        object sessionInfoObj = sessionInfo;
		        SBUtils.__Global.FreeAndNil(ref sessionInfoObj);
	        }
	      }
	      else
	      {
	        result.FOpenFlags = flags;
	        // No library call is made here. Handle 1 is a placeholder, and the flags and
	        // notification choice are kept for later use.
	        result.FHandle = 1;
	        result.FRequestNotifications = RequestNotifications;
	      }

	      result.FConsumer = Consumer;
	    }
	    catch (Exception)
	    {
	      FSessionList.Remove(result);
	      throw;
	    }

      // FModule is assigned only after the session has opened successfully.
      result.FModule = this;
	    return result;
	  }

	  /// <summary>
	  /// Scans the sessions in order and returns the first with a matching handle, or null if none
	  /// matches.
	  /// </summary>
	  public TElPKCS11SessionInfo GetSessionByHandle(uint Handle)
	  {
	    int i; // iterator

	    TElPKCS11SessionInfo result = null; 
	    
	    for (i = 0; i <= this.SessionCount - 1; i++)
	    {
	      if (this[i].Handle == Handle)
	      {
		      result = this[i];
		      break;
	      }
	    }
	    
      return result;
	  }

	  #endregion
		
	  #region Properties
    			
	  /// <summary>
	  /// Exposes the indexer under the name "Session".
	  /// </summary>
	  [System.Runtime.CompilerServices.IndexerName("Session")]
	  public TElPKCS11SessionInfo this[int Index]
	  {
	    get {return GetSession(Index);}
	  }

	  public int SessionCount
	  {
	    get {return GetSessionCount();}
	  }

	  public TElPKCS11SlotInfo get_Slot(int Index)
	  {
	    return GetSlot(Index);
	  }

	  public int SlotCount
	  {
	    get {return GetSlotCount();}
	  }

	  /// <summary>
	  /// Returns the stored array itself, so changes made by a caller affect this module's ID.
	  /// </summary>
	  public byte[] UniqueID
	  {
	    get {return FUniqueID;}
	  }

	  public long HLib
	  {
	    get {return FHLib;}
	  }

	  public bool AutoDetectStructAlignment
	  {
	    set {FAutoDetectStructAlignment = value;}
	  }

	  /// <summary>
	  /// These three sizes set how the native PKCS#11 structures are laid out.
	  /// </summary>
	  public int PlatformPointerSize
	  {
	    get {return this.FPlatformPointerSize;}
	    set {this.FPlatformPointerSize = value;}
	  }

	  public int PlatformLongIntSize
	  {
      get { return this.FPlatformLongIntSize; }
	    set {this.FPlatformLongIntSize = value;}
	  }

	  public int PlatformAlignment
	  {
	    get { return this.FPlatformAlignment; }
	    set {this.FPlatformAlignment = value;}
	  }
	  #endregion

	}
}
