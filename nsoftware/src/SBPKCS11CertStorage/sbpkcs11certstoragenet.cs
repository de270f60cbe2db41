/*
 * Holds per-object state for certificates found on PKCS#11 tokens, links a certificate storage to
 * token change callbacks, and models the extensions of an X.509 certificate. TElPKCS11StgCtx keeps
 * a certificate, its key material and token handles, and SetCertStorageName builds a multi-line
 * storage name from the token, slot, module, consumer and certificate SHA-1 digest.
 * TElPKCS11ConsumerCertStorage forwards rescans, updates, session closing and notifications to its
 * owning storage. TElCertificateExtensions owns one object per known extension plus a resizable
 * list of other extensions, all built on TElCustomExtension, which stores an OID, a raw value and
 * a Critical flag and writes them as an ASN.1 sequence. Assign copies a whole extension set
 * through the virtual value and OID accessors, and TElDistributionPoint groups the names, reason
 * flags and issuer of one CRL distribution point.
 */
using System;
using System.Runtime.CompilerServices;

using SBBaseClasses;
using SBTypes;
using SBPKCS11Base;
using SBX509;
using SBCustomCrypto;
using SBASN1Tree;

namespace SBPKCS11CertStorage
{
    /// <summary>
    /// Context for one certificate or key object on a PKCS#11 token; FCtxType starts as
    /// sctCertificate and the handle fields start at zero until the owning storage fills them in.
    /// </summary>
    public class TElPKCS11StgCtx : TSBDisposableBase
    {
        /// <summary>
        /// Slot and session this object was read from; SetCertStorageName reads both, so they must
        /// be set before it is called with a non-null Cert.
        /// </summary>
        protected internal TElPKCS11SlotInfo SlotInfo;
        protected internal TElPKCS11SessionInfo Session;
        protected internal UInt32 Handle;
        protected internal UInt32 PrivKeyHandle;
        protected internal UInt32 PubKeyHandle;
        protected internal UInt32 KeyType;
        protected internal TElX509Certificate Cert;
        protected internal TElKeyMaterial Key;
        /// <summary>
        /// Filled by SetCertStorageName with the string form of the certificate's SHA-1 digest; it
        /// stays null until then.
        /// </summary>
        protected internal string Hash = null;
        protected internal TElPKCS11CertificateObject FCertObject;
        protected internal TElPKCS11PrivateKeyObject FKeyObject;
        protected internal TSBPKCS11StgCtxType FCtxType;
        protected internal string FObjectLabel;
        protected internal byte[] FID;
        #region Constructor and destructor.
        public TElPKCS11StgCtx() : base()
        {
            FCtxType = TSBPKCS11StgCtxType.sctCertificate;
            Cert = null;
            Key = null;
            PrivKeyHandle = 0;
            Handle = 0;
            PubKeyHandle = 0;
            FObjectLabel = "";
            // FID starts as an empty array rather than null, so code that reads its length can run
            // before an ID is assigned.
            FID = SBUtils.__Global.EmptyArray();
        }

        /// <summary>
        /// Cert and Key are freed here, while the slot, session and PKCS#11 object fields are only
        /// set to null, so this context does not dispose of those objects.
        /// </summary>
        public override void Destroy()
        {
            // FreeAndNil takes an object by reference, so each field goes through TEMP and the
            // result (null) is cast back into the typed field.
            object TEMP = Cert;
            SBUtils.__Global.FreeAndNil(ref TEMP);
            Cert = (TElX509Certificate)TEMP;
            TEMP = Key;
            SBUtils.__Global.FreeAndNil(ref TEMP);
            Key = (TElKeyMaterial)TEMP;
            SlotInfo = null;
            Session = null;
            FCertObject = null;
            FKeyObject = null;
            base.Destroy();
        }
        #endregion

        /// <summary>
        /// Sets Cert.StorageName to CRLF-separated lines: the text PKCS#11, the token serial, the
        /// SHA-1 digest string, the decimal slot ID, the module unique ID and the consumer unique
        /// ID, with a trailing CRLF. With no certificate, nothing is set and Hash keeps its
        /// previous value.
        /// </summary>
        public void SetCertStorageName()
        {
            string AidString;
            string HashStr;
            // This local shadows the Hash field, which is why the field is written below as
            // this.Hash.
            TMessageDigest160 Hash;
            byte[] HashData = null;
            if (Cert != null) {
                AidString = "PKCS#11\r\n" + SlotInfo.TokenSerial + "\r\n";
                Hash = Cert.GetHashSHA1();
                HashData = SBUtils.__Global.DigestToByteArray160(Hash);
                HashStr = SBUtils.__Global.BinaryToString(HashData);
                AidString = AidString + HashStr;
                // The digest string is kept on the context as well as inside the storage name, so
                // the certificate can be matched by hash without parsing StorageName.
                this.Hash = HashStr;
                // The slot ID is widened to Int64 before conversion so the full unsigned 32-bit
                // range prints as a positive decimal number.
                AidString = AidString + "\r\n" + SBStrUtils.__Global.IntToStr((Int64) SlotInfo.SlotID);
                AidString += "\r\n" + SBUtils.__Global.BinaryToString(SlotInfo.Module.UniqueID);
                AidString += "\r\n" + SBUtils.__Global.BinaryToString(Session.Consumer.UniqueID);
                AidString += "\r\n";
                Cert.StorageName = AidString;
            }
            SBUtils.__Global.ReleaseArray(ref HashData);
        }

    } /* TElPKCS11StgCtx */

    
    /// <summary>
    /// PKCS#11 consumer whose callbacks are all passed on to the owning certificate storage; FOwner
    /// must be set before any callback arrives, since every override uses it.
    /// </summary>
    public class TElPKCS11ConsumerCertStorage : TElPKCS11Consumer
    {
        protected internal TElPKCS11CertStorage FOwner;
        /// <summary>
        /// Full rescan: cached object instances are dropped and the object list is re-read before
        /// the owner rebuilds its certificate contexts, so the contexts are built from the fresh
        /// list.
        /// </summary>
        protected internal override void RescanContents(TElPKCS11SessionInfo Session)
        {
            Session.ClearObjectInstances();
            Session.RefreshObjectList();
            FOwner.RefreshCertificateContexts(Session);
            // When bit value 4 of the owner's PKCS11Options is set, GetCertificates is called for
            // every index from 0 to Count-1 right after the contexts are rebuilt; with Count 0 the
            // loop does not run.
            if ((FOwner.PKCS11Options & 4) == 4)
            {
                for (int I = 0; I <= FOwner.Count - 1; I++)
                {
                    FOwner.GetCertificates(I);
                }
            }
        }
        /// <summary>
        /// Lighter than RescanContents: object instances are kept and the object list is updated
        /// instead of rebuilt, then the owner updates its contexts and the same option-4 loop runs.
        /// </summary>
        protected internal override void UpdateContents(TElPKCS11SessionInfo Session)
        {
            Session.UpdateObjectList();
            FOwner.UpdateCertificateContexts(Session);
            if ((FOwner.PKCS11Options & 4) == 4)
            {
                for (int I = 0; I <= FOwner.Count - 1; I++)
                {
                    FOwner.GetCertificates(I);
                }
            }
        }
        protected internal override void CloseAllSessions(TElPKCS11SlotInfo Slot)
        {
            FOwner.CloseAllSessions(Slot);
        }
        /// <summary>
        /// The owner's return value is passed back unchanged to the caller of the consumer
        /// callback.
        /// </summary>
        protected internal override UInt32 HandleNotification(UInt32 hSession, UInt32 aEvent)
        {
            UInt32 result = FOwner.HandleNotification(hSession, aEvent);
            return result;
        }
        /// <summary>
        /// The consumer reports the owner's UniqueID, which SetCertStorageName also writes into
        /// each certificate's storage name.
        /// </summary>
        protected internal override byte[] GetUniqueID()
        {
            byte[] result = FOwner.UniqueID;
            return result;
        }
    } /* TElPKCS11ConsumerCertStorage */
}

namespace SBX509Ext
{
	/// <summary>
	/// Lists supported extensions of a certificate and their values.
	/// </summary>
	public class TElCertificateExtensions : TSBDisposableBase
	{
		protected internal TElAuthorityKeyIdentifierExtension FAuthorityKeyIdentifier;
		protected internal TElSubjectKeyIdentifierExtension FSubjectKeyIdentifier;
		protected internal TElKeyUsageExtension FKeyUsage;
		protected internal TElPrivateKeyUsagePeriodExtension FPrivateKeyUsagePeriod;
		protected internal TElCertificatePoliciesExtension FCertificatePolicies;
		protected internal TElPolicyMappingsExtension FPolicyMappings;
		protected internal TElAlternativeNameExtension FSubjectAlternativeName;
		protected internal TElAlternativeNameExtension FIssuerAlternativeName;
		protected internal TElBasicConstraintsExtension FBasicConstraints;
		protected internal TElNameConstraintsExtension FNameConstraints;
		protected internal TElPolicyConstraintsExtension FPolicyConstraints;
		protected internal TElExtendedKeyUsageExtension FExtendedKeyUsage;
		protected internal TElCRLDistributionPointsExtension FCRLDistributionPoints;
		protected internal TElAuthorityInformationAccessExtension FAuthorityInformationAccess;
		protected internal TElNetscapeCertTypeExtension FNetscapeCertType;
		protected internal TElNetscapeComment FNetscapeComment;
		protected internal TElNetscapeCAPolicy FNetscapeCAPolicy;
		protected internal TElNetscapeCARevokeURL FNetscapeCARevokeURL;
		protected internal TElNetscapeRevokeURL FNetscapeRevokeURL;
		protected internal TElNetscapeServerName FNetscapeServerName;
		protected internal TElNetscapeBaseURL FNetscapeBaseURL;
		protected internal TElNetscapeRenewalURL FNetscapeRenewalURL;
		protected internal TElCommonName FCommonName;
		protected internal TElSubjectDirectoryAttributesExtension FSubjectDirectoryAttributes;
		protected internal TElOCSPNoCheckExtension FOCSPNoCheck;
		/// <summary>
		/// Passed through Included and copied by Assign; ClearExtensions resets it to 0.
		/// </summary>
		protected internal int FIncluded;
		
		/// <summary>
		/// Holds extensions that have no dedicated field; each entry is a TElCustomExtension that
		/// this object frees when it removes the entry.
		/// </summary>
		protected internal global::SBLists.ArrayList FOtherList;
		/// <summary>
		/// Removes entries from the front one at a time and frees each, so the list is empty when
		/// it returns.
		/// </summary>
		protected internal void ClearOtherList()
		{
			while (FOtherList.Count > 0)
				{
				TElCustomExtension FIELD = FOtherList[0] as TElCustomExtension;
				FOtherList.RemoveAt(0);
				object TEMP = FIELD;
				global::SBUtils.__Global.FreeAndNil(ref TEMP);
				FIELD = (TElCustomExtension)TEMP;
			}
		}
		
		protected internal int GetOtherCount()
		{
			int result = FOtherList.Count;
			return result;
		}
		
		/// <summary>
		/// Shrinks by removing and freeing entries from the end, or grows by appending new empty
		/// TElCustomExtension objects. For example, with 3 entries, Value 1 frees indexes 2 then 1,
		/// and Value 5 appends two new entries; an equal count changes nothing.
		/// </summary>
		protected internal void SetOtherCount(int Value)
		{
			if (Value < FOtherList.Count)
			{
				while (FOtherList.Count > Value)
				{
					TElCustomExtension FIELD = FOtherList[FOtherList.Count - 1] as TElCustomExtension;
					FOtherList.RemoveAt(FOtherList.Count - 1);
					object TEMP = FIELD;
					global::SBUtils.__Global.FreeAndNil(ref TEMP);
					FIELD = (TElCustomExtension)TEMP;
				}
			}
			else
			{
				if (Value > FOtherList.Count)
				{
					while (FOtherList.Count < Value)
					{
						FOtherList.Add(new TElCustomExtension());
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the extension by index.
		/// </summary>
		public TElCustomExtension GetOtherExtensions(int Index)
		{
			// The as cast yields null for an entry that is not a TElCustomExtension.
			TElCustomExtension result = FOtherList[Index] as TElCustomExtension;
			return result;
		}

		public TElCertificateExtensions() : base()
		{
            FAuthorityKeyIdentifier = new TElAuthorityKeyIdentifierExtension();
            FSubjectKeyIdentifier = new TElSubjectKeyIdentifierExtension();
            FKeyUsage = new TElKeyUsageExtension();
            FPrivateKeyUsagePeriod = new TElPrivateKeyUsagePeriodExtension();
            // The two alternative name objects share one class and differ only in the flag passed
            // to the constructor.
            FSubjectAlternativeName = new TElAlternativeNameExtension(false);
            FIssuerAlternativeName = new TElAlternativeNameExtension(true);
            FBasicConstraints = new TElBasicConstraintsExtension();
            FExtendedKeyUsage = new TElExtendedKeyUsageExtension();

            FPolicyMappings = new TElPolicyMappingsExtension();
            FNameConstraints = new TElNameConstraintsExtension();
            FPolicyConstraints = new TElPolicyConstraintsExtension();
            
            FCertificatePolicies = new TElCertificatePoliciesExtension();
            FCRLDistributionPoints = new TElCRLDistributionPointsExtension();
            FAuthorityInformationAccess = new TElAuthorityInformationAccessExtension();
            
            // Netscape extensions.
            FNetscapeCertType = new TElNetscapeCertTypeExtension();
            FNetscapeCAPolicy = new TElNetscapeCAPolicy();
            FNetscapeCARevokeURL = new TElNetscapeCARevokeURL();
            FNetscapeRevokeURL = new TElNetscapeRevokeURL();
            FNetscapeServerName = new TElNetscapeServerName();
            FNetscapeBaseURL = new TElNetscapeBaseURL();
            FNetscapeRenewalURL = new TElNetscapeRenewalURL();
            FNetscapeComment = new TElNetscapeComment();

            FCommonName = new TElCommonName();
            FSubjectDirectoryAttributes = new TElSubjectDirectoryAttributesExtension();

            // OCSP extensions.
            FOCSPNoCheck = new TElOCSPNoCheckExtension();

            // custom extensions.
            FOtherList = new global::SBLists.ArrayList();
		}

		/// <summary>
		/// Each extension object is freed and its field set to null through the same TEMP pattern
		/// as elsewhere.
		/// </summary>
		public override void Destroy()
		{
            object TEMP = FAuthorityKeyIdentifier;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FAuthorityKeyIdentifier = (TElAuthorityKeyIdentifierExtension)TEMP;
            
            TEMP = FKeyUsage;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FKeyUsage = (TElKeyUsageExtension)TEMP;
            
            TEMP = FPrivateKeyUsagePeriod;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FPrivateKeyUsagePeriod = (TElPrivateKeyUsagePeriodExtension)TEMP;
            
            TEMP = FSubjectAlternativeName;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FSubjectAlternativeName = (TElAlternativeNameExtension)TEMP;
            
            TEMP = FIssuerAlternativeName;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FIssuerAlternativeName = (TElAlternativeNameExtension)TEMP;
            
            TEMP = FBasicConstraints;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FBasicConstraints = (TElBasicConstraintsExtension)TEMP;
            
            TEMP = FExtendedKeyUsage;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FExtendedKeyUsage = (TElExtendedKeyUsageExtension)TEMP;
            
            TEMP = FPolicyMappings;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FPolicyMappings = (TElPolicyMappingsExtension)TEMP;
            
            TEMP = FNameConstraints;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNameConstraints = (TElNameConstraintsExtension)TEMP;
            
            TEMP = FPolicyConstraints;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FPolicyConstraints = (TElPolicyConstraintsExtension)TEMP;
            
            TEMP = FSubjectKeyIdentifier;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FSubjectKeyIdentifier = (TElSubjectKeyIdentifierExtension)TEMP;
            
            TEMP = FCertificatePolicies;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FCertificatePolicies = (TElCertificatePoliciesExtension)TEMP;
            
            TEMP = FCRLDistributionPoints;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FCRLDistributionPoints = (TElCRLDistributionPointsExtension)TEMP;
            
            TEMP = FAuthorityInformationAccess;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FAuthorityInformationAccess = (TElAuthorityInformationAccessExtension)TEMP;
            
            TEMP = FOCSPNoCheck;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FOCSPNoCheck = (TElOCSPNoCheckExtension)TEMP;
            
            TEMP = FNetscapeCertType;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeCertType = (TElNetscapeCertTypeExtension)TEMP;
            
            TEMP = FNetscapeCAPolicy;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeCAPolicy = (TElNetscapeCAPolicy)TEMP;
            
            TEMP = FNetscapeCARevokeURL;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeCARevokeURL = (TElNetscapeCARevokeURL)TEMP;
            
            TEMP = FNetscapeRevokeURL;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeRevokeURL = (TElNetscapeRevokeURL)TEMP;
            
            TEMP = FNetscapeServerName;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeServerName = (TElNetscapeServerName)TEMP;
            
            TEMP = FNetscapeBaseURL;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeBaseURL = (TElNetscapeBaseURL)TEMP;
            
            TEMP = FNetscapeRenewalURL;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeRenewalURL = (TElNetscapeRenewalURL)TEMP;
            
            TEMP = FNetscapeComment;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FNetscapeComment = (TElNetscapeComment)TEMP;
            
            TEMP = FCommonName;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FCommonName = (TElCommonName)TEMP;
            
            TEMP = FSubjectDirectoryAttributes;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FSubjectDirectoryAttributes = (TElSubjectDirectoryAttributesExtension)TEMP;
            // The other list is emptied first so its entries are freed before the list itself is
            // released.
            ClearOtherList();
            TEMP = FOtherList;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FOtherList = (global::SBLists.ArrayList)TEMP;
            base.Destroy();
		}

		/// <summary>
		/// Resets every dedicated extension through its own Clear override, frees all other
		/// extensions and sets Included to 0; the dedicated objects themselves stay allocated.
		/// </summary>
		public void ClearExtensions()
		{
			FAuthorityKeyIdentifier.Clear();
			FSubjectKeyIdentifier.Clear();
			FKeyUsage.Clear();
			FPrivateKeyUsagePeriod.Clear();
			FCertificatePolicies.Clear();
			FPolicyMappings.Clear();
			FSubjectAlternativeName.Clear();
			FIssuerAlternativeName.Clear();
			FBasicConstraints.Clear();
			FNameConstraints.Clear();
			FPolicyConstraints.Clear();
			FExtendedKeyUsage.Clear();
			FCRLDistributionPoints.Clear();
			FAuthorityInformationAccess.Clear();
			FNetscapeCertType.Clear();
			FNetscapeComment.Clear();
			FNetscapeCAPolicy.Clear();
			FNetscapeCARevokeURL.Clear();
			FNetscapeRevokeURL.Clear();
			FNetscapeServerName.Clear();
			FNetscapeBaseURL.Clear();
			FNetscapeRenewalURL.Clear();
			FCommonName.Clear();
			FSubjectDirectoryAttributes.Clear();
			FOCSPNoCheck.Clear();
			ClearOtherList();
            FIncluded = 0;
		}
		
		/// <summary>
		/// Copies the OID, raw value and Critical flag of each extension through Copy.
		/// </summary>
		public void Assign(TElCertificateExtensions Source)
		{
			// Clearing first means the other list and Included start from zero before the source's
			// contents are copied in.
			ClearExtensions();

			Copy(Source.FAuthorityKeyIdentifier, FAuthorityKeyIdentifier);
			Copy(Source.FSubjectKeyIdentifier, FSubjectKeyIdentifier);
			Copy(Source.FKeyUsage, FKeyUsage);
			Copy(Source.FPrivateKeyUsagePeriod, FPrivateKeyUsagePeriod);
			Copy(Source.FCertificatePolicies, FCertificatePolicies);
			Copy(Source.FPolicyMappings, FPolicyMappings);
			Copy(Source.FSubjectAlternativeName, FSubjectAlternativeName);
			Copy(Source.FIssuerAlternativeName, FIssuerAlternativeName);
			Copy(Source.FBasicConstraints, FBasicConstraints);
			Copy(Source.FNameConstraints, FNameConstraints);
			Copy(Source.FPolicyConstraints, FPolicyConstraints);
			Copy(Source.FExtendedKeyUsage, FExtendedKeyUsage);
			Copy(Source.FCRLDistributionPoints, FCRLDistributionPoints);
			Copy(Source.FAuthorityInformationAccess, FAuthorityInformationAccess);
			Copy(Source.FNetscapeCertType, FNetscapeCertType);
			Copy(Source.FNetscapeComment, FNetscapeComment);
			Copy(Source.FNetscapeCAPolicy, FNetscapeCAPolicy);
			Copy(Source.FNetscapeCARevokeURL, FNetscapeCARevokeURL);
			Copy(Source.FNetscapeRevokeURL, FNetscapeRevokeURL);
			Copy(Source.FNetscapeServerName, FNetscapeServerName);
			Copy(Source.FNetscapeBaseURL, FNetscapeBaseURL);
			Copy(Source.FNetscapeRenewalURL, FNetscapeRenewalURL);
			Copy(Source.FCommonName, FCommonName);
			Copy(Source.FSubjectDirectoryAttributes, FSubjectDirectoryAttributes);
			Copy(Source.FOCSPNoCheck, FOCSPNoCheck);
            FIncluded = Source.FIncluded;

			// The destination list is resized to the source's count before the loop, so this[I]
			// exists for every index the loop copies into.
			SetOtherCount(Source.FOtherList.Count);
			for (int I = 0; I <= Source.FOtherList.Count - 1; I++)
			{
				Copy(Source[I], this[I]);
			}
		}
		/// <summary>
		/// Critical is set before SetValue so a subclass that parses the value and raises an error
		/// on bad content sees the source's flag. SetOID comes after SetValue because the base
		/// SetValue calls Clear, which empties the OID; in the reverse order a custom extension
		/// would lose its OID. For subclasses whose SetOID does nothing, the OID stays the fixed
		/// one.
		/// </summary>
		private static void Copy(TElCustomExtension Src, TElCustomExtension Dest)
		{
			Dest.Clear();
			Dest.Critical = Src.Critical;
			Dest.SetValue(Src.GetValue());
			Dest.SetOID(Src.GetOID());
		}

		/// <summary>
		/// Authority key identifier extension.
		/// </summary>
		public TElAuthorityKeyIdentifierExtension AuthorityKeyIdentifier
		{
			get { return FAuthorityKeyIdentifier; }
		}

		/// <summary>
		/// Subject key identifier extension.
		/// </summary>
		public TElSubjectKeyIdentifierExtension SubjectKeyIdentifier
		{
			get { return FSubjectKeyIdentifier; }
		}

		/// <summary>
		/// Key usage extension.
		/// </summary>
		public TElKeyUsageExtension KeyUsage
		{
			get { return FKeyUsage; }
		}

		/// <summary>
		/// Private key usage period extension.
		/// </summary>
		public TElPrivateKeyUsagePeriodExtension PrivateKeyUsagePeriod
		{
			get { return FPrivateKeyUsagePeriod; }
		}

		/// <summary>
		/// Certificate policies extension.
		/// </summary>
		public TElCertificatePoliciesExtension CertificatePolicies
		{
			get { return FCertificatePolicies; }
		}

		/// <summary>
		/// Policy mappings extension.
		/// </summary>
		public TElPolicyMappingsExtension PolicyMappings
		{
			get { return FPolicyMappings; }
		}

		/// <summary>
		/// Subject alternative name extension.
		/// </summary>
		public TElAlternativeNameExtension SubjectAlternativeName
		{
			get { return FSubjectAlternativeName; }
		}

		/// <summary>
		/// Issuer alternative name extension.
		/// </summary>
		public TElAlternativeNameExtension IssuerAlternativeName
		{
			get { return FIssuerAlternativeName; }
		}

		/// <summary>
		/// Basic constraints extension.
		/// </summary>
		public TElBasicConstraintsExtension BasicConstraints
		{
			get { return FBasicConstraints; }
		}

		/// <summary>
		/// Name constraints extension.
		/// </summary>
		public TElNameConstraintsExtension NameConstraints
		{
			get { return FNameConstraints; }
		}

		/// <summary>
		/// Policy constraints extension.
		/// </summary>
		public TElPolicyConstraintsExtension PolicyConstraints
		{
			get { return FPolicyConstraints; }
		}

		/// <summary>
		/// Extended key usage extension.
		/// </summary>
		public TElExtendedKeyUsageExtension ExtendedKeyUsage
		{
			get { return FExtendedKeyUsage; }
		}

		/// <summary>
		/// CRL distribution points extension.
		/// </summary>
		public TElCRLDistributionPointsExtension CRLDistributionPoints
		{
			get { return FCRLDistributionPoints; }
		}

		/// <summary>
		/// Authority information access extension.
		/// </summary>
		public TElAuthorityInformationAccessExtension AuthorityInformationAccess
		{
			get { return FAuthorityInformationAccess; }
		}

		/// <summary>
		/// Netscape certificate type extension.
		/// </summary>
		public TElNetscapeCertTypeExtension NetscapeCertType
		{
			get { return FNetscapeCertType; }
		}

		/// <summary>
		/// Netscape comment extension.
		/// </summary>
		public TElNetscapeComment NetscapeComment
		{
			get { return FNetscapeComment; }
		}

		/// <summary>
		/// Netscape base URL extension.
		/// </summary>
		public TElNetscapeBaseURL NetscapeBaseURL
		{
			get { return FNetscapeBaseURL; }
		}

		/// <summary>
		/// Netscape revoke URL extension.
		/// </summary>
		public TElNetscapeRevokeURL NetscapeRevokeURL
		{
			get { return FNetscapeRevokeURL; }
		}

		/// <summary>
		/// Netscape CA revoke URL extension.
		/// </summary>
		public TElNetscapeCARevokeURL NetscapeCARevokeURL
		{
			get { return FNetscapeCARevokeURL; }
		}

		/// <summary>
		/// Netscape renewal URL extension.
		/// </summary>
		public TElNetscapeRenewalURL NetscapeRenewalURL
		{
			get { return FNetscapeRenewalURL; }
		}

		/// <summary>
		/// Netscape CA policy extension.
		/// </summary>
		public TElNetscapeCAPolicy NetscapeCAPolicy
		{
			get { return FNetscapeCAPolicy; }
		}

		/// <summary>
		/// Netscape server name extension.
		/// </summary>
		public TElNetscapeServerName NetscapeServerName
		{
			get { return FNetscapeServerName; }
		}

		/// <summary>
		/// Common name extension.
		/// </summary>
		public TElCommonName CommonName
		{
			get { return FCommonName; }
		}

		/// <summary>
		/// Subject directory attributes extension.
		/// </summary>
		public TElSubjectDirectoryAttributesExtension SubjectDirectoryAttributes
		{
			get { return FSubjectDirectoryAttributes; }
		}

		/// <summary>
		/// OCSP no check extension.
		/// </summary>
		public TElOCSPNoCheckExtension OCSPNoCheck
		{
			get { return FOCSPNoCheck; }
		}

		/// <summary>
		/// Returns the extension by index.
		/// </summary>
		[IndexerName("OtherExtensions")]
		public TElCustomExtension this[int Index]
		{
			get { return GetOtherExtensions(Index); }
		}

		/// <summary>
		/// Returns the count of "other" extensions.
		/// </summary>
		public int OtherCount
		{
			get { return GetOtherCount(); }
		}

		/// <summary>
		/// Shows which extensions to include upon export.
		/// </summary>
		public int Included
		{
			get { return FIncluded; }
			set { FIncluded = value; }
		}
	}
	
	/// <summary>
	/// Stores a certificate's subject key identifier extension value.
	/// </summary>
	public class TElSubjectKeyIdentifierExtension : TElCustomExtension
	{
		/// <summary>
		/// Parsed key identifier; SetValue fills it from the raw extension value and Clear empties
		/// it.
		/// </summary>
		protected internal byte[] FKeyIdentifier;
		
		/// <summary>
		/// Only the parsed identifier is emptied here; because base.SetValue calls Clear virtually,
		/// this override runs on every SetValue call.
		/// </summary>
		protected internal override void Clear()
		{
			global::SBUtils.__Global.SetLength(ref FKeyIdentifier, 0);
		}
		
		/// <summary>
		/// The OID is fixed for this class, so SetOID below ignores its argument and the OID can
		/// never be changed or cleared.
		/// </summary>
		protected internal override byte[] GetOID()
		{
			byte[] result = (byte[])__Global.SB_CERT_OID_SUBJECT_KEY_IDENTIFIER;
			return result;
		}

		protected internal override void SetOID(byte[] Value)
		{
		}
		
		/// <summary>
		/// The raw value is stored first, then decoded: it must be a single ASN.1 element with tag
		/// 4 (OCTET STRING), whose content becomes the key identifier. Any other shape raises the
		/// invalid extension error, which throws only when Critical is true; otherwise the raw
		/// value is kept and the identifier stays empty.
		/// </summary>
		protected internal override void SetValue(byte[] Value)
		{
            base.SetValue(Value);
            // The tag is released in the finally block, so it is freed whether parsing succeeds or
            // throws.
            TElASN1ConstrainedTag Tag = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				if( Tag.LoadFromBuffer(Value) )
				{
                    if ((Tag.Count == 1) && Tag.GetField(0).CheckType((byte) 4, false))
					{
                        FKeyIdentifier = ((TElASN1SimpleTag) Tag.GetField(0)).Content;
					}
					else
					{
						RaiseInvalidExtensionError();
					}
				}
				else
				{
					RaiseInvalidExtensionError();
				}
			}
			finally
			{
				object TEMP = Tag;
				global::SBUtils.__Global.FreeAndNil(ref TEMP);
				Tag = (TElASN1ConstrainedTag)TEMP;
			}
		}
		
		/// <summary>
		/// The identifier is stored as a clone, so later changes to the caller's array do not
		/// affect it; FValue is not updated by this setter.
		/// </summary>
		protected internal void SetKeyIdentifier(byte[] V)
		{
			FKeyIdentifier = global::SBUtils.__Global.CloneArray(V);
		}

		public TElSubjectKeyIdentifierExtension() : base()
		{
		}

		/// <summary>
		/// Subject key identifier is a key identifier value by which a public key can be uniquely identified (typically, it corresponds to the public key in the certificate).
		/// </summary>
		public byte[] KeyIdentifier
		{
			get { return FKeyIdentifier; }
			set { SetKeyIdentifier(value); }
		}
	}
	
	/// <summary>
	/// Provides the base implementation of a custom X.509 extension.
	/// </summary>
	public class TElCustomExtension : TSBDisposableBase
	{
		/// <summary>
		/// Raw extension parts: FOID holds the identifier bytes, FValue the encoded extension body
		/// and FCritical the flag written by SaveToTag.
		/// </summary>
		protected internal bool FCritical;
		protected internal byte[] FOID;
		protected internal byte[] FValue;
		protected internal bool FSaveDefaultASN1Tags;
		
		/// <summary>
		/// Base clear empties both the OID and the value; subclasses override it to reset their own
		/// parsed fields instead.
		/// </summary>
		protected internal virtual void Clear()
		{
			global::SBUtils.__Global.SetLength(ref FOID, 0);
			global::SBUtils.__Global.SetLength(ref FValue, 0);
		}
		
		/// <summary>
		/// Errors on malformed content are only raised for critical extensions; for a non-critical
		/// one this returns without effect and parsing simply ends.
		/// </summary>
		protected internal void RaiseInvalidExtensionError()
		{
			if (Critical)
				throw new EElCertificateError("Unrecognized critical certificate extension");
		}
		
		protected internal virtual byte[] GetOID()
		{
			byte[] result = FOID;
			return result;
		}
		
		protected internal virtual void SetOID(byte[] Value)
		{
			FOID = global::SBUtils.__Global.CloneArray(Value);
		}
		
		/// <summary>
		/// Clear runs before the value is stored, so in the base class setting a value also empties
		/// the OID; callers that need both must set the value first and the OID second, as Copy
		/// does.
		/// </summary>
		protected internal virtual void SetValue(byte[] Value)
		{
			Clear();
			FValue = global::SBUtils.__Global.CloneArray(Value);
		}
		
		protected internal virtual byte[] GetValue()
		{
			byte[] result = FValue;
			return result;
		}

		/// <summary>
		/// Both arrays start at zero length so GetOID and GetValue have an empty result before
		/// anything is set.
		/// </summary>
		public TElCustomExtension() : base()
		{
			global::SBUtils.__Global.SetLength(ref FOID, 0);
			global::SBUtils.__Global.SetLength(ref FValue, 0);
			FSaveDefaultASN1Tags = false;
		}

		public override void Destroy()
		{
			global::SBUtils.__Global.ReleaseArrays(ref FOID, ref FValue);
			base.Destroy();
		}

		/// <summary>
		/// Writes the extension as a SEQUENCE (tag 48) holding an OID (tag 6), an optional BOOLEAN
		/// (tag 1) and an OCTET STRING (tag 4) with the value. The BOOLEAN is written only when
		/// Critical is true or SaveDefaultASN1Tags was set, with content 255 for true and 0 for
		/// false. OID and Value go through the virtual getters, so subclasses with fixed OIDs are
		/// saved correctly.
		/// </summary>
		public virtual void SaveToTag(TElASN1ConstrainedTag Tag)
		{
			TElASN1SimpleTag ChildTag;
            // Reading through the OID and Value properties here makes the virtual GetOID and
            // GetValue of a subclass take effect.
            TElCustomExtension ThisValue = this;
			Tag.TagId = (byte) 48;
			ChildTag = (TElASN1SimpleTag) Tag.GetField(Tag.AddField(false));
			ChildTag.TagId = (byte) 6;
			ChildTag.Content = ThisValue.OID;
			if (ThisValue.Critical || FSaveDefaultASN1Tags)
			{
				ChildTag = (TElASN1SimpleTag) Tag.GetField(Tag.AddField(false));
				ChildTag.TagId = (byte) 1;
				if (ThisValue.Critical)
				{
					ChildTag.Content = new byte[]{255};
				}
				else
				{
					ChildTag.Content = new byte[]{0};
				}
			}
			ChildTag = (TElASN1SimpleTag) Tag.GetField(Tag.AddField(false));
			ChildTag.TagId = (byte) 4;
			ChildTag.Content = global::SBUtils.__Global.CloneArray(ThisValue.Value);
		}

		/// <summary>
		/// Stores a clone of Len bytes of Value starting at StartIndex, so the OID can be taken
		/// from inside a larger buffer.
		/// </summary>
		public void SetOID2(byte[] Value, int StartIndex, int Len)
		{
			FOID = global::SBUtils.__Global.CloneArray(Value, StartIndex, Len);
		}

		/// <summary>
		/// If True, the extension is critical and its purpose is mandatory for use. 
		/// </summary>
		public bool Critical
		{
			get { return FCritical; }
			set { FCritical = value; }
		}
		
		/// <summary>
		/// Identifies the extension use and purpose.
		/// </summary>
		public byte[] OID
		{
			get { return GetOID(); }
			set { SetOID(value); }
		}
		
		/// <summary>
		/// Holds the extension body.
		/// </summary>
		public byte[] Value
		{
			get { return GetValue(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// If asigned True, SaveToTag() method always saves the 'critical' property, even if it is set to False.
		/// </summary>
		public bool SaveDefaultASN1Tags
		{
			// Write-only; the flag is read only by SaveToTag.
			set { FSaveDefaultASN1Tags = value; }
		}
	}
	
	
	/// <summary>
	/// Stores a certificate's distribution point value.
	/// </summary>
	public class TElDistributionPoint : TSBDisposableBase
	{
		protected internal TElGeneralNames FName;
		protected internal TElGeneralNames FCRLIssuer;
		protected internal int FReasonFlags;
		protected internal short FIncluded;
		/// <summary>
		/// Both name collections start empty, and ReasonFlags and Included start with fixed nonzero
		/// values.
		/// </summary>
		public TElDistributionPoint() : base()
		{
            FName = new TElGeneralNames();
            FCRLIssuer = new TElGeneralNames();
            FReasonFlags = 1919;
            FIncluded = 7;
        }

        /// <summary>
        /// Both name collections are freed here, so references taken from Name or CRLIssuer must
        /// not be used after the point is destroyed.
        /// </summary>
        public override void Destroy()
        {
            object TEMP = FName;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FName = (TElGeneralNames)TEMP;
            TEMP = FCRLIssuer;
            global::SBUtils.__Global.FreeAndNil(ref TEMP);
            FCRLIssuer = (TElGeneralNames)TEMP;
            base.Destroy();
        }

		/// <summary>
		/// Points to the location where certificate's CRL can be fetched.
		/// </summary>
		public TElGeneralNames Name { get { return FName; } }
		/// <summary>
		/// The reasons for which the certificate could have been revoked, described by the CRL.
		/// </summary>
		public int ReasonFlags { get { return FReasonFlags; } }
		/// <summary>
		/// Specifies which CA issues the CRL.
		/// </summary>
		public TElGeneralNames CRLIssuer { get { return FCRLIssuer; } }
		/// <summary>
		/// Shows which fields to include upon export.
		/// </summary>
		public short Included { get { return FIncluded; } set { FIncluded = value; } }
	}
}
