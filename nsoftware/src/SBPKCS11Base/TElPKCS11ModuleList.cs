/*
 * Keeps a shared, reference-counted list of loaded PKCS#11 modules, matched by name without regard
 * to case. LoadModule can first extract a platform-specific driver from embedded resources. It
 * then either reuses a listed module, adding to its use count and refreshing its slots, or loads
 * the library through the proxy manager, reads its info and slot list, and adds it to the list.
 * UnloadModule lowers the count and finalizes and unloads the library at zero; ClearList and
 * Destroy repeat that until the list is empty. Every read or change of the list is made under the
 * shared resource's write lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using System.IO;

using SBPKCS11Base;
using SBSharedResource;
using SBCryptoProvUtils;
using SBUtils;
using SBASN1Tree;
using SBLists;


namespace SBPKCS11Base
{
	public class TElPKCS11ModuleList : SBBaseClasses.TSBDisposableBase
	{
		/// <summary>
		/// Holds TElPKCS11Module instances; a name appears once, and repeat loads are counted in
		/// that module's UseCount instead of adding entries.
		/// </summary>
		internal SBLists.ArrayList FList;

		internal SBSharedResource.TElSharedResource FRes;

		/// <summary>
		/// Stays null until TryPrepare succeeds; while it is null, each LoadModule retries the
		/// resource extraction when the global flag allows it.
		/// </summary>
		internal TElTempDependencyManager FDependencyManager;
		
		internal byte[] LoadResource(string Name)
		{
			Assembly a;
			System.IO.Stream s;
			// An empty array comes back for a null or empty name, a missing resource or any
			// exception, so callers only need to check the length.
			byte[] Result = SBUtils.__Global.EmptyArray();
			string sTemp = Name;
			if (sTemp == null)
				sTemp = "";
			if (sTemp.Length == 0)
				return Result;
			try
			{
				a = Assembly.GetExecutingAssembly();
				s = a.GetManifestResourceStream(Name);
				if (s != null)
				{
					try
					{
						SBUtils.__Global.SetLength(ref Result, (int) s.Length);
						s.Read(Result, 0, Result != null ? Result.Length : 0);
					}
					finally
					{
						s.Close();
					}
				}
			}
			catch (Exception)
			{
			}
			return Result;
		}

		protected internal void ClearList()
		{
		    TElPKCS11ModuleList localThis = this;
			// UnloadModule removes a module only when its use count reaches zero, so the loop may
			// hit the same first entry several times; a module loaded three times takes three
			// passes.
			while (FList.Count > 0)
				localThis.UnloadModule(FList[0] as TElPKCS11Module);
		}
		
		static TElPKCS11ModuleList()
        {
			// The delegate is created once per type, so the instance LoadModule pins and
			// UnloadModule unpins is always this same object.
			__Global.PKCS11NotifyCallbackEvent = new TPKCS11NotifyCallback(__Global.PKCS11NotifyCallback);
		}

		protected internal void AttemptLoadPKCS11DriverFromResource()
		{
		    TElPKCS11ModuleList localThis = this;
            try
            {
                // Every failure is swallowed so that a missing or unwritable resource driver never
                // stops LoadModule from loading the named library directly.
                localThis.InternalAttemptLoadPKCS11DriverFromResource();
            }
            catch (Exception)
            {
            }
        }

        protected internal void InternalAttemptLoadPKCS11DriverFromResource()
        {
		    TElPKCS11ModuleList localThis = this;
            // The index picks matching entries from both the resource-name and DLL-name tables.
            int P = localThis.DetectPlatform();
            string ResName = __Global.P11ResourceNames[P];
            string DLLName = __Global.P11DLLNames[P];
            string libFilesDirectory;
            byte[] Buf = localThis.LoadResource(ResName);
            if (Buf != null && Buf.Length > 0)
            {
                // The library is prepared next to the entry assembly, with an empty destination
                // directory and copying disabled.
                libFilesDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                TElTempDependencyManager dependencyManager;
                bool tryCopyToDestinationDir = false;
                string destinationDir = "";
                dependencyManager = new TElTempDependencyManager();
                if (dependencyManager.TryPrepare(libFilesDirectory, DLLName, destinationDir, Buf, tryCopyToDestinationDir))
                    FDependencyManager = dependencyManager;
                else
                {
                    // On failure the manager is freed and FDependencyManager stays null, so the
                    // next LoadModule tries again.
                    object obj = dependencyManager;
                    SBUtils.__Global.FreeAndNil(ref obj);
                    dependencyManager = (TElTempDependencyManager)obj;
                }
            }
        }

        /// <summary>
        /// Returns 0 or 1 off macOS and Linux, 2 or 3 when all four checked directories exist, and
        /// 4 or 5 otherwise; the odd value marks 8-byte pointers. Example: a 64-bit Linux process
        /// with no /Applications returns 5.
        /// </summary>
        protected internal int DetectPlatform()
        {
            bool b64 = IntPtr.Size != 4;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                if (Directory.Exists("/Applications") && Directory.Exists("/System") && Directory.Exists("/Users") && Directory.Exists("/Volumes"))
                    return b64 ? 3 : 2;
                else
                    return b64 ? 5 : 4;
            }
            else
                return b64 ? 1 : 0;
        }

        
        public TElPKCS11ModuleList() : base()
		{
			FList = new SBLists.ArrayList();
			FRes = new SBSharedResource.TElSharedResource() ;
			cok = false;
			FDependencyManager = null;
		}
		
		public override void Destroy()
		{
		    TElPKCS11ModuleList localThis = this;
			// Modules are finalized and unloaded first, because UnloadModule still needs the list
			// and the lock that are freed next.
			localThis.ClearList();
			object obj = FList;
			SBUtils.__Global.FreeAndNil(ref obj);
			FList = (SBLists.ArrayList)obj;
			obj = FRes;
			SBUtils.__Global.FreeAndNil(ref obj);
			FRes = (SBSharedResource.TElSharedResource)obj;
			if (FDependencyManager != null)
			{
				obj = FDependencyManager;
				SBUtils.__Global.FreeAndNil(ref obj);
				FDependencyManager = (TElTempDependencyManager)obj;
			}
			base.Destroy();
		}
		
		public TElPKCS11Module LoadModule(string ModuleName, TSBPKCS11ProcAccess ProcAccess = TSBPKCS11ProcAccess.ppaAuto, bool TrySingleThreadedMode = true, bool AutoRefreshSlotInfo = true, bool AutoDetectStructAlignment = false)
		{
		    TElPKCS11ModuleList localThis = this;
			// Forwards with PreserveSettingsIfExists and OnDemandMode both false.
			TElPKCS11Module Result = localThis.LoadModule(ModuleName, ProcAccess, TrySingleThreadedMode, AutoRefreshSlotInfo, false, false, AutoDetectStructAlignment);
			return Result;
		}

		public TElPKCS11Module LoadModule(string ModuleName, TSBPKCS11ProcAccess ProcAccess, bool TrySingleThreadedMode, bool AutoRefreshSlotInfo, bool PreserveSettingsIfExists, bool OnDemandMode, bool AutoDetectStructAlignment)
		{
		    TElPKCS11ModuleList localThis = this;
			// Forwards with no NSS parameters, implicit slot updates enabled and zero platform
			// sizes, so no size returned by the native side is applied.
			TElPKCS11Module Result = localThis.LoadModule(
			        ModuleName, ProcAccess, TrySingleThreadedMode, AutoRefreshSlotInfo, 
			        PreserveSettingsIfExists, OnDemandMode, null, false, 0, 0, 0, AutoDetectStructAlignment);
			return Result;
		}
		
		public TElPKCS11Module LoadModule(string ModuleName, TSBPKCS11ProcAccess ProcAccess, bool TrySingleThreadedMode, 
                                        bool AutoRefreshSlotInfo, bool PreserveSettingsIfExists, bool OnDemandMode, TElPKCS11NSSParams NSSParams, bool NoImplicitSlotInfoUpdates, 
                                        int PlatformPointerSize, int PlatformLongIntSize, int PlatformAlignment, bool AutoDetectStructAlignment = false)
		{
		    TElPKCS11ModuleList localThis = this;
			TElPKCS11Module Result;
			long HLib = 0;
			int Err;
			SBPKCS11Common.TPKCS11Info p11Info;
			IntPtr p11InfoPtr;
			TElPKCS11SlotInfo slot;
			uint SlotCountLocal;
			uint [] SlotIds = null;
			GCHandle GHSlotList;			
			SBRDN.TElRelativeDistinguishedName RDN;
			byte [] buffer = null;
			byte [] TagBuffer = null;
			int l;
			byte ProcAccess2;
            GCHandle pin;
            int p11Alignment = 0;
            int p11IntPtrSize = 0;
            int p11LongIntSize = 0;
            object obj;

            if (localThis.FDependencyManager == null && __Global.G_LoadPKCS11DriverFromResource)
				localThis.AttemptLoadPKCS11DriverFromResource();

			try
			{
			    FRes.WaitToWrite();
			    try
			    {
			        // check if such a library is loaded
			        for (int I = 0, stop = FList.Count - 1; I <= stop; I++)
			        {
			            // The current-culture, case-insensitive match means names differing only
			            // in letter case reuse one module.
			            if (String.Compare((FList[I] as TElPKCS11Module).Name, ModuleName,  StringComparison.CurrentCultureIgnoreCase)==0)
			            {
			                Result = FList[I] as TElPKCS11Module;
                            // On-demand modules stay finalized between uses, so the module is
                            // initialized for the refresh and finalized again in the finally
                            // block.
                            if (Result.FOnDemandMode)
                                Result.InitModule();
			                try
			                {
			                    for (int J = 0, stop1 = Result.SlotCount - 1; J <= stop1; J++)
			                    {
			                        // With PreserveSettingsIfExists set, each slot keeps the
			                        // auto-refresh flag from its earlier load.
			                        if (!PreserveSettingsIfExists)
			                            Result.get_Slot(J).FAutoRefreshSupportedAlgorithms = AutoRefreshSlotInfo;
			                        if (!Result.FNoImplicitSlotInfoUpdates && !Result.FOnDemandMode)
			                        {
			                            Result.get_Slot(J).Refresh();
			                            if (Result.FOnDemandMode && !Result.get_Slot(J).FAutoRefreshSupportedAlgorithms) 
			                                try
			                                {
			                                    Result.get_Slot(J).RefreshSupportedAlgorithms();
			                                }
			                                catch (Exception E)
			                                {
			                                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
			                                        throw;
			                                }
			                        }
			                    }
			                }
			                finally
			                {
			                    if (Result.FOnDemandMode)
			                        Result.FinalModule();
			                }
			                // The reused module gains one use and is returned; the finally block
			                // below still releases the lock.
			                Result.UseCount = Result.UseCount + 1;
			                return Result;
			            }
			        }
			    }
			    finally 
			    {
			        FRes.Done();	       
			    }

			    // An encoded parameter block is sent only when NSS mode, disabled implicit updates
			    // or an explicit calling convention is requested; otherwise a null pointer with
			    // length 0 is passed.
			    if ((NSSParams != null && NSSParams.UseNSSMode) || NoImplicitSlotInfoUpdates || (ProcAccess != TSBPKCS11ProcAccess.ppaAuto))
			    {
				    // The calling convention maps to 1, 2 or 3; ppaAuto gives 0, and no parameter
				    // is added for it.
				    if (ProcAccess == TSBPKCS11ProcAccess.ppaStdCall)
					    ProcAccess2 = (byte)1;
				    else if (ProcAccess == TSBPKCS11ProcAccess.ppaCDecl)
					    ProcAccess2 = (byte) 2;
				    else if (ProcAccess == TSBPKCS11ProcAccess.ppaStatic)
					    ProcAccess2 = (byte) 3;
				    else
					    ProcAccess2 = (byte) 0;

				    RDN = new SBRDN.TElRelativeDistinguishedName();
				    try
				    {		
					    if (NSSParams != null && NSSParams.UseNSSMode)
					    {
						    buffer = NSSParams.Save();
						    RDN.Add(__Global.SB_LOADEXTMODULEPAR_NSS_PARAMS, buffer, 4);
					    }

					    if (NoImplicitSlotInfoUpdates)
						    RDN.Add(__Global.SB_LOADEXTMODULEPAR_NO_IMPLICIT_SLOTINFOUPDATES, SBCryptoProvUtils.__Global.GetBufferFromBool(true), 0);
    				
					    if (ProcAccess2 != 0)
						    RDN.Add(__Global.SB_LOADEXTMODULEPAR_USE_SYSTEM_PROC_ADDRESSES, SBCryptoProvUtils.__Global.GetBufferFromInteger(ProcAccess2), 0); 

					    // Alignment, pointer size and long size are always added, even when the
					    // caller passed 0.
					    RDN.Add(__Global.SB_LOADEXTMODULEPAR_ALIGNMENT, SBCryptoProvUtils.__Global.GetBufferFromInteger(PlatformAlignment), 0); 
					    RDN.Add(__Global.SB_LOADEXTMODULEPAR_PTR_SIZE,  SBCryptoProvUtils.__Global.GetBufferFromInteger(PlatformPointerSize), 0);
					    RDN.Add(__Global.SB_LOADEXTMODULEPAR_LONGINT_SIZE,  SBCryptoProvUtils.__Global.GetBufferFromInteger(PlatformLongIntSize), 0);
    				
					    TElASN1ConstrainedTag constrTag = TElASN1ConstrainedTag.CreateInstance();
					    try
					    {
						    // 48 is the ASN.1 SEQUENCE tag, so the RDN is written as one encoded
						    // sequence.
						    constrTag.TagId = 48;
						    RDN.SaveToTag(constrTag);

						    l = 0;
						    
						    // The first call, made with an empty buffer, reports the needed size
						    // in l; the buffer is then resized and the second call fills it.
						    constrTag.SaveToBuffer(ref TagBuffer, 0, ref l);
						    SBUtils.__Global.SetLength(ref TagBuffer, l);
						    constrTag.SaveToBuffer(ref TagBuffer, 0, ref l);
						    SBUtils.__Global.SetLength(ref TagBuffer, l);
					    }
					    finally
					    {
						    obj = constrTag;
						    SBUtils.__Global.FreeAndNil(ref obj);
						    constrTag = (TElASN1ConstrainedTag)obj;
					    }
    				
					    // Pinning keeps the array in place while the native side reads it through
					    // the raw address; the handle is freed right after the call.
					    pin = GCHandle.Alloc(TagBuffer, GCHandleType.Pinned);
					    try
					    {
						    Err =  (int)__Global.PKCS11ProxyManager.LoadExternalModule(ModuleName, ref HLib, Marshal.UnsafeAddrOfPinnedArrayElement(TagBuffer, 0), (uint)l, ref p11Alignment, ref p11IntPtrSize, ref p11LongIntSize);
					    }
					    finally
					    {
						    pin.Free();
					    }
				    }
				    finally 
				    {				
					    obj = RDN;
					    SBUtils.__Global.FreeAndNil(ref obj);
					    RDN = (SBRDN.TElRelativeDistinguishedName)obj;
				    }
			    }
			    else
                    Err = (int)__Global.PKCS11ProxyManager.LoadExternalModule(ModuleName, ref HLib, IntPtr.Zero, 0, ref p11Alignment, ref p11IntPtrSize, ref p11LongIntSize);
                // A result of -2 is reported with the last OS error; any other nonzero result, or
                // a zero handle, is reported with Err itself.
                if (HLib == 0 || Err != 0)
                if (Err == -2)
                    throw new EElPKCS11ModuleError(Marshal.GetLastWin32Error(), "PKCS#11 provider DLL could not be found or loaded");
                else
                    throw new EElPKCS11ModuleError(Err, "PKCS#11 provider DLL function returned fatal error");

				Result = new TElPKCS11Module();
				Result.FProcAccess = ProcAccess;
				Result.AutoDetectStructAlignment = AutoDetectStructAlignment;
				Result.FAutoRefreshSlotInfo = AutoRefreshSlotInfo;
				Result.FNoImplicitSlotInfoUpdates = NoImplicitSlotInfoUpdates;
                Result.FOnDemandMode = OnDemandMode;

				Result.FInit = true;
				Result.FHLib = HLib;
                // Sizes returned by the native load replace the module's values only where the
                // caller passed a nonzero value.
                if (PlatformPointerSize != 0)
				    Result.PlatformPointerSize = p11IntPtrSize; 
                if (PlatformLongIntSize != 0)
				    Result.PlatformLongIntSize = p11LongIntSize; 
                if (PlatformAlignment != 0)
				    Result.PlatformAlignment = p11Alignment; 

				// The info structure is laid out with the module's platform sizes so that
				// C_GetInfo writes fields where Deserialize expects them.
				p11Info = new SBPKCS11Common.TPKCS11Info(Result.PlatformAlignment, Result.PlatformPointerSize, Result.PlatformLongIntSize);
				try 
				{
					p11InfoPtr = p11Info.GetPointer();
					__Global.PKCS11ProxyManager.C_GetInfo(Result.HLib, p11InfoPtr);
					p11Info.Deserialize();
					Result.FProviderDescription = __Global.GetPKCS11String(p11Info.libraryDescription, 32);
				}
				finally 
				{
					obj = p11Info;
					SBUtils.__Global.FreeAndNil(ref obj);
					p11Info = (SBPKCS11Common.TPKCS11Info)obj;
				}
				SlotCountLocal = 0;
				SlotIds = null;
				// The first call, with a null array, only gets the slot count; the second fills
				// the pinned array, and the count may change between the two calls.
				__Global.PKCS11CheckError(Result.HLib, 4, __Global.PKCS11ProxyManager.C_GetSlotList(Result.HLib, 0, IntPtr.Zero, ref SlotCountLocal));
				if (SlotCountLocal > 0)
				{
					SBUtils.__Global.SetLength(ref SlotIds, (int) SlotCountLocal);
					GHSlotList = GCHandle.Alloc(SlotIds, GCHandleType.Pinned);
					try
					{
						__Global.PKCS11CheckError(Result.HLib, 4, __Global.PKCS11ProxyManager.C_GetSlotList(Result.HLib, 0, Marshal.UnsafeAddrOfPinnedArrayElement(SlotIds, 0), ref SlotCountLocal));
					}
					finally 
					{
						GHSlotList.Free();
					}
					// Each slot is linked back to its module and given its ID; Refresh runs only
					// when implicit slot updates are allowed.
					for (int I = 0, stop = (int) SlotCountLocal - 1; I <= stop; I++)
                    {
					    slot = new TElPKCS11SlotInfo();
						Result.FSlotList.Add(slot);
						slot.FModule = Result;
						slot.FSlotID = SlotIds[I];
					    slot.FAutoRefreshSupportedAlgorithms = AutoRefreshSlotInfo; 
					    if (!NoImplicitSlotInfoUpdates)
						    slot.Refresh();
				    }
				}
				Result.Name = ModuleName;
				// A fresh load starts at one use, which one UnloadModule call brings back to zero.
				Result.UseCount = 1;

				FRes.WaitToWrite();
				try
				{
					FList.Add(Result);
					// The callback delegate is pinned when the first module is listed and freed in
					// UnloadModule when the list empties, so it is not collected while the native
					// side may call it.
					if (FList.Count == 1 && !__Global.PKCS11NotifyCallbackEventPin.IsAllocated) {
                        __Global.PKCS11NotifyCallbackEventPin = 
                            GCHandle.Alloc(__Global.PKCS11NotifyCallbackEvent);
                    }
                }
				finally 
				{
					FRes.Done();
				}
				// On-demand modules are left finalized after loading, and a later reuse
				// initializes them again.
				if (OnDemandMode)
					Result.FinalModule();
			}
			finally 
			{		
				SlotIds = null;

				// The temporary buffers are released whether the load succeeds or throws.
				SBUtils.__Global.ReleaseArrays(ref buffer, ref TagBuffer);
			}
			
			return Result;
		}


		
		public void UnloadModule(TElPKCS11Module aModule)
		{
			FRes.WaitToWrite();
			try
			{
				// For example, a module loaded twice has UseCount 2, and the first unload leaves
				// it at 1 and keeps it loaded.
				aModule.UseCount = aModule.UseCount - 1;
				if (aModule.UseCount == 0)
				{
					if (aModule.FInit)
					{
						aModule.ReleaseSlots();
						// Slots are released and C_Finalize runs only if the module is still
						// initialized, and the flag is cleared afterwards.
						__Global.PKCS11ProxyManager.C_Finalize(aModule.HLib, 0);
						aModule.FInit = false;
					}
					// The handle is copied before the module object is freed, because the library
					// is unloaded after that.
					var moduleHandle = aModule.HLib;
					FList.Remove(aModule);
					object obj = aModule;
					SBUtils.__Global.FreeAndNil(ref obj);
					aModule = (TElPKCS11Module)obj;
					__Global.PKCS11ProxyManager.UnloadExternalModule(moduleHandle);
					// The list is empty now, so no module remains to receive callbacks and the
					// delegate pin can be released.
					if (FList.Count == 0 && __Global.PKCS11NotifyCallbackEventPin.IsAllocated) {
                        __Global.PKCS11NotifyCallbackEventPin.Free();
					}
				}
			}
			finally
			{
				FRes.Done() ;
			}
		}
 		
	}
}
