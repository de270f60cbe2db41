/*
 * Wraps one provider-created secret key for HMAC use: the Key property maps onto the key's Value
 * and Nonce maps onto its IV. A constructor that gets no provider asks a manager for one, then
 * creates the key through it. Destroy hands the key back to the provider that made it.
 */
using SBStrUtils;
using SBUtils;
using SBLists;
using SBCryptoProv;
using SBCustomCrypto;
using SBHashFunction;
using SBConstants;
using SBSHA2;
using SBStreams;
using SBSymmetricCrypto;
using SBTypes;
using SBSharedResource;
using SBBaseClasses;
using static SBUtils.__Global;
using static SBCryptoProvManager.__Global;

namespace SBHashFunction
{
	public class TElHMACKeyMaterial : TElKeyMaterial
	{

		/// <summary>
		/// Secret Key.
		/// </summary>
		internal SBCryptoProv.TElCustomCryptoKey FKey;
		/// <summary>
		/// Cryptographic provider.
		/// </summary>
		internal TElCustomCryptoProvider FCryptoProvider;
		/// <summary>
		/// Crypto provider manager.
		/// </summary>
		internal SBCryptoProv.TElCustomCryptoProviderManager FCryptoProviderManager;
		internal byte[] GetKey()
		{
			byte[] __result;
			__result = FKey.Value;
			return __result;
		}

		/// <summary>
		/// Stores the CloneArray result of the caller's array rather than the array itself.
		/// </summary>
		internal void SetKey(byte[] Value)
		{
			FKey.Value = CloneArray(Value);
		}

		internal byte[] GetNonce()
		{
			byte[] __result;
			__result = FKey.IV;
			return __result;
		}

		internal void SetNonce(byte[] Value)
		{
			FKey.IV = CloneArray(Value);
		}

		internal TElCustomCryptoProvider GetCryptoProvider()
		{
            TElCustomCryptoProvider result = FCryptoProvider;
			return result;
		}

		/// <summary>
		/// Without a provider, the default manager supplies one for these operation, algorithm and
		/// mode codes, and the same algorithm code is then passed to CreateKey.
		/// FCryptoProviderManager stays null with this constructor.
		/// </summary>
		public TElHMACKeyMaterial(TElCustomCryptoProvider Prov = null)
		{
			if (Prov == null)
			{
				Prov = DefaultCryptoProviderManager().GetSuitableProvider(11, 29448, 0, null, null);
			}
			FKey = Prov.CreateKey(29448, 0, default(TElCPParameters));
			FCryptoProvider = Prov;
			cok = false;
		}

        /// <summary>
        /// Works like the other constructor, but a given Manager is used for the lookup and
        /// remembered. A null Manager is replaced with the default manager only when Prov is also
        /// null; otherwise FCryptoProviderManager is left null.
        /// </summary>
        public TElHMACKeyMaterial(TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider Prov)
        {
            if (Prov == null)
            {
                if (Manager == null)
                {
                    Manager = DefaultCryptoProviderManager();
                }

                Prov = Manager.GetSuitableProvider(11, 29448, 0, null, null);
            }

            FKey = Prov.CreateKey(29448, 0, default(TElCPParameters));
            FCryptoProvider = Prov;
            FCryptoProviderManager = Manager;
            cok = false;
        }

        /// <summary>
        /// Runs the base Destroy first, then releases the key through the key's own CryptoProvider
        /// and clears all three references.
        /// </summary>
        public override void Destroy()
		{
			base.Destroy();
			if (FKey != null)
			{
                FKey.CryptoProvider.ReleaseKey(ref FKey);
			}
			FKey = null;
			FCryptoProvider = null;
			FCryptoProviderManager = null;
		}

		/// <summary>
		/// Secret Key.
		/// </summary>
		public byte[] Key
		{
			get
			{
				return GetKey();
			}
			set
			{
				SetKey(value);
			}
		}

		/// <summary>
		/// Synchronization value of the HMAC operation.
		/// </summary>
		public byte[] Nonce
		{
			get
			{
				return GetNonce();
			}
			set
			{
				SetNonce(value);
			}
		}

		/// <summary>
		/// Cryptographic provider.
		/// </summary>
        public TElCustomCryptoProvider CryptoProvider => GetCryptoProvider();
    }
}
