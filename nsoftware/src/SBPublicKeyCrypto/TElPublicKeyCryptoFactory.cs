/*
 * Builds public-key objects. Key material comes from an encoded buffer, an algorithm constant or
 * an existing crypto key, and crypto-operation instances are found through a list of registered
 * metaclasses. Both constructors fill that list with eight default metaclasses in a fixed order.
 * CreateInstance picks the first entry that accepts the OID or constant, so classes added later by
 * RegisterClass are consulted only after the defaults. The stored provider and manager are handed
 * to objects built from constants or keys, and any algorithm that nothing matches yields null
 * instead of an exception.
 */
using System;

using SBLists;	
#pragma warning disable 1591, 0168
using SBUtils;
using SBConstants;
using SBASN1;
using SBASN1Tree;
using SBAlgorithmIdentifier;
using SBPKCS8;
using SBX509;
using SBRSA;
using SBDSA;
using SBDH;
using SBECCommon;
using SBEC;
using SBEdDSA;
using SBElGamal;
using SBGOST;
using SBSPKI;
using SBMath;
using SBCustomCrypto;
using SBCryptoProv;
using SBStrUtils;
using SBBaseClasses;
using SBRndUtils;
using SBRandom;
using SBPublicKeyCrypto;
namespace SBPublicKeyCrypto
{

    [SBTypes.PopulateAsyncMethods(true)]
    public class TElPublicKeyCryptoFactory : TSBDisposableBase 
    {
        
        /// <summary>
        /// Holds TElPublicKeyCrypto.MetaClass entries in registration order; CreateInstance scans
        /// it front to back.
        /// </summary>
        private ArrayList FRegisteredClasses;
        private TElCustomCryptoProvider FCryptoProvider;
        /// <summary>
        /// Left null by the one-argument constructor.
        /// </summary>
        private TElCustomCryptoProviderManager FCryptoProviderManager;

        /// <summary>
        /// The eight defaults go in first, so a class added later through RegisterClass is reached
        /// only for algorithms that none of these accepts.
        /// </summary>
        private void RegisterDefaultClasses()
        {
            TElPublicKeyCryptoFactory self = this;
            self.RegisterClass(TElRSAPublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElDSAPublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElDHPublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElElGamalPublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElECDSAPublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElEdDSAPublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElGOST94PublicKeyCrypto.MetaClass.Instance);
            self.RegisterClass(TElGOST2001PublicKeyCrypto.MetaClass.Instance);
        }
        public TElPublicKeyCryptoFactory(TElCustomCryptoProvider CryptoProvider = null) : base()
        {
            TElPublicKeyCryptoFactory self = this;
            FRegisteredClasses = new ArrayList();
            self.RegisterDefaultClasses();
            FCryptoProvider = CryptoProvider;
        }
        
		public TElPublicKeyCryptoFactory(TElCustomCryptoProviderManager Manager, TElCustomCryptoProvider CryptoProvider) : base()
		{
            TElPublicKeyCryptoFactory self = this;
            FRegisteredClasses = new ArrayList();
            self.RegisterDefaultClasses();
			FCryptoProvider = CryptoProvider;
			FCryptoProviderManager = Manager;
		}
		
        /// <summary>
        /// FreeAndNil takes its argument by ref as object, so the list goes through an object local
        /// and the result is written back. The provider and manager are not released here; they
        /// stay with whoever passed them in.
        /// </summary>
        public override void Destroy()
        {
            object classes = FRegisteredClasses;
            SBUtils.__Global.FreeAndNil(ref classes);
            FRegisteredClasses = (ArrayList)classes;
            base.Destroy();
        }


        /// <summary>
        /// Tries RSA, then DSA, then EC key material, and each try calls LoadSecret and falls back
        /// to LoadPublic. An exception for which DefaultExceptionHandler returns true is rethrown
        /// at once; any other exception moves on to the next step. The first object that loads is
        /// returned, or null when all three fail. Password is set only on the RSA and DSA objects,
        /// and none of these objects gets the factory's provider or manager.
        /// </summary>
        public TElPublicKeyMaterial CreateKeyInstance(byte[] Buffer, int Index, int Size, string Password = "")
        {
            TElPublicKeyMaterial result = null;
            // Typed as object because FreeAndNil needs a ref object when loading fails.
            object rsaKey = new TElRSAKeyMaterial();

            try
            {
                TElRSAKeyMaterial TempRSAKey = rsaKey as TElRSAKeyMaterial;

                {
                    TempRSAKey.Passphrase = Password;
                    try
                    {
                        TempRSAKey.LoadSecret(Buffer, Index, Size);
                    }
                    catch (Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        {
                            throw;
                        }

                        // Reached when the buffer did not load as a secret key. If this also
                        // throws, the outer catch frees the RSA object and the DSA attempt begins.
                        TempRSAKey.LoadPublic(Buffer, Index, Size);
                    }

                    result = TempRSAKey;
                    return result;
                }
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                {
                    throw;
                }

                SBUtils.__Global.FreeAndNil(ref rsaKey);
            }

            // Example: if both RSA loads throw, and DSA LoadSecret throws but LoadPublic succeeds,
            // the RSA object is freed and this DSA object is returned holding the public key.
            object dsaKey = new TElDSAKeyMaterial();
            try
            {
                TElDSAKeyMaterial TempDSAKey = dsaKey as TElDSAKeyMaterial;

                {
                    TempDSAKey.Passphrase = Password;
                    try
                    {
                        TempDSAKey.LoadSecret(Buffer, Index, Size);
                    }
                    catch (Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        {
                            throw;
                        }

                        TempDSAKey.LoadPublic(Buffer, Index, Size);
                    }

                    result = TempDSAKey;
                    return result;
                }
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                {
                    throw;
                }

                SBUtils.__Global.FreeAndNil(ref dsaKey);
            }

            object ecKey = new TElECKeyMaterial();

            try
            {
                TElECKeyMaterial TempECKey = ecKey as TElECKeyMaterial;

                {
                    try
                    {
                        TempECKey.LoadSecret(Buffer, Index, Size);
                    }
                    catch (Exception E)
                    {
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        {
                            throw;
                        }

                        TempECKey.LoadPublic(Buffer, Index, Size);
                    }

                    result = TempECKey;
                    return result;
                }
            }
            catch (Exception E)
            {
                if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                {
                    throw;
                }

                SBUtils.__Global.FreeAndNil(ref ecKey);
            }

            // Reached only after all three key types failed to load.
            result = null;

            return result;
        }


        /// <summary>
        /// Alg is normalized first, so any constant that NormalizeAlgorithmConstant maps onto a
        /// case here gives the same class. Each case builds one key-material type with the
        /// factory's manager and provider. Two constants share the EC class, TElGOST2001KeyMaterial
        /// receives only the provider, and an unmatched constant returns null.
        /// </summary>
        public TElPublicKeyMaterial CreateKeyInstance(int Alg)
        {
            TElPublicKeyMaterial result = null;
            Alg = SBConstants.__Global.NormalizeAlgorithmConstant(Alg);
            switch (Alg)
            {
                case 29697:
                    {
                        result = new TElRSAKeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29698:
                    {
                        result = new TElDSAKeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29703:
                    {
                        result = new TElDHKeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29699:
                    {
                        result = new TElElGamalKeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29701:
                case 29702:
                    {
                        result = new TElECKeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29707:
                    {
                        result = new TElEdDSAKeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29700:
                    {
                        result = new TElGOST94KeyMaterial(FCryptoProviderManager, FCryptoProvider);
                        break;
                    }

                case 29706:
                    {
                        result = new TElGOST2001KeyMaterial(FCryptoProvider);
                        break;
                    }

                default:
                    {
                        result = null;
                        break;
                    }

            }

            return result;
        }


        /// <summary>
        /// Key must not be null, because its Algorithm is read before any check. The case table
        /// matches the integer overload, but the chosen type wraps Key with the factory's provider
        /// only and the manager is not passed. An unmatched algorithm returns null.
        /// </summary>
        public TElPublicKeyMaterial CreateKeyInstance(TElCustomCryptoKey Key)
        {
            TElPublicKeyMaterial result = null;
            switch (SBConstants.__Global.NormalizeAlgorithmConstant(Key.Algorithm))
            {
                case 29697:
                    {
                        result = new TElRSAKeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29698:
                    {
                        result = new TElDSAKeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29703:
                    {
                        result = new TElDHKeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29699:
                    {
                        result = new TElElGamalKeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29701:
                case 29702:
                    {
                        result = new TElECKeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29707:
                    {
                        result = new TElEdDSAKeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29700:
                    {
                        result = new TElGOST94KeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                case 29706:
                    {
                        result = new TElGOST2001KeyMaterial(Key, FCryptoProvider);
                        break;
                    }

                default:
                    {
                        result = null;
                        break;
                    }

            }

            return result;
        }


        /// <summary>
        /// Appends without checking for duplicates; an entry added twice is simply scanned twice.
        /// </summary>
        public void RegisterClass(TElPublicKeyCrypto.MetaClass Cls)
        {
            FRegisteredClasses.Add(Cls);
        }


        /// <summary>
        /// Returns a new instance from the first registered class whose IsAlgorithmSupported
        /// accepts OID, built with the factory's manager and provider, or null when none does.
        /// </summary>
        public TElPublicKeyCrypto CreateInstance(byte[] OID)
        {
            TElPublicKeyCrypto result = null;
            TElPublicKeyCrypto.MetaClass Cls = null;
            int i = 0;

            for (i = 0; i < FRegisteredClasses.Count; i++)
            {
                Cls = FRegisteredClasses[i] as TElPublicKeyCrypto.MetaClass;
                if (Cls.IsAlgorithmSupported(OID))
                {
                    result = Cls.@new(OID, FCryptoProviderManager, FCryptoProvider) as TElPublicKeyCrypto;
                    break;
                }
            }

            return result;
        }
			
        /// <summary>
        /// Same scan as the OID overload. Alg is passed as given, without the
        /// NormalizeAlgorithmConstant step that CreateKeyInstance applies.
        /// </summary>
        public TElPublicKeyCrypto CreateInstance(int Alg)
        {
            TElPublicKeyCrypto result = null;
            TElPublicKeyCrypto.MetaClass Cls = null;
            int i = 0;

            for (i = 0; i < FRegisteredClasses.Count; i++)
            {
                Cls = FRegisteredClasses[i] as TElPublicKeyCrypto.MetaClass;
                if (Cls.IsAlgorithmSupported(Alg))
                {
                    result = Cls.@new(Alg, FCryptoProviderManager, FCryptoProvider) as TElPublicKeyCrypto;
                    break;
                }
            }

            return result;
        }

    }


}
