/*
 * Wraps one key material object for the server layer, together with a key ID, a key subject and a
 * fallback algorithm name. SetKey builds the wrapper's own material object from the one it is
 * given: symmetric keys go through a save-and-load round trip, HMAC keys get their key assigned to
 * a new object, and every other kind is cloned. SetKey then takes the ID and subject from the
 * given material, and Reset runs first so no earlier state survives. The query methods branch on
 * the runtime type of keyMaterial, and a null material falls into each default branch, giving
 * false, 0, an sbx200hu.g() result or the stored algorithm name. The parameterless methods at the
 * end delegate to the matching Get methods.
 */
using System;

using SBConstants;
using SBUtils;
using SBServer;

namespace SBServer
{
[sbx200ho("CryptoKey", 5377, "")]
public class CryptoKey : sbx200ge
{
    /// <summary>
    /// Provider handed to the material objects that SetKey creates; the constructor sets it to null
    /// and nothing in this class assigns another value.
    /// </summary>
    protected internal SBCryptoProv.TElCustomCryptoProvider cryptoProvider;
    /// <summary>
    /// The wrapper's own material; every query method branches on its runtime type.
    /// CryptoKeyStorage reads it through Key() and uses its Tag to link back to the storage's
    /// material object.
    /// </summary>
    protected internal SBCustomCrypto.TElKeyMaterial keyMaterial;
    protected internal byte[] keyId;
    protected internal byte[] keySubject;
    /// <summary>
    /// Reported by GetAlgorithm only when keyMaterial is null or is not symmetric, public-key or
    /// HMAC material; SetAlgorithm changes it only while there is no material.
    /// </summary>
    protected internal String algorithm;

    /// <summary>
    /// Puts the object back into its empty state: keyMaterial goes through sbx200hu.a by reference
    /// and the result is stored back, ID and subject get sbx200hu.g() values, and the name becomes
    /// empty. SetKey and the constructor both begin with it.
    /// </summary>
    protected internal void Reset()
    {
        object material = keyMaterial;
        sbx200hu.a(ref material);
        keyMaterial = (SBCustomCrypto.TElKeyMaterial)material;
        keyId = sbx200hu.g();
        keySubject = sbx200hu.g();
        this.algorithm = "";
    }

    /// <summary>
    /// Copies another CryptoKey into this one: after Reset, the source material is rebuilt through
    /// SetKey only when present, and then the source's ID, subject and name are taken. SetKey
    /// overwrites ID and subject from the material, so they are assigned after it and the source's
    /// own values win.
    /// </summary>
    public override void g(sbx200ge source)
    {
        CryptoKey self = this;
        if (!(source is CryptoKey))
        {
            sbx200hu.c();
        }
        self.Reset();
        if ((source as CryptoKey).keyMaterial != null)
        {
            self.SetKey((source as CryptoKey).keyMaterial);
        }
        this.keyId = sbx200hu.a((source as CryptoKey).keyId);
        this.keySubject = sbx200hu.a((source as CryptoKey).keySubject);
        this.algorithm = (source as CryptoKey).algorithm;
    }

    /// <summary>
    /// Returns a new, empty CryptoKey for the base class.
    /// </summary>
    public override sbx200ge f()
    {
        sbx200ge key = new CryptoKey();
        return key;
    }

    public void SetKey(SBCustomCrypto.TElKeyMaterial material)
    {
        CryptoKey self = this;
        byte[] buffer = null;
        self.Reset();
        // Symmetric material is serialized with Save and loaded into a fresh object bound to this
        // key's cryptoProvider. The first Save call gets a null buffer and size 0, and the size it
        // leaves is used to size the buffer for the second call.
        if (material is SBSymmetricCrypto.TElSymmetricKeyMaterial)
        {
            int size = 0;
            (material as SBSymmetricCrypto.TElSymmetricKeyMaterial).Save(ref buffer, 0, ref size);
            SBUtils.__Global.SetLength(ref buffer, size);
            (material as SBSymmetricCrypto.TElSymmetricKeyMaterial).Save(ref buffer, 0, ref size);

            this.keyMaterial = new SBSymmetricCrypto.TElSymmetricKeyMaterial(cryptoProvider);
            // Length checks are off only around Load, so key lengths the source object held also
            // load here. If Load fails, the new material goes through sbx200hu.a, the field keeps
            // what comes back, and the exception is rethrown.
            try
            {
                (keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).NoLengthChecks = true;
                (keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).Load(buffer, 0, size);
                (keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).NoLengthChecks = false;
            }
            catch (Exception)
            {
                object created = keyMaterial;
                sbx200hu.a(ref created);
                this.keyMaterial = (SBCustomCrypto.TElKeyMaterial)created;
                throw;
            }
        }
        else if (material is SBHashFunction.TElHMACKeyMaterial)
        {
            // HMAC material is rebuilt by assigning the source's Key to a new object on this
            // provider; other kinds are cloned as they are.
            this.keyMaterial = new SBHashFunction.TElHMACKeyMaterial(cryptoProvider);
            (keyMaterial as SBHashFunction.TElHMACKeyMaterial).Key = (material as SBHashFunction.TElHMACKeyMaterial).Key;
        }
        else
        {
            this.keyMaterial = material.Clone();
        }
        // ID and subject always come from the passed material, replacing the values Reset set.
        this.keyId = SBUtils.__Global.CloneArray(material.KeyID);
        this.keySubject = SBUtils.__Global.CloneArray(material.KeySubject);
    }

    /// <summary>
    /// Returns the stored array instance itself, so a caller that changes its contents changes this
    /// key's ID; GetKeySubject behaves the same way.
    /// </summary>
    public byte[] GetKeyId()
    {
        byte[] value = this.keyId;
        return value;
    }

    public void SetKeyId(byte[] value)
    {
        this.keyId = sbx200hu.a(value);
    }

    public byte[] GetKeySubject()
    {
        byte[] value = this.keySubject;
        return value;
    }

    public void SetKeySubject(byte[] value)
    {
        this.keySubject = sbx200hu.a(value);
    }

    /// <summary>
    /// The material type decides which sbx200h2 lookup turns the material's Algorithm value into a
    /// name; the stored name is used only in the last branch.
    /// </summary>
    public String GetAlgorithm()
    {
        String name;
        if (keyMaterial is SBSymmetricCrypto.TElSymmetricKeyMaterial)
        {
            name = sbx200h2.e((keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).Algorithm);
        }
        else if (keyMaterial is SBPublicKeyCrypto.TElPublicKeyMaterial)
        {
            name = sbx200h2.f((keyMaterial as SBPublicKeyCrypto.TElPublicKeyMaterial).Algorithm);
        }
        else if (keyMaterial is SBHashFunction.TElHMACKeyMaterial)
        {
            name = sbx200h2.c((keyMaterial as SBHashFunction.TElHMACKeyMaterial).Algorithm);
            // If the first HMAC lookup gives "Unknown" or an empty name, a second lookup on the
            // same Algorithm value is tried, and its result is returned as is.
            if (SBStrUtils.__Global.StringEquals(name, "Unknown", true) || SBStrUtils.__Global.StringIsEmpty(name))
            {
                name = sbx200h2.d((keyMaterial as SBHashFunction.TElHMACKeyMaterial).Algorithm);
            }
        }
        else
        {
            name = this.algorithm;
        }
        return name;
    }

    /// <summary>
    /// Accepted only while keyMaterial is null, since GetAlgorithm ignores the stored name once
    /// material exists; otherwise sbx200hu.b is called and the field stays unchanged.
    /// </summary>
    public void SetAlgorithm(String value)
    {
        if (keyMaterial == null)
        {
            this.algorithm = value;
        }
        else
        {
            sbx200hu.b(42991617, "Cannot change algorithm for existing key");
        }
    }

    public bool IsValid()
    {
        bool valid;
        // The type test is false for a null field, so a key without material is invalid here, and
        // GetBits and IsExportable report 0 and false for it.
        if (keyMaterial is SBCustomCrypto.TElKeyMaterial)
        {
            valid = keyMaterial.Valid;
        }
        else
        {
            valid = false;
        }
        return valid;
    }

    public int GetBits()
    {
        int bits;
        if (keyMaterial is SBCustomCrypto.TElKeyMaterial)
        {
            bits = keyMaterial.Bits;
        }
        else
        {
            bits = 0;
        }
        return bits;
    }

    /// <summary>
    /// True only for public-key material whose PublicKey flag is set; symmetric, HMAC or missing
    /// material give false. GetIsSecretKey applies the same rule to SecretKey, and the two flags
    /// are tested independently.
    /// </summary>
    public bool GetIsPublicKey()
    {
        bool result;
        if (keyMaterial is SBPublicKeyCrypto.TElPublicKeyMaterial && (keyMaterial as SBPublicKeyCrypto.TElPublicKeyMaterial).PublicKey)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public bool GetIsSecretKey()
    {
        bool result;
        if (keyMaterial is SBPublicKeyCrypto.TElPublicKeyMaterial && (keyMaterial as SBPublicKeyCrypto.TElPublicKeyMaterial).SecretKey)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// HMAC material counts as symmetric here, alongside symmetric material.
    /// </summary>
    public bool GetIsSymmetricKey()
    {
        bool result;
        if (keyMaterial is SBSymmetricCrypto.TElSymmetricKeyMaterial || keyMaterial is SBHashFunction.TElHMACKeyMaterial)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public bool IsExportable()
    {
        bool result;
        if (keyMaterial is SBCustomCrypto.TElKeyMaterial)
        {
            result = ((SBCustomCrypto.TElKeyMaterial)keyMaterial).Exportable;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns the raw key bytes for symmetric and HMAC material. For public-key material it
    /// returns the secret encoding when SecretKey is set and the public one otherwise, so a key
    /// pair yields its secret part.
    /// </summary>
    public byte[] GetData()
    {
        byte[] data;
        if (keyMaterial is SBSymmetricCrypto.TElSymmetricKeyMaterial)
        {
            data = (keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).Key;
        }
        else if (keyMaterial is SBHashFunction.TElHMACKeyMaterial)
        {
            data = (keyMaterial as SBHashFunction.TElHMACKeyMaterial).Key;
        }
        else if (keyMaterial is SBPublicKeyCrypto.TElPublicKeyMaterial)
        {
            if ((keyMaterial as SBPublicKeyCrypto.TElPublicKeyMaterial).SecretKey)
            {
                data = (keyMaterial as SBPublicKeyCrypto.TElPublicKeyMaterial).SaveSecret();
            }
            else
            {
                data = (keyMaterial as SBPublicKeyCrypto.TElPublicKeyMaterial).SavePublic();
            }
        }
        else
        {
            data = sbx200hu.g();
        }
        return data;
    }

    public byte[] GetIV()
    {
        byte[] iv;
        if (keyMaterial is SBSymmetricCrypto.TElSymmetricKeyMaterial)
        {
            iv = (keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV;
        }
        else
        {
            iv = sbx200hu.g();
        }
        return iv;
    }

    /// <summary>
    /// Only symmetric material carries an IV; for any other kind or for no material, the value is
    /// not stored and sbx200hu.b gets the unsupported-type message.
    /// </summary>
    public void SetIV(byte[] value)
    {
        if (keyMaterial is SBSymmetricCrypto.TElSymmetricKeyMaterial)
        {
            (keyMaterial as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV = SBUtils.__Global.CloneArray(value);
        }
        else
        {
            sbx200hu.b(1048578, "Unsupported key type");
        }
    }

    /// <summary>
    /// Only HMAC material has a nonce; every other case returns an sbx200hu.g() value.
    /// </summary>
    public byte[] GetNonce()
    {
        byte[] nonce;
        if (keyMaterial is SBHashFunction.TElHMACKeyMaterial)
        {
            nonce = (keyMaterial as SBHashFunction.TElHMACKeyMaterial).Nonce;
        }
        else
        {
            nonce = sbx200hu.g();
        }
        return nonce;
    }

    /// <summary>
    /// Reset runs while keyMaterial is still null, then the provider is set to null, so material
    /// that SetKey creates uses a null provider unless the field is assigned elsewhere in the
    /// assembly.
    /// </summary>
    public CryptoKey()
    {
        CryptoKey self = this;
        self.Reset();
        this.cryptoProvider = null;
    }

    /// <summary>
    /// Passes keyMaterial through sbx200hu.a and keeps the result before base.a9 runs, so the
    /// material is handled ahead of the base class's part.
    /// </summary>
    public override void a9()
    {
        object material = keyMaterial;
        sbx200hu.a(ref material);
        this.keyMaterial = (SBCustomCrypto.TElKeyMaterial)material;
        base.a9();
    }

    public void KeyId(byte[] value)
    {
        CryptoKey self = this;
        self.SetKeyId(value);
    }

    public bool IsPublicKey()
    {

        CryptoKey self = this;
        bool result = self.GetIsPublicKey();
        return result;
    }

    public bool IsSecretKey()
    {

        CryptoKey self = this;
        bool result = self.GetIsSecretKey();
        return result;
    }

    public bool IsSymmetricKey()
    {

        CryptoKey self = this;
        bool result = self.GetIsSymmetricKey();
        return result;
    }

    public byte[] Data()
    {

        CryptoKey self = this;
        byte[] data = self.GetData();
        return data;
    }

    /// <summary>
    /// Returns the material instance itself; CryptoKeyStorage sets its Tag and hands it to the
    /// storage's AddKey.
    /// </summary>
    public SBCustomCrypto.TElKeyMaterial Key()
    {
        SBCustomCrypto.TElKeyMaterial material = this.keyMaterial;
        return material;
    }
}
}
