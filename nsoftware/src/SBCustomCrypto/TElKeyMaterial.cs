/*
 * Wraps a provider-backed crypto key, FCryptoKey, together with the provider that owns it, and
 * exposes facts about the key as properties. KeyID, KeySubject and ProviderName read and write
 * named properties on the wrapped key. Valid, Bits and Exportable come from virtual methods that
 * this base returns as false or zero. Invalidate hands the key back to its provider, while Destroy
 * only drops the reference.
 */
using System.IO;
namespace SBCustomCrypto
{
	using System.IO;
	using SBBaseClasses;
	using SBCryptoProv;
	using SBUtils;
	using SBConstants;
	using SBStrUtils;
	using SBTypes;

[SBTypes.PopulateAsyncMethods(true)]
public class TElKeyMaterial : SBBaseClasses.TSBDisposableBase
{
	protected internal SBCryptoProv.TElCustomCryptoKey FCryptoKey;
	
	protected internal SBCryptoProv.TElCustomCryptoProvider FProvider;
	
	protected internal object FTag = null;
	
	/// <summary>
	/// Virtual default, so this base never reports a valid key.
	/// </summary>
	protected internal virtual bool GetValid()
	{
		bool result = false;
		return result;
	}

	
	protected internal virtual int GetBits()
	{
		int result = 0;
		return result;
	}

	
	protected internal virtual bool GetExportable()
	{
		bool result = false;
		return result;
	}

	
	protected internal virtual int GetAlgorithm()
	{
		int result;
		if (FCryptoKey != null)
		{
			result = FCryptoKey.Algorithm;
		}
		else
		{
			// Value returned when no key is attached, so callers get a number instead of a null
			// dereference.
			result = 32767;
		}
		return result;
	}
	/// <summary>
	/// Tries the generic ID, then the PKCS#11 ID, then the WIN32 container-name property, and
	/// returns the first non-empty one; a null result counts as empty. For example, an empty
	/// generic ID with a set PKCS#11 ID gives the PKCS#11 ID. With no key it returns an empty
	/// array.
	/// </summary>
	protected internal byte[] GetKeyID()
	{
		byte[] result;
		if (FCryptoKey != null)
		{
			result = FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_ID, SBUtils.__Global.EmptyArray());
			if (((result == null) ? 0 : result.Length) == 0)
			{
				result = FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_PKCS11_ID, SBUtils.__Global.EmptyArray());
			}
			if (((result == null) ? 0 : result.Length) == 0)
			{
				result = FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_CONTAINERNAME, SBUtils.__Global.EmptyArray());
			}
		}
		else
		{
			result = SBUtils.__Global.EmptyArray();
		}
		return result;
	}
	
	/// <summary>
	/// Writes the same bytes to all three properties that GetKeyID consults, so a read returns them
	/// from the generic ID first. Does nothing when no key is attached.
	/// </summary>
	protected internal void SetKeyID(byte[] Value)
	{
		if (FCryptoKey != null)
		{
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_PKCS11_ID, Value);
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_CONTAINERNAME, Value);
			FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_ID, Value);
		}
	}
	protected internal byte[] GetKeySubject()
	{
		byte[] result;
		if (FCryptoKey != null)
		{
			result = FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_PKCS11_SUBJECT, SBUtils.__Global.EmptyArray());
		}
		else
		{
			result = SBUtils.__Global.EmptyArray();
		}
		return result;
	}
	
	/// <summary>
	/// Kept as UTF-8 bytes in a key property and converted to and from a string on each read and
	/// write.
	/// </summary>
	protected internal string GetProviderName()
	{
		string result = (SBStrUtils.__Global.UTF8ToStr(FCryptoKey.GetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_PROVIDERNAME, SBUtils.__Global.EmptyArray())));
		return result;
	}
	
	protected internal void SetProviderName(string Value)
	{
		FCryptoKey.SetKeyProp(SBCryptoProv.__Global.SB_KEYPROP_WIN32_PROVIDERNAME, SBStrUtils.__Global.StrToUTF8(Value));
	}
	
	public TElKeyMaterial() : base()
	{
		FCryptoKey = null;
		FTag = null;
	}

	/// <summary>
	/// When Prov is null, the key's own provider is used, so Key must then be non-null.
	/// </summary>
	public TElKeyMaterial(SBCryptoProv.TElCustomCryptoKey Key, SBCryptoProv.TElCustomCryptoProvider Prov) : base()
	{
		if (Prov == null)
		{
			Prov = Key.CryptoProvider;
		}
		FCryptoKey = Key;
		FProvider = Prov;
		FTag = null;
	}
	public override void Destroy()
	{
		FCryptoKey = null;
		base.Destroy();
	}

	public virtual void Generate(int Bits)
	{
	}

	public virtual void Save(Stream Stream)
	{
	}

	public virtual void Assign(TElKeyMaterial Source)
	{
		throw new SBBaseClasses.EZalreNoError("Not implemented");
	}

	public virtual bool Equals(TElKeyMaterial Source, bool PublicOnly)
	{
		throw new SBBaseClasses.EZalreNoError("Not implemented");
	}

	public virtual TElKeyMaterial Clone()
	{
		throw new SBBaseClasses.EZalreNoError("Not implemented");
	}

	public virtual void Invalidate()
	{
		if (FCryptoKey != null)
		{
			// Passed by ref, so the provider's release call can change the field itself.
			FCryptoKey.CryptoProvider.ReleaseKey(ref FCryptoKey);
		}
	}
	public bool Exportable { get { return GetExportable(); } }
	
	public bool Valid { get { return GetValid(); } }
	
	public int Bits { get { return GetBits(); } }
	
	public SBCryptoProv.TElCustomCryptoKey CryptoKey { get { return FCryptoKey; } }
	
	public int Algorithm { get { return GetAlgorithm(); } }
	
	public byte[] KeyID
	{
		get
		{
			return GetKeyID();
		}

		set
		{
			SetKeyID(value);
		}
	}
	
	public byte[] KeySubject { get { return GetKeySubject(); } }
	
	public string ProviderName
	{
		get
		{
			return GetProviderName();
		}

		set
		{
			SetProviderName(value);
		}
	}
	
	/// <summary>
	/// Caller-owned value that no other code in this class reads.
	/// </summary>
	public object Tag { get { return FTag; } set { FTag = value; } }

}
}
