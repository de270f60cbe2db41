/*
 * Checks the signature a client sends for SSH public-key user authentication against the key or
 * certificate it offered. The algorithm name is read from the front of KeyBlob and must equal
 * AlgName. Registered auth handlers get the first chance to verify. If none handles it, the name
 * selects a built-in branch for plain DSS, RSA, ECDSA or EdDSA keys, for certificates carried in
 * KeyBlob, or for certificate algorithms that take their key from FPeerCert. Each branch parses
 * the key, unwraps the signature blob, gets the signed-data hash from the GetSignedDataHash
 * helpers through the shared Frame, and sets Result from VerifyDetached.
 */
using System;
using SBAlgorithmIdentifier;
using SBPublicKeyCrypto;
using SBSSHCommon;
using SBX509;

namespace SBSSHServer
{
	public partial class TElSSHServer : TElSSHClass
	{
		/// <summary>
		/// The routine validating a client's signature constructed with use of public key authentication.
		/// </summary>
		protected internal bool SSH2ValidateUserauthSignature(byte[] Username, byte[] ServiceName, byte[] AlgName, byte[] KeyBlob,
			byte[] Signature, byte[] ClientUsername, byte[] ClientHostname, bool PublicKeyAuth = true)
		{
			// These numeric identifiers are passed as they stand to the crypto constructors, the
			// certificate algorithm checks and the hash helpers; the code uses only their values
			// and does not derive them.
			const int CertAlgRSA = 0;
			const int CertAlgDSA = 4;
			const int AlgRSAEncryption = 0;
			const int AlgDSASHA1 = 5;
			const int AlgSHA256RSA = 8;
			const int AlgSHA256ECDSA = 18;
			const int AlgSHA384ECDSA = 19;
			const int AlgSHA512ECDSA = 20;
			const int HashSHA256 = 28932;
			const int HashSHA384 = 28933;
			const int HashSHA512 = 28934;
			const int HashEdDSA = 29182;
			const int CurveEd25519 = 12;
			const int CurveEd448 = 13;

			// Frame is a value type, filled field by field and passed by ref to every Raise and
			// hash helper, so anything they store in it, such as Frame.Src, stays visible here and
			// is released in the finally block.
			UserauthSignatureFrame Frame = default(UserauthSignatureFrame);
			Frame.Owner = this;
			Frame.Username = Username;
			Frame.ServiceName = ServiceName;
			Frame.PublicKeyAuth = PublicKeyAuth;
			Frame.AlgName = AlgName;
			Frame.KeyBlob = KeyBlob;
			Frame.ClientHostname = ClientHostname;
			Frame.ClientUsername = ClientUsername;

			// t is a scratch buffer reused many times: first for the key's algorithm name, then
			// for the signature's name, then for the raw signature, then for its encoded form.
			byte[] t = null;
			int SSHAuth = 0;
			TElSSHAuthHandler Auth;
			bool Handled = false;
			bool Result = false;
			byte[] Message = null;
			byte[] DSAModulus = null;
			byte[] DSAPrivOrder = null;
			byte[] DSAGenerator = null;
			byte[] DSAPublicValue = null;
			byte[] RSAModulus = null;
			byte[] RSAPublicValue = null;
			byte[] ECCurveName = null;
			byte[] ECCurvePublicPoint = null;
			byte[] R = null, S = null;
			int LenSize = 0;
			int Pos = 0;
			// A null KeyBlob gives a length of 0, so every read from it is bounded by 0.
			int KeyBlobLen = KeyBlob != null ? KeyBlob.Length : 0;
			TElPublicKeyCrypto PublKey;
			TElX509Certificate cert = null;
			int id, eccurve;

			// Trace output is written only when a dumper exists and its level is not ddlNone.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ValidateUserauthSignature()");

			try
			{
				try
				{
					// The key blob starts with a length-prefixed algorithm name; it must match
					// AlgName byte for byte before any key material is read.
					t = SBSSHUtils.__Global.ReadBuffer(KeyBlob, Pos, KeyBlobLen);
					if (!SBUtils.__Global.CompareContent(t, AlgName))
					{
						RaiseUnsupportedAlgorithm(ref Frame);
					}

					// Pos skips the 4-byte length prefix plus the name. For example, a 7-byte name
					// puts Pos at 11, where the key fields begin.
					Pos += 4 + (t != null ? t.Length : 0);
					SSHAuth = 0;
					Handled = false;
					do
					{
						// Handlers are fetched by index from 0 upward until GetAuthHandler returns
						// null or a handler reports Handled. Each handler gets the algorithm name,
						// the whole key blob and signature, and a freshly computed hash.
						Auth = GetAuthHandler(SSHAuth);
						SSHAuth++;

						if (Auth != null)
							Handled = Auth.ServerValidateClientSignature(t, KeyBlob, Signature,
								GetSignedDataHash(ref Frame, false), ref Result);
					}
					while (!((Auth == null) || Handled));
					// A handler that claims the request decides the outcome alone: a false Result
					// raises an invalid signature and no built-in branch runs.
					if (Handled)
					{
						if (!Result)
						{
							RaiseInvalidSignature(ref Frame);
						}
					}
					else if (SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_DSS_ID))
					{
						// The DSS key blob holds four multiprecision integers in this order: P, Q,
						// G and Y. LenSize returns the prefix bytes consumed, so each Pos step is
						// the value length plus its prefix.
						DSAModulus = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);
						Pos += (DSAModulus != null ? DSAModulus.Length : 0) + LenSize;
						DSAPrivOrder = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);
						Pos += (DSAPrivOrder != null ? DSAPrivOrder.Length : 0) + LenSize;
						DSAGenerator = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);
						Pos += (DSAGenerator != null ? DSAGenerator.Length : 0) + LenSize;
						DSAPublicValue = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);

						// The signature blob also starts with its own algorithm name, and that
						// name must match too.
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
						if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_DSS_ID))
						{
							RaiseInvalidSignature(ref Frame);
						}

						// The raw signature is read at a fixed offset of 11 into the signature
						// blob.
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 11, Signature != null ? Signature.Length : 0);

						/* A DSA signature is exactly 40 bytes for now. No ASN.1
						encoding is used, just pure signature. */

						if ((t != null ? t.Length : 0) != 40)
						{
							// Exactly 40 bytes are accepted. Lines below split them into R (bytes
							// 0 to 19) and S (bytes 20 to 39).
							RaiseInvalidSignature(ref Frame);
						}

						SBUtils.__Global.SetLength(ref R, 20);
						SBUtils.__Global.SetLength(ref S, 20);

						SBUtils.__Global.SBMove(t, 0, R, 0, 20);
						SBUtils.__Global.SBMove(t, 20, S, 0, 20);

						// The DSS branches pass false as the second argument of GetSignedDataHash,
						// and the RSA branches pass true.
						Message = GetSignedDataHash(ref Frame, false);

						// PublKey and pub are created here and freed in the finally below, whether
						// verification succeeds or throws.
						PublKey = new TElDSAPublicKeyCrypto(AlgDSASHA1, null);
						TElDSAKeyMaterial pub = new TElDSAKeyMaterial();
						try
						{
							pub.P = DSAModulus;
							pub.Q = DSAPrivOrder;
							pub.G = DSAGenerator;
							pub.Y = DSAPublicValue;
							Pos = 0;
							// R and S are re-encoded into t, the form VerifyDetached takes here.
							// Pos is reset to 0 first because it still holds the key blob offset.
							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);
							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);
							// InputIsHash is set because Message is already the hash output, not
							// the signed data itself.
							PublKey.InputIsHash = true;
							PublKey.KeyMaterial = pub;
							// A return value of 0 counts as a match; any other value leaves Result
							// false.
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							// FreeAndNil takes an object by ref, and C# requires a ref argument to
							// have exactly the parameter type, so each object goes through tmp and
							// is cast back.
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
							tmp = pub;
							SBUtils.__Global.FreeAndNil(ref tmp);
							pub = (TElDSAKeyMaterial)tmp;
						}
					}
					else if (SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_RSA_ID))
					{
						// For RSA the key blob holds the public exponent first and the modulus
						// second. LoadPublic below takes them in the reverse order.
						RSAPublicValue = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);
						Pos += (RSAPublicValue != null ? RSAPublicValue.Length : 0) + LenSize;
						RSAModulus = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);

						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
						if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_RSA_ID))
						{
							RaiseInvalidSignature(ref Frame);
						}

						// The raw signature is read at a fixed offset of 11.
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 11, Signature != null ? Signature.Length : 0);
						/* The encoded hash shouldn not be greater than the RSA body. */
						if ((t != null ? t.Length : 0) > (RSAModulus != null ? RSAModulus.Length : 0) + 1)
						{
							// The bound allows one byte more than the modulus. With a 256-byte
							// modulus, signatures of up to 257 bytes pass this check.
							RaiseInvalidSignature(ref Frame);
						}

						Message = GetSignedDataHash(ref Frame, true);

						PublKey = new TElRSAPublicKeyCrypto(AlgRSAEncryption, null);
						TElRSAKeyMaterial pub = new TElRSAKeyMaterial();
						try
						{
							// Only the public part is loaded, modulus first and then exponent, and
							// pub is freed in the finally together with PublKey.
							pub.LoadPublic(RSAModulus, 0, RSAModulus != null ? RSAModulus.Length : 0,
								RSAPublicValue, 0, RSAPublicValue != null ? RSAPublicValue.Length : 0);
							PublKey.InputIsHash = true;
							PublKey.KeyMaterial = pub;
							(PublKey as TElRSAPublicKeyCrypto).UseAlgorithmPrefix = false;
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
							tmp = pub;
							SBUtils.__Global.FreeAndNil(ref tmp);
							pub = (TElRSAKeyMaterial)tmp;
						}
					}
					else if (SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_CONST_BUF_X509V3_SIGN_RSA))
					{
						// The rest of KeyBlob after the name, from Pos to the end, is parsed as an
						// X.509 certificate. That certificate supplies the key for this branch.
						cert = new TElX509Certificate(null);
						try
						{
							cert.LoadFromBuffer(KeyBlob, Pos, KeyBlobLen - Pos);

							// The certificate's key algorithm must equal CertAlgRSA before its key
							// material is cast to RSA below.
							if (cert.PublicKeyAlgorithm != CertAlgRSA)
							{
								RaiseInvalidSignature(ref Frame);
							}
							t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
							if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_CONST_BUF_X509V3_SIGN_RSA))
							{
								RaiseInvalidSignature(ref Frame);
							}
							// The raw signature of this certificate algorithm is read at a fixed
							// offset of 19.
							t = SBSSHUtils.__Global.ReadBuffer(Signature, 19, Signature != null ? Signature.Length : 0);
							// The bound uses the certificate's modulus, and here the signature may
							// not be longer than it.
							byte[] CertModulus = (cert.KeyMaterial as TElRSAKeyMaterial).PublicModulus;
							/* The encoded hash shouldn not be greater than the RSA body. */
							if ((t != null ? t.Length : 0) > (CertModulus != null ? CertModulus.Length : 0))
							{
								RaiseInvalidSignature(ref Frame);
							}

							Message = GetSignedDataHash(ref Frame, true);

							PublKey = new TElRSAPublicKeyCrypto(AlgRSAEncryption, null);
							try
							{
								PublKey.InputIsHash = true;
								(PublKey as TElRSAPublicKeyCrypto).UseAlgorithmPrefix = false;
								// PublKey borrows the certificate's key material without owning
								// it. The inner finally frees PublKey first, and cert is freed
								// afterwards in the outer finally.
								PublKey.KeyMaterial = cert.KeyMaterial;
								Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
									t != null ? t.Length : 0) == 0;
							}
							finally
							{
								object tmp = PublKey;
								SBUtils.__Global.FreeAndNil(ref tmp);
								PublKey = (TElPublicKeyCrypto)tmp;
							}
						}
						finally
						{
							object tmp = cert;
							SBUtils.__Global.FreeAndNil(ref tmp);
							cert = (TElX509Certificate)tmp;
						}
					}
					else if (SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_CONST_BUF_X509V3_SIGN_DSS))
					{
						// The certificate is parsed the same way as in the RSA certificate branch,
						// but its key algorithm must equal CertAlgDSA.
						cert = new TElX509Certificate(null);
						try
						{
							cert.LoadFromBuffer(KeyBlob, Pos, KeyBlobLen - Pos);

							if (cert.PublicKeyAlgorithm != CertAlgDSA)
							{
								RaiseInvalidSignature(ref Frame);
							}

							t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
							if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_CONST_BUF_X509V3_SIGN_DSS))
							{
								RaiseInvalidSignature(ref Frame);
							}
							// Fixed offset 19 again, followed by the same 40-byte R and S split as
							// plain DSS.
							t = SBSSHUtils.__Global.ReadBuffer(Signature, 19, Signature != null ? Signature.Length : 0);

							/* A DSA signature is exactly 40 bytes for now. No ASN.1
							encoding is used, just pure signature. */

							if ((t != null ? t.Length : 0) != 40)
							{
								RaiseInvalidSignature(ref Frame);
							}

							SBUtils.__Global.SetLength(ref R, 20);
							SBUtils.__Global.SetLength(ref S, 20);

							SBUtils.__Global.SBMove(t, 0, R, 0, 20);
							SBUtils.__Global.SBMove(t, 20, S, 0, 20);

							Message = GetSignedDataHash(ref Frame, false);

							/* Now do something with all the retreived information. */
							PublKey = new TElDSAPublicKeyCrypto(AlgDSASHA1, null);
							try
							{
								Pos = 0;
								SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
								SBUtils.__Global.SetLength(ref t, Pos);

								SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
								SBUtils.__Global.SetLength(ref t, Pos);

								PublKey.InputIsHash = true;
								// The DSA key comes from the certificate, so no separate key
								// material object is created or freed in this branch.
								PublKey.KeyMaterial = cert.KeyMaterial;
								Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
									t != null ? t.Length : 0) == 0;
							}
							finally
							{
								object tmp = PublKey;
								SBUtils.__Global.FreeAndNil(ref tmp);
								PublKey = (TElPublicKeyCrypto)tmp;
							}
						}
						finally
						{
							object tmp = cert;
							SBUtils.__Global.FreeAndNil(ref tmp);
							cert = (TElX509Certificate)tmp;
						}
					}
					else if (SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_ECDSA_ID, 0, SBSSHConstants.__Global.SSH_ECDSA_ID != null ?
						SBSSHConstants.__Global.SSH_ECDSA_ID.Length : 0))
					{
						// The curve name is read from the key blob with the multiprecision-integer
						// reader, and LenSize is used to step Pos.
						ECCurveName = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);

						eccurve = -1;

						// Linear search; the first identifier string whose bytes equal the curve
						// name gives eccurve as its index, and -1 means no match.
						for (id = 0; id < SBSSHConstants.__Global.SSH2CurveIdentifierStrings.Length; id++)
						{
							if (SBUtils.__Global.CompareContent(ECCurveName, SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[id])))
							{
								eccurve = id;
								break;
							}
						}

						if (eccurve == -1)
						{
							RaiseUnsupportedAlgorithm(ref Frame);
						}

						// Pos moves past the curve name, so the public point is read from the next
						// field.
						Pos += (ECCurveName != null ? ECCurveName.Length : 0) + LenSize;
						ECCurvePublicPoint = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);

						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
						if (!SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_ECDSA_ID, 0, SBSSHConstants.__Global.SSH_ECDSA_ID != null ?
							SBSSHConstants.__Global.SSH_ECDSA_ID.Length : 0))
						{
							RaiseInvalidSignature(ref Frame);
						}

						// The start offset of the signature's inner blob depends on whether the
						// whole Signature starts with SSHKEY_PREFIX_ECDSA_CURVE25519: 25 if it
						// does, 23 if it does not.
						if (SBUtils.__Global.ArrayStartsWith((byte[])SBSSHConstants.__Global.SSHKEY_PREFIX_ECDSA_CURVE25519, Signature))
						{
							Pos = 25;
						}
						else
						{
							Pos = 23;
						}
						t = SBSSHUtils.__Global.ReadBuffer(Signature, Pos, Signature != null ? Signature.Length : 0);

						// The inner blob holds R and then S as length-prefixed strings. S starts
						// after R's 4-byte prefix and R's bytes; a 33-byte R places S at offset
						// 37.
						R = SBSSHUtils.__Global.ReadBuffer(t, 0, t != null ? t.Length : 0);

						Pos = (R != null ? R.Length : 0) + 4;
						S = SBSSHUtils.__Global.ReadBuffer(t, Pos, t != null ? t.Length : 0);

						// The curve index selects both the verifier algorithm and the hash:
						// indices 1 and 8 take the SHA384 constants, 2, 9, 10 and 11 take SHA512,
						// and every other index takes SHA256.
						switch (eccurve)
						{
							case 1:
							case 8:
								{
									PublKey = new TElECDSAPublicKeyCrypto(AlgSHA384ECDSA, null);
									Message = GetSignedDataHashWithAlgorithm(ref Frame, HashSHA384);
									break;
								}
							case 2:
							case 9:
							case 10:
							case 11:
								{
									PublKey = new TElECDSAPublicKeyCrypto(AlgSHA512ECDSA, null);
									Message = GetSignedDataHashWithAlgorithm(ref Frame, HashSHA512);
									break;
								}
							default:
								{
									PublKey = new TElECDSAPublicKeyCrypto(AlgSHA256ECDSA, null);
									Message = GetSignedDataHashWithAlgorithm(ref Frame, HashSHA256);
									break;
								}
						}
						// pub is created after PublKey, and the finally below frees both.
						TElECKeyMaterial pub = new TElECKeyMaterial();
						try
						{
							try
							{
								// Any exception from the table lookup, including an index out of
								// range, is logged and turned into an invalid-signature result.
								pub.Curve = SBSSHConstants.__Global.SSH2EllipticCurvesConversionTable[eccurve];
							}
							catch (Exception E)
							{
								if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
									SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSHServer", "SBSSHServer", "TElSSHServer", "SSH2ValidateUserauthSignature", E);
								RaiseInvalidSignature(ref Frame);
							}

							// The public point from the key blob becomes the key's Q value.
							pub.Q = ECCurvePublicPoint;

							Pos = 0;
							// R and S are encoded into t the same way as in the DSA branches, from
							// Pos 0.
							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);

							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);

							PublKey.InputIsHash = true;
							PublKey.KeyMaterial = pub;
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
							tmp = pub;
							SBUtils.__Global.FreeAndNil(ref tmp);
							pub = (TElECKeyMaterial)tmp;
						}
					}
					else if (SBUtils.__Global.CompareMem(t, 0, (byte[])SBSSHConstants.__Global.SSH_ED25519_ID, 0, SBUtils.__Global.ConstLength(SBSSHConstants.__Global.SSH_ED25519_ID)) ||
						SBUtils.__Global.CompareMem(t, 0, (byte[])SBSSHConstants.__Global.SSH_ED448_ID, 0, SBUtils.__Global.ConstLength(SBSSHConstants.__Global.SSH_ED448_ID)))
					{
						// The name prefix selects the variant. Both variants share this code path,
						// and eccurve then holds one of the two EdDSA constants instead of a table
						// index.
						if (SBUtils.__Global.CompareMem(t, 0, (byte[])SBSSHConstants.__Global.SSH_ED25519_ID, 0, SBUtils.__Global.ConstLength(SBSSHConstants.__Global.SSH_ED25519_ID)))
							eccurve = CurveEd25519;
						else
							eccurve = CurveEd448;

						// Right after the name, the key blob holds the public key, read with the
						// multiprecision-integer reader.
						ECCurvePublicPoint = SBSSHUtils.__Global.ReadSSH2MPInt(KeyBlob, Pos, KeyBlobLen, ref LenSize);
						ECCurveName = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);

						// Only the shorter of the two lengths is compared, so the key's name and
						// the signature's name only need to agree on their common prefix.
						if (!SBUtils.__Global.CompareMem(t, 0, ECCurveName, 0, (int)SBUtils.__Global.Min(t != null ? t.Length : 0, ECCurveName != null ? ECCurveName.Length : 0)))
							RaiseInvalidSignature(ref Frame);

						// The raw signature starts at offset 15 for the Ed25519 name and at 13
						// otherwise.
						if (eccurve == CurveEd25519)
							Pos = 4 + 11;
						else Pos = 13;
						t = SBSSHUtils.__Global.ReadBuffer(Signature, Pos, Signature != null ? Signature.Length : 0);

						// HashEdDSA is passed to the hash helper, and its output is the message
						// verified below.
						Message = GetSignedDataHashWithAlgorithm(ref Frame, HashEdDSA);

						// Despite its name, ed25519Pub serves both variants; the Variant property
						// set below tells them apart. The nested finally blocks free the key
						// material first and the crypto object second.
						var ed25519Pub = new TElEdDSAPublicKeyCrypto();
						try
						{
							var ed25519Pair = new TElEdDSAKeyMaterial();

							try
							{
								ed25519Pair.Variant = eccurve == CurveEd25519 ?
									TSBEdDSAAlgorithmVariant.edvEd25519 : TSBEdDSAAlgorithmVariant.edvEd448;
								ed25519Pair.PublicShare = ECCurvePublicPoint;

								ed25519Pub.KeyMaterial = ed25519Pair;
								Result = ed25519Pub.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
									t != null ? t.Length : 0) == 0;
							}
							finally
							{
								object tmp = ed25519Pair;
								SBUtils.__Global.FreeAndNil(ref tmp);
								ed25519Pair = (TElEdDSAKeyMaterial)tmp;
							}
						}
						finally
						{
							object tmp = ed25519Pub;
							SBUtils.__Global.FreeAndNil(ref tmp);
							ed25519Pub = (TElEdDSAPublicKeyCrypto)tmp;
						}
					}
					else if (SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID, 0, SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID != null ?
						SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID.Length : 0))
					{
						// The part of the key's name after the SSH_X509V3_ECDSA_SHA2_ID prefix is
						// kept, and that remainder is looked up as a curve identifier.
						t = SBStrUtils.__Global.SBCopy(t, SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID != null ? SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID.Length : 0,
							(t != null ? t.Length : 0) - (SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID != null ?
								SBSSHConstants.__Global.SSH_X509V3_ECDSA_SHA2_ID.Length : 0));
						eccurve = -1;

						for (id = 0; id < SBSSHConstants.__Global.SSH2CurveIdentifierStrings.Length; id++)
						{
							if (SBUtils.__Global.CompareContent(t, SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[id])))
							{
								eccurve = id;
								break;
							}
						}

						if (eccurve == -1)
						{
							RaiseUnsupportedAlgorithm(ref Frame);
						}
						// This branch reads nothing more from KeyBlob. The key comes from
						// FPeerCert, which must be set and must carry an algorithm that
						// ECDSACheckAlgorithm accepts.
						if (FPeerCert == null)
						{
							RaiseInvalidSignature(ref Frame);
						}

						if (!ECDSACheckAlgorithm(FPeerCert.PublicKeyAlgorithm))
						{
							RaiseInvalidSignature(ref Frame);
						}

						// The signature blob must start with SSH_ECDSA_ID, and it is then parsed
						// with the same offsets 25 or 23 and the same R and S layout as the plain
						// ECDSA branch.
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);

						if (!SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_ECDSA_ID, 0, SBSSHConstants.__Global.SSH_ECDSA_ID != null ?
							SBSSHConstants.__Global.SSH_ECDSA_ID.Length : 0))
						{
							RaiseInvalidSignature(ref Frame);
						}

						if (SBUtils.__Global.ArrayStartsWith((byte[])SBSSHConstants.__Global.SSHKEY_PREFIX_ECDSA_CURVE25519, Signature))
						{
							Pos = 25;
						}
						else
						{
							Pos = 23;
						}
						t = SBSSHUtils.__Global.ReadBuffer(Signature, Pos, Signature != null ? Signature.Length : 0);

						R = SBSSHUtils.__Global.ReadBuffer(t, 0, t != null ? t.Length : 0);

						Pos = (R != null ? R.Length : 0) + 4;
						S = SBSSHUtils.__Global.ReadBuffer(t, Pos, t != null ? t.Length : 0);

						// The curve index selects the hash and the verifier with the same mapping
						// as the plain ECDSA branch.
						switch (eccurve)
						{
							case 1:
							case 8:
								{
									PublKey = new TElECDSAPublicKeyCrypto(AlgSHA384ECDSA, null);
									Message = GetSignedDataHashWithAlgorithm(ref Frame, HashSHA384);
									break;
								}
							case 2:
							case 9:
							case 10:
							case 11:
								{
									PublKey = new TElECDSAPublicKeyCrypto(AlgSHA512ECDSA, null);
									Message = GetSignedDataHashWithAlgorithm(ref Frame, HashSHA512);
									break;
								}
							default:
								{
									PublKey = new TElECDSAPublicKeyCrypto(AlgSHA256ECDSA, null);
									Message = GetSignedDataHashWithAlgorithm(ref Frame, HashSHA256);
									break;
								}
						}
						try
						{
							Pos = 0;
							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);
							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);
							PublKey.InputIsHash = true;
							// The key material belongs to FPeerCert, so only PublKey is freed
							// here.
							PublKey.KeyMaterial = FPeerCert.KeyMaterial;
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
						}
					}
					else if (SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_X509V3_SSH_RSA_ID, 0, SBSSHConstants.__Global.SSH_X509V3_SSH_RSA_ID != null ?
						SBSSHConstants.__Global.SSH_X509V3_SSH_RSA_ID.Length : 0))
					{
						// Every algorithm from here on takes its key from FPeerCert, which must be
						// present and must carry the expected key type.
						if (FPeerCert == null)
						{
							RaiseInvalidSignature(ref Frame);
						}
						if (FPeerCert.PublicKeyAlgorithm != CertAlgRSA)
						{
							RaiseInvalidSignature(ref Frame);
						}

						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
						if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_RSA_ID))
						{
							RaiseInvalidSignature(ref Frame);
						}
						// Here the raw signature's offset comes from the length of the signature's
						// name: 4 bytes of prefix plus the name bytes, not a fixed number.
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 4 + (t != null ? t.Length : 0), Signature != null ? Signature.Length : 0);
						byte[] PeerModulus = (FPeerCert.KeyMaterial as TElRSAKeyMaterial).PublicModulus;
						/* The encoded hash shouldn not be greater than the RSA body. */
						if ((t != null ? t.Length : 0) > (PeerModulus != null ? PeerModulus.Length : 0))
						{
							RaiseInvalidSignature(ref Frame);
						}

						Message = GetSignedDataHash(ref Frame, true);

						PublKey = new TElRSAPublicKeyCrypto(AlgRSAEncryption, null);
						try
						{
							PublKey.InputIsHash = true;
							(PublKey as TElRSAPublicKeyCrypto).UseAlgorithmPrefix = false;
							PublKey.KeyMaterial = FPeerCert.KeyMaterial;
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
						}
					}
					else if (SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_X509V3_SSH_DSS_ID, 0, SBSSHConstants.__Global.SSH_X509V3_SSH_DSS_ID != null ?
						SBSSHConstants.__Global.SSH_X509V3_SSH_DSS_ID.Length : 0))
					{
						if (FPeerCert == null)
						{
							RaiseInvalidSignature(ref Frame);
						}
						if (FPeerCert.PublicKeyAlgorithm != CertAlgDSA)
						{
							RaiseInvalidSignature(ref Frame);
						}

						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
						if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_DSS_ID))
						{
							RaiseInvalidSignature(ref Frame);
						}
						// The offset is again taken from the name length, and the raw signature
						// must be exactly 40 bytes.
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 4 + (t != null ? t.Length : 0), Signature != null ? Signature.Length : 0);

						/* A DSA signature is exactly 40 bytes for now. No ASN.1
						encoding is used, just pure signature. */

						if ((t != null ? t.Length : 0) != 40)
						{
							RaiseInvalidSignature(ref Frame);
						}

						Message = GetSignedDataHash(ref Frame, true);

						SBUtils.__Global.SetLength(ref R, 20);
						SBUtils.__Global.SetLength(ref S, 20);

						SBUtils.__Global.SBMove(t, 0, R, 0, 20);
						SBUtils.__Global.SBMove(t, 20, S, 0, 20);

						// The hash passed to VerifyDetached comes from this call, with false as
						// the second argument.
						Message = GetSignedDataHash(ref Frame, false);

						/* Now do something with all the retreived information. */
						PublKey = new TElDSAPublicKeyCrypto(AlgDSASHA1, null);
						try
						{
							Pos = 0;
							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);

							SBUtils.__Global.EncodeDSASignature(R, S, ref t, ref Pos);
							SBUtils.__Global.SetLength(ref t, Pos);

							PublKey.InputIsHash = true;
							PublKey.KeyMaterial = FPeerCert.KeyMaterial;
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
						}
					}
					else if (SBUtils.__Global.CompareMem(t, 0, SBSSHConstants.__Global.SSH_X509V3_RSA2048_SHA2_ID, 0, SBSSHConstants.__Global.SSH_X509V3_RSA2048_SHA2_ID != null ?
						SBSSHConstants.__Global.SSH_X509V3_RSA2048_SHA2_ID.Length : 0))
					{
						if (FPeerCert == null)
						{
							RaiseInvalidSignature(ref Frame);
						}
						if (FPeerCert.PublicKeyAlgorithm != CertAlgRSA)
						{
							RaiseInvalidSignature(ref Frame);
						}
						// The peer's modulus must be at least 256 bytes, or the signature is
						// rejected before the signature blob is read.
						byte[] PeerModulus = (FPeerCert.KeyMaterial as TElRSAKeyMaterial).PublicModulus;
						if ((PeerModulus != null ? PeerModulus.Length : 0) < 256)
						{
							RaiseInvalidSignature(ref Frame);
						}

						t = SBSSHUtils.__Global.ReadBuffer(Signature, 0, Signature != null ? Signature.Length : 0);
						// The signature's name must equal SSH_RSA2048_ID, not the key's own name.
						if (!SBUtils.__Global.CompareContent(t, SBSSHConstants.__Global.SSH_RSA2048_ID))
						{
							RaiseInvalidSignature(ref Frame);
						}
						t = SBSSHUtils.__Global.ReadBuffer(Signature, 4 + (t != null ? t.Length : 0), Signature != null ? Signature.Length : 0);
						PeerModulus = (FPeerCert.KeyMaterial as TElRSAKeyMaterial).PublicModulus;
						// Here the signature must be at least as long as the modulus. With a
						// 256-byte modulus, a 255-byte signature is rejected.
						if ((t != null ? t.Length : 0) < (PeerModulus != null ? PeerModulus.Length : 0))
						{
							RaiseInvalidSignature(ref Frame);
						}

						// This is the only call that passes a third argument to GetSignedDataHash,
						// and the verifier is built with AlgSHA256RSA.
						Message = GetSignedDataHash(ref Frame, true, false);

						PublKey = new TElRSAPublicKeyCrypto(AlgSHA256RSA, null);
						try
						{
							PublKey.InputIsHash = true;
							(PublKey as TElRSAPublicKeyCrypto).UseAlgorithmPrefix = false;
							PublKey.KeyMaterial = FPeerCert.KeyMaterial;
							Result = PublKey.VerifyDetached(Message, 0, Message != null ? Message.Length : 0, t, 0,
								t != null ? t.Length : 0) == 0;
						}
						finally
						{
							object tmp = PublKey;
							SBUtils.__Global.FreeAndNil(ref tmp);
							PublKey = (TElPublicKeyCrypto)tmp;
						}
					}
					else
					{
						// Any name that no branch and no handler recognized throws. The outer
						// catch then applies DefaultExceptionHandler to the error.
						throw new EElSSHError("Unsupported public key algorithm");
					}
				}
				finally
				{
					// Every buffer is released whichever branch ran and whether or not it threw.
					// Those never assigned are still null here.
					SBUtils.__Global.ReleaseArray(ref t);
					// Frame.Src is not set in this method. It is whatever the hash helpers stored
					// through the ref Frame.
					SBUtils.__Global.ReleaseArray(ref Frame.Src);

					SBUtils.__Global.ReleaseArray(ref DSAModulus);
					SBUtils.__Global.ReleaseArray(ref DSAPrivOrder);
					SBUtils.__Global.ReleaseArray(ref DSAGenerator);
					SBUtils.__Global.ReleaseArray(ref DSAPublicValue);
					SBUtils.__Global.ReleaseArray(ref R);
					SBUtils.__Global.ReleaseArray(ref S);
					SBUtils.__Global.ReleaseArray(ref RSAModulus);
					SBUtils.__Global.ReleaseArray(ref RSAPublicValue);
					SBUtils.__Global.ReleaseArray(ref Message);
					SBUtils.__Global.ReleaseArray(ref ECCurveName);
					SBUtils.__Global.ReleaseArray(ref ECCurvePublicPoint);
				}
			}
			catch (Exception E)
			{
				// If DefaultExceptionHandler returns true the exception propagates to the caller;
				// otherwise it is swallowed and the method reports failure.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;

				Result = false;
			}

			// Result is true only when a handler or a built-in branch verified the signature
			// without an exception being swallowed above.
			return Result;
		}

	}

}
