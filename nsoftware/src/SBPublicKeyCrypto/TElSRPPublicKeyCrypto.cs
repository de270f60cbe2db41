/*
 * Wraps SRP key material and reports no support for encryption or signing. Instead, GetServerKey
 * and GetClientKeyParam run SBSRP's TLS key preparation steps on the FSRPContext held by the
 * current TElSRPKeyMaterial, then return one of its values as bytes. Both methods need key
 * material already set through SetKeyMaterial, which accepts only SRP material. MetaClass
 * recognises algorithm code 29704 and checks a given N against fixed prime tables.
 */
namespace SBPublicKeyCrypto
{
	using Microsoft.Win32;
	using SBStrUtils;
	using SBCryptoProv;
	using SBConstants;
	using SBUtils;
	using SBPublicKeyCrypto;
	using SBSRP;
	using SBElgamal;
	using SBStringList;
	using SBX509;
	using SBTypes;
	using SBPKCS8;
	using SBASN1Tree;
	using SBASN1;

	[PopulateAsyncMethodsAttribute(true)]
	public class TElSRPPublicKeyCrypto : TElPublicKeyCrypto
	{
		protected internal override bool GetSupportsEncryption()
		{
			bool result = false;
			result = false;
			return result;
		}

		protected internal override bool GetSupportsSigning()
		{
			bool result = false;
			result = false;
			return result;
		}

		protected internal override void SetKeyMaterial(TElPublicKeyMaterial Material)
		{
			// Returns silently while busy, leaving the existing material in place.
			if (FBusy)
			{
				return;
			}
			if (!(Material is TElSRPKeyMaterial))
			{
				throw new EElPublicKeyCryptoError("Bad key material");
			}
			FKeyMaterial = Material;
		}

		public TElSRPPublicKeyCrypto(TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider)
		{
		}

		/// <summary>
		/// The OID and Alg arguments are ignored here, and neither overload validates them.
		/// </summary>
		public TElSRPPublicKeyCrypto(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : this(Manager, CryptoProvider)
		{
		}

		public TElSRPPublicKeyCrypto(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : this(Manager, CryptoProvider)
		{
		}

		public TElSRPPublicKeyCrypto(TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base(Manager, CryptoProvider)
		{
		}

		public void GetServerKey(ref byte[] PMS)
		{
			TElSRPKeyMaterial material = FKeyMaterial as TElSRPKeyMaterial;
			// The context is updated in place through ref, and S is read only afterwards, so this
			// step must come first. With no material set, material is null and this line throws.
			SBSRP.__Global.SrpPrepareServerKeyTLS(ref material.FSRPContext);
			PMS = SBSRP.__Global.SrpLIntToBytesImplicit(material.FSRPContext.S);
		}

		public void GetClientKeyParam(string UserName, string UserPassword, ref byte[] EncPMS)
		{
			TElSRPKeyMaterial material = FKeyMaterial as TElSRPKeyMaterial;
			// X is derived from the user name, the password and the context's salt before client
			// key preparation runs. A is converted only after both steps.
			SBSRP.__Global.SrpPrepareClientX(UserName, UserPassword, material.FSRPContext.Salt, ref material.FSRPContext.X);
			SBSRP.__Global.SrpPrepareClientKeyTLS(ref material.FSRPContext);
			EncPMS = SBSRP.__Global.SrpLIntToBytesImplicit(material.FSRPContext.A);
		}

		public class MetaClass : TElPublicKeyCrypto.MetaClass
		{
			public static readonly MetaClass Instance;

			protected MetaClass()
			{
			}

			static MetaClass()
			{
				Instance = new MetaClass();
			}

			protected internal override bool IsAlgorithmSupported(int Alg)
			{
				return (Alg == 29704);
			}

			protected internal override bool IsAlgorithmSupported(byte[] OID)
			{
				return false;
			}

			public override object @new(byte[] OID, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider)
			{
				return new TElSRPPublicKeyCrypto(OID, Manager, CryptoProvider);
			}

			public override object @new(int Alg, TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider)
			{
				return new TElSRPPublicKeyCrypto(Alg, Manager, CryptoProvider);
			}

			public virtual bool IsTrustedPrime(byte[] N)
			{
				// N is trusted only if its length is one of seven table sizes and it matches that
				// table byte for byte. For example, a 256-byte N is compared with TSRPPrimes_2048.
				// A null N has length 0 and is rejected.
				int LLen = ((N != null ? N.Length : 0));
				return (((LLen == 128) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_1024, N))
					|| ((LLen == 192) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_1536, N))
					|| ((LLen == 256) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_2048, N))
					|| ((LLen == 384) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_3072, N))
					|| ((LLen == 512) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_4096, N))
					|| ((LLen == 768) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_6144, N))
					|| ((LLen == 1024) && SBUtils.__Global.CompareMem(SBSRP.__Global.TSRPPrimes_8192, N)));
			}
		}
	}
}
