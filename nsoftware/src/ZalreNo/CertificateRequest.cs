/*
 * Wraps a PKCS#10 certificate request (TElCertificateRequest) as an SBPKIObject and exposes its
 * encoding, key, subject, signature check and extensions through getter and setter methods. Each
 * constructor creates the inner request and clears the cached strings, then may load it from a
 * file, a stream or a buffer range through Loaders. Curve and public key algorithm names are
 * worked out from the inner request on first read and kept in fields. The setters for these names
 * overwrite the cached field only. Destroy frees the inner request, so nothing else should be
 * called after it.
 */
using System;
using System.IO;
using SBPKCS10;
using SBPublicKeyCrypto;
using SBX509;

using SBUtils;

namespace ZalreNo
{
	[SBAttribute("CertificateRequest", 258, "")]
	public partial class CertificateRequest : SBPKIObject
	{

		/// <summary>
		/// Owned by this wrapper: created in every constructor and freed in Destroy.
		/// </summary>
		protected internal TElCertificateRequest FCertificateRequest;
		protected internal String FPublicKeyAlgorithm;
		protected internal String FHashAlgorithm;
		/// <summary>
		/// Stays null after the parameterless, file and stream constructors; GetCurveName uses
		/// IsNullOrEmpty, so null and "" both mean not yet worked out.
		/// </summary>
		protected internal String FCurveName;


		/// <summary>
		/// Returns a new empty request; Clone(Source) is the overload that copies state.
		/// </summary>
		public override SBPKIObject Clone()
		{
			SBPKIObject Result = new ZalreNo.CertificateRequest();
			return Result;
		}
		

		public override void Clone(SBPKIObject Source)
		{
			// Sources of any other type go to abortWork before any field is read.
			if (!(Source is ZalreNo.CertificateRequest))
			{
            SBUtils.Unit.abortWork();
			}

			// Assign copies into the existing inner request, so this object keeps ownership of its
			// own instance.
			FCertificateRequest.Assign((Source as ZalreNo.CertificateRequest).FCertificateRequest);
			FPublicKeyAlgorithm = (Source as ZalreNo.CertificateRequest).FPublicKeyAlgorithm;
			FHashAlgorithm = (Source as ZalreNo.CertificateRequest).FHashAlgorithm;
			FCurveName = (Source as ZalreNo.CertificateRequest).FCurveName;
		}


		public byte[] GetEncoded()
		{
			byte[] Result = FCertificateRequest.SaveToBuffer();
			return Result;
		}

		public string GetCurveName()
		{
			if (String.IsNullOrEmpty(FCurveName))
			{
				// Non-EC keys leave the cache empty, so the lookup runs again on every call and
				// the result stays empty.
				if (FCertificateRequest.KeyMaterial is TElECKeyMaterial)
				{
					FCurveName = ZalreNo.Licensing.CurveOIDToName((FCertificateRequest.KeyMaterial as TElECKeyMaterial).Curve);
					// Falls back to the dotted OID text when CurveOIDToName gives no name.
					if (String.IsNullOrEmpty(FCurveName))
					{
						FCurveName = SBStrUtils.__Global.OIDToStr((FCertificateRequest.KeyMaterial as TElECKeyMaterial).CurveOID);
					}
				}
			}
			string Result = FCurveName;
			return Result;
		}

		public void SetCurveNameOrOID(string Value)
		{
			this.FCurveName = Value;
		}

		public byte[] GetKeyEncoded()
		{
			byte[] Result = FCertificateRequest.SaveKeyToBuffer();
			return Result;
		}

		public byte[] GetPublicKeyEncoded()
		{
			byte[] Result;
			// A request with no key material gives an empty array rather than null.
			if (FCertificateRequest.KeyMaterial != null)
			{
				Result = FCertificateRequest.KeyMaterial.SavePublic();
			}
			else
			{
			  Result = SBUtils.Unit.EmptyArray();
			}

			return Result;
		}

		public bool IsSignatureValid()
		{
			bool Result = FCertificateRequest.ValidateSignature();
			return Result;
		}

		public bool IsKeyValid()
		{
			// The null check runs first, so Valid is read only when key material exists.
			bool Result = FCertificateRequest.KeyMaterial != null && FCertificateRequest.KeyMaterial.Valid;
			return Result;
		}

		public string GetPublicKeyAlgorithm()
		{
			if (String.IsNullOrEmpty(FPublicKeyAlgorithm))
			{
				// Cached after the first non-empty result; a value set through
				// SetPublicKeyAlgorithm takes precedence.
				FPublicKeyAlgorithm = ZalreNo.Licensing.AlgorithmToName(FCertificateRequest.PublicKeyAlgorithm);
			}
			string Result = FPublicKeyAlgorithm;
			return Result;
		}

		public void SetPublicKeyAlgorithm(string Value)
		{
			this.FPublicKeyAlgorithm = Value;
		}

		public string GetHashAlgorithm()
		{
			// Worked out from the inner request's signature algorithm on every call and never
			// cached, unlike GetSigAlgorithm, which returns the stored field.
			string Result = ZalreNo.Licensing.AlgorithmToName(FCertificateRequest.SignatureAlgorithm);
			return Result;
		}

		public string GetSigAlgorithm()
		{
			string Result = FHashAlgorithm;
			return Result;
		}

		public void SetSigAlgorithm(string Value)
		{
			this.FHashAlgorithm = Value;
		}

		public int GetPublicKeyLength()
		{
			int Result = FCertificateRequest.PublicKeySize;
			return Result;
		}

		public string GetSubject()
		{
			string Result = FCertificateRequest.Subject.SaveToDNString();
			return Result;
		}

		public void SetSubject(string Value)
		{
			// Parses a DN string such as "CN=Test,O=Org" into the inner request's subject.
			FCertificateRequest.Subject.LoadFromDNString(Value, true);
		}

		public string GetSubjectAlternativeName()
		{
			ZalreNo.Licensing.EncodeGeneralNameCollection(FCertificateRequest.Subject);
			string Result = default(string);
			return Result;
		}

		public int GetExtensionCount()
		{
			int Result = ZalreNo.Licensing.GetExtensionCount(FCertificateRequest.Extensions);
			return Result;
		}

		public void SetExtensionCount(int Value)
		{
			ZalreNo.Licensing.SetExtensionCount(Value, FCertificateRequest.Extensions);
		}

		public CertificateRequest() : base()
		{
			FCertificateRequest = new TElCertificateRequest(null);
			FPublicKeyAlgorithm = "";
			FHashAlgorithm = "";
		}

		[SBMethodAttribute("", true)]
		public CertificateRequest(string FileName) : base()
		{
			FCertificateRequest = new TElCertificateRequest(null);
			FPublicKeyAlgorithm = "";
			FHashAlgorithm = "";
			ZalreNo.Loaders.CertificateRequestLoadFromFile(FCertificateRequest, FileName);
		}

		[SBMethodAttribute("", true)]
		public CertificateRequest(System.IO.Stream Stream) : base()
		{
			FCertificateRequest = new TElCertificateRequest(null);
			FPublicKeyAlgorithm = "";
			FHashAlgorithm = "";
			ZalreNo.Loaders.CertificateRequestLoadFromStream(FCertificateRequest, Stream);
		}

		[SBMethodAttribute("", true)]
		public CertificateRequest(byte[] Buffer, int Index, int Length) : base()
		{
			FCertificateRequest = new TElCertificateRequest(null);
			FPublicKeyAlgorithm = "";
			FHashAlgorithm = "";
			FCurveName = "";
			ZalreNo.Loaders.CertificateRequestLoadFromBuffer(FCertificateRequest, Buffer, Index, Length);
		}


		public override void Destroy()
		{
			// FreeAndNil takes its argument by ref as an object, so the field goes through a local
			// variable and the nulled value is cast back into the field.
			Object o = FCertificateRequest;
			SBUtils.Unit.FreeAndNil(ref o);
			FCertificateRequest = (TElCertificateRequest)o;
			// The inner request is freed before the base class is torn down.
			base.Destroy();
		}


		public byte[] get_RequestEncoded()
		{ 
			return GetEncoded();
		}

		public TElCertificateRequest get_InnerObject()
		{ 
			// Gives the inner request itself, still owned by this wrapper, so it stops being
			// usable after Destroy.
			TElCertificateRequest Result = FCertificateRequest;
			return Result;
		}
	}
}
