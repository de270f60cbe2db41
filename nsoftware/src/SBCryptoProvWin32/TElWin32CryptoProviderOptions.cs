/*
 * Holds the settings of a Windows crypto provider as plain boolean fields. They say which kinds of
 * operation it takes on, which system CSPs it may use, and switches such as FIPS mode, key context
 * caching and exportable key generation. Init sets the defaults after the base defaults. Assign
 * copies the fields from another instance of this class after the base copy. The public properties
 * expose only a few of the fields, so provider code in the same assembly reads the protected
 * internal fields directly.
 */
using SBCryptoProv;

namespace SBCryptoProvWin32
{
	public class TElWin32CryptoProviderOptions : TElCustomCryptoProviderOptions
	{
		/// <summary>
		/// The first four flags choose which kinds of operation the provider handles; with the Init
		/// defaults only public key operations are on.
		/// </summary>
		protected internal bool FUseForPublicKeyOperations;
		protected internal bool FUseForSymmetricKeyOperations;
		protected internal bool FUseForHashingOperations;
		protected internal bool FUseForNonPrivateOperations;
		protected internal bool FThreadSafe;
		/// <summary>
		/// One flag per system CSP the provider may draw on. Init turns on the base, strong,
		/// enhanced, AES, DSS, both DSS/DH and both Schannel ones plus CPGOST, and leaves the RSA
		/// signature and the four elliptic-curve CSPs off.
		/// </summary>
		protected internal bool FUseBaseCSP;
		protected internal bool FUseStrongCSP;
		protected internal bool FUseEnhancedCSP;
		protected internal bool FUseAESCSP;
		protected internal bool FUseDSSCSP;
		protected internal bool FUseBaseDSSDHCSP;
		protected internal bool FUseEnhancedDSSDHCSP;
		protected internal bool FUseRSASchannelCSP;
		protected internal bool FUseRSASignatureCSP;
		protected internal bool FUseECDSASigCSP;
		protected internal bool FUseECNRASigCSP;
		protected internal bool FUseECDSAFullCSP;
		protected internal bool FUseECNRAFullCSP;
		protected internal bool FUseDHSchannelCSP;
		protected internal bool FUseCPGOST;
		protected internal bool FUseCNGProvider;
		protected internal bool FFIPSMode;
		/// <summary>
		/// These flags change how keys are handled rather than which CSP is picked. Init turns on
		/// in-memory public key containers, automatic enhanced CSP choice and the alternative key
		/// spec retry, and turns off key context caching, exportable private keys and the local
		/// machine account.
		/// </summary>
		protected internal bool FCacheKeyContexts;
		protected internal bool FStorePublicKeysInMemoryContainers;
		protected internal bool FForceEnhancedCSPForLongKeys;
		protected internal bool FAutoSelectEnhancedCSP;
		protected internal bool FTryAlternativeKeySpecOnFailure;
		protected internal bool FGenerateExportablePrivateKeys;
		protected internal bool FUseLocalMachineAccount;
		protected internal bool FUseSystemOAEPAndPSS;

		/// <summary>
		/// Calls base.Init first so the base defaults are in place. Every Win32 field then gets an
		/// explicit value, so the full default set is decided here.
		/// </summary>
		protected internal override void Init()
		{
			base.Init();
			this.FUseForPublicKeyOperations = true;
			this.FUseForSymmetricKeyOperations = false;
			this.FUseForHashingOperations = false;
			this.FUseForNonPrivateOperations = false;
			this.FThreadSafe = false;
			this.FUseBaseCSP = true;
			this.FUseStrongCSP = true;
			this.FUseEnhancedCSP = true;
			this.FUseAESCSP = true;
			this.FUseDSSCSP = true;
			this.FUseBaseDSSDHCSP = true;
			this.FUseEnhancedDSSDHCSP = true;
			this.FUseRSASchannelCSP = true;
			this.FUseRSASignatureCSP = false;
			this.FUseECDSASigCSP = false;
			this.FUseECNRASigCSP = false;
			this.FUseECDSAFullCSP = false;
			this.FUseECNRAFullCSP = false;
			this.FUseDHSchannelCSP = true;
			this.FUseCPGOST = true;
			this.FFIPSMode = false;
			this.FCacheKeyContexts = false;
			this.FStorePublicKeysInMemoryContainers = true;
			this.FForceEnhancedCSPForLongKeys = false;
			this.FAutoSelectEnhancedCSP = true;
			this.FTryAlternativeKeySpecOnFailure = true;
			this.FGenerateExportablePrivateKeys = false;
			this.FUseLocalMachineAccount = false;
			this.FUseCNGProvider = true;
			this.FUseSystemOAEPAndPSS = false;
		}

		/// <summary>
		/// The base fields are always copied. The Win32 fields are copied only when Options is a
		/// TElWin32CryptoProviderOptions, so assigning from another options type keeps this
		/// object's own Win32 settings.
		/// </summary>
		public override void Assign(TElCustomCryptoProviderOptions Options)
		{
			base.Assign(Options);
			if (Options is TElWin32CryptoProviderOptions)
			{
				this.FUseForPublicKeyOperations = (Options as TElWin32CryptoProviderOptions).FUseForPublicKeyOperations;
				this.FUseForSymmetricKeyOperations = (Options as TElWin32CryptoProviderOptions).FUseForSymmetricKeyOperations;
				this.FUseForHashingOperations = (Options as TElWin32CryptoProviderOptions).FUseForHashingOperations;
				this.FUseForNonPrivateOperations = (Options as TElWin32CryptoProviderOptions).FUseForNonPrivateOperations;
				this.FThreadSafe = (Options as TElWin32CryptoProviderOptions).FThreadSafe;
				this.FUseBaseCSP = (Options as TElWin32CryptoProviderOptions).FUseBaseCSP;
				this.FUseStrongCSP = (Options as TElWin32CryptoProviderOptions).FUseStrongCSP;
				this.FUseEnhancedCSP = (Options as TElWin32CryptoProviderOptions).FUseEnhancedCSP;
				this.FUseAESCSP = (Options as TElWin32CryptoProviderOptions).FUseAESCSP;
				this.FUseDSSCSP = (Options as TElWin32CryptoProviderOptions).FUseDSSCSP;
				this.FUseBaseDSSDHCSP = (Options as TElWin32CryptoProviderOptions).FUseBaseDSSDHCSP;
				this.FUseEnhancedDSSDHCSP = (Options as TElWin32CryptoProviderOptions).FUseEnhancedDSSDHCSP;
				this.FUseRSASchannelCSP = (Options as TElWin32CryptoProviderOptions).FUseRSASchannelCSP;
				this.FUseRSASignatureCSP = (Options as TElWin32CryptoProviderOptions).FUseRSASignatureCSP;
				this.FUseECDSASigCSP = (Options as TElWin32CryptoProviderOptions).FUseECDSASigCSP;
				this.FUseECNRASigCSP = (Options as TElWin32CryptoProviderOptions).FUseECNRASigCSP;
				this.FUseECDSAFullCSP = (Options as TElWin32CryptoProviderOptions).FUseECDSAFullCSP;
				this.FUseECNRAFullCSP = (Options as TElWin32CryptoProviderOptions).FUseECNRAFullCSP;
				this.FUseDHSchannelCSP = (Options as TElWin32CryptoProviderOptions).FUseDHSchannelCSP;
				this.FUseCPGOST = (Options as TElWin32CryptoProviderOptions).FUseCPGOST;
				this.FFIPSMode = (Options as TElWin32CryptoProviderOptions).FFIPSMode;
				this.FCacheKeyContexts = (Options as TElWin32CryptoProviderOptions).FCacheKeyContexts;
				this.FStorePublicKeysInMemoryContainers = (Options as TElWin32CryptoProviderOptions).FStorePublicKeysInMemoryContainers;
				this.FForceEnhancedCSPForLongKeys = (Options as TElWin32CryptoProviderOptions).FForceEnhancedCSPForLongKeys;
				this.FAutoSelectEnhancedCSP = (Options as TElWin32CryptoProviderOptions).FAutoSelectEnhancedCSP;
				this.FTryAlternativeKeySpecOnFailure = (Options as TElWin32CryptoProviderOptions).FTryAlternativeKeySpecOnFailure;
				this.FGenerateExportablePrivateKeys = (Options as TElWin32CryptoProviderOptions).FGenerateExportablePrivateKeys;
				this.FUseLocalMachineAccount = (Options as TElWin32CryptoProviderOptions).FUseLocalMachineAccount;
				this.FUseCNGProvider = (Options as TElWin32CryptoProviderOptions).FUseCNGProvider;
				// Unlike the lines above, this one reads through the UseSystemOAEPAndPSS property,
				// which returns the same field, so the copied value is the same.
				this.FUseSystemOAEPAndPSS = (Options as TElWin32CryptoProviderOptions).UseSystemOAEPAndPSS;
			}
		}

		/// <summary>
		/// The four operation-scope flags can only be written from outside; their values are read
		/// through the fields.
		/// </summary>
		public bool UseForPublicKeyOperations
		{
			set => FUseForPublicKeyOperations = value;
		}

		public bool UseForSymmetricKeyOperations
		{
			set => FUseForSymmetricKeyOperations = value;
		}

		public bool UseForHashingOperations
		{
			set => FUseForHashingOperations = value;
		}

		public bool UseForNonPrivateOperations
		{
			set => FUseForNonPrivateOperations = value;
		}

		/// <summary>
		/// FIPSMode is the only setting here with both a getter and a setter.
		/// </summary>
		public bool FIPSMode
		{
			get => FFIPSMode;
			set => FFIPSMode = value;
		}

		/// <summary>
		/// Read-only views; the values change only through Init, Assign or direct field access.
		/// </summary>
		public bool UseLocalMachineAccount => FUseLocalMachineAccount;
		public bool UseSystemOAEPAndPSS => FUseSystemOAEPAndPSS;
	}
}
