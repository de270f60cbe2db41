/*
 * Keeps a lock-guarded list of cryptographic providers and picks one for each requested operation
 * or algorithm. It also declares the abstract key, object, key container and context types those
 * providers hand out, and the exception types they raise. A provider joins through
 * RegisterCryptoProvider, which sets its back-reference to the manager, and the first one
 * registered becomes the default. Lookups run under a shared read lock: they ask the default
 * first, then scan the enabled providers in registration order and take the first that answers
 * yes. Keys, objects and containers each store their provider and a CloneArray of its FUniqueID
 * when built.
 */
using System;
using SBUtils;
using SBLists;
using SBBaseClasses;
using SBCryptoProv;
using SBSharedResource;
using SBTypes;
using SBRDN;
using static SBUtils.__Global;
using static SBStrUtils.__Global;
using static SBCryptoProv.__Global;

namespace SBCryptoProv
{
	/// <summary>
	/// FProviders and FDefaultProvider are read under FLock.WaitToRead and changed under
	/// WaitToWrite. Each wait is paired with Done in a finally block, so the lock is released even
	/// when a provider call throws.
	/// </summary>
	public class TElCustomCryptoProviderManager : TSBComponentBase
	{
		/// <summary>
		/// Registered providers in registration order, which is the scan order of every lookup
		/// below, so earlier registrations win ties. ArrayList.Add does not check for duplicates,
		/// so the same provider can appear twice.
		/// </summary>
		protected ArrayList FProviders;
		protected TElSharedResource FLock;
		/// <summary>
		/// Set by the first RegisterCryptoProvider call, while it is still null. Nothing in this
		/// class changes it afterwards, and UnregisterCryptoProvider refuses to remove it.
		/// </summary>
		protected TElCustomCryptoProvider FDefaultProvider;

        /// <summary>
        /// Reads the default under the read lock so it is not observed during a registration.
        /// Returns null until a provider has been registered.
        /// </summary>
        protected TElCustomCryptoProvider GetDefaultCryptoProvider()
		{
			FLock.WaitToRead();
			try
			{
				return FDefaultProvider;
			}
			finally
			{
				FLock.Done();
			}
		}

		/// <summary>
		/// Creates the list and the lock before calling Init, so overrides of Init can already use
		/// them. Because Init is virtual and called from this constructor, an override runs before
		/// the constructor body of the derived class.
		/// </summary>
		public TElCustomCryptoProviderManager() : base()
		{
			FProviders = new ArrayList();
			FLock = new TElSharedResource();
            FDefaultProvider = null;
			Init();
		}

        /// <summary>
        /// Calls Deinit first, while the list and the lock still exist, then frees the lock and the
        /// list.
        /// </summary>
        public override void Destroy()
        {
            Deinit();
            // FreeAndNil takes a ref object, and C# will not pass a typed field by ref as object.
            // Each field therefore goes through a local and is written back, which leaves it null
            // after freeing.
            object lockObject = FLock;
            FreeAndNil(ref lockObject);
            FLock = (TElSharedResource)lockObject;
            object providersObject = FProviders;
            FreeAndNil(ref providersObject);
            FProviders = (ArrayList)providersObject;
            base.Destroy();
		}

		/// <summary>
		/// Empty hook for subclasses, run once at the end of the constructor.
		/// </summary>
		public virtual void Init()
		{
		}

		/// <summary>
		/// Empty hook for subclasses, run by Destroy before the lock and the list are freed.
		/// </summary>
		public virtual void Deinit()
		{
		}

		/// <summary>
		/// Links the provider to this manager and appends it under the write lock, returning its
		/// index in the list (0 for the first). Registering the same provider twice adds a second
		/// entry.
		/// </summary>
		public int RegisterCryptoProvider(TElCustomCryptoProvider Prov)
		{
			int __result = 0;
			FLock.WaitToWrite();
			try
			{
				Prov.CryptoProviderManager = this;
				__result = FProviders.Add(Prov);
				// Only the first registration becomes the default; later ones serve as fallbacks
				// in the scans below.
				if (FDefaultProvider == null)
				{
					FDefaultProvider = Prov;
				}
			}
			finally
			{
				FLock.Done();
			}
			return __result;
		}

		/// <summary>
		/// Removes one provider and clears its link to the manager; a provider that is not
		/// registered is ignored. For the default provider it throws EElCryptoProviderManagerError
		/// with code 88087 before touching the list.
		/// </summary>
		public void UnregisterCryptoProvider(TElCustomCryptoProvider Prov)
		{
			FLock.WaitToWrite();
			try
			{
                if (Prov == DefaultCryptoProvider)
				{
					throw new EElCryptoProviderManagerError(88087, "Cannot unregister the default cryptographic provider");
				}

				// IndexOf finds only the first entry, so a provider registered twice needs two
				// calls to be removed.
				int i = FProviders.IndexOf(Prov);
				if (i >= 0)
				{
					Prov.FCryptoProviderManager = null;
					FProviders.RemoveAt(i);
				}
			}
			finally
			{
				FLock.Done();
			}
		}

		/// <summary>
		/// Picks a provider for an operation on an integer algorithm ID. The default provider is
		/// asked first. Only if it declines are the enabled providers scanned in list order, and
		/// the first that supports the request wins. FDefaultProvider is dereferenced directly, so
		/// at least one provider must be registered before this is called.
		/// </summary>
		public TElCustomCryptoProvider GetSuitableProvider(int Operation, int Algorithm, int Mode, 
			TElCustomCryptoKey Key, TElCPParameters Params)
		{
			TElCustomCryptoProvider localProvider = null;

			FLock.WaitToRead();
			try
			{
				if (FDefaultProvider.IsOperationSupported(Operation, Algorithm, Mode, Key, Params))
				{
					localProvider = FDefaultProvider;
				}
				else
				{
					// Pascal-style counting loop: stop is Count-1, the guard skips an empty list,
					// and the loop ends when i reaches stop+1. With three providers, i runs 0, 1,
					// 2 and the loop exits at 3.
					int i = 0;
					var stop = FProviders.Count - 1;
					if (i <= stop)
						do
						{
                            if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsOperationSupported(Operation, 
								Algorithm, Mode, Key, Params))
							{
								localProvider = FProviders[i] as TElCustomCryptoProvider;
								break;
							}
							i++;
						} while (!(i == stop + 1));
				}
			}
			finally
			{
				FLock.Done();
			}

			// The error path runs after the lock is released, so RaiseNoSuitableProvError is not
			// called while the read lock is held.
			if(localProvider == null)
                RaiseNoSuitableProvError(Operation, Algorithm, Mode);
			return localProvider;
		}

		/// <summary>
		/// Same selection as GetSuitableProvider, but the algorithm is named by an OID and its
		/// encoded parameters.
		/// </summary>
		public TElCustomCryptoProvider GetSuitableProvider2(int Operation, byte[] AlgOID, 
			byte[] AlgParams, int Mode, TElCustomCryptoKey Key, TElCPParameters Params)
		{
			TElCustomCryptoProvider localProvider = null;

			FLock.WaitToRead();
			try
			{
				if (FDefaultProvider.IsOperationSupported(Operation, AlgOID, AlgParams, Mode, 
					Key, Params))
				{
					localProvider = FDefaultProvider;
				}
				else
				{
					int i = 0;
					var stop = FProviders.Count - 1;
					if (i <= stop)
						do
						{
							if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsOperationSupported(Operation, 
								AlgOID, AlgParams, Mode, Key, Params))
							{
								localProvider = FProviders[i] as TElCustomCryptoProvider;
								break;
							}
							i++;
						} while (!(i == stop + 1));
				}
			}
			finally
			{
				FLock.Done();
			}

			// The OID and parameters are turned into text only here, for the error report.
			if(localProvider == null)
				RaiseNoSuitableProvError(Operation, OIDToStr(AlgOID), BinaryToString(AlgParams), Mode);
			return localProvider;
		}

		/// <summary>
		/// Selects by algorithm and mode alone, through IsAlgorithmSupported rather than
		/// IsOperationSupported. The error report passes 0 as the operation.
		/// </summary>
		public TElCustomCryptoProvider GetSuitableProvider3(int Algorithm, int Mode)
		{
			TElCustomCryptoProvider localProvider = null;

			FLock.WaitToRead();
			try
			{
				if (FDefaultProvider.IsAlgorithmSupported(Algorithm, Mode))
				{
					localProvider = FDefaultProvider;
				}
				else
				{
					int i = 0;
					var stop = FProviders.Count - 1;
					if (i <= stop)
						do
						{
							if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(Algorithm, Mode))
							{
								localProvider = FProviders[i] as TElCustomCryptoProvider;
								break;
							}
							i++;
						} while (!(i == stop + 1));
				}
			}
			finally
			{
				FLock.Done();
			}

			if(localProvider == null)
                RaiseNoSuitableProvError(0, Algorithm, Mode);
			return localProvider;
		}

		/// <summary>
		/// OID form of GetSuitableProvider3; the operation is again reported as 0.
		/// </summary>
		public TElCustomCryptoProvider GetSuitableProvider4(byte[] AlgOID, byte[] AlgParams, 
			int Mode)
		{
			TElCustomCryptoProvider localProvider = null;

			FLock.WaitToRead();
			try
			{
				if (FDefaultProvider.IsAlgorithmSupported(AlgOID, AlgParams, Mode))
				{
					localProvider = FDefaultProvider;
				}
				else
				{
					int i = 0;
					var stop = FProviders.Count - 1;
					if (i <= stop)
						do
						{
							if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(AlgOID, AlgParams, Mode))
							{
								localProvider = FProviders[i] as TElCustomCryptoProvider;
								break;
							}
							i++;
						} while (!(i == stop + 1));
				}
			}
			finally
			{
				FLock.Done();
			}

			if(localProvider == null)
                RaiseNoSuitableProvError(0, OIDToStr(AlgOID), BinaryToString(AlgParams), Mode);
			return localProvider;
		}

		/// <summary>
		/// Answers whether any enabled provider supports the algorithm and mode. There is no
		/// separate default-first step here: the default takes part only as an ordinary list entry,
		/// at its registration position. An empty list gives false.
		/// </summary>
		public bool IsAlgorithmSupported(int Algorithm, int Mode)
		{
			bool __result = false;
			FLock.WaitToRead();
			try
			{
				int i = 0;
				var stop = FProviders.Count - 1;
				if (i <= stop)
					do
					{
						if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(Algorithm, Mode))
						{
							__result = true;
							break;
						}
						i++;
					} while (!(i == stop + 1));
			}
			finally
			{
				FLock.Done();
			}
			return __result;
		}

		/// <summary>
		/// The base version allows every provider; a subclass can override it to filter.
		/// </summary>
		public virtual bool IsProviderAllowed(TElCustomCryptoProvider Prov)
		{
			bool __result = true;
			return __result;
		}

		/// <summary>
		/// Returns the property reported by the first enabled provider that supports the algorithm
		/// and mode. When none does, the result stays the empty array from EmptyArray and no error
		/// is raised, unlike the GetSuitableProvider family.
		/// </summary>
		public byte[] GetAlgorithmProperty(int Algorithm, int Mode, byte[] PropID)
		{
			byte[] __result = EmptyArray();
			FLock.WaitToRead();
			try
			{
				int i = 0;
				var stop = FProviders.Count - 1;
				if (i <= stop)
					do
					{
						if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(Algorithm, Mode))
						{
							__result = (FProviders[i] as TElCustomCryptoProvider).GetAlgorithmProperty(Algorithm, Mode, PropID);
							break;
						}
						i++;
					} while (!(i == stop + 1));
			}
			finally
			{
				FLock.Done();
			}
			return __result;
		}

		/// <summary>
		/// OID form of the property lookup, with the same first-match and empty-result rules.
		/// </summary>
		public byte[] GetAlgorithmProperty(byte[] AlgOID, byte[] AlgParams, int Mode, byte[] PropID)
		{
			byte[] __result = EmptyArray();
			FLock.WaitToRead();
			try
			{
				int i = 0;
				var stop = FProviders.Count - 1;
				if (i <= stop)
					do
					{
						if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(AlgOID, AlgParams, Mode))
						{
							__result = (FProviders[i] as TElCustomCryptoProvider).GetAlgorithmProperty(AlgOID, AlgParams, Mode, PropID);
							break;
						}
						i++;
					} while (!(i == stop + 1));
			}
			finally
			{
				FLock.Done();
			}
			return __result;
		}

		/// <summary>
		/// Gets the algorithm's class from the first enabled provider that supports the algorithm
		/// with mode 0. Returns 0 when no provider matches.
		/// </summary>
		public int GetAlgorithmClass(int Algorithm)
		{
			int __result = 0;
			FLock.WaitToRead();
			try
			{
				int i = 0;
				var stop = FProviders.Count - 1;
				if (i <= stop)
					do
					{
						if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(Algorithm, 0))
						{
							__result = (FProviders[i] as TElCustomCryptoProvider).GetAlgorithmClass(Algorithm);
							break;
						}
						i++;
					} while (!(i == stop + 1));
			}
			finally
			{
				FLock.Done();
			}
			return __result;
		}

		/// <summary>
		/// OID form; it also probes with mode 0 and returns 0 when nothing matches.
		/// </summary>
		public int GetAlgorithmClass(byte[] AlgOID, byte[] AlgParams)
		{
			int __result = 0;
			FLock.WaitToRead();
			try
			{
				int i = 0;
				var stop = FProviders.Count - 1;
				if (i <= stop)
					do
					{
						if ((FProviders[i] as TElCustomCryptoProvider).Enabled && (FProviders[i] as TElCustomCryptoProvider).IsAlgorithmSupported(AlgOID, AlgParams, 0))
						{
							__result = (FProviders[i] as TElCustomCryptoProvider).GetAlgorithmClass(AlgOID, AlgParams);
							break;
						}
						i++;
					} while (!(i == stop + 1));
			}
			finally
			{
				FLock.Done();
			}
			return __result;
		}

        public TElCustomCryptoProvider DefaultCryptoProvider => GetDefaultCryptoProvider();
	}

	/// <summary>
	/// Options for a provider. Outside code can only read them; they change only through Init or
	/// Assign.
	/// </summary>
	public class TElCustomCryptoProviderOptions
	{
		protected internal int FMaxPublicKeySize;
		protected internal bool FStoreKeys;
		protected internal bool FAutoGenerateKeyIDs;

		/// <summary>
		/// Defaults are MaxPublicKeySize 8192, key storing off and automatic key ID generation on.
		/// Init is virtual and called from the constructor, so an override runs before the derived
		/// constructor body.
		/// </summary>
		protected internal virtual void Init()
		{
			FMaxPublicKeySize = 8192;
			FStoreKeys = false;
			FAutoGenerateKeyIDs = true;
		}

		public TElCustomCryptoProviderOptions()
			: base()
		{
			Init();
		}

		/// <summary>
		/// Copies all three fields from Options; a null Options throws NullReferenceException.
		/// </summary>
		public virtual void Assign(TElCustomCryptoProviderOptions Options)
		{
			FMaxPublicKeySize = Options.FMaxPublicKeySize;
			FStoreKeys = Options.FStoreKeys;
			FAutoGenerateKeyIDs = Options.FAutoGenerateKeyIDs;
		}

		public int MaxPublicKeySize => FMaxPublicKeySize;

        public bool StoreKeys => FStoreKeys;

        public bool AutoGenerateKeyIDs => FAutoGenerateKeyIDs;
    }

    /// <summary>
    /// Key created by a provider. Each public property below forwards to an abstract getter or
    /// setter, so all storage is up to the concrete subclass.
    /// </summary>
    public abstract class TElCustomCryptoKey : TSBDisposableBase
	{
		protected internal byte[] FOwnerUniqueID;
		protected internal TElCustomCryptoProvider FCryptoProvider;

		protected internal abstract bool GetIsPublic();
		protected internal abstract bool GetIsSecret();
		protected internal abstract bool GetIsExportable();
		protected internal abstract bool GetIsValid();
		protected internal abstract int GetBits();
		protected internal abstract int GetAlgorithm();
		protected internal abstract int GetMode();
		protected internal abstract void SetMode(int Value);
		protected internal abstract byte[] GetIV();
		protected internal abstract void SetIV(byte[] Value);
		protected internal abstract byte[] GetValue();
		protected internal abstract void SetValue(byte[] Value);
		protected internal abstract string GetKeyHandle();

		public abstract void Reset();
		public abstract void Generate(int Bits, TElCPParameters Params = null, TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void ImportPublic(byte[] Buffer, int StartIndex, int Size, TElCPParameters Params = null);
		public abstract void ImportSecret(byte[] Buffer, int StartIndex, int Size, TElCPParameters Params = null);
		public abstract void ExportPublic(ref byte[] Buffer, int StartIndex, ref int Size, TElCPParameters Params = null);
		public abstract void ExportSecret(ref byte[] Buffer, int StartIndex, ref int Size, TElCPParameters Params = null);
		public abstract TElCustomCryptoKey Clone(TElCPParameters Params = null);
		public abstract void ClearPublic();
		public abstract void ClearSecret();
		public abstract byte[] GetKeyProp(byte[] PropID, byte[] Default = null);
		public abstract void SetKeyProp(byte[] PropID, byte[] Value);
		public abstract byte[] GetKeyAttribute(byte[] AttrID, ref bool Protected, byte[] Default = null);
		public abstract void SetKeyAttribute(byte[] AttrID, byte[] AttrValue, bool Protected);
		public abstract void ChangeAlgorithm(int Algorithm);

		/// <summary>
		/// Writes a record laid out as: 2 bytes algorithm, 2 bytes key length, the key, 2 bytes IV
		/// length, the IV, then a 32-byte SHA-256 of everything before it; all integers are
		/// big-endian. Size is in/out: 0 asks for the needed length and returns without writing,
		/// and a smaller nonzero value throws code 88080. Otherwise the record is written and Size
		/// is set to its length.
		/// </summary>
		protected internal void InternalExportPublic(int Algorithm, byte[] Key, byte[] IV, ref byte[] Buffer, int StartIndex, ref int Size)
		{
			int KeyLen = (Key != null) ? Key.Length : 0;
			int IVLen = (IV != null) ? IV.Length : 0;

			// 38 is the fixed overhead: three 2-byte headers plus the 32-byte digest. A 16-byte
			// key with an 8-byte IV needs 38 + 16 + 8 = 62 bytes.
			if (Size < ((38 + KeyLen) + IVLen))
			{
				if (Size == 0)
				{
					Size = ((38 + KeyLen) + IVLen);
					return;
				}
				else
				{
					throw new EElCryptoProviderError(88080, "Buffer too small");
				}
			}

			Size = ((38 + KeyLen) + IVLen);

			// High byte first, so algorithm 0x1234 is written as 0x12, 0x34.
			Buffer[StartIndex + 0] = (byte)((Algorithm >> 8) & 255);
			Buffer[StartIndex + 1] = (byte)(Algorithm & 255);

			Buffer[StartIndex + 2] = (byte)((KeyLen >> 8) & 255);
			Buffer[StartIndex + 3] = (byte)(KeyLen & 255);

			if (KeyLen != 0)
			{
				SBMove(Key, 0, Buffer, StartIndex + 4, KeyLen);
			}
			Buffer[StartIndex + 4 + KeyLen] = (byte)((IVLen >> 8) & 255);
			Buffer[StartIndex + 5 + KeyLen] = (byte)(IVLen & 255);

			if (IVLen != 0)
			{
				SBMove(IV, 0, Buffer, StartIndex + 6 + KeyLen, IVLen);
			}

			// Hashes the Size-32 bytes from StartIndex, which is every header and payload byte. In
			// the 62-byte example that is the first 30 bytes, and the digest is written at offset
			// 6 + 16 + 8 = 30, filling the last 32 bytes.
			var Hash = DigestToByteArray256(SBSHA2.__Global.HashSHA256(Buffer, StartIndex, (uint)(Size - 32)));
            SBMove(Hash, 0, Buffer, StartIndex + 6 + KeyLen + IVLen, 32);

            Hash = null;
        }

        /// <summary>
        /// Keeps the creating provider, and stores the CloneArray of its FUniqueID as
        /// FOwnerUniqueID. CryptoProvider is dereferenced, so it must not be null.
        /// </summary>
        public TElCustomCryptoKey(TElCustomCryptoProvider CryptoProvider) : base()
		{
			FCryptoProvider = CryptoProvider;
			FOwnerUniqueID = CloneArray(CryptoProvider.FUniqueID);
		}

		/// <summary>
		/// The base version always throws code 88067; comparison works only in subclasses that
		/// override it.
		/// </summary>
		public virtual bool Equals(TElCustomCryptoKey Key, bool PublicOnly, TElCPParameters Params = null)
		{
			throw new EElCryptoProviderError(88067, "Unsupported operation");
		}

        public bool IsPublic => GetIsPublic();

        public bool IsSecret => GetIsSecret();

        public bool IsExportable => GetIsExportable();

        public bool IsValid => GetIsValid();

        public int Bits => GetBits();

        public int Algorithm => GetAlgorithm();

        public byte[] Value
		{
			get
			{
				return GetValue();
			}
			set
			{
				SetValue(value);
			}
		}

		public byte[] IV
		{
			get
			{
				return GetIV();
			}
			set
			{
				SetIV(value);
			}
		}

		public int Mode
		{
			get
			{
				return GetMode();
			}
			set
			{
				SetMode(value);
			}
		}

        public TElCustomCryptoProvider CryptoProvider => FCryptoProvider;

        public string KeyHandle => GetKeyHandle();
    }

    /// <summary>
    /// Parameter bag passed to provider calls; it adds no members to TElRelativeDistinguishedName.
    /// </summary>
    public class TElCPParameters : TElRelativeDistinguishedName
	{
		public TElCPParameters()
		{
		}
	}

	/// <summary>
	/// Raised by the manager, for example when unregistering the default provider. It can be caught
	/// as EElCryptoProviderError.
	/// </summary>
	public class EElCryptoProviderManagerError : EElCryptoProviderError
	{
		public EElCryptoProviderManagerError(int AErrorCode, string AMessage)
			: base(AErrorCode, AMessage)
		{
		}
	}

	/// <summary>
	/// Base error for provider failures. Every constructor forwards its code, format string and
	/// parameters unchanged to EZalreNoError.
	/// </summary>
	public class EElCryptoProviderError : EZalreNoError
	{
		public EElCryptoProviderError(string AMessage)
			: base(AMessage)
		{
		}

		public EElCryptoProviderError(int AErrorCode, string AMessage)
			: base(AErrorCode, AMessage)
		{
		}

		public EElCryptoProviderError(int AErrorCode, string AMessageFormat, string Param1)
			: base(AErrorCode, AMessageFormat, Param1)
		{
		}

		public EElCryptoProviderError(int AErrorCode, string AMessageFormat, int Param1)
			: base(AErrorCode, AMessageFormat, Param1)
		{
		}

		public EElCryptoProviderError(int AErrorCode, string AMessageFormat, int Param1, string Param2)
			: base(AErrorCode, AMessageFormat, Param1, Param2)
		{
		}

		public EElCryptoProviderError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, string Param1)
			: base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1)
		{
		}

		public EElCryptoProviderError(int AErrorCode, int ASupplErrorCode, string AMessageFormat, int Param1)
			: base(AErrorCode, ASupplErrorCode, AMessageFormat, Param1)
		{
		}
    }

    /// <summary>
    /// Non-key item held by a provider. FKeyContainer is never assigned here, so it stays null
    /// unless a subclass sets it. Storage and handles are left to subclasses.
    /// </summary>
    public abstract class TElCustomCryptoObject : TSBDisposableBase
	{
		protected internal byte[] FOwnerUniqueID;
		protected internal TElCustomCryptoProvider FCryptoProvider;
		protected internal TElCustomCryptoKeyContainer FKeyContainer;

		protected internal abstract string GetObjectHandle();

		public abstract void Reset();
		public abstract byte[] GetObjectProp(byte[] PropID, byte[] Default = null);
		public abstract void SetObjectProp(byte[] PropID, byte[] Value);
		public abstract byte[] GetObjectAttribute(byte[] AttrID, ref bool Protected, byte[] Default = null);
		public abstract void SetObjectAttribute(byte[] AttrID, byte[] AttrValue, bool Protected);
		public abstract byte[] GetData();
		public abstract void PutData(byte[] Data, int StartIndex, int Count);

		/// <summary>
		/// The object's type is stored as an ordinary object property under SB_OBJPROP_OBJECT_TYPE.
		/// An object without that property yields an empty array.
		/// </summary>
		protected internal byte[] GetObjectType()
		{
			byte[] __result = GetObjectProp((byte[])SB_OBJPROP_OBJECT_TYPE, EmptyArray());
			return __result;
		}

        public TElCustomCryptoObject(TElCustomCryptoProvider CryptoProvider) : base()
		{
			FCryptoProvider = CryptoProvider;
			FOwnerUniqueID = CloneArray(CryptoProvider.FUniqueID);
		}

        public TElCustomCryptoKeyContainer KeyContainer => FKeyContainer;

        public string ObjectHandle => GetObjectHandle();

        public byte[] ObjectType => GetObjectType();
    }
    /// <summary>
    /// Store for keys and objects addressed by string handles. CreateNew, Open and Close are
    /// protected internal, so they can be reached only from within the assembly or from subclasses.
    /// ListKeys and ListObjects also have overloads that take StartIndex and MaxCount.
    /// </summary>
    public abstract class TElCustomCryptoKeyContainer : TSBDisposableBase
	{
		protected internal TElCustomCryptoProvider FCryptoProvider;
		protected internal byte[] FOwnerUniqueID;

		protected internal abstract void CreateNew(bool Persistent, string ID, TSBKeyContainerAccessMode AccessMode, TElCPParameters Params = null);
		protected internal abstract void Open(string ID, TSBKeyContainerAccessMode AccessMode, bool ReadOnly, TElCPParameters Params = null);
		protected internal abstract void Close(TElCPParameters Params = null);
		public abstract TElCustomCryptoKey AcquireKey(string Handle, TElCPParameters Params = null);
		public abstract void ReleaseKey(ref TElCustomCryptoKey Key);
		public abstract string AddKey(TElCustomCryptoKey Key, TElCPParameters Params = null);
		public abstract void AddKeyPair(TElCustomCryptoKey PubKey, TElCustomCryptoKey PrivKey, ref string PubKeyHandle, ref string PrivKeyHandle, TElCPParameters Params = null);
		public abstract void RemoveKey(string Handle, TElCPParameters Params = null);
		public abstract void RemoveKey(TElCustomCryptoKey Key, TElCPParameters Params = null);
		public abstract string GenerateKey(int Algorithm, int Bits, TElCPParameters Params = null);
		public abstract void GenerateKeyPair(int Algorithm, int Bits, ref string PubKeyHandle, ref string PrivKeyHandle, TElCPParameters Params = null);
		public abstract int ListKeys(SBStringList.TElStringList HandleList, string AssociatedWithHandle, TElCPParameters Params = null);
		public abstract int ListKeys(SBStringList.TElStringList HandleList, string AssociatedWithHandle, int StartIndex, int MaxCount, TElCPParameters Params = null);
		public abstract TElCustomCryptoObject AcquireObject(string Handle, TElCPParameters Params = null);
		public abstract void ReleaseObject(ref TElCustomCryptoObject Obj);
		public abstract string AddObject(byte[] ObjectType, byte[] Data, int StartIndex, int Size, TElCPParameters Params = null);
		public abstract void RemoveObject(string Handle, TElCPParameters Params = null);
		public abstract void RemoveObject(TElCustomCryptoObject Obj, TElCPParameters Params = null);
		public abstract int ListObjects(SBStringList.TElStringList HandleList, byte[] ObjectType, string AssociatedWithHandle, TElCPParameters Params = null);
		public abstract int ListObjects(SBStringList.TElStringList HandleList, byte[] ObjectType, string AssociatedWithHandle, int StartIndex, int MaxCount, TElCPParameters Params = null);
		public abstract void Commit(TElCPParameters Params = null);

        /// <summary>
        /// Same ownership pattern as keys: the provider plus a CloneArray of its FUniqueID.
        /// </summary>
        public TElCustomCryptoKeyContainer(TElCustomCryptoProvider CryptoProvider) : base()
		{
			FCryptoProvider = CryptoProvider;
			FOwnerUniqueID = CloneArray(CryptoProvider.FUniqueID);
		}

        public TElCustomCryptoProvider CryptoProvider => FCryptoProvider;
    }

    /// <summary>
    /// The constructor assigns nothing, so FProvider stays null until a subclass sets it.
    /// </summary>
    public abstract class TElCustomCryptoContext : TSBDisposableBase
	{
		protected internal TElCustomCryptoProvider FProvider;

		protected internal abstract int GetAlgorithm();
		protected internal abstract int GetAlgorithmClass();
		protected internal abstract int GetKeySize();
		protected internal abstract int GetBlockSize();
		protected internal abstract int GetMode();
		protected internal abstract int GetPadding();
		protected internal abstract void SetPadding(int Value);

		public abstract byte[] GetContextProp(byte[] PropID, byte[] Default = null);
		public abstract void SetContextProp(byte[] PropID, byte[] Value);
		public abstract TElCustomCryptoContext Clone(TElCPParameters Params = null);
		public abstract long EstimateOutputSize(long InSize);

        protected TElCustomCryptoContext()
        {
        }

        public int Algorithm => GetAlgorithm();

        public TElCustomCryptoProvider CryptoProvider => FProvider;

        public int KeySize => GetKeySize();

        public int BlockSize => GetBlockSize();

        public int Mode => GetMode();

        public int Padding
		{
			get
			{
				return GetPadding();
			}
			set
			{
				SetPadding(value);
			}
		}

        public int AlgorithmClass => GetAlgorithmClass();
    }

	/// <summary>
	/// Abstract layer that only passes an optional options object through to
	/// TElCustomCryptoProvider.
	/// </summary>
	public abstract class TElBlackboxCryptoProvider : TElCustomCryptoProvider
	{
        protected TElBlackboxCryptoProvider() : base()
        {
        }

        protected TElBlackboxCryptoProvider(TElCustomCryptoProviderOptions Options) : base(Options)
        {
        }
    }

	/// <summary>
	/// Further abstract layer over TElBlackboxCryptoProvider, with the same two constructors.
	/// </summary>
	public abstract class TElExternalCryptoProvider : TElBlackboxCryptoProvider
	{
        protected TElExternalCryptoProvider() : base()
        {
        }

        protected TElExternalCryptoProvider(TElCustomCryptoProviderOptions Options) : base(Options)
        {
        }
    }

	public class EElCryptoKeyError : EElCryptoProviderError
	{
		public EElCryptoKeyError(int AErrorCode, string AMessage)
			: base(AErrorCode, AMessage)
		{
		}
	}

	public class EElCryptoProviderInvalidSignatureError : EElCryptoProviderError
	{
		public EElCryptoProviderInvalidSignatureError(string AMessage)
			: base(AMessage)
		{
		}
	}
}
