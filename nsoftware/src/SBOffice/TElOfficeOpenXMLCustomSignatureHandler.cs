/*
 * Serves as the abstract base for signature handlers on an Open XML package, tied to one signature
 * part and the package that contains it. LoadFromPart resets the handler, stores the part and its
 * package, and sets FCalculated. Reset clears the package and signature part but keeps the origin
 * part and the signature view. Destroy clears all four references before base teardown.
 */
using System;
using SBBaseClasses;
using SBCryptoProv;
using SBOfficePackage;
using SBUtils;

namespace SBOffice
{
	public abstract class TElOfficeOpenXMLCustomSignatureHandler : TElOfficeCustomSignatureHandler
	{
		protected internal TElOfficePackage FPackage;
		protected internal TElOfficePackagePart FSignaturePart;
		protected internal TElOfficePackagePart FOriginPart;

		protected internal TElOfficeOpenXMLSignatureView FSignatureView;
		/// <summary>
		/// Returns false at this level, so no handler counts as attached to a view unless a
		/// subclass overrides this.
		/// </summary>
		protected internal virtual bool IsAttachedToSignatureView(TElOfficeOpenXMLSignatureView ASignatureView)
		{
			bool IsAttachedToSignatureView = false;
			return IsAttachedToSignatureView;
		}
		/// <summary>
		/// Part must not be null because its Package is read here.
		/// </summary>
		protected internal virtual void LoadFromPart(TElOfficePackagePart Part)
		{
			Reset();
			FSignaturePart = Part;
			FPackage = Part.Package;
			FCalculated = true;
		}
		public override void Destroy()
		{
			FPackage = null;
			FSignaturePart = null;
			FOriginPart = null;
			FSignatureView = null;
			base.Destroy();
		}

		/// <summary>
		/// FOriginPart and FSignatureView survive a reset, and only Destroy clears them.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			FPackage = null;
			FSignaturePart = null;
		}

		/// <summary>
		/// This is null before LoadFromPart runs and after each Reset.
		/// </summary>
		public TElOfficePackage Package
		{
			get
			{
				return FPackage;
			}
		}

		new public class MetaClass : TElOfficeCustomSignatureHandler.MetaClass
		{
			public static readonly TElOfficeOpenXMLCustomSignatureHandler.MetaClass Instance = new TElOfficeOpenXMLCustomSignatureHandler.MetaClass();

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
			return TElOfficeOpenXMLCustomSignatureHandler.MetaClass.Instance;
		}

		protected TElOfficeOpenXMLCustomSignatureHandler(TSBComponentBase Owner) : base(Owner)
		{
		}

		protected TElOfficeOpenXMLCustomSignatureHandler() : base()
		{
		}
	}
}
