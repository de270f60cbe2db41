/*
 * Keeps one working key for callers: the key is generated, derived, or imported from bytes, files,
 * streams or certificate material, and can then be exported, copied into a certificate, or read
 * and changed parameter by parameter. Imports run from ImportFromFile through ImportFromStream and
 * ImportBytes to the JSON, PEM or DER dispatchers, which pick a per-algorithm loader. Each loader
 * builds a fresh library key material on cryptoProvider, replays pendingKeyParams onto it, loads
 * the data, hands the material to key.a and disposes it. The key and certificate fields are either
 * null or point at the owned ownKey and ownCertificate objects. Parameters set while no key is
 * held are queued in pendingKeyParams for later materials, and passwords come from RequestPassword
 * through eventSink.
 */
using System;
namespace nsoftware.ZalreNo{
[sbx200hn("CryptoKeyManager", 5378, "")]
public class CryptoKeyManager : sbx200hz {
	/// <summary>
	/// Object owned by this instance that key is pointed at. SetKey passes a caller's value into it
	/// through ownKey.g instead of storing the caller's reference. The import, generate and derive
	/// paths hand their new material to it through key.a after making key refer to it.
	/// </summary>
	protected  sbx200ba ownKey; 
	/// <summary>
	/// The key currently in use. Every assignment in this class sets it to null or to ownKey, so a
	/// null check is how the methods here tell whether a key is held. Exports, ExportToCert and
	/// GetKeyParam also require key.x() to be non-null. SetKeyParam and SetKeyParamStr queue the
	/// parameter instead when either check fails.
	/// </summary>
	protected  sbx200ba key; 
	/// <summary>
	/// Owned certificate object. SetCertificate points certificate at it, in the same way that
	/// ownKey backs key.
	/// </summary>
	protected  sbx200v ownCertificate; 
	/// <summary>
	/// Certificate in use, null until SetCertificate is given a non-null value. ImportFromCert and
	/// ExportToCert reach its key material through certificate.bj().KeyMaterial, and they stop with
	/// "No certificate provided" when any link of that chain is null.
	/// </summary>
	protected  sbx200v certificate; 
	/// <summary>
	/// Provider handed to every key material constructor in this class. The constructor leaves it
	/// null, and nothing in this class assigns it afterwards.
	/// </summary>
	protected  SBCryptoProv.TElCustomCryptoProvider cryptoProvider; 
	/// <summary>
	/// Queue of "name=value" text entries, recorded by SetKeyParam and SetKeyParamStr while no key
	/// material is held. ApplyPendingKeyParams reads the entries without removing them, so a queued
	/// parameter is replayed onto later materials as well. DeriveKey is the one creation path here
	/// that skips the replay.
	/// </summary>
	protected  SBStringList.TElStringList pendingKeyParams; 
	/// <summary>
	/// Receiver of password requests. The constructor sets it when the owner is an sbx200a8;
	/// otherwise it stays null and RequestPassword returns an empty password without asking anyone.
	/// </summary>
	protected  sbx200a8 eventSink; 
	/// <summary>
	/// Backing value for TempPath, starting as an empty string. It is reachable by name only
	/// through the a7 and a8 overrides under the name "TempPath".
	/// </summary>
	protected  string tempPath; 
	/// <summary>
	/// Replays the queued parameters onto a freshly created material in the order they were queued,
	/// so a later entry for the same name overwrites an earlier one. Each entry is split at its "="
	/// position into a name and a value. The pair is applied with ignoreUnsupported set to true, so
	/// names the material type does not handle are passed over instead of reported. An unrecognised
	/// material type still reaches the "Unsupported key type" branch of ApplyKeyParam.
	/// </summary>
	protected  void ApplyPendingKeyParams(SBCustomCrypto.TElKeyMaterial material) {
	int index;
	int separator;
	int count;
	string param;
	// count holds the last index. For an empty list it is -1, so the guard below fails and nothing
	// is applied. With three entries, count becomes 3 after the increment, and the loop runs for
	// indexes 0, 1 and 2, stopping when index reaches 3.
	count = pendingKeyParams.Count - 1;
	index = 0;
	if (index <= count) {
		count++;
		do {
			param = pendingKeyParams[index];
			separator = sbx200hu.a(param, "=");
			// An entry is used only when its "=" position is at or past sbx200hu.j(); otherwise it
			// is skipped without any report. For an entry queued as "StrLabel=abc", the part
			// before the separator becomes the name and the part after it the value.
			if (separator >= sbx200hu.j()) {
				ApplyKeyParam(material, sbx200hu.a(param, sbx200hu.j(), separator - sbx200hu.j()), sbx200hu.a(param, separator + 1), true);
			}
			index++;
		} while ( index != count );
	}
}

public  sbx200ba GetKey() {
	return key;
}

/// <summary>
/// Points key at ownKey and feeds the given object into it through ownKey.g, so key never holds the
/// caller's reference. Null clears key but leaves ownKey in place. Passing the reference key
/// already holds does nothing, so assigning Key its own current value is a no-op.
/// </summary>
public  void SetKey(sbx200ba value) {
	if (!ReferenceEquals(value, key)) {
		if (value != null) {
			ownKey.g((sbx200ge) value);
			key = ownKey;
		}
		else {
			key = null;
		}
	}
}

public  sbx200v GetCertificate() {
	return certificate;
}

/// <summary>
/// Uses the same scheme as SetKey, for certificates. A non-null value goes into ownCertificate
/// through ownCertificate.g and certificate is pointed at it. Null clears certificate, and the
/// reference already held is ignored.
/// </summary>
public  void SetCertificate(sbx200v value) {
	if (!ReferenceEquals(value, certificate)) {
		if (value != null) {
			ownCertificate.g((sbx200ge) value);
			certificate = ownCertificate;
		}
		else {
			certificate = null;
		}
	}
}

public  string GetTempPath() {
	return tempPath;
}

/// <summary>
/// Stores the path exactly as given, with no check.
/// </summary>
public  void SetTempPath(String value) {
	tempPath = value;
}

/// <summary>
/// Sets one named parameter on a material from its text form. ProviderName is handled for any
/// material type and CNGKeyHandle for any public key material; other names are looked up in the
/// branch for the material's concrete type. Integer properties are set through ((sbx200s)this).a,
/// boolean ones through b and byte fields through c, each also given the property's current value.
/// When ignoreUnsupported is false, an unknown name leads to the "Unsupported key parameter" call.
/// An unknown material type leads to "Unsupported key type" whatever the flag says.
/// </summary>
protected  void ApplyKeyParam(SBCustomCrypto.TElKeyMaterial material, String name, String value, bool ignoreUnsupported) {
	// Returns at once so that ProviderName never falls through to the type-specific lookup, which
	// would treat it as unknown, for instance on symmetric or HMAC materials.
	if (SBStrUtils.__Global.StringEquals(name, "ProviderName", true)) {
		material.ProviderName = bm(value);
		return;
	}
	// CNGKeyHandle is checked before the subtype dispatch, so it applies to every public key
	// material type. The text goes through ((sbx200s)this).a with 0 as the second argument, and
	// the result is cast to IntPtr.
	if (material is SBPublicKeyCrypto.TElPublicKeyMaterial) {
		if (SBStrUtils.__Global.StringEquals(name, "CNGKeyHandle", true)) {
			(material as SBPublicKeyCrypto.TElPublicKeyMaterial).CNGKeyHandle = (IntPtr) ((sbx200s)this).a(value, 0L);
			return;
		}
		// RSA accepts only StrLabel, SaltSize, MGFAlgorithm, TrailerField and RawPublicKey here.
		// The modulus and exponents can be read through GetKeyParamStr but cannot be set by name,
		// either here or through SetKeyParam.
		if (material is SBPublicKeyCrypto.TElRSAKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "StrLabel", true)) {
				(material as SBPublicKeyCrypto.TElRSAKeyMaterial).StrLabel = bm(value);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SaltSize", true)) {
				(material as SBPublicKeyCrypto.TElRSAKeyMaterial).SaltSize = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElRSAKeyMaterial).SaltSize);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "MGFAlgorithm", true)) {
				(material as SBPublicKeyCrypto.TElRSAKeyMaterial).MGFAlgorithm = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElRSAKeyMaterial).MGFAlgorithm);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "TrailerField", true)) {
				(material as SBPublicKeyCrypto.TElRSAKeyMaterial).TrailerField = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElRSAKeyMaterial).TrailerField);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "RawPublicKey", true)) {
				(material as SBPublicKeyCrypto.TElRSAKeyMaterial).RawPublicKey = b(value, (material as SBPublicKeyCrypto.TElRSAKeyMaterial).RawPublicKey);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElDSAKeyMaterial) {
			// DSA accepts the StrictKeyValidation flag and the byte fields P, Q, G, Y and X, which
			// are taken from text through c.
			if (SBStrUtils.__Global.StringEquals(name, "StrictKeyValidation", true)) {
				(material as SBPublicKeyCrypto.TElDSAKeyMaterial).StrictKeyValidation = b(value, (material as SBPublicKeyCrypto.TElDSAKeyMaterial).StrictKeyValidation);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
				(material as SBPublicKeyCrypto.TElDSAKeyMaterial).P = c(value, (material as SBPublicKeyCrypto.TElDSAKeyMaterial).P);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
				(material as SBPublicKeyCrypto.TElDSAKeyMaterial).Q = c(value, (material as SBPublicKeyCrypto.TElDSAKeyMaterial).Q);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
				(material as SBPublicKeyCrypto.TElDSAKeyMaterial).G = c(value, (material as SBPublicKeyCrypto.TElDSAKeyMaterial).G);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
				(material as SBPublicKeyCrypto.TElDSAKeyMaterial).Y = c(value, (material as SBPublicKeyCrypto.TElDSAKeyMaterial).Y);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
				(material as SBPublicKeyCrypto.TElDSAKeyMaterial).X = c(value, (material as SBPublicKeyCrypto.TElDSAKeyMaterial).X);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElECKeyMaterial) {
			// Elliptic-curve keys have the longest list. Names are compared whole, so "QX" and
			// "QY" reach their own branches rather than the "Q" one. A Curve set here is later
			// overwritten by ImportEcKey, which assigns Curve from its argument after the replay.
			// Generate assigns Curve before the replay, so there a queued Curve wins.
			if (SBStrUtils.__Global.StringEquals(name, "CompressPoints", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).CompressPoints = b(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).CompressPoints);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "HybridPoints", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).HybridPoints = b(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).HybridPoints);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "FieldType", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).FieldType = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).FieldType);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "M", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).M = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).M);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "K1", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).K1 = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).K1);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "K2", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).K2 = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).K2);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "K3", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).K3 = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).K3);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "K4", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).K4 = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).K4);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).D = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).D);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "N", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).N = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).N);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "H", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).H = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).H);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).A = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).A);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "B", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).B = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).B);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).X = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).X);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).Y = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).Y);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).Q = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).Q);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "QX", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).QX = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).QX);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "QY", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).QY = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).QY);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Base", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).Base = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).Base);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).P = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).P);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Curve", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).Curve = (int) ((sbx200s)this).a(value, (long) (material as SBPublicKeyCrypto.TElECKeyMaterial).Curve);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "CurveOID", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).CurveOID = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).CurveOID);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Seed", true)) {
				(material as SBPublicKeyCrypto.TElECKeyMaterial).Seed = c(value, (material as SBPublicKeyCrypto.TElECKeyMaterial).Seed);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElDHKeyMaterial) {
			// Diffie-Hellman accepts the byte fields P, G, X, Y and PeerY, plus the
			// PreserveGroupParameters flag.
			if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
				(material as SBPublicKeyCrypto.TElDHKeyMaterial).P = c(value, (material as SBPublicKeyCrypto.TElDHKeyMaterial).P);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
				(material as SBPublicKeyCrypto.TElDHKeyMaterial).G = c(value, (material as SBPublicKeyCrypto.TElDHKeyMaterial).G);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
				(material as SBPublicKeyCrypto.TElDHKeyMaterial).X = c(value, (material as SBPublicKeyCrypto.TElDHKeyMaterial).X);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
				(material as SBPublicKeyCrypto.TElDHKeyMaterial).Y = c(value, (material as SBPublicKeyCrypto.TElDHKeyMaterial).Y);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PeerY", true)) {
				(material as SBPublicKeyCrypto.TElDHKeyMaterial).PeerY = c(value, (material as SBPublicKeyCrypto.TElDHKeyMaterial).PeerY);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "PreserveGroupParameters", true)) {
				(material as SBPublicKeyCrypto.TElDHKeyMaterial).PreserveGroupParameters = b(value, (material as SBPublicKeyCrypto.TElDHKeyMaterial).PreserveGroupParameters);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElElGamalKeyMaterial) {
			// ElGamal accepts P, G, X and Y. No import path in this class creates ElGamal
			// material, so these settings reach only keys made by Generate or an ElGamal material
			// already held.
			if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
				(material as SBPublicKeyCrypto.TElElGamalKeyMaterial).P = c(value, (material as SBPublicKeyCrypto.TElElGamalKeyMaterial).P);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
				(material as SBPublicKeyCrypto.TElElGamalKeyMaterial).G = c(value, (material as SBPublicKeyCrypto.TElElGamalKeyMaterial).G);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
				(material as SBPublicKeyCrypto.TElElGamalKeyMaterial).X = c(value, (material as SBPublicKeyCrypto.TElElGamalKeyMaterial).X);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
				(material as SBPublicKeyCrypto.TElElGamalKeyMaterial).Y = c(value, (material as SBPublicKeyCrypto.TElElGamalKeyMaterial).Y);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElSRPKeyMaterial) {
			// SRP material accepts no type-specific name. When ignoreUnsupported is false, any
			// such name leads to the "Unsupported key parameter" call; during a replay it is
			// skipped.
			if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElEdDSAKeyMaterial) {
			// EdDSA accepts only the PublicShare and SecretShare byte fields.
			if (SBStrUtils.__Global.StringEquals(name, "PublicShare", true)) {
				(material as SBPublicKeyCrypto.TElEdDSAKeyMaterial).PublicShare = c(value, (material as SBPublicKeyCrypto.TElEdDSAKeyMaterial).PublicShare);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "SecretShare", true)) {
				(material as SBPublicKeyCrypto.TElEdDSAKeyMaterial).SecretShare = c(value, (material as SBPublicKeyCrypto.TElEdDSAKeyMaterial).SecretShare);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElGOST94KeyMaterial) {
			// GOST 94 accepts Y, X and three parameter-set fields. Its P, Q and A can be read
			// through GetKeyParamStr but not set here.
			if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
				(material as SBPublicKeyCrypto.TElGOST94KeyMaterial).Y = c(value, (material as SBPublicKeyCrypto.TElGOST94KeyMaterial).Y);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
				(material as SBPublicKeyCrypto.TElGOST94KeyMaterial).X = c(value, (material as SBPublicKeyCrypto.TElGOST94KeyMaterial).X);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
				(material as SBPublicKeyCrypto.TElGOST94KeyMaterial).ParamSet = c(value, (material as SBPublicKeyCrypto.TElGOST94KeyMaterial).ParamSet);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
				(material as SBPublicKeyCrypto.TElGOST94KeyMaterial).DigestParamSet = c(value, (material as SBPublicKeyCrypto.TElGOST94KeyMaterial).DigestParamSet);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
				(material as SBPublicKeyCrypto.TElGOST94KeyMaterial).EncryptionParamSet = c(value, (material as SBPublicKeyCrypto.TElGOST94KeyMaterial).EncryptionParamSet);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (material is SBPublicKeyCrypto.TElGOST2001KeyMaterial) {
			// GOST 2001 accepts the same parameter-set names as GOST 94, with Q and D in place of
			// Y and X.
			if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
				(material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).Q = c(value, (material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).Q);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
				(material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).D = c(value, (material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).D);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
				(material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).ParamSet = c(value, (material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).ParamSet);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
				(material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).DigestParamSet = c(value, (material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).DigestParamSet);
			}
			else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
				(material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).EncryptionParamSet = c(value, (material as SBPublicKeyCrypto.TElGOST2001KeyMaterial).EncryptionParamSet);
			}
			else if(!ignoreUnsupported) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else {
			// A public key material of a type not listed above is rejected even during a replay,
			// because this branch does not check ignoreUnsupported.
			sbx200hu.b(1048578, "Unsupported key type");
		}
	}
	else if (material is SBSymmetricCrypto.TElSymmetricKeyMaterial) {
		// Apart from ProviderName, symmetric materials know only IV.
		if (SBStrUtils.__Global.StringEquals(name, "IV", true)) {
			(material as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV = c(value, (material as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV);
		}
		else if(!ignoreUnsupported) {
			sbx200hu.b(1048580, "Unsupported key parameter");
		}
	}
	else if (material is SBHashFunction.TElHMACKeyMaterial) {
		// Apart from ProviderName, HMAC materials know only Nonce.
		if (SBStrUtils.__Global.StringEquals(name, "Nonce", true)) {
			(material as SBHashFunction.TElHMACKeyMaterial).Nonce = c(value, (material as SBHashFunction.TElHMACKeyMaterial).Nonce);
		}
		else if(!ignoreUnsupported) {
			sbx200hu.b(1048580, "Unsupported key parameter");
		}
	}
	else {
		// Any other material class is reported as an unsupported key type, regardless of
		// ignoreUnsupported.
		sbx200hu.b(1048578, "Unsupported key type");
	}
}

/// <summary>
/// Asks eventSink for a password, with purpose text that tells the handler whether a JSON, key, PEM
/// or DER file is being read or written. The password and cancel values are passed in array form so
/// that the handler can change them, and both are read back after the event. Import fallbacks can
/// call this several times for one import, once for each attempted loader that asks.
/// </summary>
protected  String RequestPassword(String purpose) {
	bool cancel;
	string[] passwordRef;
	bool[] cancelRef;
	string password = "";
	cancel = false;
	if (eventSink != null) {
		passwordRef = sbx200hu.o(password);
		cancelRef = sbx200hu.a(cancel);
		eventSink.FirePasswordNeeded(purpose, passwordRef, cancelRef);
		password = sbx200hu.a(passwordRef);
		cancel = sbx200hu.a(cancelRef);
	}
	// A cancel discards whatever the handler wrote into the password, so cancelling has the same
	// result as having no handler: an empty string.
	if (cancel) {
		password = "";
	}
	return password;
}

/// <summary>
/// Loads a symmetric key from JWK text into the held key. The password is asked for before parsing.
/// Pending parameters are applied before SaveToKeyMaterial writes the JWK contents, so anything the
/// JWK sets takes precedence over a replayed value. key is pointed at ownKey only after loading
/// succeeds, so a parse or load failure leaves key unchanged. After the material, the JWK key ID is
/// converted to UTF-8 bytes and passed to key.d.
/// </summary>
protected  void LoadSymmetricJwk(String json) {
	SBJWCrypto.TElJWKey jwk = null;
	SBSymmetricCrypto.TElSymmetricKeyMaterial material = null;
	String password;
	object disposable;
	try {
		password = RequestPassword("Read password for JSON file");
		jwk = new SBJWCrypto.TElJWKey(null);
		// The key type argument limits parsing to an octet-sequence JWK, with no restriction on
		// key use.
		jwk.LoadFromString(json, password, SBJWCrypto.TSBJWKeyUse.jwuseUnknown, SBJWCrypto.TSBJWKeyType.jwkOctetSequence);
		material = new SBSymmetricCrypto.TElSymmetricKeyMaterial(cryptoProvider);
		try {
			ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
			jwk.SaveToKeyMaterial(material, false);
			if (key == null) {
				key = ownKey;
			}
			key.a((SBCustomCrypto.TElKeyMaterial) material);
			key.d(SBStrUtils.__Global.StrToUTF8(jwk.KeyID));
		}
		finally {
			// The material and the JWK are disposed in their own finally blocks whether loading
			// succeeded or threw, so any exception reaches the caller after cleanup.
			disposable = material;
			sbx200hu.a(ref disposable);
		}
	}
	finally {
		disposable = jwk;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Follows the same flow as LoadSymmetricJwk for an RSA JWK, with keyType choosing the
/// SaveToKeyMaterial mode. A keyType of 1 passes true and 2 passes false. Any other value tries
/// false first and, if that throws, tries true; an exception from the second attempt propagates to
/// the caller.
/// </summary>
protected  void LoadRsaJwk(String json, int keyType) {
	SBJWCrypto.TElJWKey jwk = null;
	SBPublicKeyCrypto.TElRSAKeyMaterial material = null;
	String password;
	bool loaded;
	object disposable;
	try {
		password = RequestPassword("Read password for JSON file");
		jwk = new SBJWCrypto.TElJWKey(null);
		jwk.LoadFromString(json, password, SBJWCrypto.TSBJWKeyUse.jwuseUnknown, SBJWCrypto.TSBJWKeyType.jwkRSA);
		material = new SBPublicKeyCrypto.TElRSAKeyMaterial(cryptoProvider);
		try {
			ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
			switch ( keyType ) {
				case 1: {
					jwk.SaveToKeyMaterial(material, true);
					break;
				}
				case 2: {
					jwk.SaveToKeyMaterial(material, false);
					break;
				}
				default: {
					loaded = false;
					try {
						jwk.SaveToKeyMaterial(material, false);
						loaded = true;
					}
					catch ( Exception  ) {
					}
					// The first exception is discarded, so when both attempts fail the caller sees
					// the error from the call with true.
					if (!loaded) {
						jwk.SaveToKeyMaterial(material, true);
					}
					break;
				}
			}
			if (key == null) {
				key = ownKey;
			}
			key.a((SBCustomCrypto.TElKeyMaterial) material);
			key.d(SBStrUtils.__Global.StrToUTF8(jwk.KeyID));
		}
		finally {
			disposable = material;
			sbx200hu.a(ref disposable);
		}
	}
	finally {
		disposable = jwk;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Elliptic-curve counterpart of LoadRsaJwk: parsing is limited to an elliptic-curve JWK, and the
/// same keyType rules choose the SaveToKeyMaterial mode. Unlike ImportEcKey, nothing here assigns
/// Curve after the replay.
/// </summary>
protected  void LoadEcJwk(String json, int keyType) {
	SBJWCrypto.TElJWKey jwk = null;
	SBPublicKeyCrypto.TElECKeyMaterial material = null;
	String password;
	bool loaded;
	object disposable;
	try {
		password = RequestPassword("Read password for JSON file");
		jwk = new SBJWCrypto.TElJWKey(null);
		jwk.LoadFromString(json, password, SBJWCrypto.TSBJWKeyUse.jwuseUnknown, SBJWCrypto.TSBJWKeyType.jwkEllipticCurve);
		material = new SBPublicKeyCrypto.TElECKeyMaterial(cryptoProvider);
		try {
			ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
			switch ( keyType ) {
				case 1: {
					jwk.SaveToKeyMaterial(material, true);
					break;
				}
				case 2: {
					jwk.SaveToKeyMaterial(material, false);
					break;
				}
				default: {
					loaded = false;
					try {
						jwk.SaveToKeyMaterial(material, false);
						loaded = true;
					}
					catch ( Exception  ) {
					}
					if (!loaded) {
						jwk.SaveToKeyMaterial(material, true);
					}
					break;
				}
			}
			if (key == null) {
				key = ownKey;
			}
			key.a((SBCustomCrypto.TElKeyMaterial) material);
			key.d(SBStrUtils.__Global.StrToUTF8(jwk.KeyID));
		}
		finally {
			disposable = material;
			sbx200hu.a(ref disposable);
		}
	}
	finally {
		disposable = jwk;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Routes JWK bytes by algorithm name. The bytes are decoded from UTF-8 once, and that text goes to
/// whichever loader is chosen. If sbx200h2.f returns something other than 32767 for the name, the
/// text goes to LoadSymmetricJwk. Otherwise sbx200h2.g decides: 29697 selects RSA, and 29701, 29702
/// or 29705 select elliptic curve. An empty name tries the loaders in turn; any other name leads to
/// "Unsupported key algorithm".
/// </summary>
protected  void ImportJsonKey(byte[] data, String algorithm, int keyType) {
	int algorithmId;
	bool imported;
	String json = SBStrUtils.__Global.UTF8ToStr(data);
	algorithmId = sbx200h2.f(algorithm);
	// Symmetric names are checked first, so a name accepted by both sbx200h2.f and sbx200h2.g is
	// loaded as symmetric.
	if (algorithmId != 32767) {
		LoadSymmetricJwk(json);
	}
	else {
		algorithmId = sbx200h2.g(algorithm);
		if (algorithmId == 29697) {
			LoadRsaJwk(json, keyType);
		}
		else if (algorithmId == 29701 || algorithmId == 29702 || algorithmId == 29705) {
			LoadEcJwk(json, keyType);
		}
		else if (SBStrUtils.__Global.StringIsEmpty(algorithm)) {
			imported = false;
			try {
				LoadRsaJwk(json, keyType);
				imported = true;
			}
			catch ( Exception  ) {
			}
			if (!imported) {
				try {
					LoadEcJwk(json, keyType);
					imported = true;
				}
				catch ( Exception  ) {
				}
				if (!imported) {
					try {
						LoadSymmetricJwk(json);
						imported = true;
					}
					catch ( Exception  ) {
					}
					if (!imported) {
						sbx200hu.b(1048580, "Invalid key data");
					}
				}
			}
		}
		else {
			sbx200hu.b(1048580, "Unsupported key algorithm");
		}
	}
}

/// <summary>
/// Loads raw symmetric key bytes for an algorithm id already resolved by the caller; no password is
/// asked for. A null data array is passed with length 0 instead of being dereferenced. key is
/// pointed at ownKey only after Load succeeds.
/// </summary>
protected  void ImportSymmetricKey(int algorithm, byte[] data) {
	SBSymmetricCrypto.TElSymmetricKeyMaterial material = null;
	try {
		material = new SBSymmetricCrypto.TElSymmetricKeyMaterial(algorithm, cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		material.Load(data, 0, data == null ? 0 : data.Length);
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Loads RSA key bytes for both the PEM and DER imports, and asks for the passphrase after the
/// pending parameters are applied. A keyType of 1 loads a public key and, if that throws, flips
/// RawPublicKey and tries once more. A keyType of 2 loads a secret key with no retry. Any other
/// value tries secret, then public, then public with RawPublicKey flipped.
/// </summary>
protected  void ImportRsaKey(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElRSAKeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElRSAKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		material.Passphrase = RequestPassword("Read password for key file");
		bool loaded;
		switch ( keyType ) {
			case 1: {
				loaded = false;
				try {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
					loaded = true;
				}
				catch ( Exception  ) {
				}
				if (!loaded) {
					// RawPublicKey is inverted rather than set, so the retry uses the opposite of
					// whatever the default or a queued RawPublicKey parameter left. After a
					// successful retry the material keeps the flipped value. For example, if the
					// flag was false, the first LoadPublic runs with false and the second with
					// true.
					material.RawPublicKey = !material.RawPublicKey;
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
			loaded = false;
			try {
				material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				loaded = true;
			}
			catch ( Exception  ) {
			}
			if (!loaded) {
				try {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
					loaded = true;
				}
				catch ( Exception  ) {
				}
				// Only this final attempt is unguarded, so when secret, public and flipped-public
				// loading all fail, the exception from this last attempt reaches the caller.
				if (!loaded) {
					material.RawPublicKey = !material.RawPublicKey;
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
			}
			break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Loads DSA key bytes, asking for the passphrase first. A keyType of 1 loads public and 2 loads
/// secret, with no retry. Other values try secret and fall back to public, and a failure of the
/// public load propagates. Unlike the RSA path, there is no RawPublicKey retry.
/// </summary>
protected  void ImportDsaKey(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElDSAKeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElDSAKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		material.Passphrase = RequestPassword("Read password for key file");
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Elliptic-curve import. Curve is assigned from the curve name through sbx200h2.a after the
/// pending parameters, so it replaces any queued Curve value. No password is asked for, and keyType
/// is handled as in ImportDsaKey.
/// </summary>
protected  void ImportEcKey(byte[] data, String curve, String curveParams, int keyType) {
	SBPublicKeyCrypto.TElECKeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElECKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		material.Curve = sbx200h2.a(curve);
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Diffie-Hellman import. keyType is handled as in ImportDsaKey, with no password request.
/// </summary>
protected  void ImportDhKey(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElDHKeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElDHKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// SRP import, with ImportDsaKey's keyType handling and no password. It is the last loader
/// ImportDerKey tries when no algorithm is named.
/// </summary>
protected  void ImportSrpKey(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElSRPKeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElSRPKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// EdDSA import with ImportDsaKey's keyType handling. It is reached only with an explicit algorithm
/// name, because the unnamed fallback in ImportDerKey does not try it.
/// </summary>
protected  void ImportEdDsaKey(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElEdDSAKeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElEdDSAKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// GOST 94 import with ImportDsaKey's keyType handling and no password. Like EdDSA, it needs an
/// explicit algorithm name.
/// </summary>
protected  void ImportGost94Key(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElGOST94KeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElGOST94KeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// GOST 2001 import with ImportDsaKey's keyType handling and no password, likewise reached only
/// through an explicit algorithm name.
/// </summary>
protected  void ImportGost2001Key(byte[] data, int keyType) {
	SBPublicKeyCrypto.TElGOST2001KeyMaterial material = null;
	try {
		material = new SBPublicKeyCrypto.TElGOST2001KeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		bool loaded;
		switch ( keyType ) {
			case 1: {
			material.LoadPublic(data, 0, data == null ? 0 : data.Length);
			break;
			}
			case 2: {
			material.LoadSecret(data, 0, data == null ? 0 : data.Length);
			break;
			}
			default: {
				loaded = true;
				try {
					material.LoadSecret(data, 0, data == null ? 0 : data.Length);
				}
				catch ( Exception  ) {
					loaded = false;
				}
				if (!loaded) {
					material.LoadPublic(data, 0, data == null ? 0 : data.Length);
				}
				break;
			}
		}
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// Makes an HMAC key from the bytes as they are: they are assigned to Key with no parsing, no
/// password and no keyType handling.
/// </summary>
protected  void ImportHmacKey(byte[] data) {
	SBHashFunction.TElHMACKeyMaterial material = null;
	try {
		material = new SBHashFunction.TElHMACKeyMaterial(cryptoProvider);
		ApplyPendingKeyParams((SBCustomCrypto.TElKeyMaterial) material);
		material.Key = data;
		if (key == null) {
			key = ownKey;
		}
		key.a((SBCustomCrypto.TElKeyMaterial) material);
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

/// <summary>
/// PEM import supports RSA (29697) and DSA (29698) only. An empty name tries RSA and then DSA with
/// exceptions swallowed, so the password handler may be asked twice. A named but different
/// algorithm leads to "Unsupported key algorithm".
/// </summary>
protected  void ImportPemKey(byte[] data, String algorithm, int keyType) {
	int algorithmId = sbx200h2.g(algorithm);
	if (algorithmId == 29697) {
		ImportRsaKey(data, keyType);
	}
	else if (algorithmId == 29698) {
		ImportDsaKey(data, keyType);
	}
	else if (SBStrUtils.__Global.StringIsEmpty(algorithm)) {
		bool imported = false;
		try {
			ImportRsaKey(data, keyType);
			imported = true;
		}
		catch ( Exception  ) {
		}
		if (!imported) {
			try {
				ImportDsaKey(data, keyType);
				imported = true;
			}
			catch ( Exception  ) {
			}
			if (!imported) {
				sbx200hu.b(1048580, "Invalid key data");
			}
		}
	}
	else {
		sbx200hu.b(1048580, "Unsupported key algorithm");
	}
}

/// <summary>
/// DER import. With a name, it consults sbx200h2.f for the symmetric route, then sbx200h2.g for the
/// public key routes, then sbx200h2.c or sbx200h2.d for the HMAC route; a result of 32767 passes
/// the name on to the next lookup. Without a name, it tries RSA, EC, DSA and SRP. DH, EdDSA, GOST,
/// symmetric and HMAC keys therefore cannot be imported here without naming the algorithm.
/// </summary>
protected  void ImportDerKey(byte[] data, String algorithm, String scheme, String schemeParams, int keyType) {
	if (!SBStrUtils.__Global.StringIsEmpty(algorithm)) {
		int algorithmId = sbx200h2.f(algorithm);
		if (algorithmId != 32767) {
			ImportSymmetricKey(algorithmId, data);
		}
		else {
			algorithmId = sbx200h2.g(algorithm);
			if (algorithmId != 32767) {
				// An id from sbx200h2.g that has no case here leads to "Unsupported key
				// algorithm". This includes 29699, which Generate accepts.
				switch ( algorithmId ) {
				case 29697: {
					ImportRsaKey(data, keyType);
					break;
				}
				case 29698: {
					ImportDsaKey(data, keyType);
					break;
				}
				case 29701: 
				case 29702: 
				case 29705: {
					ImportEcKey(data, scheme, schemeParams, keyType);
					break;
				}
				case 29703: {
					ImportDhKey(data, keyType);
					break;
				}
				case 29704: {
					ImportSrpKey(data, keyType);
					break;
				}
				case 29707: {
					ImportEdDsaKey(data, keyType);
					break;
				}
				case 29700: {
					ImportGost94Key(data, keyType);
					break;
				}
				case 29706: {
					ImportGost2001Key(data, keyType);
					break;
				}
				default:
					sbx200hu.b(1048580, "Unsupported key algorithm");
					break;
				}
			}
			else {
				// The HMAC route accepts a name recognised by either sbx200h2.c or sbx200h2.d. The
				// resolved id is not passed on; ImportHmacKey builds the material without it.
				algorithmId = sbx200h2.c(algorithm);
				if (algorithmId == 32767) {
					algorithmId = sbx200h2.d(algorithm);
				}
				if (algorithmId != 32767) {
					ImportHmacKey(data);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key algorithm");
				}
			}
		}
	}
	else {
		// Each attempt runs only if every earlier one threw, and exceptions are swallowed until
		// all four have failed. The EC attempt receives scheme as its curve name, and both the RSA
		// and DSA attempts ask for a password.
		bool imported = false;
		try {
			ImportRsaKey(data, keyType);
			imported = true;
		}
		catch ( Exception  ) {
		}
		if (!imported) {
			try {
				ImportEcKey(data, scheme, schemeParams, keyType);
				imported = true;
			}
			catch ( Exception  ) {
			}
		}
		if (!imported) {
			try {
				ImportDsaKey(data, keyType);
				imported = true;
			}
			catch ( Exception  ) {
			}
		}
		if (!imported) {
			try {
				ImportSrpKey(data, keyType);
				imported = true;
			}
			catch ( Exception  ) {
			}
		}
		if (!imported) {
			sbx200hu.b(1048580, "Invalid key data");
		}
	}
}

	/// <summary>
	/// Property wrapper over GetKey and SetKey, so an assignment goes through ownKey exactly as
	/// SetKey does.
	/// </summary>
	public sbx200ba Key {
		get { return GetKey(); }
		set { SetKey(value); }
	}

/// <summary>
/// Returns the TempPath setting by name, converted through bl. Every other name is left to the base
/// implementation.
/// </summary>
protected override string a7(string A_0) {
	if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
		return bl(TempPath);
	}
	else {
		return base.a7(A_0);
	}
}

/// <summary>
/// Stores TempPath from its text form through bm. Other names go to the base implementation.
/// </summary>
protected override void a8(string A_0, string A_1) {
	if (SBStrUtils.__Global.StringEquals(A_0, "TempPath", true)) {
		TempPath = bm(A_1);
	}
	else {
		base.a8(A_0, A_1);
	}
}

	protected string TempPath {
		get { return GetTempPath(); }
		set { SetTempPath(value); }
	}

/// <summary>
/// Takes eventSink from the owner when the owner has that type, and allocates the owned key,
/// certificate and parameter list. It starts with no key, no certificate, no provider and an empty
/// temp path. The closing sbx200id.a().h() call runs after the fields are set.
/// </summary>
public CryptoKeyManager(Object owner, Object context) : base(owner, context) {
	if (owner is sbx200a8) {
		eventSink = (sbx200a8) owner;
	}
	ownKey = new sbx200ba();
	key = null;
	ownCertificate = new sbx200v();
	certificate = null;
	cryptoProvider = null;
	pendingKeyParams = new SBStringList.TElStringList();
	tempPath = "";
	sbx200id.a().h();
}

/// <summary>
/// Releases the owned objects through sbx200hu.a, writing back whatever reference that call leaves
/// in the variable. base.a9 is called last, so the base cleanup runs after this class's fields are
/// handled.
/// </summary>
public override void a9() {
	object disposable = ownKey;
	sbx200hu.a(ref disposable);
	ownKey = (sbx200ba) disposable;
	disposable = ownCertificate;
	sbx200hu.a(ref disposable);
	ownCertificate = (sbx200v) disposable;
	disposable = pendingKeyParams;
	sbx200hu.a(ref disposable);
	pendingKeyParams = (SBStringList.TElStringList) disposable;
	base.a9();
}

	/// <summary>
	/// Creates a new key of the named algorithm, passing keyBits as the size argument, and hands it
	/// to key.a. Names are looked up in the same order as in ImportDerKey: symmetric, then public
	/// key, then HMAC. key is pointed at ownKey before any check, so even an unsupported name or a
	/// failed generation leaves key non-null. Failures in the generation step go to sbx200h1.a with
	/// "Failed to generate a key"; an unrecognised name goes to sbx200hu.b.
	/// </summary>
	[sbx200hr("Generate")] public void Generate(string keyAlgorithm, string scheme, string schemeParams, int keyBits) {
	SBCustomCrypto.TElKeyMaterial material = null;
	int algorithmId;
	byte[] keyBytes = null;
	object disposable;
	if (key == null) {
		key = ownKey;
	}
	algorithmId = sbx200h2.f(keyAlgorithm);
	if (algorithmId != 32767) {
		// The symmetric material is created without an algorithm. Algorithm is assigned after the
		// replayed parameters, just before Generate.
		material = new SBSymmetricCrypto.TElSymmetricKeyMaterial(cryptoProvider);
		try {
			ApplyPendingKeyParams(material);
			try {
				(material as SBSymmetricCrypto.TElSymmetricKeyMaterial).Algorithm = algorithmId;
				material.Generate(keyBits);
				key.a(material);
			}
			catch (Exception ex) {
				sbx200h1.a(ex, "Failed to generate a key");
			}
		}
		finally {
			disposable = material;
			sbx200hu.a(ref disposable);
		}
	}
	else {
		algorithmId = sbx200h2.g(keyAlgorithm);
		if (algorithmId != 32767) {
			switch ( algorithmId ) {
			case 29697: {
				material = new SBPublicKeyCrypto.TElRSAKeyMaterial(cryptoProvider);
				break;
			}
			case 29698: {
				material = new SBPublicKeyCrypto.TElDSAKeyMaterial(cryptoProvider);
				break;
			}
			case 29699: {
				material = new SBPublicKeyCrypto.TElElGamalKeyMaterial(cryptoProvider);
				break;
			}
			case 29701: 
			case 29702: 
			case 29705: {
				// Curve is taken from scheme here, before ApplyPendingKeyParams, so a queued Curve
				// parameter overrides the scheme argument. ImportEcKey does the reverse.
				material = new SBPublicKeyCrypto.TElECKeyMaterial(cryptoProvider);
				(material as SBPublicKeyCrypto.TElECKeyMaterial).Curve = sbx200h2.a(scheme);
				break;
			}
			case 29703: {
				material = new SBPublicKeyCrypto.TElDHKeyMaterial(cryptoProvider);
				break;
			}
			case 29704: {
				material = new SBPublicKeyCrypto.TElSRPKeyMaterial(cryptoProvider);
				break;
			}
			case 29707: {
				material = new SBPublicKeyCrypto.TElEdDSAKeyMaterial(cryptoProvider);
				break;
			}
			case 29700: {
				material = new SBPublicKeyCrypto.TElGOST94KeyMaterial(cryptoProvider);
				break;
			}
			case 29706: {
				material = new SBPublicKeyCrypto.TElGOST2001KeyMaterial(cryptoProvider);
				break;
			}
			}
			// The replay sits outside the inner try, so a failure while applying queued parameters
			// is not wrapped with the generation message.
			try {
				ApplyPendingKeyParams(material);
				try {
					material.Generate(keyBits);
					key.a(material);
				}
				catch (Exception ex) {
					sbx200h1.a(ex, "Failed to generate a key");
				}
			}
			finally {
				disposable = material;
				sbx200hu.a(ref disposable);
			}
		}
		else {
			algorithmId = sbx200h2.c(keyAlgorithm);
			if (algorithmId == 32767) {
				algorithmId = sbx200h2.d(keyAlgorithm);
			}
			// For HMAC, the key is random bytes rather than something the material generates. A
			// buffer obtained from sbx200hu.a with keyBits is filled over its whole length by
			// SBRndGenerate and assigned as Key.
			if (algorithmId != 32767) {
				material = new SBHashFunction.TElHMACKeyMaterial(cryptoProvider);
				try {
					ApplyPendingKeyParams(material);
					try {
						keyBytes = sbx200hu.a(keyBytes, keyBits);
						SBRandom.__Global.SBRndGenerate(keyBytes, 0, keyBytes == null ? 0 : keyBytes.Length);
						(material as SBHashFunction.TElHMACKeyMaterial).Key = keyBytes;
						key.a(material);
					}
					catch (Exception ex) {
						sbx200h1.a(ex, "Failed to generate a key");
					}
				}
				finally {
					disposable = material;
					sbx200hu.a(ref disposable);
				}
			}
			else {
				sbx200hu.b(1048580, "Unsupported key algorithm");
			}
		}
	}
}

	/// <summary>
	/// Derives a symmetric key from password and salt through the material's DeriveKey, with
	/// keyBits as the size. Unlike the other creation paths, it neither replays pending parameters
	/// nor asks for a password. key is pointed at ownKey before derivation, so a failure still
	/// leaves key non-null.
	/// </summary>
	[sbx200hr("DeriveKey")] public void DeriveKey(int keyBits, string password, string salt) {
	if (key == null) {
		key = ownKey;
	}
	SBSymmetricCrypto.TElSymmetricKeyMaterial material = new SBSymmetricCrypto.TElSymmetricKeyMaterial(cryptoProvider);
	try {
		try {
			material.DeriveKey(keyBits, password, salt);
			key.a((SBCustomCrypto.TElKeyMaterial) material);
		}
		catch (Exception ex) {
			sbx200h1.a(ex, "Failed to generate a key");
		}
	}
	finally {
		object disposable = material;
		sbx200hu.a(ref disposable);
	}
}

	/// <summary>
	/// Serialises the held key to bytes, with keyType choosing public or secret output. Format 4
	/// gives JWK text in UTF-8, and format 3 gives PEM for RSA or DSA only. Other formats give the
	/// stored bytes for HMAC, a saved buffer for symmetric keys, and the non-PEM SaveSecret or
	/// SavePublic output for public keys. Failures inside the export go to sbx200h1.a with "Failed
	/// to export a key"; a missing key goes to sbx200hu.b with "No key provided".
	/// </summary>
	[sbx200hr("ExportBytes")] public byte[] ExportBytes(int format, int keyType) {
	byte[] result = default;
	SBJWCrypto.TElJWKey jwk;
	string password;
	byte[] buffer = null;
	int size;
	bool exportPublic = false;
	if (key != null && key.x() != null) {
		switch ( keyType ) {
		case 1: {
			if (key.t()) {
				exportPublic = true;
			}
			else {
				sbx200hu.b(1048578, "No public key is available");
			}
			break;
		}
		case 2: {
			// A secret export is allowed when key.u() is false or key.v() is true. Only key.u()
			// true together with key.v() false leads to "No secret key is available".
			if (!key.u() || key.v()) {
				exportPublic = false;
			}
			else {
				sbx200hu.b(1048578, "No secret key is available");
			}
			break;
		}
		// With no keyType given, the public form is preferred: whenever key.t() is true the key is
		// exported as public. Secret output is chosen only when key.t() is false.
		default: {
			if (key.t()) {
				exportPublic = true;
			}
			else {
				exportPublic = false;
			}
			break;
		}
		}
		try {
			if (format == 4) {
				jwk = new SBJWCrypto.TElJWKey(null);
				try {
					jwk.LoadFromKeyMaterial(key.x());
					password = RequestPassword("Write password for JSON file");
					// The password is asked for only after the JWK has loaded the material, so a
					// failing load never triggers the prompt.
					result = SBStrUtils.__Global.StrToUTF8(jwk.SaveToString(password, exportPublic, false));
				}
				finally {
					object disposable = jwk;
					sbx200hu.a(ref disposable);
				}
			}
			else if (format == 3) {
				if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
					// PEMEncode is switched on only for the duration of the save and reset to
					// false in finally, even if the password prompt or the save throws. The
					// Passphrase assigned here is not reset and stays on the held material
					// afterwards.
					try {
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PEMEncode = true;
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).Passphrase = RequestPassword("Write password for PEM file");
						if (!exportPublic) {
							result = (key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).SaveSecret();
						}
						else {
							result = (key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).SavePublic();
						}
					}
					finally {
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PEMEncode = false;
					}
				}
				else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
					try {
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).PEMEncode = true;
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Passphrase = RequestPassword("Write password for PEM file");
						if (!exportPublic) {
							result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).SaveSecret();
						}
						else {
							result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).SavePublic();
						}
					}
					finally {
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).PEMEncode = false;
					}
				}
				else {
					sbx200hu.b(1048580, "Unsupported key file format");
				}
			}
			else {
				if (key.x() is SBHashFunction.TElHMACKeyMaterial) {
					result = (key.x() as SBHashFunction.TElHMACKeyMaterial).Key;
				}
				else if (key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial) {
					// Two-pass save: the first call, with a null buffer and size 0, yields the
					// size used to set the buffer length, and the second call fills that buffer.
					// For example, if the first call sets size to 16, SetLength makes a 16-element
					// buffer for the second call to write into. The result is then returned
					// through CloneArray.
					size = 0;
					(key.x() as SBSymmetricCrypto.TElSymmetricKeyMaterial).Save(ref buffer, 0, ref size);
					SBUtils.__Global.SetLength(ref buffer, size);
					(key.x() as SBSymmetricCrypto.TElSymmetricKeyMaterial).Save(ref buffer, 0, ref size);
					result = SBUtils.__Global.CloneArray(buffer);
				}
				else {
					// Only RSA and DSA get a passphrase here; other public key types are saved
					// without a password prompt.
					if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).Passphrase = RequestPassword("Write password for DER file");
					}
					else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Passphrase = RequestPassword("Write password for DER file");
					}
					if (!exportPublic) {
						result = (key.x() as SBPublicKeyCrypto.TElPublicKeyMaterial).SaveSecret();
					}
					else {
						result = (key.x() as SBPublicKeyCrypto.TElPublicKeyMaterial).SavePublic();
					}
				}
			}
		}
		catch (Exception ex) {
			sbx200h1.a(ex, "Failed to export a key");
		}
	}
	else {
		sbx200hu.b(1048578, "No key provided");
	}
	return result;
}

	/// <summary>
	/// Writes the export for the given format and keyType to the stream obtained from sbx200hu.m
	/// for the path. The stream is disposed in finally, even when the export throws.
	/// </summary>
	[sbx200hr("ExportToFile")] public void ExportToFile(string path, int format, int keyType) {
	System.IO.Stream stream = sbx200hu.m(path);
	try {
		ExportToStream(stream, format, keyType);
	}
	finally {
		object disposable = stream;
		sbx200hu.a(ref disposable);
	}
}

	/// <summary>
	/// Stream counterpart of ExportBytes, with the same keyType and format rules, writing straight
	/// to the caller's stream and leaving it undisposed. Symmetric keys use Save(stream) instead of
	/// the two-pass buffer, and HMAC keys write their Key bytes as stored.
	/// </summary>
	[sbx200hr("ExportToStream")] public void ExportToStream(System.IO.Stream stream, int format, int keyType) {
	SBJWCrypto.TElJWKey jwk;
	string password;
	bool exportPublic = false;
	if (key != null && key.x() != null) {
		switch ( keyType ) {
		case 1: {
			if (key.t()) {
				exportPublic = true;
			}
			else {
				sbx200hu.b(1048578, "No public key is available");
			}
			break;
		}
		case 2: {
			if (!key.u() || key.v()) {
				exportPublic = false;
			}
			else {
				sbx200hu.b(1048578, "No secret key is available");
			}
			break;
		}
		default: {
			if (key.t()) {
				exportPublic = true;
			}
			else {
				exportPublic = false;
			}
			break;
		}
		}
		try {
			if (format == 4) {
				jwk = new SBJWCrypto.TElJWKey(null);
				try {
					jwk.LoadFromKeyMaterial(key.x());
					password = RequestPassword("Write password for JSON file");
					SBStreams.__Global.StreamWrite(stream, SBStrUtils.__Global.StrToUTF8(jwk.SaveToString(password, exportPublic, false)));
				}
				finally {
					object disposable = jwk;
					sbx200hu.a(ref disposable);
				}
			}
			else if (format == 3) {
				if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
					try {
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PEMEncode = true;
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).Passphrase = RequestPassword("Write password for PEM file");
						if (!exportPublic) {
							(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).SaveSecret(stream);
						}
						else {
							(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).SavePublic(stream);
						}
					}
					finally {
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PEMEncode = false;
					}
				}
				else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
					try {
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).PEMEncode = true;
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Passphrase = RequestPassword("Write password for PEM file");
						if (!exportPublic) {
							(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).SaveSecret(stream);
						}
						else {
							(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).SavePublic(stream);
						}
					}
					finally {
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).PEMEncode = false;
					}
				}
				else {
					sbx200hu.b(1048580, "Unsupported key file format");
				}
			}
			else {
				if (key.x() is SBHashFunction.TElHMACKeyMaterial) {
					SBStreams.__Global.StreamWrite(stream, (key.x() as SBHashFunction.TElHMACKeyMaterial).Key);
				}
				else if (key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial) {
					(key.x() as SBSymmetricCrypto.TElSymmetricKeyMaterial).Save(stream);
				}
				else {
					if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
						(key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).Passphrase = RequestPassword("Write password for DER file");
					}
					else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
						(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Passphrase = RequestPassword("Write password for DER file");
					}
					if (!exportPublic) {
						(key.x() as SBPublicKeyCrypto.TElPublicKeyMaterial).SaveSecret(stream);
					}
					else {
						(key.x() as SBPublicKeyCrypto.TElPublicKeyMaterial).SavePublic(stream);
					}
				}
			}
		}
		catch (Exception ex) {
			sbx200h1.a(ex, "Failed to export a key");
		}
	}
	else {
		sbx200hu.b(1048578, "No key provided");
	}
}

	/// <summary>
	/// Assigns the held key's material into the certificate's existing KeyMaterial object through
	/// Assign, rather than replacing that object. Because certificate refers to ownCertificate, the
	/// change lands there. A held key is checked first, then a certificate with key material.
	/// </summary>
	[sbx200hr("ExportToCert")] public void ExportToCert() {
	if (key != null && key.x() != null) {
		if (certificate != null && certificate.bj() != null && certificate.bj().KeyMaterial != null) {
			try {
				certificate.bj().KeyMaterial.Assign(key.x());
			}
			catch (Exception ex) {
				sbx200h1.a(ex, "Failed to export a key");
			}
		}
		else {
			sbx200hu.b(1048578, "No certificate provided");
		}
	}
	else {
		sbx200hu.b(1048578, "No key provided");
	}
}

	/// <summary>
	/// Dispatches on format: 4 is JSON, 3 is PEM and 2 is DER, and each failure goes to sbx200h1.a
	/// with "Failed to import a key". Any other format tries DER and then JSON, swallowing their
	/// exceptions, and reports "Invalid key data" if both fail; PEM is not tried in that fallback.
	/// With no algorithm name, that fallback can call the password handler up to five times: twice
	/// in DER for RSA and DSA, then up to three times in JSON.
	/// </summary>
	[sbx200hr("ImportBytes")] public void ImportBytes(byte[] value, int format, string keyAlgorithm, string scheme, string schemeParams, int keyType) {
	bool imported;
	switch ( format ) {
		case 4: {
			try {
				ImportJsonKey(value, keyAlgorithm, keyType);
			}
			catch (Exception ex) {
				sbx200h1.a(ex, "Failed to import a key");
			}
			break;
		}
		case 3: {
			try {
				ImportPemKey(value, keyAlgorithm, keyType);
			}
			catch (Exception ex) {
				sbx200h1.a(ex, "Failed to import a key");
			}
			break;
		}
		case 2: {
			try {
				ImportDerKey(value, keyAlgorithm, scheme, schemeParams, keyType);
			}
			catch (Exception ex) {
				sbx200h1.a(ex, "Failed to import a key");
			}
			break;
		}
		default: {
			imported = false;
			try {
				ImportDerKey(value, keyAlgorithm, scheme, schemeParams, keyType);
				imported = true;
			}
			catch (Exception ) {
			}
			if (!imported) {
				try {
					ImportJsonKey(value, keyAlgorithm, keyType);
					imported = true;
				}
				catch (Exception ) {
				}
			}
			if (!imported) {
				sbx200hu.b(1048580, "Invalid key data");
			}
			break;
		}
	}
}

	/// <summary>
	/// Reads the file through the stream obtained from sbx200hu.n, and disposes that stream in
	/// finally, including when the import fails.
	/// </summary>
	[sbx200hr("ImportFromFile")] public void ImportFromFile(string path, int format, string keyAlgorithm, string scheme, string schemeParams, int keyType) {
	System.IO.Stream stream = sbx200hu.n(path);
	try {
		ImportFromStream(stream, format, keyAlgorithm, scheme, schemeParams, keyType);
	}
	finally {
		object disposable = stream;
		sbx200hu.a(ref disposable);
	}
}

	/// <summary>
	/// Reads from the stream's current position to its end, so a caller that has already read part
	/// of the stream imports only the remainder. The stream is not disposed here.
	/// </summary>
	[sbx200hr("ImportFromStream")] public void ImportFromStream(System.IO.Stream stream, int format, string keyAlgorithm, string scheme, string schemeParams, int keyType) {
	byte[] data = SBStreams.__Global.StreamReadAllFromCurrentPosition(stream);
	ImportBytes(data, format, keyAlgorithm, scheme, schemeParams, keyType);
}

	/// <summary>
	/// Hands the certificate's key material to key.a. key is pointed at ownKey before the
	/// certificate is checked, so even the "No certificate provided" path leaves key non-null.
	/// </summary>
	[sbx200hr("ImportFromCert")] public void ImportFromCert() {
	if (key == null) {
		key = ownKey;
	}
	if (certificate != null && certificate.bj() != null && certificate.bj().KeyMaterial != null) {
		try {
			key.a((SBCustomCrypto.TElKeyMaterial) certificate.bj().KeyMaterial);
		}
		catch (Exception ex) {
			sbx200h1.a(ex, "Failed to import a key");
		}
	}
	else {
		sbx200hu.b(1048578, "No certificate provided");
	}
}

	/// <summary>
	/// Returns a named parameter of the held key as bytes. Names are looked up within the branch
	/// for the material's concrete type, so the same name can mean different fields: "X" is a DSA,
	/// EC, DH, ElGamal, SRP or GOST 94 field depending on the key. Unlike GetKeyParamStr, it does
	/// not handle ProviderName, CNGKeyHandle or the integer and flag parameters.
	/// </summary>
	[sbx200hr("GetKeyParam")] public byte[] GetKeyParam(string name) {
	byte[] result = default;
	if (key != null && key.x() != null) {
		if (key.x() is SBPublicKeyCrypto.TElPublicKeyMaterial) {
			if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "PublicModulus", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PublicModulus;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PublicExponent", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PublicExponent;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PrivateExponent", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PrivateExponent;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).P;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Q;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).G;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Y;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).X;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElECKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).D;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "N", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).N;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).A;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).B;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).X;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Y;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Q;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "QX", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).QX;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "QY", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).QY;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Base", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Base;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).P;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "CurveOID", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).CurveOID;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Seed", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Seed;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElDHKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).P;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).G;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).X;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).Y;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PeerY", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).PeerY;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElElGamalKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).P;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).G;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).X;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).Y;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElSRPKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "Salt", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).Salt;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "N", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).N;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).G;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).X;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).A;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A_small", true) || SBStrUtils.__Global.StringEquals(name, "Asmall", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).A_small;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "K", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).K;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).B;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B_small", true) || SBStrUtils.__Global.StringEquals(name, "Bsmall", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).B_small;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "V", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).V;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "U", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).U;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "S", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).S;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElEdDSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "PublicShare", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElEdDSAKeyMaterial).PublicShare;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "SecretShare", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElEdDSAKeyMaterial).SecretShare;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElGOST94KeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).P;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).Q;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).A;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).Y;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).X;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).ParamSet;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).DigestParamSet;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).EncryptionParamSet;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElGOST2001KeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).Q;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).D;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).ParamSet;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).DigestParamSet;
				}
				else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
					result = (key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).EncryptionParamSet;
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else {
				sbx200hu.b(1048578, "Unsupported key type");
			}
		}
		else if (key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "IV", true)) {
				result = (key.x() as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV;
			}
			else {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (key.x() is SBHashFunction.TElHMACKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "Nonce", true)) {
				result = (key.x() as SBHashFunction.TElHMACKeyMaterial).Nonce;
			}
			else {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else {
			sbx200hu.b(1048578, "Unsupported key type");
		}
	}
	else {
		sbx200hu.b(1048578, "No key provided");
	}
	return result;
}

	/// <summary>
	/// Sets a byte-valued parameter on the held key, storing the array through CloneArray. RSA and
	/// SRP materials reject every name here. When no key material is held, the value is queued as
	/// the name, "=", and its g text form, and it is replayed onto the next created material.
	/// During that replay, names ApplyKeyParam does not handle for the new material's type are
	/// skipped without any report.
	/// </summary>
	[sbx200hr("SetKeyParam")] public void SetKeyParam(string name, byte[] value) {
	if (key != null && key.x() != null) {
		if (key.x() is SBPublicKeyCrypto.TElPublicKeyMaterial) {
			if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
			else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).P = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Q = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).G = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Y = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					(key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).X = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElECKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).D = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "N", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).N = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).A = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).B = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).X = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Y = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Q = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "QX", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).QX = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "QY", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).QY = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Base", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Base = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).P = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "CurveOID", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).CurveOID = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Seed", true)) {
					(key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Seed = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElDHKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					(key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).P = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					(key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).G = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					(key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).X = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					(key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).Y = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PeerY", true)) {
					(key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).PeerY = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElElGamalKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					(key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).P = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					(key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).G = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					(key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).X = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					(key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).Y = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElSRPKeyMaterial) {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
			else if (key.x() is SBPublicKeyCrypto.TElEdDSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "PublicShare", true)) {
					(key.x() as SBPublicKeyCrypto.TElEdDSAKeyMaterial).PublicShare = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "SecretShare", true)) {
					(key.x() as SBPublicKeyCrypto.TElEdDSAKeyMaterial).SecretShare = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElGOST94KeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).Y = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).X = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).ParamSet = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).DigestParamSet = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).EncryptionParamSet = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElGOST2001KeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).Q = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).D = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).ParamSet = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).DigestParamSet = SBUtils.__Global.CloneArray(value);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
					(key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).EncryptionParamSet = SBUtils.__Global.CloneArray(value);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else {
				sbx200hu.b(1048578, "Unsupported key type");
			}
		}
		else if (key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "IV", true)) {
				(key.x() as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV = SBUtils.__Global.CloneArray(value);
			}
			else {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (key.x() is SBHashFunction.TElHMACKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "Nonce", true)) {
				(key.x() as SBHashFunction.TElHMACKeyMaterial).Nonce = SBUtils.__Global.CloneArray(value);
			}
			else {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else {
			sbx200hu.b(1048578, "Unsupported key type");
		}
	}
	else {
		// Queued entries are not checked here, so an unknown name is accepted now and later
		// skipped by the replay.
		pendingKeyParams.Add(name + "=" + g(value));
	}
}

	/// <summary>
	/// Text counterpart of GetKeyParam. It also covers ProviderName, CNGKeyHandle and the integer
	/// and flag parameters, converting each value with bl, f, ai or g according to the field's
	/// type. It reads several names that ApplyKeyParam cannot set, such as RSA PublicModulus, EC
	/// Field and FieldBits, GOST 94 P, Q and A, and every SRP field.
	/// </summary>
	[sbx200hr("GetKeyParamStr")] public string GetKeyParamStr(string name) {
	string result = default;
	if (key != null && key.x() != null) {
		// ProviderName and CNGKeyHandle return at once, so they are answered before the
		// type-specific lookup, which would not recognise them.
		if (SBStrUtils.__Global.StringEquals(name, "ProviderName", true)) {
			result = bl(key.x().ProviderName);
			return result;
		}
		if (key.x() is SBPublicKeyCrypto.TElPublicKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "CNGKeyHandle", true)) {
				result = f((long) (key.x() as SBPublicKeyCrypto.TElPublicKeyMaterial).CNGKeyHandle);
				return result;
			}
			if (key.x() is SBPublicKeyCrypto.TElRSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "StrLabel", true)) {
					result = bl((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).StrLabel);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "SaltSize", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).SaltSize);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "MGFAlgorithm", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).MGFAlgorithm);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "TrailerField", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).TrailerField);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "RawPublicKey", true)) {
					result = ai((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).RawPublicKey);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PublicModulus", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PublicModulus);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PublicExponent", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PublicExponent);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PrivateExponent", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElRSAKeyMaterial).PrivateExponent);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElDSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "StrictKeyValidation", true)) {
					result = ai((key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).StrictKeyValidation);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).P);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Q);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).G);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).Y);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDSAKeyMaterial).X);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElECKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "CompressPoints", true)) {
					result = ai((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).CompressPoints);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "HybridPoints", true)) {
					result = ai((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).HybridPoints);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "FieldType", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).FieldType);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Field", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Field);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "FieldBits", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).FieldBits);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "M", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).M);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "K1", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).K1);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "K2", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).K2);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "K3", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).K3);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "K4", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).K4);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).D);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "N", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).N);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "H", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).H);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).A);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).B);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).X);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Y);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Q);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "QX", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).QX);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "QY", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).QY);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Base", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Base);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).P);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Curve", true)) {
					result = f((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Curve);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "CurveOID", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).CurveOID);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Seed", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElECKeyMaterial).Seed);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElDHKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).P);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).G);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).X);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).Y);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PeerY", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).PeerY);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "PreserveGroupParameters", true)) {
					result = ai((key.x() as SBPublicKeyCrypto.TElDHKeyMaterial).PreserveGroupParameters);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElElGamalKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).P);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).G);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).X);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElElGamalKeyMaterial).Y);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElSRPKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "Salt", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).Salt);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "N", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).N);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "G", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).G);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).X);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).A);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A_small", true) || SBStrUtils.__Global.StringEquals(name, "Asmall", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).A_small);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "K", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).K);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).B);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "B_small", true) || SBStrUtils.__Global.StringEquals(name, "Bsmall", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).B_small);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "V", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).V);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "U", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).U);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "S", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElSRPKeyMaterial).S);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElEdDSAKeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "PublicShare", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElEdDSAKeyMaterial).PublicShare);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "SecretShare", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElEdDSAKeyMaterial).SecretShare);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElGOST94KeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "P", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).P);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).Q);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "A", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).A);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "Y", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).Y);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "X", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).X);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).ParamSet);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).DigestParamSet);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST94KeyMaterial).EncryptionParamSet);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else if (key.x() is SBPublicKeyCrypto.TElGOST2001KeyMaterial) {
				if (SBStrUtils.__Global.StringEquals(name, "Q", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).Q);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "D", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).D);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "ParamSet", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).ParamSet);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "DigestParamSet", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).DigestParamSet);
				}
				else if (SBStrUtils.__Global.StringEquals(name, "EncryptionParamSet", true)) {
					result = g((key.x() as SBPublicKeyCrypto.TElGOST2001KeyMaterial).EncryptionParamSet);
				}
				else {
					sbx200hu.b(1048580, "Unsupported key parameter");
				}
			}
			else {
				sbx200hu.b(1048578, "Unsupported key type");
			}
		}
		else if (key.x() is SBSymmetricCrypto.TElSymmetricKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "IV", true)) {
				result = g((key.x() as SBSymmetricCrypto.TElSymmetricKeyMaterial).IV);
			}
			else {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else if (key.x() is SBHashFunction.TElHMACKeyMaterial) {
			if (SBStrUtils.__Global.StringEquals(name, "Nonce", true)) {
				result = g((key.x() as SBHashFunction.TElHMACKeyMaterial).Nonce);
			}
			else {
				sbx200hu.b(1048580, "Unsupported key parameter");
			}
		}
		else {
			sbx200hu.b(1048578, "Unsupported key type");
		}
	}
	else {
		sbx200hu.b(1048578, "No key provided");
	}
	return result;
}

	/// <summary>
	/// With a key held, the parameter is applied at once with ignoreUnsupported false, so an
	/// unknown name leads to the "Unsupported key parameter" call. Without a key, the raw text is
	/// queued without checks and later replayed, with unknown names skipped. For example,
	/// SetKeyParamStr("SaltSize", "20") before an RSA import queues "SaltSize=20", which
	/// ImportRsaKey applies to the new material before loading.
	/// </summary>
	[sbx200hr("SetKeyParamStr")] public void SetKeyParamStr(string name, string value) {
	if (key != null && key.x() != null) {
		ApplyKeyParam(key.x(), name, value, false);
	}
	else {
		pendingKeyParams.Add(name + "=" + value);
	}
}

}
}
