/*
 * Represents an invalid Open XML signature as a concrete handler that carries only an error
 * message and a fixed display name. NewInstance and MetaClass.@new each build a parameterless
 * instance. Reset calls the base reset, which drops the package and signature part, and then sets
 * the message to an empty string. Destroy releases the message string and then runs the parent
 * teardown, which clears all package references.
 */
using SBBaseClasses;
using SBCryptoProv;
using SBOfficePackage;
using SBUtils;

namespace SBOffice
{
	public class TElOfficeOpenXMLInvalidSignatureHandler : TElOfficeOpenXMLCustomSignatureHandler
	{
		internal string FErrorMessage;

		protected internal override TElOfficeCustomSecurityHandler NewInstance()
		{
			TElOfficeCustomSecurityHandler NewInstance = new TElOfficeOpenXMLInvalidSignatureHandler();
			return NewInstance;
		}
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FErrorMessage);
			base.Destroy();
		}
		public override void Reset()
		{
			base.Reset();
			// Keeps ErrorMessage non-null after every reset.
			FErrorMessage = "";
		}

		public override string GetName()
		{
			string GetName = "Invalid Open XML Signature Handler";
			return GetName;
		}

		public string ErrorMessage
		{
			get
			{
				return FErrorMessage;
			}
		}

		new public class MetaClass : TElOfficeOpenXMLCustomSignatureHandler.MetaClass
		{
			public static readonly TElOfficeOpenXMLInvalidSignatureHandler.MetaClass Instance = new TElOfficeOpenXMLInvalidSignatureHandler.MetaClass();

			static MetaClass()
			{
			}

			protected MetaClass()
			{
			}

			public override object @new()
			{
				// Overrides the parent's throwing @new, so this class can be created through its
				// MetaClass.
				return new TElOfficeOpenXMLInvalidSignatureHandler();
			}
		}

		public override TElOfficeCustomSecurityHandler.MetaClass GetMetaClass()
		{
			return TElOfficeOpenXMLInvalidSignatureHandler.MetaClass.Instance;
		}

		public TElOfficeOpenXMLInvalidSignatureHandler(TSBComponentBase Owner) : base(Owner)
		{
		}

		public TElOfficeOpenXMLInvalidSignatureHandler() : base()
		{
		}
	}
}
