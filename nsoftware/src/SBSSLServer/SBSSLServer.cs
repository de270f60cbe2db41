/*
 * Server-side TLS helpers that build extension byte blocks, choose a signature scheme for the
 * server certificate, sign handshake data with the certificate's key, and reset server defaults,
 * plus a small record of one client connection. SelectSignatureAlgorithm checks candidate schemes
 * against the peer's list through PeerSupportsSignatureAlgorithm and also writes the chosen
 * signature family into the server's FTLS1SecureParams cipher suite. SignData then signs with the
 * certificate key material, reading its hash, and for non-RSA keys its key type, from the
 * SignatureContext. EncodeExtension and EncodeEmptyExtension produce records with a 4-byte header,
 * which AppendExtensionData concatenates into an ExtensionBuilderContext buffer.
 */
using System;

using SBUtils;
using SBSSLConstants;
using SBSSLCommon;
using SBSSLExtensions;
using SBX509;
using SBPublicKeyCrypto;
using SBAlgorithmIdentifier;
using SBHashFunction;
using SBRSA;
using SBECC;
using SBStrUtils;
using SBCryptoProv;

namespace SBSSLServer
{
	public partial class TElSSLServer : TElSSLClass
	{
		/// <summary>
		/// Grows Context.Extensions by the length of ExtData and copies ExtData to the old end. A
		/// null buffer counts as empty and a null ExtData appends nothing, so the first call on an
		/// empty context simply stores a copy of ExtData.
		/// </summary>
		private static void AppendHelloExtensionData(ref HelloExtensionsContext Context, byte[] ExtData)
		{
			int len;
			byte[] _ExtData;
			if (Context.Extensions == null)
			{
				len = 0;
			}
			else
			{
				len = Context.Extensions.Length;
			}
			SBUtils.__Global.SetLength(ref Context.Extensions, len + ((ExtData == null) ? 0 : ExtData.Length));
			_ExtData = ExtData;
			SBUtils.__Global.SBMove(_ExtData,0,Context.Extensions,len,((ExtData == null) ? 0 : ExtData.Length));
		}

		/// <summary>
		/// Maps the internal hash constants to one-byte values 1 through 6; any other input yields
		/// 0, which callers can treat as "no mapping".
		/// </summary>
		private static byte HashAlgorithmToTLS(int SbbAlg)
		{
			byte result=0;
			switch (SbbAlg)
			{
				case 28930: 
					result = (byte)(1);
					break;
				case 28929: 
					result = (byte)(2);
					break;
				case 28935: 
					result = (byte)(3);
					break;
				case 28932: 
					result = (byte)(4);
					break;
				case 28933: 
					result = (byte)(5);
					break;
				case 28934: 
					result = (byte)(6);
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns false at once when the peer's signature algorithms extension is not enabled, so
		/// an absent list is never searched. Otherwise the list is scanned from its last entry to
		/// its first and the scan stops at the first match.
		/// </summary>
		private static bool PeerSupportsSignatureAlgorithm(ref SignatureContext Context, int Alg)
		{
			int i;
			bool result = false;
			if (!Context.Server.FPeerExtensions.SignatureAlgorithms.Enabled)
			{
				return result;
			}
			for (var _ti = Context.Server.FPeerExtensions.SignatureAlgorithms.Count - 1; _ti >= 0; _ti--)
			{
				i = _ti;
				if (Context.Server.FPeerExtensions.SignatureAlgorithms[i] == Alg)
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// The outputs are reset first (hash and key type 32767, no PSS, curve 0), so a branch that
		/// finds nothing leaves them at these values and returns -1. The branch is chosen by the
		/// certificate's public key algorithm or key material type. The RSA branches try
		/// peer-supported schemes in a fixed preference order and end in a fallback that does not
		/// consult the peer. The EC and EdDSA branches pick from the curve or key algorithm alone,
		/// ignoring the peer list.
		/// </summary>
		private static int SelectSignatureAlgorithm(ref SignatureContext Context, ref int PKAlg, ref int HashAlg, ref bool PssMode, ref int ECCurve)
		{
			int result=-1;
			PssMode = false;
			HashAlg = 32767;
			PKAlg = 32767;
			ECCurve = 0;
			// Example: if the peer lists only 1281 and 513, the first four checks fail, 1281
			// matches, and the result is 1281 with HashAlg 28933 and PssMode false.
			if (Context.Cert.PublicKeyAlgorithm == 0)
			{
				if (PeerSupportsSignatureAlgorithm(ref Context, 2054))
				{
					result = 2054;
					HashAlg = 28934;
					PKAlg = 29697;
					PssMode = true;
				}
				else
				{
					if (PeerSupportsSignatureAlgorithm(ref Context, 2053))
					{
						result = 2053;
						HashAlg = 28933;
						PKAlg = 29697;
						PssMode = true;
					}
					else
					{
						if (PeerSupportsSignatureAlgorithm(ref Context, 2052))
						{
							result = 2052;
							HashAlg = 28932;
							PKAlg = 29697;
							PssMode = true;
						}
						else
						{
							if (PeerSupportsSignatureAlgorithm(ref Context, 1537))
							{
								result = 1537;
								HashAlg = 28934;
								PKAlg = 29697;
							}
							else
							{
								if (PeerSupportsSignatureAlgorithm(ref Context, 1281))
								{
									result = 1281;
									HashAlg = 28933;
									PKAlg = 29697;
								}
								else
								{
									if (PeerSupportsSignatureAlgorithm(ref Context, 1025))
									{
										result = 1025;
										HashAlg = 28932;
										PKAlg = 29697;
									}
									else
									{
										if (PeerSupportsSignatureAlgorithm(ref Context, 513))
										{
											result = 513;
											HashAlg = 28929;
											PKAlg = 29697;
										}
										else
										{
											// Fallback when none of the checked schemes is listed
											// by the peer, including when the peer sent no list.
											result = 1025;
											HashAlg = 28932;
											PKAlg = 29697;
										}
									}
								}
							}
						}
					}
				}
				Context.Server.FTLS1SecureParams.CipherSuite.SignatureAlgorithm = TSBSignatureAlgorithm.saRSA;
			}
			else
			{
				if (Context.Cert.PublicKeyAlgorithm == 11)
				{
					if (PeerSupportsSignatureAlgorithm(ref Context, 2065))
					{
						result = 2065;
						HashAlg = 28934;
						PKAlg = 29697;
						PssMode = true;
					}
					else
					{
						if (PeerSupportsSignatureAlgorithm(ref Context, 2064))
						{
							result = 2064;
							HashAlg = 28933;
							PKAlg = 29697;
							PssMode = true;
						}
						else
						{
							if (PeerSupportsSignatureAlgorithm(ref Context, 2057))
							{
								result = 2057;
								HashAlg = 28932;
								PKAlg = 29697;
								PssMode = true;
							}
							else
							{
								// Same kind of fallback for this key type, taken without checking
								// the peer list and with PSS still set.
								result = 2052;
								HashAlg = 28932;
								PKAlg = 29697;
								PssMode = true;
							}
						}
					}
					Context.Server.FTLS1SecureParams.CipherSuite.SignatureAlgorithm = TSBSignatureAlgorithm.saRSA;
				}
				else
				{
					// Any curve other than these three leaves the result at -1 and PKAlg at 32767,
					// although the cipher suite is still marked as ECDSA.
					if (Context.Cert.KeyMaterial is TElECKeyMaterial)
					{
						if ((Context.Cert.KeyMaterial as TElECKeyMaterial).Curve == 25101)
						{
							result = 1027;
							PKAlg = 29702;
							HashAlg = 28932;
							ECCurve = 25101;
						}
						else
						{
							if ((Context.Cert.KeyMaterial as TElECKeyMaterial).Curve == 25102)
							{
								result = 1283;
								PKAlg = 29702;
								HashAlg = 28933;
								ECCurve = 25102;
							}
							else
							{
								if ((Context.Cert.KeyMaterial as TElECKeyMaterial).Curve == 25103)
								{
									result = 1539;
									PKAlg = 29702;
									HashAlg = 28934;
									ECCurve = 25103;
								}
							}
						}
						Context.Server.FTLS1SecureParams.CipherSuite.SignatureAlgorithm = TSBSignatureAlgorithm.saECDSA;
					}
					else
					{
						if (Context.Cert.KeyMaterial is TElEdDSAKeyMaterial)
						{
							if (Context.Cert.PublicKeyAlgorithm == 88)
							{
								result = 2055;
								PKAlg = 29707;
								HashAlg = 28934;
								ECCurve = 25167;
							}
							else
							{
								if (Context.Cert.PublicKeyAlgorithm == 89)
								{
									result = 2056;
									PKAlg = 29707;
									HashAlg = 28934;
									ECCurve = 25168;
								}
							}
							// EdDSA keys are also recorded as ECDSA in the cipher suite; a public
							// key algorithm other than 88 or 89 leaves the result at -1.
							Context.Server.FTLS1SecureParams.CipherSuite.SignatureAlgorithm = TSBSignatureAlgorithm.saECDSA;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a crypto object for the key type, signs Src with the certificate key, and frees
		/// the object in a finally block. Any exception is passed to DefaultExceptionHandler: when
		/// it returns true the exception is rethrown, and otherwise an empty array is returned.
		/// </summary>
		private static byte[] SignData(ref SignatureContext Context, byte[] Src, int PKAlg, int HashAlg, int Curve, bool PssMode)
		{
			TElRSAPublicKeyCrypto KeyCrypto;
			TElECDSAPublicKeyCrypto ECCrypto;
			TElEdDSAPublicKeyCrypto EdCrypto;
			int SigLen;
			byte[] result = default(byte[]);
			SBUtils.__Global.SetLength(ref result, 0);
			try
			{
				if (PKAlg == 29697)
				{
					KeyCrypto = new TElRSAPublicKeyCrypto((TElCustomCryptoProvider)null);
					try
					{
						KeyCrypto.KeyMaterial = Context.Cert.KeyMaterial;
						if (PssMode)
						{
							KeyCrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPSS;
							// For PSS the MGF1 hash follows the signing hash, and the salt length
							// equals that hash's digest size.
							KeyCrypto.MGFAlgorithm = SBConstants.__Global.MGF1AlgorithmByHash(Context.SigHashAlg);
							KeyCrypto.SaltSize = SBUtils.__Global.GetDigestSizeBytes(Context.SigHashAlg);
						}
						else
						{
							KeyCrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
						}
						KeyCrypto.UseAlgorithmPrefix = true;
						KeyCrypto.HashAlgorithm = Context.SigHashAlg;
						KeyCrypto.InputIsHash = false;
						SigLen = 0;
						// The first call, made with an empty buffer and SigLen 0, is used to learn
						// the signature length. The buffer is sized to it, the second call writes
						// the signature, and the final SetLength trims to the length actually
						// written.
						KeyCrypto.SignDetached(Src, 0, ((Src == null) ? 0 : Src.Length), ref result, 0, ref SigLen);
						SBUtils.__Global.SetLength(ref result, SigLen);
						KeyCrypto.SignDetached(Src, 0, ((Src == null) ? 0 : Src.Length), ref result, 0, ref SigLen);
						SBUtils.__Global.SetLength(ref result, SigLen);
					}
					finally
					{
						object _KeyCrypto = KeyCrypto; SBUtils.__Global.FreeAndNil(ref _KeyCrypto); KeyCrypto = (TElRSAPublicKeyCrypto)_KeyCrypto;
					}
				}
				else
				{
					if (Context.SigPKAlg == 29702)
					{
						ECCrypto = new TElECDSAPublicKeyCrypto((TElCustomCryptoProvider)null);
						try
						{
							ECCrypto.KeyMaterial = Context.Cert.KeyMaterial;
							ECCrypto.InputIsHash = false;
							ECCrypto.HashAlgorithm = Context.SigHashAlg;
							SigLen = 0;
							ECCrypto.SignDetached(Src, 0, ((Src == null) ? 0 : Src.Length), ref result, 0, ref SigLen);
							SBUtils.__Global.SetLength(ref result, SigLen);
							ECCrypto.SignDetached(Src, 0, ((Src == null) ? 0 : Src.Length), ref result, 0, ref SigLen);
							SBUtils.__Global.SetLength(ref result, SigLen);
						}
						finally
						{
							object _ECCrypto = ECCrypto; SBUtils.__Global.FreeAndNil(ref _ECCrypto); ECCrypto = (TElECDSAPublicKeyCrypto)_ECCrypto;
						}
					}
					else
					{
						if (Context.SigPKAlg == 29707)
						{
							EdCrypto = new TElEdDSAPublicKeyCrypto((TElCustomCryptoProvider)null);
							try
							{
								EdCrypto.KeyMaterial = Context.Cert.KeyMaterial;
								EdCrypto.InputIsHash = false;
								EdCrypto.HashAlgorithm = Context.SigHashAlg;
								SigLen = 0;
								EdCrypto.SignDetached(Src, 0, ((Src == null) ? 0 : Src.Length), ref result, 0, ref SigLen);
								SBUtils.__Global.SetLength(ref result, SigLen);
								EdCrypto.SignDetached(Src, 0, ((Src == null) ? 0 : Src.Length), ref result, 0, ref SigLen);
								SBUtils.__Global.SetLength(ref result, SigLen);
							}
							finally
							{
								object _EdCrypto = EdCrypto; SBUtils.__Global.FreeAndNil(ref _EdCrypto); EdCrypto = (TElEdDSAPublicKeyCrypto)_EdCrypto;
							}
						}
					}
				}
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				else
				{
					SBUtils.__Global.SetLength(ref result, 0);
				}
			}
			return result;
		}

		private static byte[] EncodeExtension(ref ExtensionBuilderContext Context, TElCustomSSLExtension Extension)
		{
			byte[] ExtData;
			byte[] _ExtData;
			byte[] result = default(byte[]);
			int ExtType;
			int Len;
			// Server is set before ExtensionData is read, so the extension is in server mode when
			// it produces its bytes.
			Extension.Server = true;
			ExtData = Extension.ExtensionData;
			ExtType = Extension.ExtensionType;
			_ExtData = ExtData;
			Len = ((_ExtData == null) ? 0 : _ExtData.Length);
			// The record is a 2-byte type and a 2-byte length, both big-endian, followed by the
			// data. Example: type 10 with 6 data bytes gives 00 0A 00 06 and then the data. Only
			// the low 16 bits of each value are stored.
			SBUtils.__Global.SetLength(ref result, Len + 4);
			result[0] = (byte)(ExtType >> 8 & 255);
			result[1] = (byte)(ExtType & 255);
			result[2] = (byte)(Len >> 8 & 255);
			result[3] = (byte)(Len & 255);
			SBUtils.__Global.SBMove(_ExtData,0,result,4,Len);
			ExtData = null;
			return result;
		}

		/// <summary>
		/// Gives just the 4-byte header with a zero length, for extensions that carry no data.
		/// </summary>
		private static byte[] EncodeEmptyExtension(ref ExtensionBuilderContext Context, int ExtType)
		{
			byte[] result = default(byte[]);
			SBUtils.__Global.SetLength(ref result, 4);
			result[0] = (byte)(ExtType >> 8 & 255);
			result[1] = (byte)(ExtType & 255);
			result[2] = 0;
			result[3] = 0;
			return result;
		}

		/// <summary>
		/// Same append logic as AppendHelloExtensionData, but for the ExtensionBuilderContext
		/// buffer.
		/// </summary>
		private static void AppendExtensionData(ref ExtensionBuilderContext Context, byte[] ExtData)
		{
			int len;
			byte[] _ExtData;
			if (Context.Extensions == null)
			{
				len = 0;
			}
			else
			{
				len = Context.Extensions.Length;
			}
			SBUtils.__Global.SetLength(ref Context.Extensions, len + ((ExtData == null) ? 0 : ExtData.Length));
			_ExtData = ExtData;
			SBUtils.__Global.SBMove(_ExtData,0,Context.Extensions,len,((ExtData == null) ? 0 : ExtData.Length));
		}

		/// <summary>
		/// Checks how the certificate was signed, through the type of its signature algorithm
		/// identifier, not the type of its own public key.
		/// </summary>
		public bool IsRSASignedCertificate(TElX509Certificate Cert)
		{
			bool result;
			result = (Cert.SignatureAlgorithmIdentifier is TElRSAAlgorithmIdentifier);
			return result;
		}

		public bool IsECDSASignedCertificate(TElX509Certificate Cert)
		{
			bool result;
			result = (Cert.SignatureAlgorithmIdentifier is TElECDSAAlgorithmIdentifier);
			return result;
		}

		/// <summary>
		/// Sets indexer entries 1 through 30 and ECPoints entries 0 through 2 to true, and selects
		/// curve 25101, the same constant SelectSignatureAlgorithm matches first for EC keys. It
		/// also disables the server's own ECCurves and ECPoints extensions and clears the minimum
		/// DH key length. FUseUniqueDHKeys is left unchanged.
		/// </summary>
		public void ResetServerDefaults()
		{
			int i;
			for (i = 1; i <= 30; i++)
			{
				this[i] = true;
			}
			for (i = 0; i <= 2; i++)
			{
				set_ECPoints(i, true);
			}
			FECCurveType = 3;
			FECParams.Curve = 25101;
			FExtensions.ECCurves.Enabled = false;
			FExtensions.ECPoints.Enabled = false;
			FUseNewCertificateTypeExtension = false;
			FOnlyWithExtendedMasterSecret = false;
			FMinDHKeyLength = 0;
		}

		/// <summary>
		/// Calling ResetServerDefaults afterwards sets FMinDHKeyLength back to 0 but keeps
		/// FUseUniqueDHKeys true.
		/// </summary>
		public void ApplyStrictDHSettings()
		{
			FMinDHKeyLength = 2048;
			FUseUniqueDHKeys = true;
		}

		/// <summary>
		/// Each context struct is passed by ref, so changes to its fields, such as the growing
		/// Extensions buffer, carry over between calls.
		/// </summary>
		private struct HelloExtensionsContext
		{
			public byte[] Extensions;
		}

		private struct SignatureContext
		{
			public TElSSLServer Server;

			public TElX509Certificate Cert;

			/// <summary>
			/// SignData reads the hash from here rather than from its HashAlg parameter, so this
			/// must be set before signing.
			/// </summary>
			public int SigHashAlg;

			public int SigPKAlg;
		}

		private struct ExtensionBuilderContext
		{
			public byte[] Extensions;
		}
	}

/// <summary>
/// Pairs a client's address and port with a connection info object that this class creates and
/// owns.
/// </summary>
public class TElSimpleSSLServerConnectionInfo : SBBaseClasses.TSBDisposableBase {
  protected internal string FAddress;
  protected internal int FPort;
  protected internal SBSSLCommon.TElSSLConnectionInfo FConnectionInfo;
  public TElSimpleSSLServerConnectionInfo() : base() {
    FAddress = "";
    FPort = 0;
    FConnectionInfo = new SBSSLCommon.TElSSLConnectionInfo(null);
  }
  
  public override void Destroy() {
    SBUtils.__Global.ReleaseString(ref FAddress);
    // FreeAndNil also sets the field to null, so ConnectionInfo returns null after Destroy.
    object _ConnectionInfo = FConnectionInfo; SBUtils.__Global.FreeAndNil(ref _ConnectionInfo); FConnectionInfo = (SBSSLCommon.TElSSLConnectionInfo)_ConnectionInfo;
    base.Destroy();
  }
  
  /// <summary>
  /// Client's address.
  /// </summary>
  public string Address {
    get {
      return FAddress;
    }
    
    set {
      FAddress = value;
    }
  }
  
  /// <summary>
  /// Client's port number.
  /// </summary>
  public int Port {
    get {
      return FPort;
    }
    
    set {
      FPort = value;
    }
  }
  
  /// <summary>
  /// Read-only property. The object is created in the constructor and owned by this instance, so
  /// callers should not free it.
  /// </summary>
  public SBSSLCommon.TElSSLConnectionInfo ConnectionInfo {
    get {
      return FConnectionInfo;
    }
  }
}
}
