/*
 * Base key material for public-key algorithms. It holds a provider key object, FCryptoKey, and
 * stores platform values such as the certificate context, PINs, PKCS#11 handles and the CNG handle
 * in it as key properties. The base versions of generation, loading, saving, parameter handling,
 * cloning and comparison throw "Unsupported operation", so algorithm subclasses must override
 * them. The array and stream save helpers call the indexed SavePublic/SaveSecret twice: once to
 * learn the size, once to fill the buffer. The async state fields are written by the working
 * thread's terminate callback and polled by EndGenerate.
 */
using System;
using System.IO;
using SBTypes;
using SBUtils;
using SBConstants;
using SBAlgorithmIdentifier;
using SBX509;
using SBStrUtils;
using SBASN1;
using SBASN1Tree;
using SBASN1Utils;
using SBEncoding;
using SBSS7AlgIDs;
using SBPEM;
using SBLDAPUtils;
using SBCryptoProv;
using SBMessages;
using SBStreams;
using SBSignatures;
using SBRDN;
using SBRandom;
using SBSymmetricCrypto;
using SBCustomCrypto;
using SBMath;
using SBGDI;
using SBGraphics;
using SBMD;
using SBSHA;
using SBKeyUsage;
using SBSHA1;
using SBSHA3;
using SBSHA2;
using SBECC;
using SBHMAC;
using SBBN;
using SBPrivateKeyInfo;
using SBPublicKeyInfo;
using SBDiffieHellman;
using SBRSA;
using SBRSAParameters;
using SBDH;
using SBDSA;
using SBThreading;
using SBPGP;
using SBConstants;
using ElHashTable;
using SBCryptoProvBase;
using SBECCMul;
using SBCryptoProvUtils;
using SBTwofish;
using SBPKCS11;
using SBTunnelCommon;
using SBGF2m;
using SBLDAPCommon;
using SBLDAP;
using SBECCCustom;
using SBPFXKeyStorage;
using SBPFX;
using SBPGPKeyring;
using SBPGPCommon;
using SBPKCS5;
using SBCAPI;
using SBCSP;
using SBStrUtils;
using SBHashFunction;
using SBKeyUsage;
using SBRSASSAPKCS15;
using SBRSAPSS;
using SBRandomCarry;

namespace SBPublicKeyCrypto
{
	[PopulateAsyncMethods(true)]
	public class TElPublicKeyMaterial : SBCustomCrypto.TElKeyMaterial
	{
		/// <summary>
		/// While set, Generate returns at once and EndGenerate is allowed to wait; EndGenerate
		/// clears it.
		/// </summary>
		protected internal bool FBusy;
		
		/// <summary>
		/// Only the two-argument constructor assigns this, and it stores the manager as passed,
		/// which can be null.
		/// </summary>
		protected internal SBCryptoProv.TElCustomCryptoProviderManager FProviderManager;
		/// <summary>
		/// Starts as ksfRaw and changes only through the write-only StoreFormat property; nothing
		/// in this class reads it.
		/// </summary>
		protected internal TSBKeyStoreFormat FStoreFormat;
		
		/// <summary>
		/// Set only at the end of OnThreadTerminate, after the result fields are stored, so
		/// EndGenerate never reads a stale success flag.
		/// </summary>
		protected internal bool FAsyncOperationFinished;

		protected internal bool FAsyncOperationSucceeded;
		/// <summary>
		/// Copied from the worker thread's ErrorMessage; the constructors start it as an empty
		/// string.
		/// </summary>
		protected internal string FAsyncOperationError;
		protected internal TSBAsyncOperationFinishedEvent FOnAsyncOperationFinished;
		/// <summary>
		/// OnThreadTerminate reads this as a TElPublicKeyMaterialWorkingThread, then sets it back
		/// to null.
		/// </summary>
		protected internal TElThread FWorkingThread;
		/// <summary>
		/// Skips leading tab, LF, CR and space bytes inside Buffer[Start, Start+Size), then checks
		/// whether the five-dash marker starts there. With a marker of L bytes, at least one byte
		/// must follow it: Start 0, Size 20 and two spaces gives I = 2, and it needs 2+L &lt; 20.
		/// </summary>
		protected internal bool IsPEM(byte[] Buffer, int Start, int Size)
		{
			int I = Start;
			while ((I < Start+Size) && ((Buffer[I] == 9 ) || (Buffer[I] == 10) || (Buffer[I] == 13) || (Buffer[I] == 32)))
				I++;
			bool result = I+SBUtils.__Global.ConstLength(SBConstants.__Global.FiveDashesByteArray) < Start + Size && SBUtils.__Global.CompareMem(SBConstants.__Global.FiveDashesByteArray, 0, Buffer, I, SBUtils.__Global.ConstLength(SBConstants.__Global.FiveDashesByteArray));
			return result;
		}
		
		/// <summary>
		/// Generate calls this synchronously, so subclasses must override it to produce a key of
		/// the requested bit size.
		/// </summary>
		protected internal virtual void InternalGenerate(int Bits)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		/// <summary>
		/// Records the thread's outcome, raises the finished event with the success flag, and only
		/// then marks the operation finished.
		/// </summary>
		protected internal void OnThreadTerminate(object Sender)
		{
			FAsyncOperationSucceeded = (FWorkingThread as TElPublicKeyMaterialWorkingThread).Success;
			FAsyncOperationError = (FWorkingThread as TElPublicKeyMaterialWorkingThread).ErrorMessage;
			if (FOnAsyncOperationFinished != null)
				FOnAsyncOperationFinished(this, FAsyncOperationSucceeded);
			FAsyncOperationFinished = true;
			FWorkingThread = null;
		}
		
		/// <summary>
		/// Turns the pointer into a byte buffer and stores it as the WIN32 certificate-context
		/// property; FCryptoKey must already exist.
		/// </summary>
		protected internal void SetCertHandle(IntPtr Value)
		{
			byte[] ValueBuff = SBCryptoProvUtils.__Global.GetBufferFromPointer(Value);
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_CERTCONTEXT, ValueBuff);
		}
		
		/// <summary>
		/// The PIN is kept as UTF-8 bytes. An unset property returns the empty-array default, which
		/// decodes to a string here.
		/// </summary>
		protected internal string GetKeyExchangePIN()
		{
			string result = SBStrUtils.__Global.UTF8ToStr((byte[])FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_KEYEXCHANGEPIN, SBUtils.__Global.EmptyArray()));
			return result;
		}
		
		protected internal void SetKeyExchangePIN(string Value)
		{
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_KEYEXCHANGEPIN, SBStrUtils.__Global.StrToUTF8(Value));
		}
		
		protected internal string GetSignaturePIN()
		{
			string result = SBStrUtils.__Global.UTF8ToStr((byte[])FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_SIGNATUREPIN, SBUtils.__Global.EmptyArray()));
			return result;
		}
		
		protected internal void SetSignaturePIN(string Value)
		{
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_SIGNATUREPIN, SBStrUtils.__Global.StrToUTF8(Value));
		}
		
		/// <summary>
		/// The 32-bit PKCS#11 handle is widened into the same 64-bit buffer form used for the CNG
		/// handle.
		/// </summary>
		protected internal void SetKeyHandle(uint Value)
		{
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_PKCS11_KEY_HANDLE, SBCryptoProvUtils.__Global.GetBufferFromInt64(Value));
		}
		
		protected internal void SetPublicKeyHandle(uint Value)
		{
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_PKCS11_PUBKEY_HANDLE, SBCryptoProvUtils.__Global.GetBufferFromInt64(Value));
		}
		
		protected internal void SetSessionHandle(uint Value)
		{
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_PKCS11_SESSION_HANDLE, SBCryptoProvUtils.__Global.GetBufferFromInt64(Value));
		}
		
		/// <summary>
		/// Reads the 64-bit value at offset 0 of the stored property buffer; the empty array is the
		/// default when the property is absent.
		/// </summary>
		protected internal IntPtr GetCNGKeyHandle()
		{
			IntPtr result = (IntPtr)SBCryptoProvUtils.__Global.GetInt64PropFromBuffer(FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_CNG_KEY_HANDLE, SBUtils.__Global.EmptyArray()), 0);
			return result;
		}
		
		protected internal void SetCNGKeyHandle(IntPtr Value)
		{
			// The handle is stored as a full 64-bit value.
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_CNG_KEY_HANDLE, SBCryptoProvUtils.__Global.GetBufferFromInt64(Value.ToInt64()));
		}

		/// <summary>
		/// The base reports invalid, since it holds no key data of its own; subclasses override
		/// this.
		/// </summary>
		protected internal override bool GetValid()
		{
			bool result = false;
			return result;
		}
		
		/// <summary>
		/// With no key object this returns false instead of failing; GetIsSecretKey and
		/// GetExportable behave the same way.
		/// </summary>
		protected internal bool GetIsPublicKey()
		{
			bool result;
			if (FCryptoKey != null)
				result = FCryptoKey.IsPublic;
			else
				result = false;
			return result;
		}
		
		protected internal bool GetIsSecretKey()
		{
			bool result;
			if (FCryptoKey != null)
				result = FCryptoKey.IsSecret;
			else
				result = false;
			return result;
		}
		
		protected internal override bool GetExportable()
		{
			bool result;
			if (FCryptoKey != null)
				result = FCryptoKey.IsExportable;
			else
				result = false;
			return result;
		}
		
		/// <summary>
		/// A null provider falls back to the default manager's default provider; FProviderManager
		/// keeps its null default.
		/// </summary>
		public TElPublicKeyMaterial(SBCryptoProv.TElCustomCryptoProvider Prov) : base()
		{
			if (Prov == null)
				Prov = SBCryptoProvManager.__Global.DefaultCryptoProviderManager().DefaultCryptoProvider;
			FProvider = Prov;
			FCryptoKey = null;
			FBusy = false;
			FAsyncOperationFinished = false;
			FAsyncOperationSucceeded = false;
			FOnAsyncOperationFinished = null;
			FAsyncOperationError = "";
			FWorkingThread = null;
			FStoreFormat = TSBKeyStoreFormat.ksfRaw;
		}
		
		/// <summary>
		/// The manager is consulted only when Prov is null, and then it too falls back to the
		/// default manager.
		/// </summary>
		public TElPublicKeyMaterial(SBCryptoProv.TElCustomCryptoProviderManager Manager, SBCryptoProv.TElCustomCryptoProvider Prov) : base()
		{
			if (Prov == null)
			{
				if (Manager == null)
					Manager = SBCryptoProvManager.__Global.DefaultCryptoProviderManager();
				Prov = Manager.DefaultCryptoProvider;
			}
			FProvider = Prov;
			FProviderManager = Manager;
			FCryptoKey = null;
			FBusy = false;
			FAsyncOperationFinished = false;
			FAsyncOperationSucceeded = false;
			FOnAsyncOperationFinished = null;
			FAsyncOperationError = "";
			FWorkingThread = null;
			FStoreFormat = TSBKeyStoreFormat.ksfRaw;
		}
		
		/// <summary>
		/// The key is released through the provider before the provider reference is dropped,
		/// because ReleaseKey needs FProvider.
		/// </summary>
		public override void Destroy()
		{
			if (FCryptoKey != null)
				FProvider.ReleaseKey(ref FCryptoKey);
			FProvider = null;
			FProviderManager = null;
			FWorkingThread = null;
			base.Destroy();
		}
		
		/// <summary>
		/// A call made while FBusy is set is ignored silently rather than rejected.
		/// </summary>
		public override void Generate(int Bits)
		{
			if (FBusy)
				return;
			InternalGenerate(Bits);
		}
		
		public virtual void LoadPublic(byte[] Buffer, int Index, int Size)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		public virtual void LoadSecret(byte[] Buffer, int Index, int Size)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		public virtual void SavePublic(ref byte[] Buffer, int Index, ref int Size)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}

		
		/// <summary>
		/// In the first pass the buffer is null and Size is 0, so the override reports the size it
		/// needs; the buffer is then sized and filled. The last SetLength trims to the size the
		/// second pass reports, for example 300 allocated but 294 written gives 294 bytes.
		/// </summary>
		public byte[] SavePublic()
		{
			int Size = 0;
			byte[] Result = null;
			SavePublic(ref Result, 0, ref Size);
            SBUtils.__Global.SetLength(ref Result, Size);
			SavePublic(ref Result, 0, ref Size);
            SBUtils.__Global.SetLength(ref Result, Size);
			return Result;
		}
		
		/// <summary>
		/// Same two-pass sizing; only Size bytes from the second pass are written, then the buffer
		/// is released.
		/// </summary>
		public virtual void SavePublic(System.IO.Stream Stream)
		{
			int Size = 0;
			byte[] Buffer = null;
			SavePublic(ref Buffer, 0, ref Size);
            SBUtils.__Global.SetLength(ref Buffer, Size);
			SavePublic(ref Buffer, 0, ref Size);
			Stream.Write(Buffer, 0, Size);
			SBUtils.__Global.ReleaseArray(ref Buffer);
		}
		
		public virtual void SaveSecret(ref byte[] Buffer, int Index, ref int Size)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		public byte[] SaveSecret()
		{
			int Size = 0;
			byte[] Result = null;
			SaveSecret(ref Result, 0, ref Size);
            SBUtils.__Global.SetLength(ref Result, Size);
			SaveSecret(ref Result, 0, ref Size);
            SBUtils.__Global.SetLength(ref Result, Size);
			return Result;
		}
		
		public virtual void SaveSecret(System.IO.Stream Stream)
		{
			int Size = 0;
			byte[] Buffer = null;
			SaveSecret(ref Buffer, 0, ref Size);
            SBUtils.__Global.SetLength(ref Buffer, Size);
			SaveSecret(ref Buffer, 0, ref Size);
			Stream.Write(Buffer, 0, Size);
			// Unlike the public variant, the secret buffer is released with the extra true
			// argument.
			SBUtils.__Global.ReleaseArray(ref Buffer, true);
		}
		
		public virtual void LoadParameters(SBAlgorithmIdentifier.TElAlgorithmIdentifier AlgorithmIdentifier)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		public virtual void SaveParameters(SBAlgorithmIdentifier.TElAlgorithmIdentifier AlgorithmIdentifier)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		/// <summary>
		/// Saves the secret form whenever the key object reports a secret part; otherwise it saves
		/// the public form.
		/// </summary>
		public override void Save(System.IO.Stream Stream)
		{
			if (this.SecretKey)
				SaveSecret(Stream);
			else
				SavePublic(Stream);
		}
		
		public override SBCustomCrypto.TElKeyMaterial Clone()
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		public override bool Equals(SBCustomCrypto.TElKeyMaterial Source, bool PublicOnly)
		{
			throw new EElPublicKeyCryptoError("Unsupported operation");
		}
		
		/// <summary>
		/// Empty hooks for subclasses; Clear calls the public hook first, then the secret one.
		/// </summary>
		public virtual void ClearSecret()
		{
			
		}
		
		public virtual void ClearPublic()
		{
			
		}
		
		public void Clear()
		{
			ClearPublic();
			ClearSecret();
		}
		
		/// <summary>
		/// Throws if nothing is pending, then waits in 50 ms sleeps until OnThreadTerminate sets
		/// the finished flag. FBusy is cleared before success is checked, so a failed run still
		/// allows a new Generate. The finished flag is not reset here.
		/// </summary>
		public void EndGenerate()
		{
			if (!FBusy)
				throw new EElPublicKeyCryptoError("No async operation pending");
			while (!FAsyncOperationFinished)
				SBThreading.__Global.Sleep(50);
			FBusy = false;
			if (!FAsyncOperationSucceeded)
				throw new EElPublicKeyCryptoError("Async operation failed");
		}
		
		public bool PublicKey
		{
			get
			{
				return this.GetIsPublicKey();
			}
		}
		
		public bool SecretKey
		{
			get
			{
				return this.GetIsSecretKey();
			}
		}
		
		/// <summary>
		/// Write-only; the value goes straight into the key's properties through SetCertHandle.
		/// </summary>
		public IntPtr CertHandle
		{
			set
			{
				SetCertHandle(value);
			}
		}
		
		public string KeyExchangePIN
		{
			get
			{
				return GetKeyExchangePIN();
			}
			set
			{
				SetKeyExchangePIN(value);
			}
		}
		
		public string SignaturePIN
		{
			get
			{
				return GetSignaturePIN();
			}
			set
			{
				SetSignaturePIN(value);
			}
		}
		
		public uint KeyHandle
		{
			set
			{
				SetKeyHandle(value);
			}
		}
		
		public uint PublicKeyHandle
		{
			set
			{
				SetPublicKeyHandle(value);
			}
		}
		
		public uint SessionHandle
		{
			set
			{
				SetSessionHandle(value);
			}
		}
		
		public IntPtr CNGKeyHandle
		{
			get
			{
				return GetCNGKeyHandle();
			}
			set
			{
				SetCNGKeyHandle(value);
			}
		}
		
		/// <summary>
		/// Write-only; sets FStoreFormat directly with no validation.
		/// </summary>
		public TSBKeyStoreFormat StoreFormat
		{
			set
			{
				FStoreFormat = value;
			}
		}
		
		/// <summary>
		/// Single shared instance created by the static constructor; the protected constructor
		/// leaves further instances only to derived types.
		/// </summary>
		public class MetaClass
		{
			public readonly static MetaClass Instance;
			protected MetaClass()
			{
			}
			static MetaClass()
			{
				Instance = new MetaClass();
			}
		}
	}
}
