/*
 * Signs and verifies compound-file binary documents with an RSA PKCS#1 signature over an MD5
 * digest. GenerateSignatureHash walks the storage tree depth-first and feeds each storage's CLSID,
 * its sorted stream names and contents, and then its sorted child storages into one hash. Sign and
 * InternalValidate both hash that tree digest again together with the 8-byte sign time, so the
 * sign time must be fixed before signing and must match when verifying. In asynchronous mode,
 * InitiateAsyncSign wraps Sign so that it builds a signing request instead of a signature, and
 * CompleteAsyncSign later stores the returned signature bytes. CreateCertificateInfo and
 * LoadFromCertificateInfo move the certificate, times and signature to and from the stored
 * certificate-info record.
 */
using System;
using SBBaseClasses;
using SBCompoundFile;
using SBCryptoProv;
using SBCustomCertStorage;
using SBDC;
using SBDCSec;
using SBHashFunction;
using SBLists;
using SBOffice;
using SBOfficeBinaryCore;
using SBOfficeCommon;
using SBPublicKeyCrypto;
using SBX509;
using static SBUtils.__Global;
using static SBCompoundFile.__Global;
using static SBOffice.__Global;
using static SBDCDef.__Global;
using static SBOfficeSecurity.__Global;

namespace SBOfficeSecurity
{
	/// <summary>
	/// Represents a Binary CAPI digital signature.
	/// </summary>
	public class TElOfficeBinaryCryptoAPISignatureHandler : TElOfficeBinaryCustomSignatureHandler 
	{
		/// <summary>
		/// Hash algorithm id written into the certificate info; LoadFromCertificateInfo throws on
		/// any other value.
		/// </summary>
		private const int CALG_MD5 = 32771;

		/// <summary>
		/// Digest id used by the hash function and by the RSA object, both when signing and when
		/// verifying.
		/// </summary>
		private const int SB_ALGORITHM_DGST_MD5 = 28930;

		/// <summary>
		/// Error codes carried by the EElOfficeSecurityError exceptions thrown below.
		/// </summary>
		private const int SB_OFFICE_ERROR_HANDLER_NOT_ATTACHED = 733205;

		private const int SB_OFFICE_ERROR_SHARED_WORKBOOK = 733208;

		private const int SB_OFFICE_ERROR_INVALID_HASH_ALGORITHM = 733448;

		private const int SB_OFFICE_ERROR_SIGNATURE_ALREADY_CALCULATED = 733464;

		private const int SB_OFFICE_ERROR_NO_CERTIFICATE = 733471;

		private const int SB_OFFICE_ERROR_ALREADY_SIGNED = 733473;

		private const int SB_OFFICE_ERROR_ACCESS_DENIED = 733474;

		private const int SB_OFFICE_ERROR_NOT_SIGNED = 733475;

		private const int SB_OFFICE_ERROR_BAD_ASYNC_STATE = 733512;

		private TElX509Certificate FCertificate;

		private TElX509Certificate FSignerCertificate;

		private TElCustomCertStorage FCertStorage;

		/// <summary>
		/// Raw PKCS#1 signature bytes; an empty array means no signature yet, and Sign returns at
		/// once when it is non-empty.
		/// </summary>
		private byte[] FSignature;

		/// <summary>
		/// Both times are kept as UTC file-time ticks, the same form that is hashed and written
		/// into the certificate info.
		/// </summary>
		private Int64 FExpireTime;

		private Int64 FSignTime;

		/// <summary>
		/// The async fields are meaningful only between BeginAsyncOperation and EndAsyncOperation,
		/// and Reset clears them.
		/// </summary>
		private TElDCAsyncState FAsyncState;

		private bool FAsyncMode;

		private TElDCParameters FAsyncPars;

		private byte[] FAsyncData;

		private DateTime GetExpireTime()
		{
			DateTime result;
			result = DateTime.FromFileTimeUtc(FExpireTime);
			return result;
		}

		private DateTime GetSignTime()
		{
			DateTime result;
			result = DateTime.FromFileTimeUtc(FSignTime);
			return result;
		}

		private void SetExpireTime(DateTime Value)
		{
			// The sign time is part of the signed digest, so changing it after signing would leave
			// the stored signature unverifiable.
			if (IsCalculated)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_SIGNATURE_ALREADY_CALCULATED,
					"Cannot modify signature properties (signature already calculated)"
				);
			}

			FExpireTime = Value.ToFileTimeUtc();
		}

		private void SetSignTime(DateTime Value)
		{
			if (IsCalculated)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_SIGNATURE_ALREADY_CALCULATED,
					"Cannot modify signature properties (signature already calculated)"
				);
			}

			FSignTime = Value.ToFileTimeUtc();
		}

		private void SetCertificate(TElX509Certificate Value)
		{
			// Returning early when the same instance is passed avoids freeing the object that
			// would then be cloned.
			if (FCertificate == Value)
			{
				return;
			}

			// FreeAndNil takes an object by reference, so the field goes through a local and the
			// nulled value is written back.
			object oldCertificate = FCertificate;
			FreeAndNil(ref oldCertificate);
			FCertificate = (TElX509Certificate)oldCertificate;
			if (Value == null)
			{
				return;
			}

			// The handler keeps its own clone, so later changes to Value do not reach it and the
			// caller keeps ownership of Value.
			FCertificate = new TElX509Certificate(null);
			Value.Clone(FCertificate, true);
		}

		private void BeginAsyncOperation(TElDCParameters Pars, byte[] AdditionalData)
		{
			FAsyncMode = true;
			FAsyncPars = Pars;
			// Clearing the state means EndAsyncOperation returns null when Sign throws before it
			// creates a request.
			FAsyncState = null;
			FAsyncData = CloneArray(AdditionalData);
		}

		private TElDCAsyncState EndAsyncOperation()
		{
			// FAsyncMode stays set after this; only Reset clears it.
			FAsyncPars = null;
			TElDCAsyncState result;
			result = FAsyncState;
			return result;
		}

		protected internal override TElOfficeCertificateInfo CreateCertificateInfo()
		{
			// Signs lazily so the record always carries a signature; Sign throws when no
			// certificate or document is attached.
			if (!IsCalculated)
				Sign();

			TElOfficeCertificateInfo result;
			result = new TElOfficeCertificateInfo();
			result.ExpireTime = FExpireTime;
			result.SignTime = FSignTime;
			result.AlgIDHash = CALG_MD5;
			// The certificate bytes are copied, but the record shares the FSignature array.
			result.EncodedCertificate = CloneArray(FCertificate.CertificateBinary);
			result.Signature = FSignature;
			result.SerialNumber = FCertificate.SerialNumber;
			result.IssuerBlob = FCertificate.WriteIssuer();
			result.SignerName = FCertificate.SubjectName.CommonName;
			result.IssuerName = FCertificate.IssuerName.CommonName;
          return result;
		}

		protected internal override void LoadFromCertificateInfo(TElOfficeCertificateInfo CertInfo, 
			TElCompoundFileStreamEntry StreamEntry)
		{
			base.LoadFromCertificateInfo(CertInfo, StreamEntry);
			// A certificate is loaded only when encoded bytes exist; otherwise FCertificate keeps
			// its value, and Validate reports NoCertificate if it is null.
			if ((CertInfo.EncodedCertificate != null ? CertInfo.EncodedCertificate.Length : 0) > 0)
			{
				FCertificate = new TElX509Certificate(null);
				FCertificate.LoadFromBuffer(CertInfo.EncodedCertificate, 0, (CertInfo.EncodedCertificate != null ? CertInfo.EncodedCertificate.Length : 0));
			}

			FExpireTime = CertInfo.ExpireTime;
			FSignTime = CertInfo.SignTime;
			// The times are already copied when this check throws.
			if (CertInfo.AlgIDHash != CALG_MD5)
			{
				throw new EElOfficeSecurityError
					(SB_OFFICE_ERROR_INVALID_HASH_ALGORITHM, 
					"Invalid hash algorithm");
			}

			FSignature = CertInfo.Signature;
		}

		protected internal void GenerateSignatureHash(TElCompoundFileStorageEntry StorageEntry,
			TElHashFunction HashFunc)
		{
			byte[] buf = default(byte[]);
			ArrayList streams = new ArrayList();
			ArrayList storages = new ArrayList();
			try
			{
				TElCompoundFileCustomEntry child;
				bool skip;
				TElCompoundFileStreamEntry strm;
				TElCompoundFileVirtualStream vstream;
				int i;
				TEntriesSortByPrintableName comparer;
				// Children are split into storages and streams. The exclusion lists apply only to
				// direct children of the root, so entries with the same names deeper in the tree
				// are still hashed.
				for (child = StorageEntry.GetFirstChild(); child != null; child = StorageEntry.GetNextEntry(child))
				{
					if (child is TElCompoundFileStorageEntry)
					{
						skip = false;
						if ((child.Parent == FStorage.RootEntry) &&
							(EXCLUDE_CRYPTOAPI_SIG_STORAGE_ENTRIES != null))
						{
							for (i = 0; i < EXCLUDE_CRYPTOAPI_SIG_STORAGE_ENTRIES.Length; i++)
							{
								if (CompareDirectoryEntryNames(EXCLUDE_CRYPTOAPI_SIG_STORAGE_ENTRIES[i], child.Name) == 0)
								{
									skip = true;
									break;
								}
							}
						}

						if (!skip)
							storages.Add(child);
					}
					else
					{
						skip = false;
						if ((child.Parent == FStorage.RootEntry) &&
							(EXCLUDE_CRYPTOAPI_SIG_STREAM_ENTRIES != null))
						{
							for (i = 0; i < EXCLUDE_CRYPTOAPI_SIG_STREAM_ENTRIES.Length; i++)
							{
								if (CompareDirectoryEntryNames(EXCLUDE_CRYPTOAPI_SIG_STREAM_ENTRIES[i], child.Name) == 0)
								{
									skip = true;
									break;
								}
							}
						}

						if (!skip)
							streams.Add(child);
					}
				}

				// Sorting both lists with the same comparer makes the digest independent of the
				// order of the directory entries.
				comparer = new TEntriesSortByPrintableName();
				streams.Sort(comparer);
				storages.Sort(comparer);

				// Add CLSID
				buf = StorageEntry.CLSID.ToByteArray();
				// The storage CLSID is hashed first, as the 16 bytes produced by Guid.ToByteArray.
				HashFunc.Update(buf, 0, (buf != null ?buf.Length : 0));
				for (i = 0; i < streams.Count; i++)
				{
					strm = streams[i] as TElCompoundFileStreamEntry;
					// Each name is hashed as UTF-16 bytes without a terminator before its content;
					// for example, "Workbook" adds 16 bytes.
					buf = System.Text.Encoding.Unicode.GetBytes(strm.Name);
					HashFunc.Update(buf, 0, (buf != null ?buf.Length : 0));

					// The root Workbook stream is digested through UpdateDigestForWorkbookStream
					// rather than byte for byte.
					if (strm.Parent == FStorage.RootEntry &&
						String.Compare(strm.Name, "Workbook", 
							StringComparison.Ordinal) == 0)
					{
						vstream = strm.Stream;
						try
						{
							// Rewinds before digesting; the finally block closes the stream even
							// if digesting throws.
							vstream.Position = 0;
							UpdateDigestForWorkbookStream(vstream, HashFunc);
						}
						finally
						{
							vstream.Close();
						}
					}
					else if (strm.Parent == FStorage.RootEntry &&
						String.Compare(strm.Name, "Current User", 
							StringComparison.Ordinal) == 0 &&
						FStorage.RootEntry.StreamExists("PowerPoint Document"))
					{
						// Skip
					}
					else
					{
						// Add whole stream
						vstream = strm.Stream;
						try
						{
							vstream.Position = 0;
							HashFunc.UpdateStream(vstream, 0);
						}
						finally
						{
							vstream.Close();
						}
					}
				}

				// Child storages come after all streams. Each name is hashed and then the method
				// recurses, so the traversal is depth-first.
				for (i = 0; i < storages.Count; i++)
				{
					// The parameter is reused as the loop variable; its original value is no
					// longer needed after the CLSID step.
					StorageEntry = storages[i] as TElCompoundFileStorageEntry;
					buf = System.Text.Encoding.Unicode.GetBytes(StorageEntry.Name);
					HashFunc.Update(buf, 0, (buf != null ?buf.Length : 0));
					GenerateSignatureHash(StorageEntry, HashFunc);
				}
			}
			finally
			{
				object list = streams;
				FreeAndNil(ref list);
				list = storages;
				FreeAndNil(ref list);
				ReleaseArray(ref buf);
			}
		}

		protected internal TSBOfficeBinarySignatureValidationStatus InternalValidate(TElX509Certificate Cert)
		{
			TElHashFunction hashFunc;
			TElRSAPublicKeyCrypto pubKey;
			byte[] hash = default(byte[]);
			byte[] signTime = null;
			TSBPublicKeyVerificationResult pubResult;
			hashFunc = new TElHashFunction(SB_ALGORITHM_DGST_MD5, (TElCPParameters)null, FCryptoProviderManager, null);
			pubKey = new TElRSAPublicKeyCrypto(2, FCryptoProviderManager, null);
			try
			{
				// Two-stage digest: the tree digest (16 bytes) plus the 8-byte sign time gives a
				// 24-byte input to a second MD5. This must match Sign exactly.
				GenerateSignatureHash(FStorage.RootEntry, hashFunc);
				hash = hashFunc.Finish();
				hashFunc.Reset();
				hashFunc.Update(hash, 0, (hash != null ?hash.Length : 0));
				SetLength(ref signTime, 8);
				SBOfficeBinaryCore.__Global.Int64ToBuffer(ref signTime, 0, FSignTime);
				hashFunc.Update(signTime, 0, (signTime != null ?signTime.Length : 0));
				hash = hashFunc.Finish();

				// The options mirror Sign's: the input is an already-computed MD5 hash with the
				// algorithm prefix, under PKCS#1 padding.
				pubKey.KeyMaterial = Cert.KeyMaterial;
				pubKey.InputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
				pubKey.OutputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
				pubKey.InputIsHash = true;
				pubKey.HashAlgorithm = SB_ALGORITHM_DGST_MD5;
				pubKey.UseAlgorithmPrefix = true;
				pubKey.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
				pubResult = pubKey.VerifyDetached(hash, 0, (hash != null ?hash.Length : 0), 
					FSignature, 0, (FSignature != null ?FSignature.Length : 0));
				// KeyNotFound maps to NoCertificate, which tells Validate to try other
				// certificates; any other failure means an invalid signature.
				if (pubResult == TSBPublicKeyVerificationResult.pkvrSuccess)
					return TSBOfficeBinarySignatureValidationStatus.Valid;
				if (pubResult == TSBPublicKeyVerificationResult.pkvrKeyNotFound)
					return TSBOfficeBinarySignatureValidationStatus.NoCertificate;
				return TSBOfficeBinarySignatureValidationStatus.InvalidSignature;
			}
			finally
			{
				object instance = pubKey;
				FreeAndNil(ref instance);
				instance = hashFunc;
				FreeAndNil(ref instance);
				ReleaseArray(ref signTime);
				ReleaseArray(ref hash);
			}
		}

		protected internal override bool IsSignatureTypeSupported(string SigType, TSBOfficeDocumentFormat DocumentFormat)
		{
			bool result;
			// Only the XLS format with this exact, case-sensitive signature type string is
			// accepted.
			result = DocumentFormat == TSBOfficeDocumentFormat.pdfXLS &&
				SigType == "urn:schemas-mivazo-com:signatures";
			return result;
		}

		protected internal override TElOfficeCustomSecurityHandler
			NewInstance()
		{
			TElOfficeCustomSecurityHandler result;
			// Fresh handler with no owner, used when the framework needs a new instance of this
			// type.
			result = new TElOfficeBinaryCryptoAPISignatureHandler();
			return result;
		}

		/// <summary>
		/// Constructs an instance of TElOfficeBinaryCryptoAPISignatureHandler.
		/// </summary>
		public TElOfficeBinaryCryptoAPISignatureHandler(TSBComponentBase Owner)
			: base(Owner)
		{
			// Both times start at the same default, which Sign compares against EmptyDateTime to
			// decide whether to stamp the current time.
			FExpireTime = DateTimeFromOADate(0.0).ToFileTimeUtc();
			FSignTime = FExpireTime;
			FCertificate = null;
			FSignerCertificate = null;
			SetLength(ref FSignature, 0);
			FAsyncMode = false;
			FAsyncState = null;
			FAsyncPars = null;
			FAsyncData = EmptyArray();
		}

		public TElOfficeBinaryCryptoAPISignatureHandler()
			: this(null)
		{
		}

		/// <summary>
		/// Destroys the instance of TElOfficeBinaryCryptoAPISignatureHandler.
		/// </summary>
		public override void Destroy()
		{
			// Reset frees the owned certificate clone before the base teardown runs.
			Reset();
			ReleaseArray(ref FSignature);
			base.Destroy();
		}

		/// <summary>
		/// Returns a generic name of the handler.
		/// </summary>
		/// <returns>Returns "Binary CryptoAPI Digital Signature".</returns>
		public override string GetName()
		{
			string result;
			result = "Binary CryptoAPI Digital Signature";
			return result;
		}

		/// <summary>
		/// Resets the signature handler.
		/// </summary>
		public override void Reset()
		{
			// Returns to the constructor state; FSignerCertificate and FCertStorage are left
			// untouched.
			base.Reset();
			object oldCertificate = FCertificate;
			FreeAndNil(ref oldCertificate);
			FCertificate = (TElX509Certificate)oldCertificate;
			FExpireTime = DateTimeFromOADate(0.0).ToFileTimeUtc();
			FSignTime = FExpireTime;
			SetLength(ref FSignature, 0);
			FAsyncMode = false;
			FAsyncState = null;
			FAsyncPars = null;
			FAsyncData = EmptyArray();
		}

		/// <summary>
		/// Calculates the signature for attached document.
		/// </summary>
		public void Sign()
		{
			TElHashFunction hashFunc;
			byte[] hash = default(byte[]);
			byte[] buf = null;
			byte[] signTime = null;
			int bufLen;
			string operId = null;
			// An existing signature ends the call silently, before the attachment check.
			if ((FSignature != null ? FSignature.Length : 0) != 0)
			{
				return;
			}

			if (FStorage == null)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_HANDLER_NOT_ATTACHED, 
					"The signature handler is not attached to a document");
			}

			if (IsCalculated)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_ALREADY_SIGNED, 
					"Cannot sign (signature already calculated)");
			}

			if (FCertificate == null)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_NO_CERTIFICATE, 
					"No certificate");
			}

			if (((FCertificate.PublicKeyAlgorithm != 0) &&
				(FCertificate.PublicKeyAlgorithm != 12)) &&
				(FCertificate.PublicKeyAlgorithm == 11))
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_NO_CERTIFICATE, 
					"No certificate");
			}

			// A document with this root stream is refused.
			if (FStorage.RootEntry.StreamExists("\tDRMContent"))
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_ACCESS_DENIED, 
					"Cannot sign protected document");
			}

			// A workbook that IsSharedWorkbook reports as shared cannot be signed.
			if (IsSharedWorkbook(FStorage))
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_SHARED_WORKBOOK, 
					"Cannot sign shared workbook");
			}

			try
			{
				// The current UTC time is stamped only when no sign time is set. This must happen
				// before hashing because the time is part of the digest; the setter passes because
				// IsCalculated is still false here.
				if (DateTimeEquals(SignTime, EmptyDateTime()))
				{
					SignTime = UTCNow();
				}

				hashFunc = new TElHashFunction(SB_ALGORITHM_DGST_MD5, (TElCPParameters)null, FCryptoProviderManager, null);
				try
				{
					GenerateSignatureHash(FStorage.RootEntry, hashFunc);
					hash = hashFunc.Finish();
					hashFunc.Reset();
					hashFunc.Update(hash, 0, (hash != null ?hash.Length : 0));
					SetLength(ref signTime, 8);
					SBOfficeBinaryCore.__Global.Int64ToBuffer(ref signTime, 0, FSignTime);
					hashFunc.Update(signTime, 0, (signTime != null ?signTime.Length : 0));
					hash = hashFunc.Finish();
				}
				finally
				{
					object instance = hashFunc;
					FreeAndNil(ref instance);
				}

				// Async path: the hash goes into a PKCS#1 request instead of being signed locally.
				// FSignature stays empty until CompleteAsyncSign, yet FCalculated is still set
				// below.
				if (FAsyncMode)
				{
					FAsyncState = DefaultDCRequestFactory().CreatePKCS1SignRequest(
						"MainOperation",
						hash,
						SB_ALGORITHM_DGST_MD5,
						false,
						FAsyncData,
						FAsyncPars,
						ref operId);

					FSignature = EmptyArray();
				}
				else
				{
					TElRSAPublicKeyCrypto privKey = new TElRSAPublicKeyCrypto(SBConstants.__Global.SB_OID_RSAENCRYPTION, FCryptoProviderManager, null);
					try
					{
						privKey.KeyMaterial = FCertificate.KeyMaterial;
						privKey.InputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
						privKey.OutputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
						privKey.InputIsHash = true;
						privKey.HashAlgorithm = SB_ALGORITHM_DGST_MD5;
						privKey.UseAlgorithmPrefix = true;
						privKey.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPKCS1;
						// Two-call pattern: the first call with a length of 0 reports the needed
						// size, and the second fills the buffer, after which SetLength trims it to
						// the written length.
						bufLen = 0;
						privKey.SignDetached(hash, 0, (hash != null ?hash.Length : 0), ref buf, 0, ref bufLen);
						SetLength(ref buf, bufLen);
						privKey.SignDetached(hash, 0, (hash != null ?hash.Length : 0), ref buf, 0, ref bufLen);
						SetLength(ref buf, bufLen);
						FSignature = buf;
					}
					finally
					{
						object instance = privKey;
						FreeAndNil(ref instance);
					}
				}

				// Reached only when hashing and signing did not throw.
				FCalculated = true;
			}
			finally
			{
				ReleaseArray(ref hash);
				ReleaseArray(ref buf);
				ReleaseArray(ref signTime);
			}
		}

		/// <summary>
		/// Validates signature for the attached document.
		/// </summary>
		/// <returns>
		/// Validation status.
		/// </returns>
		public TSBOfficeBinarySignatureValidationStatus Validate()
		{
			TSBOfficeBinarySignatureValidationStatus result;
			CheckLicenseKey();
			if (SwSLicenseKeySet() && !SwSPackageIncluded(21))
			{
				throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}
			if (FStorage == null)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_HANDLER_NOT_ATTACHED, 
					"The signature handler is not attached to a document");
			}

			if (!IsCalculated)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_NOT_SIGNED, 
					"Cannot validate (signature is not calculated)");
			}

			// An empty signature, for example an async sign not yet completed, is reported as
			// invalid without hashing.
			if ((FSignature != null ? FSignature.Length : 0) == 0)
			{
				result = TSBOfficeBinarySignatureValidationStatus.InvalidSignature;
				return result;
			}

			if (FCertificate == null)
			{
				result = TSBOfficeBinarySignatureValidationStatus.NoCertificate;
				return result;
			}

			// The embedded certificate is tried first. Any result other than NoCertificate,
			// including InvalidSignature, ends the search and records that certificate as the
			// signer.
			result = InternalValidate(FCertificate);
			if (result != TSBOfficeBinarySignatureValidationStatus.NoCertificate)
			{
				FSignerCertificate = FCertificate;
				return result;
			}

			if (FCertStorage != null)
			{
				int i;
				for (i = 0; i < FCertStorage.Count; i++)
				{
					// Skips the entry that is the same instance as the embedded certificate.
					if (FCertStorage[i] != FCertificate)
					{
						result = InternalValidate(FCertStorage[i]);
						if (result != TSBOfficeBinarySignatureValidationStatus.NoCertificate)
						{
							FSignerCertificate = FCertStorage[i];
							return result;
						}
					}
				}
			}

			// When no certificate's key is found, the NoCertificate result from the last attempt
			// is returned.
			return result;
		}

		public TElDCAsyncState InitiateAsyncSign(TElDCParameters 
			Pars, byte[] AdditionalData)
		{
			TElDCAsyncState result;
			// EndAsyncOperation runs in finally, so FAsyncPars is cleared even when Sign throws;
			// the result is the request state, or null.
			BeginAsyncOperation(Pars, AdditionalData);
			try
			{
				Sign();
			}
			finally
			{
				result = EndAsyncOperation();
			}
			return result;
		}

		public override void CompleteAsyncSign(TElDCAsyncState State)
		{
			TElDCBaseMessage msg;
			// The state must contain an operation response; its result bytes become the signature,
			// with FCalculated already set by Sign.
			msg = State.FindMessageByType(
				TElDCOperationResponseMessage.MetaClass.Instance);
			if (msg == null)
			{
				throw new EElOfficeSecurityError(
					SB_OFFICE_ERROR_BAD_ASYNC_STATE, 
					"Bad asynchronous operation state");
			}

			FSignature = (msg as TElDCOperationResponseMessage).OperationResult;
		}

		/// <summary>
		/// Certificate expiration time for OLE storage mode. Do not use for other modes.
		/// </summary>
		public System.DateTime ExpireTime
		{
			get
			{
				return GetExpireTime();
			}
			set
			{
				SetExpireTime(value);
			}
		}

		/// <summary>
		/// Certificate timestamping time for OLE storage mode. Do not use for other modes.
		/// </summary>
		public DateTime SignTime
		{
			get
			{
				return GetSignTime();
			}
			set
			{
				SetSignTime(value);
			}
		}

		/// <summary>
		/// Signing certificate.
		/// </summary>
		public TElX509Certificate Certificate
		{
			get
			{
				return FCertificate;
			}
			set
			{
				SetCertificate(value);
			}
		}

		/// <summary>
		/// Exposes the intermediate certificate storage field inherited from the base class.
		/// </summary>
		public TElCustomCertStorage IntermediateCertificatesStorage
		{
			get
			{
				return FIntermediateCertificatesStorage;
			}
		}

		/// <summary>
		/// Certificate actually used for signing.
		/// </summary>
		public TElX509Certificate SignerCertificate
		{
			get
			{
				return FSignerCertificate;
			}
		}

		/// <summary>
		/// Write-only fallback list that Validate searches when the embedded certificate's key is
		/// not found; Reset and Destroy do not free it.
		/// </summary>
		public TElCustomCertStorage CertStorage
		{
			set
			{
				FCertStorage = value;
			}
		}

		public override TElOfficeCustomSecurityHandler.MetaClass GetMetaClass()
		{
			return MetaClass.Instance;
		}

	#region TElOfficeBinaryCryptoAPISignatureHandler.MetaClass

		public new class MetaClass : TElOfficeBinaryCustomSignatureHandler.MetaClass
		{
			public new static readonly MetaClass Instance
				= new MetaClass();

			protected MetaClass()
				: base()
			{
			}

			public override object @new()
			{
				return new TElOfficeBinaryCryptoAPISignatureHandler();
			}

			static MetaClass()
			{
			}
		}

		#endregion
	}
}
