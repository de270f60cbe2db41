/*
 * Wraps objects found on a PKCS #11 token as a small class tree: a common base holds the module,
 * session, slot and object handle, and subclasses for keys, public keys, private keys,
 * certificates, X.509 certificates and data objects add the attributes of their own kind. Each
 * class has a nested MetaClass singleton whose @new builds an instance of that exact class, so
 * code holding only a metaclass can create the matching wrapper for a handle. Until ReadProperties
 * runs, the attribute getters query the token through TElPKCS11Utils on each call; after it, they
 * return values copied into the FProp fields. ReadProperties overrides call their base first, so
 * base fields are filled before derived ones. In compatible mode several attributes are not
 * queried at all and get fixed defaults instead.
 */
using System;

using SBUtils;
using SBConstants;
using SBKeyUtils;

namespace SBPKCS11Base
{
    /// <summary>
    /// Base wrapper for a single token object; every other class here derives from it, directly or
    /// through TElPKCS11KeyObject or TElPKCS11CertificateObject.
    /// </summary>
    public class TElPKCS11Object : SBBaseClasses.TSBDisposableBase
	{
		public class MetaClass
		{
            /// <summary>
            /// Singleton used as the class reference; the protected constructor keeps other code
            /// from making more, while nested subclasses can still chain to it.
            /// </summary>
            public static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			/// <summary>
			/// Returns object rather than the concrete type, so callers cast the result; this base
			/// version builds a plain TElPKCS11Object.
			/// </summary>
			public virtual object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11Object(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		/// <summary>
		/// Module, session and slot are held by reference and set to null in Destroy; the getters
		/// dereference FSession.Handle, so they fail once Destroy has run.
		/// </summary>
		protected internal TElPKCS11Module FModule;
		protected internal TElPKCS11SessionInfo FSession;
		protected internal TElPKCS11SlotInfo FSlotInfo;
		/// <summary>
		/// Token-side object handle; Load treats 0 as no object.
		/// </summary>
		protected internal UInt32 FHandle;
		/// <summary>
		/// Set by Init to the kind of this class; FObjectClass uses UInt32.MaxValue to mean no
		/// specific PKCS #11 class.
		/// </summary>
		protected internal TSBPKCS11ObjectType FObjectType;
		protected internal UInt32 FObjectClass;
		protected internal bool FCompatibleMode;
		protected internal SBCryptoProv.TElCustomCryptoProvider FCryptoProvider;
		/// <summary>
		/// Cached copies of token attributes, valid only after ReadProperties has set
		/// FUseCachedProperties.
		/// </summary>
		protected internal bool FPropToken;
		protected internal bool FPropPrivate;
		protected internal bool FPropModifiable;
		protected internal string FPropLabel;
		/// <summary>
		/// Object size from C_GetObjectSize, or -1 when the call fails or throws without being
		/// rethrown.
		/// </summary>
		protected internal int FPropSize;
		/// <summary>
		/// Chooses between live queries (false) and the FProp cache (true); nothing here sets it
		/// back to false after ReadProperties.
		/// </summary>
		protected internal bool FUseCachedProperties;
		/// <summary>
		/// Runs from the constructor as a virtual call, so a subclass override takes effect;
		/// subclass overrides replace this one without calling it, and FUseCachedProperties then
		/// keeps the bool default of false.
		/// </summary>
		protected internal virtual void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otUnknown;
			FObjectClass = UInt32.MaxValue;
			FUseCachedProperties = false;
		}
        /// <summary>
        /// Only checks that the wrapper is bound to a token object; subclass Load overrides add
        /// nothing beyond calling this.
        /// </summary>
        protected internal virtual void Load()
		{
			// A missing module, session or slot raises error code 88104, while a zero handle
			// raises 88119 with the same message, so the code tells the two cases apart.
			if (FModule == null || FSession == null || FSlotInfo == null)
				throw new EElPKCS11ModuleError(88104, "Object does not belong to any PKCS #11 session");
			if (FHandle == 0)
				throw new EElPKCS11ModuleError(88119, "Object does not belong to any PKCS #11 session");
		}
		/// <summary>
		/// Label is stored as UTF-8 bytes; when the attribute is absent the empty default array is
		/// decoded instead.
		/// </summary>
		protected internal string GetObjectLabel()
		{
			string result;
			// Live path: reads CKA_LABEL from the token on every call, so a label changed on the
			// token shows up here until caching is turned on.
			if (!FUseCachedProperties)
				result = SBStrUtils.__Global.UTF8ToStr(TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_LABEL, SBUtils.__Global.EmptyArray()));
			else
				result = FPropLabel;
			return result;
        }

		/// <summary>
		/// Stores the references as given without checking them; validation is left to Load.
		/// </summary>
		public TElPKCS11Object(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) 
		{
			FModule = Module;
			FSession = Session;
			FSlotInfo = Slot;
			FHandle = Handle;
			FCompatibleMode = CompatibleMode;
			FCryptoProvider = CryptoProvider;
			// Called last so Init sees the fully stored fields; because it is virtual, a
			// subclass's Init runs here before that subclass's constructor body.
			Init();
        }    

		/// <summary>
		/// Drops references so the module, session and provider are no longer held by this wrapper;
		/// subclass overrides release their own fields first and then chain here.
		/// </summary>
		public override void Destroy()
		{
			FModule = null;
			FSession = null;
			FSlotInfo = null;
			FCryptoProvider = null;
			base.Destroy();
        }    

		/// <summary>
		/// Raw access to any attribute by its numeric type; never uses the cache, and the byte
		/// layout is whatever TElPKCS11Utils returns for it.
		/// </summary>
		public byte[] GetAttribute(UInt32 Attribute)
		{
			byte[] result = TElPKCS11Utils.GetObjectAttribute(FModule, FSession.Handle, FHandle, Attribute);
			return result;
		}
		/// <summary>
		/// Snapshot of the common attributes; each missing boolean falls back to false and a
		/// missing label to an empty string.
		/// </summary>
		public virtual void ReadProperties()
		{
			// The flag is set before the reads, so the getters switch to the cached fields for
			// this whole call chain including subclass overrides.
			FUseCachedProperties = true;
			FPropToken = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_TOKEN, false);
			FPropPrivate = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_PRIVATE, false);
			FPropModifiable = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_MODIFIABLE, false);
			FPropLabel = SBStrUtils.__Global.UTF8ToStr(TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_LABEL, SBUtils.__Global.EmptyArray()));
			// Size is optional: a failing call must not stop the rest of ReadProperties, so a
			// non-OK return value or a handled exception leaves -1.
			try
			{
				UInt32 tmpSize = 0;
				// Calls the module's C_GetObjectSize through the proxy manager using the loaded
				// library handle and this session and object; tmpSize is filled only on success.
				int tmpRV = (int)__Global.PKCS11ProxyManager.C_GetObjectSize(FModule.HLib, FSession.Handle, FHandle, ref tmpSize);
				// For example, a return of CKR_OK with tmpSize 512 stores 512, and any other
				// return code stores -1.
				if (tmpRV == (int)SBPKCS11.Unit.CK_RV.CKR_OK)
					FPropSize = (int)tmpSize;
				else
					FPropSize = -1;
			}
			catch (Exception E)
			{
				// DefaultExceptionHandler decides per exception; when it returns true the
				// exception is rethrown, otherwise the size is marked -1 and reading continues.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				FPropSize = -1;
			}
        }

		/// <summary>
		/// Same live-or-cached rule as GetObjectLabel.
		/// </summary>
		public string ObjectLabel
		{
			get
			{
				return GetObjectLabel();
			}
		}
		public UInt32 Handle
		{
			get
			{
				return FHandle;
			}
		}
		public TElPKCS11SessionInfo Session
		{
			get
			{
				return FSession;
			}
		}
	}

	/// <summary>
	/// Common layer for public and private keys: adds key type, key ID, validity dates and the
	/// derive and local flags.
	/// </summary>
	public class TElPKCS11KeyObject : TElPKCS11Object
	{
		/// <summary>
		/// Factory for plain key wrappers; the public and private key metaclasses derive from this
		/// one.
		/// </summary>
		public new class MetaClass : TElPKCS11Object.MetaClass
		{
            public new static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			public override object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11KeyObject(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		/// <summary>
		/// Cleared in Destroy; no shown method here assigns it.
		/// </summary>
		protected internal SBCustomCrypto.TElKeyMaterial FKeyMaterial;
		protected internal int FPropKeyType;
		protected internal int FPropPKCS11KeyType;
		protected internal byte[] FPropKeyID;
		protected internal DateTime FPropStartDate;
		protected internal DateTime FPropEndDate;
		protected internal bool FPropDerive;
		protected internal bool FPropLocal;
		/// <summary>
		/// Keeps the unknown type and class sentinels, since a generic key does not say whether it
		/// is public or private.
		/// </summary>
		protected internal override void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otUnknown;
			FObjectClass = UInt32.MaxValue;
        }
        protected internal override void Load()
		{
			base.Load();
        }
        /// <summary>
        /// Returns the library's own key type code, converted from CKA_KEY_TYPE; a missing
        /// attribute enters the conversion as 0.
        /// </summary>
        protected internal int GetKeyType()
		{
			int result;
			// Live path reads CKA_KEY_TYPE fresh and converts it each time.
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.ConvertPKCS11KeyTypeToSBBKeyType((int)TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE, 0));
			else
				result = FPropKeyType;
			return result;
		}
		/// <summary>
		/// Unlike GetKeyType this returns the raw PKCS #11 CKA_KEY_TYPE value, without conversion.
		/// </summary>
		protected internal UInt32 GetPKCS11KeyType()
		{
			UInt32 result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE, 0);
			else
				result = (UInt32)FPropPKCS11KeyType;
			return result;
		}
		/// <summary>
		/// CKA_ID is returned as raw bytes; an absent ID gives an empty array, not null.
		/// </summary>
		protected internal byte[] GetKeyID()
		{
			byte[] result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ID, SBUtils.__Global.EmptyArray());
			else
				result = FPropKeyID;
			return result;
		}

		public TElPKCS11KeyObject(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider)
		{
		}

		/// <summary>
		/// Releases the cached key ID array before chaining to the base, which drops the shared
		/// references.
		/// </summary>
		public override void Destroy()
		{
			FKeyMaterial = null;
			SBUtils.__Global.ReleaseArray(ref FPropKeyID);
			base.Destroy();
        }    
		/// <summary>
		/// Extends the base snapshot with key attributes; the base call must come first because it
		/// turns on caching and fills the common fields.
		/// </summary>
		public override void ReadProperties()
		{
			base.ReadProperties();
			FPropKeyType = TElPKCS11Utils.ConvertPKCS11KeyTypeToSBBKeyType((int)TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE, 0));
			// The same CKA_KEY_TYPE value is read twice: once converted for KeyType, once kept raw
			// (stored as int, cast back to UInt32 by GetPKCS11KeyType).
			FPropPKCS11KeyType = (int)TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_KEY_TYPE, 0);
			FPropKeyID = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ID, SBUtils.__Global.EmptyArray());
			// Compatible mode skips the CKA_START_DATE and CKA_END_DATE queries and stores the OLE
			// Automation date 0 instead.
			if (!FCompatibleMode)
			{
				FPropStartDate = TElPKCS11Utils.GetDateAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_START_DATE, SBUtils.__Global.DateTimeFromOADate(0));
				FPropEndDate = TElPKCS11Utils.GetDateAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_END_DATE, SBUtils.__Global.DateTimeFromOADate(0));
			}
			else
			{
				FPropStartDate = SBUtils.__Global.DateTimeFromOADate(0);
				FPropEndDate = SBUtils.__Global.DateTimeFromOADate(0);
			}
			// Missing CKA_DERIVE or CKA_LOCAL reads as false.
			FPropDerive = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_DERIVE, false);
			FPropLocal = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_LOCAL, false);
		}
		public int KeyType
		{
			get
			{
				return GetKeyType();
			}
		}
		public UInt32 PKCS11KeyType
		{
			get
			{
				return GetPKCS11KeyType();
			}
		}
		public byte[] KeyID
		{
			get
			{
				return GetKeyID();
			}
		}
	}

	/// <summary>
	/// Public key wrapper: fixes the object kind to public key and adds subject and usage flags.
	/// </summary>
	public class TElPKCS11PublicKeyObject : TElPKCS11KeyObject
	{
		public new class MetaClass : TElPKCS11KeyObject.MetaClass
		{
            public new static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			public override object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11PublicKeyObject(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		protected internal byte[] FPropSubject;
		protected internal bool FPropCanEncrypt;
		protected internal bool FPropCanVerify;
		protected internal bool FPropCanVerifyDetached;
		protected internal bool FPropCanWrap;
		protected internal bool FPropTrusted;
		/// <summary>
		/// Sets the kind and class directly instead of calling the base Init, so this wrapper
		/// reports CKO_PUBLIC_KEY from construction.
		/// </summary>
		protected internal override void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otPublicKey;
			FObjectClass = (UInt32)SBPKCS11.Unit.CK_OBJECT_CLASS.CKO_PUBLIC_KEY;
        }
        protected internal override void Load()
		{
			base.Load();
        }
        /// <summary>
        /// Same live-or-cached pattern as the other getters, reading CKA_SUBJECT; an absent subject
        /// gives an empty array.
        /// </summary>
        protected internal byte[] GetSubject()
		{
			byte[] result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SUBJECT, SBUtils.__Global.EmptyArray());
			else
				result = FPropSubject;
			return result;
		}

		public TElPKCS11PublicKeyObject(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider)
		{
		}

		/// <summary>
		/// Releases only the subject array here; the key ID is released by the key base class
		/// Destroy.
		/// </summary>
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FPropSubject);
			base.Destroy();
        }    
		/// <summary>
		/// The key and common attributes are read by the base chain first; this adds subject and
		/// the public-key usage flags.
		/// </summary>
		public override void ReadProperties()
		{
			base.ReadProperties();
			FPropSubject = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SUBJECT, SBUtils.__Global.EmptyArray());
			FPropCanEncrypt = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ENCRYPT, false);
			// FPropCanVerify is taken from CKA_VERIFY_RECOVER, while FPropCanVerifyDetached on the
			// next line is taken from CKA_VERIFY.
			FPropCanVerify = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VERIFY_RECOVER, false);
			FPropCanVerifyDetached = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VERIFY, false);
			FPropCanWrap = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_WRAP, false);
			// CKA_TRUSTED is queried only outside compatible mode; in compatible mode the flag is
			// simply false.
			if (!FCompatibleMode)
				FPropTrusted = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_TRUSTED, false);
			else
				FPropTrusted = false;
		}
		public byte[] Subject
		{
			get
			{
				return GetSubject();
			}
		}
	}

	/// <summary>
	/// Private key wrapper: fixes the object kind to private key and adds subject, sensitivity,
	/// extractability and usage flags.
	/// </summary>
	public class TElPKCS11PrivateKeyObject : TElPKCS11KeyObject
	{
		public new class MetaClass : TElPKCS11KeyObject.MetaClass
		{
            public new static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			public override object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11PrivateKeyObject(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		protected internal byte[] FPropSubject;
		protected internal bool FPropSensitive;
		protected internal bool FPropCanDecrypt;
		protected internal bool FPropCanSign;
		protected internal bool FPropCanSignDetached;
		protected internal bool FPropCanUnwrap;
		protected internal bool FPropExtractable;
		protected internal bool FPropAlwaysSensitive;
		protected internal bool FPropNeverExtractable;
		protected internal bool FPropWrapWithTrusted;
		protected internal bool FPropAlwaysAuthenticate;
		/// <summary>
		/// Replaces the key base Init so the kind and class are set to private key at construction.
		/// </summary>
		protected internal override void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otPrivateKey;
			FObjectClass = (UInt32)SBPKCS11.Unit.CK_OBJECT_CLASS.CKO_PRIVATE_KEY;
        }
        protected internal override void Load()
		{
			base.Load();
        }
        /// <summary>
        /// Reads CKA_SUBJECT live or returns the cached copy, with an empty array when the token
        /// has none.
        /// </summary>
        protected internal byte[] GetSubject()
		{
			byte[] result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SUBJECT, SBUtils.__Global.EmptyArray());
			else
				result = FPropSubject;
			return result;
		}

		public TElPKCS11PrivateKeyObject(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider)
		{
		}

		/// <summary>
		/// Releases the subject array, then the key base releases the key ID and the common
		/// references.
		/// </summary>
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FPropSubject);
			base.Destroy();
        }    
		/// <summary>
		/// Each flag defaults to false when the token does not report it, so a missing
		/// CKA_SENSITIVE reads as not sensitive in this cache.
		/// </summary>
		public override void ReadProperties()
		{
			base.ReadProperties();
			FPropSubject = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SUBJECT, SBUtils.__Global.EmptyArray());
			FPropSensitive = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SENSITIVE, false);
			FPropCanDecrypt = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_DECRYPT, false);
			// FPropCanSign comes from CKA_SIGN_RECOVER, while FPropCanSignDetached on the next
			// line comes from CKA_SIGN.
			FPropCanSign = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SIGN_RECOVER, false);
			FPropCanSignDetached = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SIGN, false);
			FPropCanUnwrap = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_UNWRAP, false);
			FPropExtractable = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_EXTRACTABLE, false);
			FPropAlwaysSensitive = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ALWAYS_SENSITIVE, false);
			FPropNeverExtractable = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_NEVER_EXTRACTABLE, false);
			// CKA_WRAP_WITH_TRUSTED and CKA_ALWAYS_AUTHENTICATE are only queried outside
			// compatible mode; otherwise both are set to false.
			if (!FCompatibleMode)
			{
				FPropWrapWithTrusted = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_WRAP_WITH_TRUSTED, false);
				FPropAlwaysAuthenticate = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ALWAYS_AUTHENTICATE, false);
			}
			else
			{
				FPropWrapWithTrusted = false;
				FPropAlwaysAuthenticate = false;
			}
		}
		public byte[] Subject
		{
			get
			{
				return GetSubject();
			}
		}
	}

	/// <summary>
	/// X.509 certificate wrapper built on the general certificate class, which is declared further
	/// down; it adds subject, issuer, serial number, value and related attributes.
	/// </summary>
	public class TElPKCS11X509CertificateObject : TElPKCS11CertificateObject
	{
		public new class MetaClass : TElPKCS11CertificateObject.MetaClass
		{
            public new static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			public override object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11X509CertificateObject(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		protected internal byte[] FPropSubject;
		protected internal byte[] FPropKeyID;
		protected internal byte[] FPropIssuer;
		protected internal byte[] FPropSerialNumber;
		protected internal byte[] FPropValue;
		protected internal string FPropURL;
		protected internal byte[] FPropSubjectPublicKeyHash;
		protected internal byte[] FPropIssuerPublicKeyHash;
		protected internal TSBPKCS11MIDPSecurityDomain FPropMIDPSecurityDomain;
		/// <summary>
		/// Overrides the certificate Init without calling it: the kind becomes otX509Certificate
		/// while the PKCS #11 class stays CKO_CERTIFICATE.
		/// </summary>
		protected internal override void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otX509Certificate;
			FObjectClass = (UInt32)SBPKCS11.Unit.CK_OBJECT_CLASS.CKO_CERTIFICATE;
        }
        protected internal override void Load()
		{
			base.Load();
        }
        /// <summary>
        /// Reads CKA_SUBJECT live until caching is on; the bytes are returned as the token stores
        /// them.
        /// </summary>
        protected internal byte[] GetSubject()
		{
			byte[] result;
			if (!FUseCachedProperties) 
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SUBJECT, SBUtils.__Global.EmptyArray());
			else
				result = FPropSubject;
			return result;
		}
		/// <summary>
		/// Independent of the key classes' key ID; this one is cached in its own FPropKeyID field.
		/// </summary>
		protected internal byte[] GetKeyID()
		{
			byte[] result;
			if (!FUseCachedProperties) 
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ID, SBUtils.__Global.EmptyArray());
			else
				result = FPropKeyID;
			return result;
		}
		/// <summary>
		/// Reads CKA_ISSUER live or from cache, with an empty array for a missing attribute.
		/// </summary>
		protected internal byte[] GetIssuer()
		{
			byte[] result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ISSUER, SBUtils.__Global.EmptyArray());
			else
				result = FPropIssuer;
			return result;
		}
		/// <summary>
		/// CKA_VALUE holds the certificate bytes as stored on the token; returns an empty array
		/// when absent.
		/// </summary>
		protected internal byte[] GetCertValue()
		{
			byte[] result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VALUE, SBUtils.__Global.EmptyArray());
			else
				result = FPropValue;
			return result;
		}

		public TElPKCS11X509CertificateObject(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider)
		{
		}

		/// <summary>
		/// Releases all seven cached arrays in one call and clears the URL before the certificate
		/// base releases its checksum.
		/// </summary>
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArrays(ref FPropSubject, ref FPropKeyID, ref FPropIssuer, ref FPropSerialNumber, ref FPropValue, ref FPropSubjectPublicKeyHash, ref FPropIssuerPublicKeyHash);
			FPropURL = "";
			base.Destroy();
		}
		/// <summary>
		/// Runs the certificate and common reads first, then the X.509 attributes; the first five
		/// are read in every mode.
		/// </summary>
		public override void ReadProperties()
		{
			base.ReadProperties();
			FPropSubject = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SUBJECT, SBUtils.__Global.EmptyArray());
			FPropKeyID = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ID, SBUtils.__Global.EmptyArray());
			FPropIssuer = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_ISSUER, SBUtils.__Global.EmptyArray());
			FPropSerialNumber = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_SERIAL_NUMBER, SBUtils.__Global.EmptyArray());
			FPropValue = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VALUE, SBUtils.__Global.EmptyArray());
			// URL, the two public-key hashes and the MIDP domain are queried only outside
			// compatible mode.
			if (!FCompatibleMode)
			{
				FPropURL = SBStrUtils.__Global.UTF8ToStr(TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_URL, SBUtils.__Global.EmptyArray()));
				FPropSubjectPublicKeyHash = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_HASH_OF_SUBJECT_PUBLIC_KEY, SBUtils.__Global.EmptyArray());
				FPropIssuerPublicKeyHash = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_HASH_OF_ISSUER_PUBLIC_KEY, SBUtils.__Global.EmptyArray());
				// A missing CKA_JAVA_MIDP_SECURITY_DOMAIN reads as 0, which lands in the default
				// branch; for example, 2 gives msdOperator and 7 gives msdUnspecified.
				switch ((int)TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_JAVA_MIDP_SECURITY_DOMAIN, 0))
				{
					case 1:
						FPropMIDPSecurityDomain = TSBPKCS11MIDPSecurityDomain.msdManufacturer;
						break;
					case 2:
						FPropMIDPSecurityDomain = TSBPKCS11MIDPSecurityDomain.msdOperator;
						break;
					case 3:
						FPropMIDPSecurityDomain = TSBPKCS11MIDPSecurityDomain.msdThirdParty;
						break;
					default:
						FPropMIDPSecurityDomain = TSBPKCS11MIDPSecurityDomain.msdUnspecified;
						break;
				}
			}
			else
			{
				// Compatible-mode defaults: empty URL, empty hash arrays and an unspecified
				// domain, so the cached fields are never left unset.
				FPropURL = "";
				FPropSubjectPublicKeyHash = SBUtils.__Global.EmptyArray();
				FPropIssuerPublicKeyHash = SBUtils.__Global.EmptyArray();
				FPropMIDPSecurityDomain = TSBPKCS11MIDPSecurityDomain.msdUnspecified;
			}
		}
		public byte[] Subject
		{
			get
			{
				return GetSubject();
			}
		}
		public byte[] KeyID
		{
			get
			{
				return GetKeyID();
			}
		}
		public byte[] Issuer
		{
			get
			{
				return GetIssuer();
			}
		}
		public byte[] Value
		{
			get
			{
				return GetCertValue();
			}
		}
	}

	/// <summary>
	/// General certificate wrapper: adds certificate type, trust, category, checksum and validity
	/// dates shared by certificate kinds.
	/// </summary>
	public class TElPKCS11CertificateObject : TElPKCS11Object
	{
		public new class MetaClass : TElPKCS11Object.MetaClass
		{
            public new static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			/// <summary>
			/// Creates a generic certificate wrapper; the X.509 metaclass overrides this to create
			/// the derived class instead.
			/// </summary>
			public override object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11CertificateObject(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		protected internal int FPropCertType;
		protected internal bool FPropTrusted;
		protected internal TSBPKCS11CertCategory FPropCertCategory;
		protected internal byte[] FPropChecksum;
		protected internal DateTime FPropStartDate;
		protected internal DateTime FPropEndDate;
		/// <summary>
		/// Sets the generic certificate kind with class CKO_CERTIFICATE; the X.509 subclass
		/// replaces this setting.
		/// </summary>
		protected internal override void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otCertificate;
			FObjectClass = (UInt32)SBPKCS11.Unit.CK_OBJECT_CLASS.CKO_CERTIFICATE;
        }
        protected internal override void Load()
		{
			base.Load();
        }

		public TElPKCS11CertificateObject(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider)
		{
		}

        /// <summary>
        /// Releases the cached checksum, then chains to the base to drop the shared references.
        /// </summary>
        public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref FPropChecksum);
			base.Destroy();
        }    
		/// <summary>
		/// Certificate type is read in every mode; the other certificate attributes depend on
		/// compatible mode.
		/// </summary>
		public override void ReadProperties()
		{
			base.ReadProperties();
			// The raw CKA_CERTIFICATE_TYPE value is stored as an int, with 0 when the token does
			// not report it.
			FPropCertType = (int)TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_CERTIFICATE_TYPE, 0);
			if (!FCompatibleMode)
			{
				FPropTrusted = TElPKCS11Utils.GetBooleanAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_TRUSTED, false);
				// The default passed for a missing attribute is the unspecified category, and any
				// value not matched below also ends up as ccUnspecified.
				switch ((int)TElPKCS11Utils.GetULongAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_CERTIFICATE_CATEGORY, (UInt32)SBPKCS11.Unit.CK_CERTIFICATE_CATEGORY.CK_CERTIFICATE_CATEGORY_UNSPECIFIED))
				{
					case (int)SBPKCS11.Unit.CK_CERTIFICATE_CATEGORY.CK_CERTIFICATE_CATEGORY_TOKEN_USER:
						FPropCertCategory = TSBPKCS11CertCategory.ccTokenUser;
						break;
					case (int)SBPKCS11.Unit.CK_CERTIFICATE_CATEGORY.CK_CERTIFICATE_CATEGORY_AUTHORITY:
						FPropCertCategory = TSBPKCS11CertCategory.ccAuthority;
						break;
					case (int)SBPKCS11.Unit.CK_CERTIFICATE_CATEGORY.CK_CERTIFICATE_CATEGORY_OTHER_ENTITY:
						FPropCertCategory = TSBPKCS11CertCategory.ccOtherEntity;
						break;
					default:
						FPropCertCategory = TSBPKCS11CertCategory.ccUnspecified;
						break;
				}
				// Checksum comes from CKA_CHECK_VALUE as raw bytes, empty when absent; the dates
				// default to the OLE Automation date 0.
				FPropChecksum = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_CHECK_VALUE, SBUtils.__Global.EmptyArray());
				FPropStartDate = TElPKCS11Utils.GetDateAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_START_DATE, SBUtils.__Global.DateTimeFromOADate(0));
				FPropEndDate = TElPKCS11Utils.GetDateAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_END_DATE, SBUtils.__Global.DateTimeFromOADate(0));
			}
			else
			{
				// Compatible-mode defaults mirror the fallbacks of the query branch, so readers
				// see the same values as for a token that lacks these attributes.
				FPropCertCategory = TSBPKCS11CertCategory.ccUnspecified;
				FPropTrusted = false;
				FPropChecksum = SBUtils.__Global.EmptyArray();
				FPropStartDate = SBUtils.__Global.DateTimeFromOADate(0);
				FPropEndDate = SBUtils.__Global.DateTimeFromOADate(0);
			}
        }
	}

	/// <summary>
	/// Wrapper for generic data objects: adds application name, object ID and a value that can also
	/// be written back to the token.
	/// </summary>
	public class TElPKCS11DataObject : TElPKCS11Object
	{
		public new class MetaClass : TElPKCS11Object.MetaClass
		{
            public new static readonly MetaClass Instance = new MetaClass();

            protected MetaClass()
			{
			}

			public override object @new(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider)
			{
				return new TElPKCS11DataObject(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider);
			}
        }

		protected internal string FPropApplication;
		protected internal byte[] FPropObjectID;
		protected internal byte[] FPropValue;
		/// <summary>
		/// Sets the kind to data and the class to CKO_DATA at construction.
		/// </summary>
		protected internal override void Init()
		{
			FObjectType = TSBPKCS11ObjectType.otData;
			FObjectClass = (UInt32)SBPKCS11.Unit.CK_OBJECT_CLASS.CKO_DATA;
        }
        protected internal override void Load()
		{
			base.Load();
        }
        /// <summary>
        /// Reads CKA_VALUE live until caching is on, then returns FPropValue, which SetValue also
        /// updates.
        /// </summary>
        protected internal byte[] GetDataObjectValue()
		{
			byte[] result;
			if (!FUseCachedProperties)
				result = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VALUE, SBUtils.__Global.EmptyArray());
			else
				result = FPropValue;
			return result;
		}
		protected internal void SetValue(byte[] Value)
		{
			// This writes CKA_VALUE straight to the token and then updates FPropValue, so once
			// ReadProperties has run, the Value getter returns the bytes just written.
			TElPKCS11Utils.SetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VALUE, Value);
			FPropValue = Value;
        }

		public TElPKCS11DataObject(TElPKCS11Module Module, TElPKCS11SessionInfo Session, TElPKCS11SlotInfo Slot, UInt32 Handle, bool CompatibleMode, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(Module, Session, Slot, Handle, CompatibleMode, CryptoProvider)
		{
		}

        /// <summary>
        /// Clears the application string and releases the object ID and value arrays before the
        /// base drops the shared references.
        /// </summary>
        public override void Destroy()
		{
			FPropApplication = "";
			SBUtils.__Global.ReleaseArrays(ref FPropObjectID, ref FPropValue);
			base.Destroy();
        }    
		/// <summary>
		/// Application name is decoded from UTF-8; object ID and value are kept as raw bytes, each
		/// empty when absent.
		/// </summary>
		public override void ReadProperties()
		{
			base.ReadProperties();
			FPropApplication = SBStrUtils.__Global.UTF8ToStr(TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_APPLICATION, SBUtils.__Global.EmptyArray()));
			FPropObjectID = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_OBJECT_ID, SBUtils.__Global.EmptyArray());
			FPropValue = TElPKCS11Utils.GetBufferTypeAttribute(FModule, FSession.Handle, FHandle, (UInt32)SBPKCS11.Unit.CK_ATTRIBUTE_TYPE.CKA_VALUE, SBUtils.__Global.EmptyArray());
		}
		/// <summary>
		/// Reads follow the live-or-cached rule; writes always go to the token first.
		/// </summary>
		public byte[] Value
		{
			get
			{
				return GetDataObjectValue();
			}
			set
			{
				SetValue(value);
			}
		}
	}

}
