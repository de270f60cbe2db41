/*
 * Defines the abstract base that every crypto provider extends. It declares the key, object,
 * key-container, cipher, sign, verify and hash operations that subclasses must implement. It also
 * supplies shared plumbing: the options object, a random per-instance ID used to tell which keys
 * and objects belong to this provider, and creation and destruction events. It offers one-shot
 * Decrypt and Sign helpers that run an Init, Update, Final sequence on a context and always
 * release that context. Capability queries such as IsAlgorithmSupported report false by default,
 * and the property calls throw until a subclass overrides them.
 */
using System;
namespace SBCryptoProv {
	/// <summary>
	/// Provider base class. Subclasses implement the abstract Init/Update/Final triples, and the
	/// one-shot helpers below compose them. A context from any *Init call must be passed to
	/// ReleaseCryptoContext when done.
	/// </summary>
	public abstract class TElCustomCryptoProvider : SBBaseClasses.TSBControlBase
	{
		protected internal TElCustomCryptoProviderManager FCryptoProviderManager;
		/// <summary>
		/// Sixteen random bytes created in the constructor. OwnsObject matches the FOwnerUniqueID
		/// of keys, key containers and objects against this value to decide whether they belong to
		/// this instance.
		/// </summary>
		protected internal byte[] FUniqueID;
		/// <summary>
		/// Raised through DoCreateObject and DoDestroyObject with this provider as sender; when
		/// unassigned, those calls do nothing.
		/// </summary>
		protected internal TSBCryptoProviderObjectEvent FOnCreateObject;
		protected internal TSBCryptoProviderObjectEvent FOnDestroyObject;
		protected internal TElCustomCryptoProviderOptions FOptions;
		/// <summary>
		/// Set to true by both constructors; the Enabled property reads and writes it directly.
		/// </summary>
		protected internal bool FEnabled;
		public abstract int GetAlgorithmClass(int Algorithm);
		public abstract int GetAlgorithmClass(byte[] AlgOID, byte[] AlgParams);
		public abstract TElCustomCryptoKey CreateKey(int Algorithm, int Mode, TElCPParameters Params = null);
		public abstract TElCustomCryptoKey CreateKey(byte[] AlgOID, byte[] AlgParams, TElCPParameters Params = null);
		public abstract TElCustomCryptoKey CloneKey(TElCustomCryptoKey Key);
		public abstract void  ReleaseKey(ref TElCustomCryptoKey Key);
		public abstract void  DeleteKey(ref TElCustomCryptoKey Key);
		public abstract TElCustomCryptoKey DecryptKey(byte[] EncKey, int EncKeyStartIndex, int EncKeySize, byte[] EncKeyAlgOID, byte[] EncKeyAlgParams, TElCustomCryptoKey Key, byte[] KeyAlgOID, byte[] KeyAlgParams, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoObject CreateObject(TElCPParameters Params = null);
		public abstract void  ReleaseObject(ref TElCustomCryptoObject Obj);
		public abstract void  DeleteObject(ref TElCustomCryptoObject Obj);
		public abstract TElCustomCryptoKeyContainer CreateKeyContainer(bool Persistent, string ID, TSBKeyContainerAccessMode AccessMode, TElCPParameters Params = null);
		public abstract TElCustomCryptoKeyContainer OpenKeyContainer(string ID, TSBKeyContainerAccessMode AccessMode, bool ReadOnly, TElCPParameters Params = null);
		public abstract void  ReleaseKeyContainer(ref TElCustomCryptoKeyContainer KeyContainer);
		public abstract TElCustomCryptoContext EncryptInit(int Algorithm, int Mode, TElCustomCryptoKey Key, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext EncryptInit(byte[] AlgOID, byte[] AlgParams, int Mode, TElCustomCryptoKey Key, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext DecryptInit(int Algorithm, int Mode, TElCustomCryptoKey Key, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext DecryptInit(byte[] AlgOID, byte[] AlgParams, int Mode, TElCustomCryptoKey Key, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext SignInit(int Algorithm, TElCustomCryptoKey Key, bool Detached, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext VerifyInit(int Algorithm, TElCustomCryptoKey Key, byte[] SigBuffer, int SigStartIndex, int SigSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		/// <summary>
		/// In the one-shot helpers in this class, OutSize goes in as the space available from
		/// OutStartIndex and comes back as the number of bytes written; the Final calls below are
		/// used the same way.
		/// </summary>
		public abstract void  EncryptUpdate(TElCustomCryptoContext Context, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  DecryptUpdate(TElCustomCryptoContext Context, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  SignUpdate(TElCustomCryptoContext Context, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  VerifyUpdate(TElCustomCryptoContext Context, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  EncryptFinal(TElCustomCryptoContext Context, ref byte[] Buffer, int StartIndex, ref int Size, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  DecryptFinal(TElCustomCryptoContext Context, ref byte[] Buffer, int StartIndex, ref int Size, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  SignFinal(TElCustomCryptoContext Context, ref byte[] Buffer, int StartIndex, ref int Size, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract int VerifyFinal(TElCustomCryptoContext Context, ref byte[] Buffer, int StartIndex, ref int Size, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext HashInit(int Algorithm, TElCustomCryptoKey Key, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract TElCustomCryptoContext HashInit(byte[] AlgOID, byte[] AlgParams, TElCustomCryptoKey Key, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract byte[] HashFinal(TElCustomCryptoContext Context, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  HashUpdate(TElCustomCryptoContext Context, byte[] Buffer, int StartIndex, int Size, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null);
		public abstract void  ReleaseCryptoContext(ref TElCustomCryptoContext Context);
		protected internal void  DoCreateObject(object Obj)
		{
			if (FOnCreateObject != null)
			{
				FOnCreateObject(this, Obj);
			}
		}
		protected internal void  DoDestroyObject(object Obj)
		{
			if (FOnDestroyObject != null)
			{
				FOnDestroyObject(this, Obj);
			}
		}
		
		/// <summary>
		/// Factory hook the constructors call to build FOptions, so a subclass can return its own
		/// options type and it is in place before Assign and Init run.
		/// </summary>
		protected internal virtual TElCustomCryptoProviderOptions CreateOptions()
		{
			TElCustomCryptoProviderOptions result;
			result = new TElCustomCryptoProviderOptions();
			return result;
		}
		/// <summary>
		/// Builds the options, enables the provider, fills FUniqueID with 16 random bytes and then
		/// calls Init, so an overriding Init can already use FOptions and FUniqueID. Init is
		/// virtual and runs before a derived constructor's body.
		/// </summary>
		public TElCustomCryptoProvider() : base()
		{
			FOptions = CreateOptions();
			FEnabled = true;
			SBUtils.__Global.SetLength(ref FUniqueID, 16);
			SBRandom.__Global.SBRndGenerate(FUniqueID, 0, FUniqueID != null ? FUniqueID.Length : 0);
			Init();
			cok = false;
		}
		public TElCustomCryptoProvider(TElCustomCryptoProviderOptions Options) : base()
		{
			FOptions = CreateOptions();
			// Copies the caller's settings into the object made by CreateOptions, so the provider
			// keeps its own options instance rather than the one passed in.
			FOptions.Assign(Options);
			FEnabled = true;
			SBUtils.__Global.SetLength(ref FUniqueID, 16);
			SBRandom.__Global.SBRndGenerate(FUniqueID, 0, FUniqueID != null ? FUniqueID.Length : 0);
			Init();
			cok = false;
		}
		public override void  Destroy()
		{
			// Deinit runs before the options are freed, so a subclass cleanup can still read
			// FOptions.
			Deinit();
			// FreeAndNil takes a ref object, so the field goes through an object local and is cast
			// back afterward.
			object options = FOptions;
			SBUtils.__Global.FreeAndNil(ref options);
			FOptions = options as TElCustomCryptoProviderOptions;
			base.Destroy();
		}
		public virtual void  Init()
		{
		}
		public virtual void  Deinit()
		{
		}
		/// <summary>
		/// Default has no way to copy a provider and throws error 88086; subclasses that support
		/// cloning must override.
		/// </summary>
		public virtual TElCustomCryptoProvider Clone()
		{
			throw new EElCryptoProviderError(88086, "Failed to instantiate the type");
		}
		/// <summary>
		/// Both overloads report no support unless overridden, so callers that ask first will skip
		/// a provider that does not override them.
		/// </summary>
		public virtual bool IsAlgorithmSupported(int Algorithm, int Mode)
		{
			bool result;
			result = false;
			return result;
		}
		public virtual bool IsAlgorithmSupported(byte[] AlgOID, byte[] AlgParams, int Mode)
		{
			bool result;
			result = false;
			return result;
		}
		public virtual bool IsOperationSupported(int Operation, int Algorithm, int Mode, TElCustomCryptoKey Key, TElCPParameters Params)
		{
			bool result;
			result = false;
			return result;
		}
		public virtual bool IsOperationSupported(int Operation, byte[] AlgOID, byte[] AlgParams, int Mode, TElCustomCryptoKey Key, TElCPParameters Params)
		{
			bool result;
			result = false;
			return result;
		}
		/// <summary>
		/// Throws 88081 with the numeric algorithm in the message; the OID overload below formats
		/// the OID as text instead.
		/// </summary>
		public virtual byte[] GetAlgorithmProperty(int Algorithm, int Mode, byte[] PropID)
		{
			throw new EElCryptoProviderError(88081, "Unsupported algorithm ({0})", Algorithm);
		}
		public virtual byte[] GetAlgorithmProperty(byte[] AlgOID, byte[] AlgParams, int Mode, byte[] PropID)
		{
			throw new EElCryptoProviderError(88081, "Unsupported algorithm ({0})", SBStrUtils.__Global.OIDToStr(AlgOID));
		}
		/// <summary>
		/// Throws 88082 for every property ID unless overridden, with the ID rendered by
		/// BinaryToString.
		/// </summary>
		public virtual void  SetProviderProp(byte[] PropID, byte[] Value)
		{
			throw new EElCryptoProviderError(88082, "Unsupported property ({0})", SBUtils.__Global.BinaryToString(PropID));
		}
		/// <summary>
		/// One-shot decryption. A null OutBuffer is a size query: OutSize gets the context's
		/// estimate for InSize and nothing is decrypted. Otherwise OutSize is the capacity, and on
		/// return it is the total written by Update plus Final.
		/// </summary>
		public virtual void  Decrypt(int Algorithm, int Mode, TElCustomCryptoKey Key, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null)
		{
			TElCustomCryptoContext ctx = DecryptInit(Algorithm, Mode, Key, Params);
			try
			{
				if (OutBuffer == null)
				{
					OutSize = (int) ctx.EstimateOutputSize(InSize);
				}
				else
				{
					int position = OutStartIndex;
					// moveCount starts as the full capacity and comes back from DecryptUpdate as
					// the bytes it wrote. Example: capacity 100, Update writes 96, Final gets
					// index +96 and room 4, writes 4, and OutSize returns 4+96=100.
					var moveCount = OutSize;
					DecryptUpdate(ctx, InBuffer, InStartIndex, InSize, ref OutBuffer, position, ref moveCount, Params);
					position = position + moveCount;
					OutSize = OutSize - moveCount;
					// Final writes right after the Update output, into only the space Update left.
					DecryptFinal(ctx, ref OutBuffer, position, ref OutSize, Params);
					OutSize = OutSize + moveCount;
				}
			}
			finally
			{
				// Runs on success, on the size query and on exceptions, so the context from
				// DecryptInit is released on every path.
				ReleaseCryptoContext(ref ctx);
			}
		}
		/// <summary>
		/// Same flow as the numeric overload above, but the algorithm comes from an OID and its
		/// parameters.
		/// </summary>
		public virtual void  Decrypt(byte[] AlgOID, byte[] AlgParams, int Mode, TElCustomCryptoKey Key, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null)
		{
			TElCustomCryptoContext ctx = DecryptInit(AlgOID, AlgParams, Mode, Key, Params);
			try
			{
				if (OutBuffer == null)
				{
					OutSize = (int) ctx.EstimateOutputSize(InSize);
				}
				else
				{
					int position = OutStartIndex;
					var moveCount = OutSize;
					DecryptUpdate(ctx, InBuffer, InStartIndex, InSize, ref OutBuffer, position, ref moveCount, Params);
					position = position + moveCount;
					OutSize = OutSize - moveCount;
					DecryptFinal(ctx, ref OutBuffer, position, ref OutSize, Params);
					OutSize = OutSize + moveCount;
				}
			}
			finally
			{
				ReleaseCryptoContext(ref ctx);
			}
		}
		/// <summary>
		/// One-shot signing with the same size-query and Update/Final split as Decrypt; Detached is
		/// passed only to SignInit. A context from SignInit is released in every case.
		/// </summary>
		public virtual void  Sign(int Algorithm, TElCustomCryptoKey Key, bool Detached, byte[] InBuffer, int InStartIndex, int InSize, ref byte[] OutBuffer, int OutStartIndex, ref int OutSize, TElCPParameters Params = null, SBTypes.TSBProgressFunc ProgressFunc = null, object ProgressData = null)
		{
			TElCustomCryptoContext ctx = SignInit(Algorithm, Key, Detached, Params);
			try
			{
				if (OutBuffer == null)
				{
					OutSize = (int) ctx.EstimateOutputSize(InSize);
				}
				else
				{
					int position = OutStartIndex;
					var moveCount = OutSize;
					SignUpdate(ctx, InBuffer, InStartIndex, InSize, ref OutBuffer, position, ref moveCount, Params);
					position = position + moveCount;
					OutSize = OutSize - moveCount;
					SignFinal(ctx, ref OutBuffer, position, ref OutSize, Params);
					OutSize = OutSize + moveCount;
				}
			}
			finally
			{
				ReleaseCryptoContext(ref ctx);
			}
		}
		/// <summary>
		/// True only when Obj is a key, key container or crypto object whose FOwnerUniqueID
		/// compares equal (CompareArrays returns 0) to this provider's FUniqueID; any other type,
		/// or a different ID, gives false.
		/// </summary>
		public virtual bool OwnsObject(object Obj)
		{
			bool result;
			result = (Obj is TElCustomCryptoKey && SBUtils.__Global.CompareArrays((Obj as TElCustomCryptoKey).FOwnerUniqueID, FUniqueID) == 0) || (Obj is TElCustomCryptoKeyContainer && SBUtils.__Global.CompareArrays((Obj as TElCustomCryptoKeyContainer).FOwnerUniqueID, FUniqueID) == 0) || (Obj is TElCustomCryptoObject && SBUtils.__Global.CompareArrays((Obj as TElCustomCryptoObject).FOwnerUniqueID, FUniqueID) == 0);
			return result;
		}
		public TElCustomCryptoProviderOptions Options
		{
			get
			{
				return FOptions;
			}
		}
		public bool Enabled
		{
			get
			{
				return FEnabled;
			}
			set
			{
				FEnabled = value;
			}
		}
		/// <summary>
		/// Write-only: the manager reference is stored in FCryptoProviderManager and cannot be read
		/// back through this property.
		/// </summary>
		public TElCustomCryptoProviderManager CryptoProviderManager
		{
			set
			{
				FCryptoProviderManager = value;
			}
		}
	}
	
}
