/*
 * Verifies a PKCS#1 RSA signature over a precomputed hash for a signed request. The signer's
 * certificate comes from the request's signature parameters or, if none is there, from the
 * OnCertificateNeeded handler. ValidateSignature first collects the signing certificate and any
 * extra certificates from SigParams. It then checks the signature with the certificate's key, and
 * only after that asks OnCertificateValidate to accept the certificate. Any failure surfaces as an
 * EElDCServerError, so returning normally means the request passed both checks.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using SBDumper;
using SBDCEnc;
using SBDC;
using SBLists;
using SBCryptoProv;
using SBX509;
using SBPublicKeyCrypto;
using SBPKCS7;
using SBCMSUtils;
using SBStringList;
using SBHashFunction;
using SBTypes;
using SBSymmetricCrypto;
using SBRandom;
using SBHMAC;
using SBCustomCertStorage;
using SBEncoding;
using SBUtils;


namespace SBDCServer
{
	using BytesArray = System.Byte[];
	using VariantArray = System.Object[];

    public class TElDCServerPKCS1RequestSignatureHandler : TElDCServerRequestSignatureHandler
    {
        protected TSBDCServerCertificateValidateEvent FOnCertificateValidate;
		protected TSBDCServerCertificateNeededEvent FOnCertificateNeeded;

		/// <summary>
		/// Fills Cert from the handler, which also sets FreeOnFinish to say whether
		/// ValidateSignature frees that certificate afterwards. With no handler, Cert is null and
		/// nothing will be freed, which leads to the "certificate not found" error.
		/// </summary>
		protected void DoCertificateNeeded(ref TElX509Certificate Cert, ref bool FreeOnFinish)
		{
			if (FOnCertificateNeeded != null)
			{
				FOnCertificateNeeded(this, null, ref Cert, ref FreeOnFinish);
			}
			else
			{
				Cert = null;
				FreeOnFinish = false;
			}
		}

		/// <summary>
		/// The result starts at false, so with no subscriber every certificate is rejected and
		/// ValidateSignature throws even after a good signature check. A subscriber must set the
		/// ref result to true to accept. The parsed OtherCertificate entries are passed along as
		/// OtherCerts.
		/// </summary>
		protected bool DoCertificateValidate(TElX509Certificate SigningCert, TElMemoryCertStorage OtherCerts)
		{
			bool result = false;
			if (FOnCertificateValidate != null)
			{
				FOnCertificateValidate(this, SigningCert, OtherCerts, ref result);
			}
			return result;
		}

		public override void ValidateSignature(BytesArray Signature, BytesArray Hash, int HashAlgorithm, TElStringList SigParams)
		{
			TElRSAPublicKeyCrypto rsa;
			int i;
			TElX509Certificate Cert, OtherCert;
			TElMemoryCertStorage certs;
			BytesArray tmpCert;
			bool FreeOnFinish;
			TSBPublicKeyVerificationResult verResult;

			// Logs the inputs at debug level, but only when a dumper is installed with a level
			// other than none.
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", "Signature:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", Signature, 0, Signature == null ? 0 : Signature.Length);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", "Hash:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", Hash, 0, Hash == null ? 0 : Hash.Length);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", "HashAlgorithm: " + SBStrUtils.__Global.IntToStr(HashAlgorithm));
				if (SigParams != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", "SigParams: " + SBStrUtils.__Global.IntToStr(SigParams.Count));
					for (i = 0; i <= SigParams.Count - 1; i++)
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "DC", "SBDCServer", "TElDCServerPKCS1RequestSignatureHandler", "ValidateSignature", SigParams[i]);
					}
				}
			}

			Cert = null;
			// Starts true because a certificate parsed from SigParams is owned here;
			// DoCertificateNeeded overwrites it for a certificate supplied by the handler.
			FreeOnFinish = true;
			certs = new TElMemoryCertStorage(null);
			OtherCert = new TElX509Certificate(null);
			try
			{
				// Parameters named "SigningCertificate" and "OtherCertificate" carry hex (Base16)
				// encoded certificate bytes; parameters with any other name are ignored.
				for (i = 0; i <= SigParams.Count - 1; i++)
				{
					// Only the first SigningCertificate that loads is kept. While Cert is
					// non-null, later entries of that name fall through to the else-if, which does
					// not match them.
					if (SBStrUtils.__Global.StringEquals(SigParams.Name(i), "SigningCertificate") &&
							(Cert == null))
					{
						tmpCert = SBEncoding.__Global.Base16DecodeString(SigParams.Value(i));
						Cert = new TElX509Certificate(null);
						try
						{
							Cert.LoadFromBuffer(tmpCert, 0, tmpCert == null ? 0 : tmpCert.Length);
						}
						catch (Exception)
						{
							// A certificate that fails to parse is freed and Cert becomes null
							// again. A later SigningCertificate entry can then still be tried, and
							// if none loads, the handler is asked.
							object dummy;
							dummy = Cert;
							SBUtils.__Global.FreeAndNil(ref dummy);
							Cert = (TElX509Certificate)dummy;
						}
					}
					else if (SBStrUtils.__Global.StringEquals(SigParams.Name(i), "OtherCertificate"))
					{
						tmpCert = SBEncoding.__Global.Base16DecodeString(SigParams.Value(i));
						try
						{
							// Entries that fail to parse are skipped silently rather than failing
							// the request.
							OtherCert.LoadFromBuffer(tmpCert, 0, tmpCert == null ? 0 : tmpCert.Length);
							certs.Add(OtherCert, true);
						}
						catch (Exception)
						{ }
					}
				}
				if (Cert == null)
				{
					DoCertificateNeeded(ref Cert, ref FreeOnFinish);
				}
				if (Cert == null)
				{
					throw new EElDCServerError("Originator\'s certificate not found");
				}
				rsa = new TElRSAPublicKeyCrypto();
				try
				{
					// InputIsHash makes the verifier treat Hash as the finished digest, and
					// HashAlgorithm tells it which digest algorithm produced Hash.
					rsa.InputIsHash = true;
					rsa.HashAlgorithm = HashAlgorithm;
					rsa.KeyMaterial = Cert.KeyMaterial;
					verResult = rsa.VerifyDetached(Hash, 0, Hash == null ? 0 : Hash.Length, Signature, 0, Signature == null ? 0 : Signature.Length);
				}
				finally
				{
					object dummy;
					dummy = rsa;
					SBUtils.__Global.FreeAndNil(ref dummy);
					rsa = (TElRSAPublicKeyCrypto)dummy;
				}
				// The signature is checked before the certificate is validated, so a bad signature
				// fails with this message without OnCertificateValidate ever being called.
				if (verResult != TSBPublicKeyVerificationResult.cvrSuccess)
				{
					throw new EElDCServerError("Invalid originator\'s signature");
				}
				if (!DoCertificateValidate(Cert, certs))
				{
					throw new EElDCServerError("Originator\'s certificate is not valid");
				}
			}
			finally
			{
				object dummy;
				dummy = certs;
				SBUtils.__Global.FreeAndNil(ref dummy);
				certs = (TElMemoryCertStorage)dummy;
				dummy = OtherCert;
				SBUtils.__Global.FreeAndNil(ref dummy);
				OtherCert = (TElX509Certificate)dummy;
				// A certificate obtained from OnCertificateNeeded is freed here only if the
				// handler left FreeOnFinish true.
				if (FreeOnFinish)
				{
					dummy = Cert;
					SBUtils.__Global.FreeAndNil(ref dummy);
					Cert = (TElX509Certificate)dummy;
				}
			}
		}

		public override string GetName()
		{
			string result = "pkcs1";
			return result;
		}

		public event TSBDCServerCertificateValidateEvent OnCertificateValidate
		{
			add
			{
				FOnCertificateValidate = Delegate.Combine(FOnCertificateValidate , value) as TSBDCServerCertificateValidateEvent;
			}

			remove
			{
				FOnCertificateValidate = Delegate.Remove(FOnCertificateValidate, value) as TSBDCServerCertificateValidateEvent;
			}
		}
	}
}
