/*
 * Verifies XML signatures on SAML elements and holds the settings used for signing. Unprotect
 * locates the signature and validates it, first with the key data embedded in it and, if that
 * fails, with a configured certificate and storage. It then optionally checks references and the
 * signer certificate. Each outcome is recorded in result fields that Reset clears at the start of
 * every call. Prepared events let a caller adjust or replace the verifier and certificate
 * validator before use, and Clone copies the settings and event subscriptions to a fresh handler.
 */
namespace SBXMLSAMLCore {

using ElVCLUtils;
using System;
using SBUtils;
using SBSAMLCommon;
using SBXMLCore;
using SBX509;
using SBSAMLExtendedProcessor;
using SBCustomCertStorage;
using SBXMLSig;
using SBXMLSec;
using SBCertValidator;

public class TElSAMLSignatureHandler : TElSAMLSecurityHandler
{
	/// <summary>
	/// Fallback verification material, used only after the signature fails to validate with its own
	/// embedded key data.
	/// </summary>
	protected TElCustomCertStorage FCertStorage;
	protected TElX509Certificate FCertificate;
	protected string FVerificationResult;
	protected bool FValidateCertificate;
	protected bool FValidateReferences;
	protected bool FSignatureAfterIssuer;
	/// <summary>
	/// Stored as given and copied by Clone; Unprotect does not read them.
	/// </summary>
	protected short FCanonicalizationMethod;
	protected short FSignatureMethod;
	protected short FDigestMethod;
	protected TSBSAMLCertValidatorPreparedEvent FOnValidatorPrepared;
	protected TSBSAMLCertValidatorFinishedEvent FOnValidatorFinished;
	protected TSBSAMLXMLSignerPreparedEvent FOnXMLSignerPrepared;
	protected TSBSAMLXMLVerifierPreparedEvent FOnXMLVerifierPrepared;
	/// <summary>
	/// Outcome fields of the last Unprotect call; Reset sets them to invalid, zero, false and empty
	/// before each verification.
	/// </summary>
	protected TSBCertificateValidity FCertValidity;
	protected int FCertValidityReason;
	protected bool FValidateReferencesResult;
	protected bool FValidateSignatureResult;
	protected bool FThrowExceptionOnFailure;
	protected string FValidationLog;
	/// <summary>
	/// An empty date means the certificate is validated at the current UTC time.
	/// </summary>
	protected DateTime FValidationMoment;
	protected bool FOfflineMode;

	protected void Reset()
	{
		FCertValidity = TSBCertificateValidity.cvInvalid;
		FCertValidityReason = 0;
		FValidateReferencesResult = false;
		FValidateSignatureResult = false;
		FValidationLog = SBStrUtils.__Global.EmptyString;
		FVerificationResult = SBStrUtils.__Global.EmptyString;
	}
	
	public TElSAMLSignatureHandler() : base()
	{
		FValidateCertificate = false;
		FValidateReferences = true;
		FCanonicalizationMethod = 3;
		FSignatureAfterIssuer = true;
		FSignatureMethod = 2;
		FDigestMethod = 1;
		FValidationMoment = SBUtils.__Global.EmptyDateTime();
		FOfflineMode = false;
		// By default, failures raise EElSAMLError; with ThrowExceptionOnFailure set to false,
		// Unprotect returns false instead.
		FThrowExceptionOnFailure = true;
		Reset();
	}

	public override void  Destroy()
	{
		base.Destroy();
	}
	
	public override bool Unprotect(TElXMLDOMDocument Document, TElXMLDOMElement Input, out TElXMLDOMElement Output)
	{
		bool result;
		TElXMLVerifier Verifier = null, Verifier2;
		TElXMLDOMNode Node, Node2;
		TElXMLKeyInfoX509Data X509Data = null;
		TElX509Certificate Cert = null;
		TElCustomCertStorage Storage = null;
		TElX509CertificateValidator Validator = null, Validator2;
		bool Prepared, Prepared2;
		DateTime ValidationDate;
		bool KeyDataSet;
		object o;

		// Clears the previous call's results so the outcome fields reflect only this verification.
		Reset();

		Node = Input;
		Output = null;
		Prepared = true;
		Prepared2 = true;
		KeyDataSet = false;

		// Prepared records whether this method owns the verifier and must free it; a replacement
		// handed back by OnVerifierPrepared is used but not freed here.
		Verifier = new TElXMLVerifier();
		try
		{
			Prepared = true;
			Verifier2 = Verifier;
			
			if (FOnXMLVerifierPrepared != null)
			{
				FOnXMLVerifierPrepared(this, ref Verifier2);
				
				if (Verifier2 != Verifier)
				{
					o = Verifier;
					SBUtils.__Global.FreeAndNil(ref o);
					Verifier = Verifier2;
					Prepared = false;
				}
			}

			try
			{
				Node2 = Node;
				// Climbs from Input toward the root until a Signature or AuthSignature element is
				// met or no element parent remains. For example, an Assertion that is the document
				// element stops at the document node, so Node stays the Assertion. In a detached
				// tree with no document, Node becomes the topmost ancestor.
				while (Node2 is TElXMLDOMElement && 
					(Node2 as TElXMLDOMElement).LocalName != "Signature" &&
					(Node2 as TElXMLDOMElement).LocalName != "AuthSignature" && 
					Node2.ParentNode != null)
					Node2 = Node2.ParentNode;

				if (!(Node2 is TElXMLDOMDocument))
					Node = Node2;

				if (Node is TElXMLDOMDocument)
					Node2 = (Node as TElXMLDOMDocument).DocumentElement;
				else
					Node2 = Node;
				
				// Returns false without raising when no signature can be found, even with
				// ThrowExceptionOnFailure set; the finally block still frees the verifier.
				if (!(Node2 is TElXMLDOMElement) || 
					((Node2 as TElXMLDOMElement).LocalName != "Signature" &&
					(Node2 as TElXMLDOMElement).LocalName != "AuthSignature" && 
					SBXMLUtils.__Global.FindElementByName(Node2 as TElXMLDOMElement, "Signature", "http://www.w3.org/2000/09/xmldsig#") == null))
				{
					return false;
				}

				Verifier.Load(Node2 as TElXMLDOMElement);
				result = Verifier.ValidateSignature();
				FValidateSignatureResult = result;
				
				if (result)
				{
					// On success, the signer certificate and any storage carried in the
					// signature's X509 key data are kept for the later certificate check.
					Cert = Verifier.SignerCertificate;
					if (Verifier.SignerKeyData is TElXMLKeyInfoX509Data)
						Storage = (Verifier.SignerKeyData as TElXMLKeyInfoX509Data).CertStorage;
				}

				// Second attempt: the configured Certificate and CertStorage are attached as key
				// data, the prepared event gets another chance to adjust or replace the verifier,
				// and the signature is validated again.
				if (result == false && FCertificate != null)
				{
					X509Data = new TElXMLKeyInfoX509Data(false);
					// KeyDataSet tells the finally block to free this X509Data and detach it from
					// the verifier.
					KeyDataSet = true;
					X509Data.Certificate = FCertificate;
					X509Data.CertStorage = FCertStorage;
					Verifier.KeyData = X509Data;
					Prepared = true;
					Verifier2 = Verifier;
					
					if (FOnXMLVerifierPrepared != null)
					{
						FOnXMLVerifierPrepared(this, ref Verifier2);
						
						if (Verifier2 != Verifier)
						{
							o = Verifier;
							SBUtils.__Global.FreeAndNil(ref o);
							Verifier = Verifier2;
							Prepared = false;
						}
					}

					result = Verifier.ValidateSignature();
					FValidateSignatureResult = result;
					
					if (result)
					{
						Cert = (Verifier.KeyData as TElXMLKeyInfoX509Data).Certificate;
						Storage = (Verifier.KeyData as TElXMLKeyInfoX509Data).CertStorage;
					}

					if (result == false)
					{
						if (FThrowExceptionOnFailure)
							throw new EElSAMLError("Element signature is invalid");

						return false;
					}
				}

				if (result == false)
				{
					if (FThrowExceptionOnFailure)
						throw new EElSAMLError("Element signature is invalid");

					return false;
				}

				// Reference checking runs only after the signature itself has validated, and it is
				// on by default.
				if (FValidateReferences)
				{
					result = Verifier.ValidateReferences();
					FValidateReferencesResult = result;
					if (result == false)
					{
						if (FThrowExceptionOnFailure)
							throw new EElSAMLError("Element signature references validation failed");

						return false;
					}
				}

				// Certificate validation is off by default and is skipped when no certificate was
				// obtained.
				if (FValidateCertificate && Cert != null)
				{
					Validator = new TElX509CertificateValidator();
					try
					{
						Validator.OfflineMode = FOfflineMode;

						Validator2 = Validator;
						if (FOnValidatorPrepared != null)
						{
							FOnValidatorPrepared(this, ref Validator2, Cert);
							
							if (Validator2 != Validator)
							{
								o = Validator;
								SBUtils.__Global.FreeAndNil(ref o);
								Validator = Validator2;
								Prepared2 = false;
							}
						}

						if (SBUtils.__Global.IsEmptyDateTime(FValidationMoment))
							ValidationDate = SBUtils.__Global.UTCNow();
						else
							ValidationDate = FValidationMoment;

						// The validity and reason are written straight into the handler's result
						// fields, using the validation time chosen above.
						Validator.Validate(Cert, Storage, false, ValidationDate, ref FCertValidity, ref FCertValidityReason);
						
						if (FOnValidatorFinished != null)
							FOnValidatorFinished(this, Validator, Cert, FCertValidity, FCertValidityReason);

						if (Validator.Logger != null)
							FValidationLog = Validator.Logger.Log.Text;

						// Only a cvValid outcome passes; any other validity fails the
						// verification.
						result = FCertValidity == TSBCertificateValidity.cvValid;
						if (result == false)
						{
							if (FThrowExceptionOnFailure)
							{
								throw new EElSAMLError("Element signature certificate validation failed");
							}

							return false;
						}
					}
					finally
					{
						if (Prepared2)
						{
							o = Validator;
							SBUtils.__Global.FreeAndNil(ref o);
							Validator = (TElX509CertificateValidator)o;
						}
					}
				}
			}
			catch (Exception E)
			{
				// Errors raised inside, including the EElSAMLError failures above, land here: the
				// message is stored in FVerificationResult and rethrown when
				// ThrowExceptionOnFailure is set; otherwise the call returns false.
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
					SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", "SBXMLSAMLCore", "TElSAMLSignatureHandler", "Unprotect", E);

				FVerificationResult = E.Message;
				result = false;
				if (FThrowExceptionOnFailure)
					 throw;
			}
		}
		finally
		{
			// The temporary key data is freed and detached before the verifier is freed, so the
			// verifier no longer refers to it.
			if (KeyDataSet)
			{
				o = X509Data;
				SBUtils.__Global.FreeAndNil(ref o);
				X509Data = (TElXMLKeyInfoX509Data)o;
				Verifier.KeyData = null;
			}

			if (Prepared)
			{
				o = Verifier;
				SBUtils.__Global.FreeAndNil(ref o);
				Verifier = (TElXMLVerifier)o;
			}
		}
		return result;
	}

	/// <summary>
	/// Certificate and CertStorage references are shared with the copy rather than duplicated;
	/// result fields are not copied, and the event delegates are added to the new handler's own
	/// lists.
	/// </summary>
	public override object Clone()
	{
		object result;
		TElSAMLSignatureHandler handler = new TElSAMLSignatureHandler();
		handler.ValidateCertificate = FValidateCertificate;
		handler.ValidateReferences = FValidateReferences;
		handler.CanonicalizationMethod = FCanonicalizationMethod;
		handler.SignatureAfterIssuer = FSignatureAfterIssuer;
		handler.SignatureMethod = FSignatureMethod;
		handler.DigestMethod = FDigestMethod;
		handler.ThrowExceptionOnFailure = FThrowExceptionOnFailure;
		handler.ValidationMoment = FValidationMoment;
		handler.OfflineMode = FOfflineMode;
		handler.CertStorage = FCertStorage;
		handler.Certificate = FCertificate;
		handler.OnValidatorPrepared += FOnValidatorPrepared;
		handler.OnValidatorFinished += FOnValidatorFinished;
		handler.OnSignerPrepared += FOnXMLSignerPrepared;
		handler.OnVerifierPrepared += FOnXMLVerifierPrepared;
		result = handler;
		return result;
	}
	
	public TElCustomCertStorage CertStorage
	{
		set
		{
			FCertStorage = value;
		}
	}
	
	public TElX509Certificate Certificate
	{
		set
		{
			FCertificate = value;
		}
	}

	public bool ValidateCertificate
	{
		set
		{
			FValidateCertificate = value;
		}
	}
	
	public bool ValidateReferences
	{
		set
		{
			FValidateReferences = value;
		}
	}
	
	public short CanonicalizationMethod
	{
		set
		{
			FCanonicalizationMethod = value;
		}
	}
	
	public bool SignatureAfterIssuer
	{
		set
		{
			FSignatureAfterIssuer = value;
		}
	}

	public short SignatureMethod
	{
		set
		{
			FSignatureMethod = value;
		}
	}

	public short DigestMethod
	{
		set
		{
			FDigestMethod = value;
		}
	}

	public bool ThrowExceptionOnFailure
	{
		set
		{
			FThrowExceptionOnFailure = value;
		}
	}
	
	public DateTime ValidationMoment
	{
		set
		{
			FValidationMoment = value;
		}
	}
	
	public bool OfflineMode
	{
		set
		{
			FOfflineMode = value;
		}
	}
	
	public event TSBSAMLCertValidatorPreparedEvent OnValidatorPrepared
	{
		add
		{
			FOnValidatorPrepared = (TSBSAMLCertValidatorPreparedEvent)Delegate.Combine(FOnValidatorPrepared, value);
		}
		remove
		{
			FOnValidatorPrepared = (TSBSAMLCertValidatorPreparedEvent)Delegate.Remove(FOnValidatorPrepared, value);
		}
	}
	
	public event TSBSAMLCertValidatorFinishedEvent OnValidatorFinished
	{
		add
		{
			FOnValidatorFinished = (TSBSAMLCertValidatorFinishedEvent)Delegate.Combine(FOnValidatorFinished, value);
		}
		remove
		{
			FOnValidatorFinished = (TSBSAMLCertValidatorFinishedEvent)Delegate.Remove(FOnValidatorFinished, value);
		}
	}
	
	public event TSBSAMLXMLSignerPreparedEvent OnSignerPrepared
	{
		add
		{
			FOnXMLSignerPrepared = (TSBSAMLXMLSignerPreparedEvent)Delegate.Combine(FOnXMLSignerPrepared, value);
		}
		remove
		{
			FOnXMLSignerPrepared = (TSBSAMLXMLSignerPreparedEvent)Delegate.Remove(FOnXMLSignerPrepared, value);
		}
	}

	public event TSBSAMLXMLVerifierPreparedEvent OnVerifierPrepared
	{
		add
		{
			FOnXMLVerifierPrepared = (TSBSAMLXMLVerifierPreparedEvent)Delegate.Combine(FOnXMLVerifierPrepared, value);
		}
		remove
		{
			FOnXMLVerifierPrepared = (TSBSAMLXMLVerifierPreparedEvent)Delegate.Remove(FOnXMLVerifierPrepared, value);
		}
	}
}
}
