/*
 * Holds a lazily created process-wide trusted list manager, checks the XML signature of a trust
 * service status list, and keeps bookkeeping for one managed list. TElTSLXMLSignature is loaded
 * from a signature element and its owning list by LoadFromXML, which builds a verifier and gathers
 * the certificates embedded in the signature. Validate then tries those certificates, and after
 * them any non-X.509 key info entries, until one gives a result other than InvalidSignature. Reset
 * frees the verifier, and the XAdES processor only when this object owns it, so Validate throws
 * after Reset until the signature is loaded again. TElTSLManagerItem owns one list's URL, XML
 * document, parsed list and two logs.
 */
using System;

namespace SBTrustedList
{

	public class __Global
	{
		internal static TElTrustedListManager G_TSLManager;

		public static TElTrustedListManager TSLManager()
		{
			// The unlocked check keeps the common path free of locking once the manager exists.
			// The second check under the lock stops two threads that both saw null from each
			// creating a manager.
			if (G_TSLManager == null)
			{
				SBUtils.__Global.AcquireGlobalLock();
				try
				{
					if (G_TSLManager == null)
					{
						G_TSLManager = new TElTrustedListManager(null);
						SBUtils.__Global.RegisterGlobalObject(G_TSLManager);
					}
				}
				finally
				{
					SBUtils.__Global.ReleaseGlobalLock();
				}
			}
			TElTrustedListManager result = G_TSLManager;
			return result;
		}

		/// <summary>
		/// Appends every string of Src to the end of Dest in order and keeps what Dest already
		/// holds. An empty Src leaves Dest unchanged.
		/// </summary>
		internal static void CopyStringListTo(SBStringList.TElStringList Src, SBStringList.TElStringList Dest)
		{
			int I;
			int stop = Src.Count - 1;
			I = 0;
			// The guard is what skips an empty Src, because the do-while body always runs at least
			// once. Raising stop by one makes the loop visit indices 0 to Count-1.
			if (I <= stop)
			{
				stop++;
				do
				{
					Dest.Add(Src[I]);
					I++;
				} while (I != stop);
			}
		}
	}


	public class TElTSLXMLSignature : SBBaseClasses.TSBDisposableBase
	{
		protected internal TElTrustServiceStatusList FTSL;
		protected internal SBXMLCore.TElXMLDOMElement FSignatureElement;
		protected internal SBXMLSig.TElXMLVerifier FVerifier;
		/// <summary>
		/// Certificates collected by LoadCertificates. This object owns them: Reset empties the
		/// storage and only Destroy frees it.
		/// </summary>
		protected internal SBCustomCertStorage.TElCustomCertStorage FCertificates;
		protected internal SBX509.TElX509Certificate FSignerCertificate;
		protected internal SBXMLSec.TElXMLKeyInfoData FSignerKeyData;
		/// <summary>
		/// Digest method of the first reference. It stays 3 when the signature has no references or
		/// has not been loaded.
		/// </summary>
		protected internal short FDigestMethod;
		/// <summary>
		/// Set by LoadFromXML before the verifier loads the element and cleared by Reset. Validate
		/// refuses to run while it is false.
		/// </summary>
		protected internal bool FCalculated;
		protected internal SBXMLAdESIntf.TElXAdESProcessor FXAdESProcessor;
		/// <summary>
		/// Decides whether Reset frees FXAdESProcessor or only drops the reference.
		/// </summary>
		protected internal bool FOwnXAdESProcessor;
		protected internal SBDC.TElDCAsyncState FAsyncState;
		protected internal bool FAsyncMode;
		protected internal SBDCSec.TElDCParameters FAsyncPars;
		protected internal byte[] FAsyncData;

		/// <summary>
		/// For each X.509 key info entry of the loaded signature, adds both its single certificate
		/// and its whole certificate storage to FCertificates. Other kinds of key info are ignored.
		/// FVerifier must already be loaded.
		/// </summary>
		protected internal void LoadCertificates()
		{
			SBXMLSec.TElXMLKeyInfoX509Data KI;
			int i;
			int stop = FVerifier.Signature.KeyInfo.Count - 1;
			i = 0;
			if (i <= stop)
			{
				stop++;
				do
				{
					if (FVerifier.Signature.KeyInfo.get_ItemsDefault(i) is SBXMLSec.TElXMLKeyInfoX509Data)
					{
						KI = FVerifier.Signature.KeyInfo.get_ItemsDefault(i) as SBXMLSec.TElXMLKeyInfoX509Data;
						if (KI.Certificate != null)
						{
							FCertificates.Add(KI.Certificate, true);
						}
						if (KI.CertStorage != null)
						{
							KI.CertStorage.ExportTo(FCertificates);
						}
					}
					i++;
				} while (i != stop);
			}
		}

		protected internal void LoadFromXML(SBXMLCore.TElXMLDOMElement ASignatureElement, TElTrustServiceStatusList ATSL)
		{
			// Reset frees the previous verifier and owned processor. It also nulls FTSL and
			// FSignatureElement, which the next lines assign again from the arguments.
			this.Reset();
			FTSL = ATSL;
			FSignatureElement = ASignatureElement;
			FCalculated = true;
			FVerifier = new SBXMLSig.TElXMLVerifier(null);
			FOwnXAdESProcessor = true;
			FXAdESProcessor = new SBXMLAdESIntf.TElXAdESVerifier(null);
			FVerifier.XAdESProcessor = FXAdESProcessor as SBXMLAdESIntf.TElXAdESVerifier;
			FVerifier.Load(FSignatureElement);
			// Taken from the list, so ATSL must not be null.
			FVerifier.CryptoProviderManager = FTSL.CryptoProviderManager;
			if (FVerifier.References.Count > 0)
			{
				FDigestMethod = FVerifier.References.get_ReferenceDefault(0).DigestMethod;
			}
			LoadCertificates();
		}

		/// <summary>
		/// Returns Valid only when the signature value checks out, every reference digest matches,
		/// and at least one reference has an empty URI or points at the list's own id. Example:
		/// with TSLId "tsl1", matching references "#tsl1" and "#props" give Valid, while a lone
		/// "#props" gives InvalidReferenceDigest. When the signature check fails, the result is
		/// NoCertificate if the verifier reports that key data is needed, and InvalidSignature
		/// otherwise.
		/// </summary>
		protected internal TSBTSLXMLSignatureValidationStatus InternalValidate()
		{
			int i;
			bool refURL;
			TSBTSLXMLSignatureValidationStatus result;
			if (FVerifier.ValidateSignature())
			{
				result = TSBTSLXMLSignatureValidationStatus.Valid;
				refURL = false;
				int stop = FVerifier.References.Count - 1;
				i = 0;
				if (i <= stop)
				{
					stop++;
					do
					{
						if (FVerifier.References.get_ReferenceDefault(i).URI == "" || FVerifier.References.get_ReferenceDefault(i).URI == ("#" + FTSL.TSLId))
						{
							refURL = true;
						}
						// The loop does not stop at a bad digest, so every reference is still
						// examined for the id match.
						if (!FVerifier.ValidateReference(FVerifier.References.get_ReferenceDefault(i)))
						{
							result = TSBTSLXMLSignatureValidationStatus.InvalidReferenceDigest;
						}
						i++;
					} while (i != stop);
				}
				if (!refURL)
				{
					result = TSBTSLXMLSignatureValidationStatus.InvalidReferenceDigest;
				}
			}
			else
			{
				if (FVerifier.KeyDataNeeded)
				{
					result = TSBTSLXMLSignatureValidationStatus.NoCertificate;
				}
				else
				{
					result = TSBTSLXMLSignatureValidationStatus.InvalidSignature;
				}
			}
			return result;
		}

		protected internal void ReloadSignature()
		{
			// The fields are passed as arguments, so their values survive the Reset that
			// LoadFromXML performs first.
			this.LoadFromXML(FSignatureElement, FTSL);
		}

		public TElTSLXMLSignature() : base()
		{
			FTSL = null;
			FSignatureElement = null;
			FCalculated = false;
			FCertificates = new SBCustomCertStorage.TElMemoryCertStorage(null);
			FDigestMethod = 3;
			FVerifier = null;
			FSignerCertificate = null;
			FSignerKeyData = null;
			FXAdESProcessor = null;
			FOwnXAdESProcessor = false;
			FAsyncMode = false;
			FAsyncState = null;
			FAsyncPars = null;
			FAsyncData = SBUtils.__Global.EmptyArray();
		}

		public override void Destroy()
		{
			this.Reset();
			object o = FCertificates;
			SBUtils.__Global.FreeAndNil(ref o);
			FCertificates = (SBCustomCertStorage.TElCustomCertStorage)o;
			base.Destroy();
		}

		public void Reset()
		{
			FSignatureElement = null;
			FTSL = null;
			FCalculated = false;
			FCertificates.Clear();
			FSignerCertificate = null;
			FSignerKeyData = null;
			FDigestMethod = 3;
			// FreeAndNil takes an object by reference, so each field goes through a local variable
			// and the cast writes the resulting null back into the field.
			object o = FVerifier;
			SBUtils.__Global.FreeAndNil(ref o);
			FVerifier = (SBXMLSig.TElXMLVerifier)o;
			FAsyncMode = false;
			FAsyncState = null;
			FAsyncPars = null;
			FAsyncData = SBUtils.__Global.EmptyArray();
			if (FOwnXAdESProcessor)
			{
				o = FXAdESProcessor;
				SBUtils.__Global.FreeAndNil(ref o);
				FXAdESProcessor = (SBXMLAdESIntf.TElXAdESProcessor)o;
			}
			else
			{
				FXAdESProcessor = null;
			}
		}

		/// <summary>
		/// Stops at the first key whose result is not InvalidSignature and records it as the
		/// signer. NoCertificate and InvalidReferenceDigest therefore also end the search. The
		/// order is the certificate FCertificates gives for its first chain, then every other
		/// stored certificate, then each non-X.509 key info entry. With nothing to try the result
		/// is NoCertificate; otherwise it is the last attempt's result.
		/// </summary>
		public TSBTSLXMLSignatureValidationStatus Validate()
		{
			SBXMLSec.TElXMLKeyInfoX509Data KeyInfo;
			SBX509.TElX509Certificate SelCert;
			int i;
			int stop;
			TSBTSLXMLSignatureValidationStatus result;
			// Cleared first, so a failed run never reports an earlier signer.
			FSignerCertificate = null;
			FSignerKeyData = null;
			if (!IsCalculated)
			{
				throw new SBTrustedListCore.EElTSLSecurityError(741655, "Cannot validate (signature is not calculated)");
			}
			// A missing verifier or element triggers a reload. A load error is rethrown when
			// DefaultExceptionHandler returns true and is otherwise reported as InvalidSignature.
			if (!(FVerifier != null && FSignatureElement != null))
			{
				try
				{
					ReloadSignature();
				}
				catch (Exception e)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(e))
					{
						throw;
					}
					result = TSBTSLXMLSignatureValidationStatus.InvalidSignature;
					return result;
				}
			}
			result = TSBTSLXMLSignatureValidationStatus.NoCertificate;
			// One temporary key info object is reused for every certificate attempt; only its
			// Certificate is swapped.
			KeyInfo = new SBXMLSec.TElXMLKeyInfoX509Data(false, FTSL.CryptoProviderManager, null);
			FVerifier.KeyData = KeyInfo;
			try
			{
				if (FCertificates.ChainCount > 0)
				{
					SelCert = FCertificates[FCertificates.get_Chains(0)];
					KeyInfo.Certificate = SelCert;
					result = InternalValidate();
					if (result != TSBTSLXMLSignatureValidationStatus.InvalidSignature)
					{
						FSignerCertificate = SelCert;
						return result;
					}
				}
				else
				{
					SelCert = null;
				}
				stop = FCertificates.Count - 1;
				i = 0;
				if (i <= stop)
				{
					stop++;
					do
					{
						// Skips the chain certificate already tried. When there are no chains
						// SelCert is null, so every certificate is tried.
						if (!(FCertificates[i] == SelCert))
						{
							KeyInfo.Certificate = FCertificates[i];
							result = InternalValidate();
							if (result != TSBTSLXMLSignatureValidationStatus.InvalidSignature)
							{
								FSignerCertificate = FCertificates[i];
								return result;
							}
						}
						i++;
					} while (i != stop);
				}
			}
			finally
			{
				// Runs on early returns as well. It frees the temporary key info and detaches it,
				// so the verifier never keeps a freed object.
				object o = KeyInfo;
				SBUtils.__Global.FreeAndNil(ref o);
				KeyInfo = (SBXMLSec.TElXMLKeyInfoX509Data)o;
				FVerifier.KeyData = null;
			}
			stop = FVerifier.Signature.KeyInfo.Count - 1;
			i = 0;
			if (i <= stop)
			{
				stop++;
				do
				{
					if (FVerifier.Signature.KeyInfo.get_ItemsDefault(i) is SBXMLSec.TElXMLKeyInfoData && !(FVerifier.Signature.KeyInfo.get_ItemsDefault(i) is SBXMLSec.TElXMLKeyInfoX509Data))
					{
						FVerifier.KeyData = FVerifier.Signature.KeyInfo.get_ItemsDefault(i) as SBXMLSec.TElXMLKeyInfoData;
						result = InternalValidate();
						// Detached before the result is examined, so the verifier holds no key
						// data even after an early return.
						FVerifier.KeyData = null;
						if (result != TSBTSLXMLSignatureValidationStatus.InvalidSignature)
						{
							FSignerKeyData = FVerifier.Signature.KeyInfo.get_ItemsDefault(i) as SBXMLSec.TElXMLKeyInfoData;
							return result;
						}
					}
					i++;
				} while (i != stop);
			}
			return result;
		}

		public bool IsCalculated
		{
			get
			{
				return FCalculated;
			}
		}

		public SBX509.TElX509Certificate SignerCertificate
		{
			get
			{
				return FSignerCertificate;
			}
		}

		public SBXMLAdESIntf.TElXAdESProcessor XAdESProcessor
		{
			get
			{
				return FXAdESProcessor;
			}
		}
	}


	/// <summary>
	/// Bookkeeping for one trusted list: its URL, XML document, list object, a State integer and
	/// retrieval and validation logs. Every owned object is created in the constructor and freed in
	/// Destroy.
	/// </summary>
	public class TElTSLManagerItem : SBBaseClasses.TSBDisposableBase
	{
		private string FURL;
		private SBXMLCore.TElXMLDOMDocument FXMLDocument;
		private TElTrustServiceStatusList FTSL;
		private SBStringList.TElStringList FRetrieveLog;
		private SBStringList.TElStringList FValidationLog;
		private int FState;
		private bool FCustomTSL;

		/// <summary>
		/// Copies each line of the validator's internal log into ValidationLog. Nothing is cleared,
		/// so lines from repeated calls accumulate in call order.
		/// </summary>
		protected internal void HandleXAdESAfterCertificateValidateEvent(object Sender, SBX509.TElX509Certificate Cert,
			SBCertValidator.TElX509CertificateValidator CertValidator, SBX509.TSBCertificateValidity Validity, int Reason)
		{
			int i;
			int stop = CertValidator.InternalLogger.Log.Count - 1;
			i = 0;
			if (i <= stop)
			{
				stop++;
				do
				{
					FValidationLog.Add(CertValidator.InternalLogger.Log[i]);
					i++;
				} while (i != stop);
			}
		}

		public TElTSLManagerItem(string AURL, bool ACustomTSL)
		{
			FURL = AURL;
			FXMLDocument = new SBXMLCore.TElXMLDOMDocument();
			FTSL = new TElTrustServiceStatusList(null);
			FRetrieveLog = new SBStringList.TElStringList();
			FValidationLog = new SBStringList.TElStringList();
			FState = 0;
			FCustomTSL = ACustomTSL;
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FURL);
			object o = FRetrieveLog;
			SBUtils.__Global.FreeAndNil(ref o);
			FRetrieveLog = (SBStringList.TElStringList)o;
			o = FValidationLog;
			SBUtils.__Global.FreeAndNil(ref o);
			FValidationLog = (SBStringList.TElStringList)o;
			o = FXMLDocument;
			SBUtils.__Global.FreeAndNil(ref o);
			FXMLDocument = (SBXMLCore.TElXMLDOMDocument)o;
			o = FTSL;
			SBUtils.__Global.FreeAndNil(ref o);
			FTSL = (TElTrustServiceStatusList)o;
			base.Destroy();
		}

		public string URL
		{
			get
			{
				return FURL;
			}
		}

		public SBXMLCore.TElXMLDOMDocument XMLDocument
		{
			get
			{
				return FXMLDocument;
			}
		}

		public TElTrustServiceStatusList TSL
		{
			get
			{
				return FTSL;
			}
		}

		public bool CustomTSL
		{
			get
			{
				return FCustomTSL;
			}
			set
			{
				FCustomTSL = value;
			}
		}

		public int State
		{
			get
			{
				return FState;
			}
			set
			{
				FState = value;
			}
		}

		public SBStringList.TElStringList RetrieveLog
		{
			get
			{
				return FRetrieveLog;
			}
		}

		public SBStringList.TElStringList ValidationLog
		{
			get
			{
				return FValidationLog;
			}
		}
	}
}
