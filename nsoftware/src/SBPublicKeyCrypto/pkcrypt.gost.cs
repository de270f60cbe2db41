/*
 * Signs, verifies and, for TElGOST2001PublicKeyCrypto, encrypts and decrypts by handing each
 * operation to a crypto provider context kept in FContext. Each operation runs as Init, any number
 * of Update calls, then Final. Init checks the key material, builds parameters through
 * AdjustContextProps and opens FContext on a provider chosen for the operation. Update and Final
 * ask the provider for its output size, grow FSpool and append the output. Final then writes the
 * spool out and releases the context. Each nested MetaClass singleton decides which algorithm
 * codes a class accepts and builds instances for the framework.
 */
using SBCryptoProv;
using SBMath;
using System.Runtime.CompilerServices;
using SBConstants;
using System.Numerics;
using SBMD;
using SBUtils;
using SBTypes;
using SBX509;
using SBRDN;
using SBTSPCommon;
using SBPKCS10;
using SBCMSSignerInfo;
namespace SBPublicKeyCrypto {
#region Global
#region Global

//
// TElGOST94PublicKeyCrypto
//
[PopulateAsyncMethods(true)]
public class TElGOST94PublicKeyCrypto : TElPublicKeyCrypto
{
	/// <summary>
	/// Collects provider output across the Update and Final calls of one operation. Each Init
	/// resets it to length zero, and Final writes all of it out at once.
	/// </summary>
	protected internal byte[] FSpool;
	protected internal override void AdjustContextProps(TElCPParameters Params)
	{
		base.AdjustContextProps(Params);
		// Passes the hash algorithm to the provider as the OID of FHashAlg. Every constructor sets
		// FHashAlg to 28940.
		Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_HASH_ALGORITHM, SBConstants.__Global.GetOIDByHashAlgorithm(FHashAlg), 0);
	}
	protected internal override void SignInit(bool Detached)
	{
		if (FKeyMaterial == null) throw new EElPublicKeyCryptoError("Bad key material");
		// Drops output left over from an earlier operation, so this operation's Final emits only
		// its own bytes.
		SBUtils.__Global.SetLength(ref FSpool, 0);

		TElCPParameters Params = new TElCPParameters();

		try
		{
			AdjustContextProps(Params);
			TSBPublicKeyOperation Operation;
			if (Detached) Operation = TSBPublicKeyOperation.pkoSignDetached;
			else Operation = TSBPublicKeyOperation.pkoSign;
			// Picks a provider able to do this operation for algorithm code 29700 with these
			// parameters and keeps the context it opens. Every later Update and Final call reads
			// FContext, so Init must run first.
			FContext = GetSuitableCryptoProvider(Operation, 29700, Params).SignInit(29700, FKeyMaterial.FCryptoKey, 
				Detached, Params, null, null);
		}
		finally
		{
			// FreeAndNil takes an object by reference, so Params goes through a local of type
			// object and is cast back. The finally block frees Params even when choosing the
			// provider throws.
			object ParamsObj = Params;
			SBUtils.__Global.FreeAndNil(ref ParamsObj);
			Params = (TElCPParameters)ParamsObj;
		}
	}
	protected internal override void SignUpdate(byte[] Buffer, int Index, int Size)
	{
		int OldLen, OutSize;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		// The first call passes no buffer and an OutSize of 0, so the provider only reports in
		// OutSize how many bytes this chunk will produce.
		Provider.SignUpdate(FContext, Buffer, Index, Size, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		// Reserves room after the existing output, and the second call writes at offset OldLen.
		// Example: with 10 bytes already spooled and 64 reported, the spool grows to 74 and the
		// new bytes start at index 10.
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.SignUpdate(FContext, Buffer, Index, Size, ref FSpool, OldLen, ref OutSize, null, null, null);
		// Cuts the spool to OldLen plus the count the second call reports, which drops any
		// reserved space that went unused.
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
	}
	protected internal override void SignFinal()
	{
		int OldLen, OutSize;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.SignFinal(FContext, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.SignFinal(FContext, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);

		// Signature bytes reach the output only here. Update calls only add them to the spool.
		WriteToOutput(FSpool, 0, (FSpool == null) ? 0 : FSpool.Length);
		// Releasing the context ends the operation, so another Init is needed before any further
		// Update or Final.
		FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
	}
	protected internal override void VerifyInit(bool Detached, byte[] Signature, int Index, int SigSize)
	{
		if (FKeyMaterial == null) throw new EElPublicKeyCryptoError("Bad key material");
		// Verification needs the public part of the key.
		if (FKeyMaterial.PublicKey != true) throw new EElPublicKeyCryptoError("Bad key material");
		SBUtils.__Global.SetLength(ref FSpool, 0);

		TElCPParameters Params = new TElCPParameters();

		try
		{
			AdjustContextProps(Params);
			TSBPublicKeyOperation Operation;
			if (Detached) Operation = TSBPublicKeyOperation.pkoVerifyDetached;
			else Operation = TSBPublicKeyOperation.pkoVerify;
			// Hands the signature slice to the provider at Init, so later Update calls carry only
			// the signed data.
			FContext = GetSuitableCryptoProvider(Operation, 29700, Params).VerifyInit(29700, FKeyMaterial.FCryptoKey, 
				Signature, Index, SigSize, Params, null, null);
		}
		finally
		{
			object ParamsObj = Params;
			SBUtils.__Global.FreeAndNil(ref ParamsObj);
			Params = (TElCPParameters)ParamsObj;
		}
	}
	protected internal override void VerifyUpdate(byte[] Buffer, int Index, int Size)
	{
		int OldLen, OutSize;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.VerifyUpdate(FContext, Buffer, Index, Size, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.VerifyUpdate(FContext, Buffer, Index, Size, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
	}
	protected internal override TSBPublicKeyVerificationResult VerifyFinal()
	{
		int OutSize, OldLen, VerifyRes;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.VerifyFinal(FContext, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		// Only the second call's return value is kept as the verdict. The return value of the size
		// query is ignored.
		VerifyRes = Provider.VerifyFinal(FContext, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);

		TSBPublicKeyVerificationResult Result;
		// Maps provider codes to results: 0 means success, 1 an invalid signature, 2 a key that
		// was not found, and any other code a general failure.
		switch (VerifyRes)
		{
			case 0:
				Result = TSBPublicKeyVerificationResult.pkvrSuccess;
				break;
			case 1:
				Result = TSBPublicKeyVerificationResult.pkvrInvalidSignature;
				break;
			case 2:
				Result = TSBPublicKeyVerificationResult.pkvrKeyNotFound;
				break;
			default:
				Result = TSBPublicKeyVerificationResult.pkvrFailure;
				break;
		}
		// The context is released after the result has been mapped, so a new VerifyInit is needed
		// to verify again.
		FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
		return Result;
	}
	/// <summary>
	/// Reports encryption as unavailable. This class supplies only the signing and verifying steps.
	/// </summary>
	protected internal override bool GetSupportsEncryption()
	{
		bool Res;
		Res = false;
		return Res;
	}
	protected internal override bool GetSupportsSigning()
	{
		bool Res;
		Res = true;
		return Res;
	}
	/// <summary>
	/// While an operation is running (FBusy), the call returns without any effect, so the key
	/// cannot change partway through an operation. Otherwise it accepts only TElGOST94KeyMaterial
	/// and throws for any other type.
	/// </summary>
	protected internal override void SetKeyMaterial(TElPublicKeyMaterial Material)
	{
		if (FBusy)
			return;
		if (!(Material is TElGOST94KeyMaterial))
			throw new EElPublicKeyCryptoError("Invalid key material type");
		FKeyMaterial = Material;
	}
	/// <summary>
	/// Rejects any algorithm code outside the set that csr accepts (25, 29700 and 23), then fixes
	/// the hash algorithm to 28940.
	/// </summary>
	public TElGOST94PublicKeyCrypto(int Alg, TElCustomCryptoProvider CryptoProvider = null) : base(CryptoProvider)
	{
		if (!TElGOST94PublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(Alg)) throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
		FHashAlg = 28940;
	}
	/// <summary>
	/// Uses algorithm code 23 when no code is given.
	/// </summary>
	public TElGOST94PublicKeyCrypto(TElCustomCryptoProvider CryptoProvider) : this(23, CryptoProvider)
	{
	}
	/// <summary>
	/// Takes the algorithm as an OID, which the metaclass converts to a code before checking it.
	/// </summary>
	public TElGOST94PublicKeyCrypto(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider)
	{
		if (!TElGOST94PublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(OID)) throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
		FHashAlg = 28940;
	}
	public TElGOST94PublicKeyCrypto(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider)
	{
		if (!TElGOST94PublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(Alg)) throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
		FHashAlg = 28940;
	}
	/// <summary>
	/// Chains to the provider-only constructor, so the algorithm code defaults to 23.
	/// </summary>
	public TElGOST94PublicKeyCrypto(TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : this(CryptoProvider)
	{
	}
	public override void Destroy()
	{
		base.Destroy();
	}
	/// <summary>
	/// Accepts exactly the codes 25, 29700 and 23. The metaclass argument is not consulted.
	/// </summary>
	protected internal static bool csr(TElPublicKeyCrypto.MetaClass a, int Alg)
	{
		bool result = Alg == 25 ||
			Alg == 29700 ||
			Alg == 23;
		return result;
	}
	/// <summary>
	/// Converts the OID to an algorithm code and checks it through the metaclass's integer
	/// overload, so the OID form and the code form accept the same set.
	/// </summary>
	protected internal static bool csr(TElPublicKeyCrypto.MetaClass a, byte[] OID)
	{
		bool result = a.IsAlgorithmSupported(SBConstants.__Global.GetAlgorithmByOID(OID, false));
		return result;
	}
	public class MetaClass : TElPublicKeyCrypto.MetaClass
	{
		public static readonly MetaClass Instance;
		protected MetaClass() : base() 
		{
		}
		/// <summary>
		/// The static constructor creates the single Instance before any static member is first
		/// used.
		/// </summary>
		static MetaClass()
		{
			Instance = new MetaClass();
		}
		protected internal override bool IsAlgorithmSupported(int Alg)
		{
			return csr(this, Alg);
		}
		protected internal override bool IsAlgorithmSupported(byte[] OID)
		{
			return csr(this, OID);
		}
		/// <summary>
		/// Each factory overload forwards to the constructor with the matching signature, so the
		/// same support checks apply.
		/// </summary>
		public override object @new(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) { return new TElGOST94PublicKeyCrypto(OID, Manager, CryptoProvider); }
		public override object @new(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) { return new TElGOST94PublicKeyCrypto(Alg, Manager, CryptoProvider); }
	}
}

//
// TElGOST2001PublicKeyCrypto
//
[PopulateAsyncMethods(true)]
public class TElGOST2001PublicKeyCrypto : TElPublicKeyCrypto
{
	/// <summary>
	/// FUKM, FEphemeralKey and FCEKMAC are passed into the provider context at each Init when
	/// non-empty. After encryption they are replaced with the values read from the context.
	/// </summary>
	protected internal byte[] FSpool, FUKM, FEphemeralKey, FCEKMAC;
	protected internal override void AdjustContextProps(TElCPParameters Params)
	{
		base.AdjustContextProps(Params);
		Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_HASH_ALGORITHM, SBConstants.__Global.GetOIDByHashAlgorithm(FHashAlg), 0);

		// Each extra value is added only when it is non-null and has length above zero, so a value
		// that was never set adds no entry.
		if (((FUKM == null) ? 0 : FUKM.Length) > 0)
			Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOST3410_UKM, FUKM, 0);
		if (((FEphemeralKey == null) ? 0 : FEphemeralKey.Length) > 0)
			Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOST3410_EPHEMERAL_KEY, FEphemeralKey, 0);
		if (((FCEKMAC == null) ? 0 : FCEKMAC.Length) > 0)
			Params.Add((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOST3410_CEK_MAC, FCEKMAC, 0);
	}
	/// <summary>
	/// Reads the three values back from FContext, so it must run while the context is still open.
	/// EncryptFinal calls it just before the release.
	/// </summary>
	protected internal override void SaveContextProps()
	{
		base.SaveContextProps();

		FUKM = SBUtils.__Global.CloneArray(FContext.GetContextProp((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOST3410_UKM, null));
		FEphemeralKey = SBUtils.__Global.CloneArray(FContext.GetContextProp((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOST3410_EPHEMERAL_KEY, null));
		FCEKMAC = SBUtils.__Global.CloneArray(FContext.GetContextProp((byte[])SBCryptoProv.__Global.SB_CTXPROP_GOST3410_CEK_MAC, null));
	}
	protected internal override void SignInit(bool Detached)
	{
		if (FKeyMaterial == null) throw new EElPublicKeyCryptoError("Bad key material");
		// Signing needs the secret part of the key.
		if (FKeyMaterial.SecretKey != true) throw new EElPublicKeyCryptoError("Bad key material");
		SBUtils.__Global.SetLength(ref FSpool, 0);

		TElCPParameters Params = new TElCPParameters();

		try
		{
			AdjustContextProps(Params);
			TSBPublicKeyOperation Operation;
			if (Detached) Operation = TSBPublicKeyOperation.pkoSignDetached;
			else Operation = TSBPublicKeyOperation.pkoSign;
			// Opens a signing context for algorithm code 29706, whichever of the accepted codes
			// the instance was built with.
			FContext = GetSuitableCryptoProvider(Operation, 29706, Params).SignInit(29706, FKeyMaterial.FCryptoKey, Detached, Params, null, null);
		}
		finally
		{
			object ParamsObj = Params;
			SBUtils.__Global.FreeAndNil(ref ParamsObj);
			Params = (TElCPParameters)ParamsObj;
		}
	}
	protected internal override void SignUpdate(byte[] Buffer, int Index, int Size)
	{
		int OldLen, OutSize;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.SignUpdate(FContext, Buffer, Index, Size, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.SignUpdate(FContext, Buffer, Index, Size, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
	}
	protected internal override void SignFinal()
	{
		int OldLen, OutSize;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.SignFinal(FContext, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.SignFinal(FContext, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);

		WriteToOutput(FSpool, 0, (FSpool == null) ? 0 : FSpool.Length);
		FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
	}
	protected internal override void VerifyInit(bool Detached, byte[] Signature, int Index, int SigSize)
	{
		if (FKeyMaterial == null) throw new EElPublicKeyCryptoError("Bad key material");
		if (FKeyMaterial.PublicKey != true) throw new EElPublicKeyCryptoError("Bad key material");
		SBUtils.__Global.SetLength(ref FSpool, 0);

		TElCPParameters Params = new TElCPParameters();

		try
		{
			AdjustContextProps(Params);
			TSBPublicKeyOperation Operation;
			if (Detached) Operation = TSBPublicKeyOperation.pkoVerifyDetached;
			else Operation = TSBPublicKeyOperation.pkoVerify;
			FContext = GetSuitableCryptoProvider(Operation, 29706, Params).VerifyInit(29706, FKeyMaterial.FCryptoKey, Signature, Index, SigSize, Params, null, null);
		}
		finally
		{
			object ParamsObj = Params;
			SBUtils.__Global.FreeAndNil(ref ParamsObj);
			Params = (TElCPParameters)ParamsObj;
		}
	}
	protected internal override void VerifyUpdate(byte[] Buffer, int Index, int Size)
	{
		int OldLen, OutSize;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.VerifyUpdate(FContext, Buffer, Index, Size, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.VerifyUpdate(FContext, Buffer, Index, Size, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
	}
	protected internal override TSBPublicKeyVerificationResult VerifyFinal()
	{
		int OutSize, OldLen, VerifyRes;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.VerifyFinal(FContext, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		VerifyRes = Provider.VerifyFinal(FContext, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);

		TSBPublicKeyVerificationResult Result;
		switch (VerifyRes)
		{
			case 0:
				Result = TSBPublicKeyVerificationResult.pkvrSuccess;
				break;
			case 1:
				Result = TSBPublicKeyVerificationResult.pkvrInvalidSignature;
				break;
			case 2:
				Result = TSBPublicKeyVerificationResult.pkvrKeyNotFound;
				break;
			default:
				Result = TSBPublicKeyVerificationResult.pkvrFailure;
				break;
		}
		FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
		return Result;
	}
	protected internal override void EncryptInit()
	{
		// Checks the key material type here, because encryption never goes through
		// SetKeyMaterial's check again.
		if (!(FKeyMaterial is TElGOST2001KeyMaterial))
			throw new EElPublicKeyCryptoError("Bad key material");
		// Encryption requires the recipient's public key, which the provider uses for the key
		// agreement.
		if (FKeyMaterial.PublicKey != true) throw new EElPublicKeyCryptoError("Bad key material");
		SBUtils.__Global.SetLength(ref FSpool, 0);

		TElCPParameters Params = new TElCPParameters();

		try
		{
			AdjustContextProps(Params);
			// Opens an encryption context for algorithm code 29706 with the key. Any UKM,
			// ephemeral key or CEK MAC set beforehand goes in through Params.
			FContext = GetSuitableCryptoProvider(TSBPublicKeyOperation.pkoEncrypt, 29706, Params).EncryptInit(29706, 0, FKeyMaterial.FCryptoKey, 
				Params, null, null);
		}
		finally
		{
			object ParamsObj = Params;
			SBUtils.__Global.FreeAndNil(ref ParamsObj);
			Params = (TElCPParameters)ParamsObj;
		}
	}
	protected internal override void EncryptUpdate(byte[] Buffer, int Index, int Size)
	{
		int OutSize, OldLen;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.EncryptUpdate(FContext, Buffer, Index, Size, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.EncryptUpdate(FContext, Buffer, Index, Size, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
	}
	protected internal override void EncryptFinal()
	{
		int OutSize, OldLen;
		byte[] Empty = null;
		TSBProgressFunc ProgressFunc;
		if (FWorkingThread != null)
			ProgressFunc = (FWorkingThread as TElPublicKeyCryptoWorkingThread).ProgressHandler;
		else
			ProgressFunc = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.EncryptFinal(FContext, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.EncryptFinal(FContext, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);

		// OldLen plus OutSize equals the spool length after the trim, so the whole spool is
		// written.
		WriteToOutput(FSpool, 0, OldLen + OutSize);
		// Must come before the release: it reads the UKM, ephemeral key and CEK MAC from the live
		// context, so that the UKM and CEKMAC properties return them afterwards.
		SaveContextProps();
		FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
	}
	protected internal override void DecryptInit()
	{
		if (!(FKeyMaterial is TElGOST2001KeyMaterial))
			throw new EElPublicKeyCryptoError("Bad key material");
		// Decryption needs the secret part of the key.
		if (FKeyMaterial.SecretKey != true) throw new EElPublicKeyCryptoError("Bad key material");
		SBUtils.__Global.SetLength(ref FSpool, 0);

		TElCPParameters Params = new TElCPParameters();

		try
		{
			// AdjustContextProps passes in whatever UKM, ephemeral key and CEK MAC are set at this
			// point.
			AdjustContextProps(Params);
			FContext = GetSuitableCryptoProvider(TSBPublicKeyOperation.pkoDecrypt, 29706, Params).DecryptInit(29706, 0, FKeyMaterial.FCryptoKey, 
				Params, null, null);
		}
		finally
		{
			object ParamsObj = Params;
			SBUtils.__Global.FreeAndNil(ref ParamsObj);
			Params = (TElCPParameters)ParamsObj;
		}
	}
	protected internal override void DecryptUpdate(byte[] Buffer, int Index, int Size)
	{
		int OutSize, OldLen;
		byte[] Empty = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.DecryptUpdate(FContext, Buffer, Index, Size, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.DecryptUpdate(FContext, Buffer, Index, Size, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
	}
	protected internal override void DecryptFinal()
	{
		int OutSize, OldLen;
		byte[] Empty = null;
		TSBProgressFunc ProgressFunc;
		if (FWorkingThread != null)
			ProgressFunc = (FWorkingThread as TElPublicKeyCryptoWorkingThread).ProgressHandler;
		else
			ProgressFunc = null;
		TElCustomCryptoProvider Provider = FContext.CryptoProvider;
		OutSize = 0;
		Provider.DecryptFinal(FContext, ref Empty, 0, ref OutSize, null, null, null);
		int SpoolLen;
		if (FSpool != null)
			SpoolLen = FSpool.Length;
		else
			SpoolLen = 0;
		OldLen = SpoolLen;
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);
		Provider.DecryptFinal(FContext, ref FSpool, OldLen, ref OutSize, null, null, null);
		SBUtils.__Global.SetLength(ref FSpool, OldLen + OutSize);

		// Unlike EncryptFinal, this does not read the context values back, so UKM and CEKMAC keep
		// the values they had before DecryptInit.
		WriteToOutput(FSpool, 0, OldLen + OutSize);
		FContext.CryptoProvider.ReleaseCryptoContext(ref FContext);
	}
	/// <summary>
	/// Returns fixed sizes that ignore the input: 64 for detached signing, 0 for verifying, and 32
	/// for both encrypting and decrypting. Any other operation throws, including pkoSign and
	/// pkoVerifyDetached. The key material must still be TElGOST2001KeyMaterial.
	/// </summary>
	protected internal override int EstimateOutputSize(byte[] InBuffer, int InIndex, int InSize, TSBPublicKeyOperation Operation)
	{
		TElGOST2001PublicKeyCrypto Self = this;
		if (!(Self.KeyMaterial is TElGOST2001KeyMaterial))
			throw new EElPublicKeyCryptoError("Bad key material");
		if (Operation == TSBPublicKeyOperation.pkoSignDetached) return 64;
		else if (Operation == TSBPublicKeyOperation.pkoVerify) return 0;
		else if (Operation == TSBPublicKeyOperation.pkoEncrypt) return 32;
		else if (Operation == TSBPublicKeyOperation.pkoDecrypt) return 32;
		else throw new EElPublicKeyCryptoError("Unsupported operation");
	}
	protected internal override bool GetSupportsEncryption()
	{
		bool Res;
		Res = true;
		return Res;
	}
	protected internal override bool GetSupportsSigning()
	{
		bool Res;
		Res = true;
		return Res;
	}
	/// <summary>
	/// While FBusy is set, the call returns without any effect. Otherwise it accepts only
	/// TElGOST2001KeyMaterial.
	/// </summary>
	protected internal override void SetKeyMaterial(TElPublicKeyMaterial Material)
	{
		if (FBusy)
			return;
		if (!(Material is TElGOST2001KeyMaterial))
			throw new EElPublicKeyCryptoError("Invalid key material type");
		FKeyMaterial = Material;
	}
	/// <summary>
	/// Stores the result of CloneArray rather than the caller's reference. The next Init passes the
	/// value in when it is non-empty.
	/// </summary>
	protected internal void SetUKM(byte[] V)
	{
		FUKM = SBUtils.__Global.CloneArray(V);
	}
	protected internal void SetEphemeralKey(byte[] V)
	{
		FEphemeralKey = SBUtils.__Global.CloneArray(V);
	}
	protected internal void SetCEKMAC(byte[] V)
	{
		FCEKMAC = SBUtils.__Global.CloneArray(V);
	}
	/// <summary>
	/// Accepts only the codes that css allows (26, 24 and 29706) and fixes the hash algorithm to
	/// 28940.
	/// </summary>
	public TElGOST2001PublicKeyCrypto(int Alg, TElCustomCryptoProvider CryptoProvider = null) : base(CryptoProvider)
	{
		if (!TElGOST2001PublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(Alg)) throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
		FHashAlg = 28940;
	}
	/// <summary>
	/// Uses algorithm code 29706 when no code is given.
	/// </summary>
	public TElGOST2001PublicKeyCrypto(TElCustomCryptoProvider CryptoProvider) : this(29706, CryptoProvider)
	{
	}
	/// <summary>
	/// Unlike the integer-only constructor, this one passes the Manager on to the base class.
	/// </summary>
	public TElGOST2001PublicKeyCrypto(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(Manager, CryptoProvider)
	{
		if (!TElGOST2001PublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(OID)) throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
		FHashAlg = 28940;
	}
	public TElGOST2001PublicKeyCrypto(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(Manager, CryptoProvider)
	{
		if (!TElGOST2001PublicKeyCrypto.MetaClass.Instance.IsAlgorithmSupported(Alg)) throw new EElPublicKeyCryptoError("Unsupported algorithm: {0}");
		FHashAlg = 28940;
	}
	/// <summary>
	/// Chains with algorithm code 29706, keeping both the Manager and the provider.
	/// </summary>
	public TElGOST2001PublicKeyCrypto(TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : this(29706, Manager, CryptoProvider)
	{
	}
	public override void Destroy()
	{
		base.Destroy();
	}
	/// <summary>
	/// The getter returns the field itself, not a copy. After EncryptFinal it holds the value read
	/// back from the provider context.
	/// </summary>
	public byte[] UKM
	{
		get
		{
			return FUKM;
		}
		set
		{
			TElGOST2001PublicKeyCrypto Self = this;
			Self.SetUKM(value);
		}
	}
	/// <summary>
	/// After EncryptFinal this holds the CEK MAC read from the context, and before DecryptInit it
	/// is the value passed to the provider.
	/// </summary>
	public byte[] CEKMAC
	{
		get
		{
			return FCEKMAC;
		}
		set
		{
			TElGOST2001PublicKeyCrypto Self = this;
			Self.SetCEKMAC(value);
		}
	}
	/// <summary>
	/// Write-only: the value is sent to the provider at Init, and SaveContextProps updates the
	/// field without exposing it here.
	/// </summary>
	public byte[] EphemeralKey
	{
		set 
		{
			TElGOST2001PublicKeyCrypto Self = this;
			Self.SetEphemeralKey(value);
		}
	}
	/// <summary>
	/// Accepts exactly the codes 26, 24 and 29706. The metaclass argument is not consulted.
	/// </summary>
	protected internal static bool css(TElPublicKeyCrypto.MetaClass a, int Alg)
	{
		bool result = Alg == 26 ||
			Alg == 24 ||
			Alg == 29706;
		return result;
	}
	/// <summary>
	/// Converts the OID to a code and checks it through the metaclass's integer overload, so both
	/// forms accept the same set.
	/// </summary>
	protected internal static bool css(TElPublicKeyCrypto.MetaClass a, byte[] OID)
	{
		bool result = a.IsAlgorithmSupported(SBConstants.__Global.GetAlgorithmByOID(OID, false));
		return result;
	}
	/// <summary>
	/// Singleton that answers support queries through css and builds TElGOST2001PublicKeyCrypto
	/// instances for the framework.
	/// </summary>
	public class MetaClass : TElPublicKeyCrypto.MetaClass
	{
		public static readonly MetaClass Instance;
		protected MetaClass() : base() 
		{
		}
		static MetaClass()
		{
			Instance = new MetaClass();
		}
		protected internal override bool IsAlgorithmSupported(int Alg)
		{
			return css(this, Alg);
		}
		protected internal override bool IsAlgorithmSupported(byte[] OID)
		{
			return css(this, OID);
		}
		/// <summary>
		/// Each factory overload forwards to the constructor with the matching signature, passing
		/// the Manager along.
		/// </summary>
		public override object @new(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) { return new TElGOST2001PublicKeyCrypto(OID, Manager, CryptoProvider); }
		public override object @new(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) { return new TElGOST2001PublicKeyCrypto(Alg, Manager, CryptoProvider); }
	}
}

#endregion

#endregion

}
