/*
 * Serves as the abstract base for signature handlers that work on compound-file storage, and keeps
 * the signature's stream entry and the storage it belongs to. LoadFromCertificateInfo and
 * LoadFromStream both first call Reset, then store the entry and its storage, then set
 * FCalculated. Reset clears only the storage and entry, while Destroy also drops the intermediate
 * certificate storage before base teardown. GetMetaClass returns this level's MetaClass singleton,
 * whose @new throws because the class cannot be instantiated.
 */
using System;
using System.IO;
using SBBaseClasses;
using SBCompoundFile;
using SBCryptoProv;
using SBOfficeBinaryCore;
using SBUtils;

namespace SBOffice
{
	public abstract class TElOfficeBinaryCustomSignatureHandler : TElOfficeCustomSignatureHandler
	{
		protected internal TElCompoundFileStorage FStorage;
		protected internal TElCompoundFileStreamEntry FSignatureStreamEntry;
		protected internal SBCustomCertStorage.TElCustomCertStorage FIntermediateCertificatesStorage;

		/// <summary>
		/// At this level it returns null, so callers get no certificate info unless a subclass
		/// overrides it.
		/// </summary>
		protected internal virtual TElOfficeCertificateInfo CreateCertificateInfo()
		{
			TElOfficeCertificateInfo CreateCertificateInfo = null;
			return CreateCertificateInfo;
		}
		/// <summary>
		/// Reset runs first so nothing from an earlier load survives. FStorage is read from
		/// StreamEntry, so the entry must not be null, and CertInfo is not read at this level.
		/// </summary>
		protected internal virtual void LoadFromCertificateInfo(TElOfficeCertificateInfo CertInfo, TElCompoundFileStreamEntry StreamEntry)
		{
			Reset();
			FSignatureStreamEntry = StreamEntry;
			FStorage = StreamEntry.Storage;
			FCalculated = true;
		}
		/// <summary>
		/// This follows the same steps as LoadFromCertificateInfo, and Stream is not read at this
		/// level.
		/// </summary>
		protected internal virtual void LoadFromStream(Stream Stream, TElCompoundFileStreamEntry StreamEntry)
		{
			Reset();
			FSignatureStreamEntry = StreamEntry;
			FStorage = StreamEntry.Storage;
			FCalculated = true;
		}

		public override void Destroy()
		{
			FStorage = null;
			FSignatureStreamEntry = null;
			FIntermediateCertificatesStorage = null;
			base.Destroy();
		}

		/// <summary>
		/// The intermediate certificate storage survives a Reset; only Destroy clears it.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			FStorage = null;
			FSignatureStreamEntry = null;
		}

		new public class MetaClass : TElOfficeCustomSignatureHandler.MetaClass
		{
			public static readonly TElOfficeBinaryCustomSignatureHandler.MetaClass Instance = new TElOfficeBinaryCustomSignatureHandler.MetaClass();

			static MetaClass()
			{
			}

			protected MetaClass()
			{
			}

			public override object @new()
			{
				throw new Exception("abstract method");
			}
		}

		public override TElOfficeCustomSecurityHandler.MetaClass GetMetaClass()
		{
			return TElOfficeBinaryCustomSignatureHandler.MetaClass.Instance;
		}

		protected TElOfficeBinaryCustomSignatureHandler(SBBaseClasses.TSBComponentBase Owner) : base(Owner)
		{
		}

		protected TElOfficeBinaryCustomSignatureHandler() : base()
		{
		}
	}
}
