/*
 * Forms the root of the Office security handler hierarchy. Subclasses must supply Reset and
 * NewInstance. The support checks return false by default, GetName returns an empty string, and
 * CryptoProviderManager is read-only. Each level pairs with a MetaClass singleton returned from
 * GetMetaClass, so a handler class can be used to create instances through @new.
 */
using System;
using SBBaseClasses;
using SBCryptoProv;
using SBUtils;
using SBOfficeCommon;

namespace SBOffice
{
	public abstract class TElOfficeCustomSecurityHandler : TSBControlBase
	{
		protected internal TElCustomCryptoProviderManager FCryptoProviderManager;

		protected internal abstract TElOfficeCustomSecurityHandler NewInstance();

		public abstract void Reset();

		/// <summary>
		/// Defaults to false, so a handler claims no encryption version unless it overrides this.
		/// </summary>
		protected internal virtual bool IsEncryptionVersionSupported(TSBOfficeVersion Version, TSBOfficeDocumentFormat DocumentFormat)
		{
			bool IsEncryptionVersionSupported = false;
			return IsEncryptionVersionSupported;
		}

		/// <summary>
		/// Defaults to false, so no signature type is supported unless a subclass overrides this.
		/// </summary>
		protected internal virtual bool IsSignatureTypeSupported(string SigType, TSBOfficeDocumentFormat DocumentFormat)
		{
			bool IsSignatureTypeSupported = false;
			return IsSignatureTypeSupported;
		}

		public virtual string GetName()
		{
			string GetName = "";
			return GetName;
		}

		/// <summary>
		/// Owner is neither stored nor used at this level.
		/// </summary>
		public TElOfficeCustomSecurityHandler(TSBComponentBase Owner)
		{
		}

		public TElOfficeCustomSecurityHandler() : this((TSBComponentBase)null)
		{
		}

		/// <summary>
		/// There is no setter, and this class never assigns the field.
		/// </summary>
		public TElCustomCryptoProviderManager CryptoProviderManager
		{
			get
			{
				return FCryptoProviderManager;
			}
		}

		public class MetaClass
		{
			public static readonly TElOfficeCustomSecurityHandler.MetaClass Instance = new TElOfficeCustomSecurityHandler.MetaClass();

			static MetaClass()
			{
			}

			protected MetaClass()
			{
			}

			/// <summary>
			/// Abstract levels keep this throwing, and concrete handlers override it to return a
			/// new instance.
			/// </summary>
			public virtual object @new()
			{
				throw new Exception("abstract method");
			}
		}

		public virtual TElOfficeCustomSecurityHandler.MetaClass GetMetaClass()
		{
			return TElOfficeCustomSecurityHandler.MetaClass.Instance;
		}
	}
}
