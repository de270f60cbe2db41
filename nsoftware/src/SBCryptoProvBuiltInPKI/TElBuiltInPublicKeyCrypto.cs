/*
 * Base class for one public-key operation: it holds a key and collects output either in a growing
 * byte array or in a stream. The sign, verify, encrypt, decrypt and size-estimate hooks throw
 * "Unsupported operation" unless a subclass overrides them. Encrypt and Decrypt drive the hooks in
 * a fixed order. They check support and key, clear output with PrepareForOperation, and check the
 * buffer size with EstimateOutputSize. Then they call Init, Update and Final, and copy FOutput
 * into the caller's buffer. WriteToOutput appends to the output that the one-shot methods read
 * back.
 */
using System;
using SBSharedResource;
using System.IO;
using SBCryptoProv;
using SBCryptoProvBuiltIn;
using static SBUtils.__Global;

namespace SBCryptoProvBuiltInPKI 
{
	public class TElBuiltInPublicKeyCrypto : SBBaseClasses.TSBDisposableBase {
		/// <summary>
		/// Key used by the operations; Encrypt requires it to be public and Decrypt requires it to
		/// be secret.
		/// </summary>
		protected internal TElCustomCryptoKey FKeyMaterial;
		
		/// <summary>
		/// Output gathered while FOutputIsStream is false; each WriteToOutput call grows it, and
		/// both Reset and PrepareForOperation empty it.
		/// </summary>
		protected internal byte[] FOutput;
		
		protected internal Stream FOutputStream;
		
		/// <summary>
		/// Chooses the output target in WriteToOutput; both reset methods set it false, so Encrypt
		/// and Decrypt always gather output into FOutput.
		/// </summary>
		protected internal bool FOutputIsStream;
		
		protected internal bool FFinished;
		
		protected internal bool FInputIsHash;
		
		protected internal TElCustomCryptoProvider FCryptoProvider;

	    protected internal TSBHardwareCryptoUsePolicy FHardwareCryptoUsePolicy;

	    /// <summary>
	    /// Throws instead of returning false, so Encrypt and Decrypt raise the same error (88067)
	    /// whether the hook is missing or reports no support.
	    /// </summary>
	    protected internal virtual bool GetSupportsEncryption() {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		protected internal virtual void SetKeyMaterial(TElCustomCryptoKey Material) {
			FKeyMaterial = Material;
		} 
		
		protected internal virtual void WriteToOutput(byte[] Buffer, int Index, int Size) {
			if (FOutputIsStream)
				FOutputStream.Write(Buffer, Index, Size);
			else 
			{
				// A null array counts as empty. Example: FOutput holds 10 bytes and Size is 4, so
				// pos is 10, the array grows to 14 and the new bytes go to indexes 10 to 13.
				int pos = (FOutput == null) ? 0 : FOutput.Length;
				SetLength(ref FOutput, pos + Size);
				SBMove(Buffer, Index, FOutput, pos, Size);
			}
		} 
		
		protected internal virtual void Reset() 
		{
			SetLength(ref FOutput, 0);
			FOutputStream = null;
			FOutputIsStream = false;
			FFinished = false;
		} 
		
		protected internal virtual void PrepareForOperation() 
		{
			// Runs at the start of each Encrypt and Decrypt call, so output left from an earlier
			// call is not added to the new result.
			SetLength(ref FOutput, 0);
			FOutputStream = null;
			FOutputIsStream = false;
			FFinished = false;
		}

	    public TElBuiltInPublicKeyCrypto() {
	        FHardwareCryptoUsePolicy = TSBHardwareCryptoUsePolicy.hcupAuto;
	    }
		
		public override void Destroy() {
			// Frees the output array and drops the references to the key, stream and provider
			// before base cleanup.
			ReleaseArray(ref FOutput);
			FKeyMaterial = null;
			FOutputStream = null;
			FCryptoProvider = null;
			base.Destroy();
		} 
		
		
		public virtual void SignInit(bool Detached) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void SignUpdate(byte[] Buffer, int Index, int Size) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void SignFinal(ref byte[] Buffer, int StartIndex, ref int Size) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void EncryptInit() {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void EncryptUpdate(byte[] Buffer, int Index, int Size) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void EncryptFinal() {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void DecryptInit() {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void DecryptUpdate(byte[] Buffer, int Index, int Size) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void DecryptFinal() {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void VerifyInit(bool Detached, byte[] Signature, int Index, int SigSize) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual void VerifyUpdate(byte[] Buffer, int Index, int Size) {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public virtual int VerifyFinal() {
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		public void Encrypt(byte[] InBuffer, int InIndex, int InSize, ref byte[] OutBuffer, int OutIndex, ref int OutSize) {
			if (!SupportsEncryption) 
				throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
            if (FKeyMaterial == null || !FKeyMaterial.IsPublic) 
				throw new EElBuiltInCryptoProviderError(88098, "Public key not found");
			PrepareForOperation();
			int EstimatedOutputSize = (int)EstimateOutputSize(InBuffer, (long) InIndex, (long) InSize, TSBBuiltInPublicKeyOperation.pkoEncrypt);
			// Size query: OutSize 0 asks for the needed size. Example: with an estimate of 256,
			// OutSize 0 becomes 256 and the method returns without encrypting, while OutSize 128
			// throws 88080. If the estimate is 0, OutSize 0 goes on to encrypt.
			if (EstimatedOutputSize > OutSize) 
			{
				if (OutSize == 0) 
				{
					OutSize = EstimatedOutputSize;
					return;
				}
				throw new EElBuiltInCryptoProviderError(88080, "Buffer too small");
			}
			EncryptInit();
			try
			{
				EncryptUpdate(InBuffer, InIndex, InSize);
			}
			finally
			{
				// Final runs even when Update throws, so the operation is always closed; the
				// exception still propagates afterwards.
				EncryptFinal();
			}
            // The real output may be shorter than the estimate, and OutSize then shrinks to the
            // real length. Output longer than the caller's OutSize is rejected before any copy.
            if ((FOutput?.Length ?? 0) > OutSize)
                throw new EElBuiltInCryptoProviderError(88080, "Primitive operation failed");
            OutSize = FOutput?.Length ?? 0;
			SBMove(FOutput, 0, OutBuffer, OutIndex, OutSize);
		} 
		
		public void Decrypt(byte[] InBuffer, int InIndex, int InSize, ref byte[] OutBuffer, int OutIndex, ref int OutSize) {
			if (!SupportsEncryption) {
				throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
			}
			// Decryption needs the secret part of the key, unlike Encrypt, which checks IsPublic.
			if (FKeyMaterial == null || !FKeyMaterial.IsSecret) {
				throw new EElBuiltInCryptoProviderError(88098, "Secret key not found");
			}
			PrepareForOperation();
			int EstimatedOutputSize = (int)EstimateOutputSize(InBuffer, (long) InIndex, (long) InSize, TSBBuiltInPublicKeyOperation.pkoDecrypt);
			if (EstimatedOutputSize > OutSize) 
			{
				if (OutSize == 0) 
				{
					OutSize = EstimatedOutputSize;
					return;
				}
				throw new EElBuiltInCryptoProviderError(88080, "Buffer too small");
			}
			DecryptInit();
			try
			{
				DecryptUpdate(InBuffer, InIndex, InSize);
			}
			finally
			{
				DecryptFinal();
			}

            // Same rule as in Encrypt: a short result shrinks OutSize, and a result longer than
            // OutSize throws before copying.
            if ((FOutput?.Length ?? 0) > OutSize)
                throw new EElBuiltInCryptoProviderError(88080, "Primitive operation failed");
            OutSize = FOutput?.Length ?? 0;
			SBMove(FOutput, 0, OutBuffer, OutIndex, OutSize);
		} 
		
		public virtual long EstimateOutputSize(byte[] InBuffer, long InIndex, long InSize, TSBBuiltInPublicKeyOperation Operation) 
		{
			throw new EElBuiltInCryptoProviderError(88067, "Unsupported operation");
		} 
		
		
		/// <summary>
		/// For callers without data, the data-based overload gets an empty array at offset 0 while
		/// InSize keeps the real length.
		/// </summary>
		public virtual long EstimateOutputSize(long InSize, TSBBuiltInPublicKeyOperation Operation) 
		{
			byte[] EmptyBuffer = null;
			SetLength(ref EmptyBuffer, 0);
			long EstimatedOutputSize = EstimateOutputSize(EmptyBuffer, 0, InSize, Operation);
			return EstimatedOutputSize;
		}

		public TElCustomCryptoKey KeyMaterial {
		    get {
                return FKeyMaterial;
            }
		    set {
                SetKeyMaterial(value);
		    }
		} // property KeyMaterial

        /// <summary>
        /// Calls the virtual hook each time, so this property throws on the base class.
        /// </summary>
        public bool SupportsEncryption => GetSupportsEncryption();

        public bool InputIsHash {
            get
            {
				return FInputIsHash;
			}
            set
            {
                FInputIsHash = value;
			}
        } // property InputIsHash

        /// <summary>
        /// Write-only; the constructor sets it to hcupAuto.
        /// </summary>
        public TSBHardwareCryptoUsePolicy HardwareCryptoUsePolicy {
	        set {
                FHardwareCryptoUsePolicy = value;
	        }
	    } // property HardwareCryptoUsePolicy

		/// <summary>
		/// Both default checks return false whatever the arguments, so MetaClass reports no
		/// algorithm as supported unless it is overridden.
		/// </summary>
		protected internal static bool IsAlgorithmSupportedByDefault(TElBuiltInPublicKeyCrypto.MetaClass Meta, int Alg) {
			bool Result = false;
			return Result;
		}

		protected internal static bool IsAlgorithmSupportedByDefault(TElBuiltInPublicKeyCrypto.MetaClass Meta, byte[] OID) {
			bool Result = false;
			return Result;
		}
		
		#region MetaClass
		public class MetaClass 
		{

			
			/// <summary>
			/// Shared instance of the base metaclass; the protected constructor stops other code
			/// from creating new instances directly.
			/// </summary>
			public static readonly TElBuiltInPublicKeyCrypto.MetaClass Instance = new TElBuiltInPublicKeyCrypto.MetaClass();
			
			protected MetaClass() {
			} 
			
			
			/// <summary>
			/// Virtual, so a derived metaclass can replace the default answer for an algorithm
			/// code; the base passes itself to the static default.
			/// </summary>
			protected internal virtual bool IsAlgorithmSupported(int Alg) {
				bool Result = false;
				Result = TElBuiltInPublicKeyCrypto.IsAlgorithmSupportedByDefault(this, Alg);
				return Result;
			} 
			
			protected internal virtual bool IsAlgorithmSupported(byte[] OID) {
				bool Result = false;
				Result = TElBuiltInPublicKeyCrypto.IsAlgorithmSupportedByDefault(this, OID);
				return Result;
			}
		} // class MetaClass

		#endregion
	}
}
