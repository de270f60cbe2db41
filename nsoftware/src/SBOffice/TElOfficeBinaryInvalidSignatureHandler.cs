/*
 * Represents an invalid binary signature as a concrete handler that holds an error message and a
 * fixed display name. NewInstance and MetaClass.@new both build a parameterless instance. Reset
 * calls the base reset, which drops storage and stream entry, and then empties the message.
 * Destroy releases the message string before base teardown.
 */
using SBBaseClasses;
using SBCompoundFile;
using SBOfficeBinaryCore;
using SBUtils;

namespace SBOffice
{
	public class TElOfficeBinaryInvalidSignatureHandler : TElOfficeBinaryCustomSignatureHandler
	{
		internal string FErrorMessage;

		protected internal override TElOfficeCustomSecurityHandler NewInstance()
		{
			TElOfficeCustomSecurityHandler NewInstance = new TElOfficeBinaryInvalidSignatureHandler();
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
			// After a reset the message is "", not null, so readers of ErrorMessage can rely on a
			// string.
			FErrorMessage = "";
		}

		public override string GetName()
		{
			string GetName = "Invalid Binary Signature Handler";
			return GetName;
		}

		public string ErrorMessage
		{
			get
			{
				return FErrorMessage;
			}
		}

		new public class MetaClass : TElOfficeBinaryCustomSignatureHandler.MetaClass
		{
			public static readonly TElOfficeBinaryInvalidSignatureHandler.MetaClass Instance = new TElOfficeBinaryInvalidSignatureHandler.MetaClass();

			static MetaClass()
			{
			}

			protected MetaClass()
			{
			}

			public override object @new()
			{
				return new TElOfficeBinaryInvalidSignatureHandler();
			}
		}

		public override TElOfficeCustomSecurityHandler.MetaClass GetMetaClass()
		{
			return TElOfficeBinaryInvalidSignatureHandler.MetaClass.Instance;
		}

		public TElOfficeBinaryInvalidSignatureHandler(TSBComponentBase Owner) : base(Owner)
		{
		}

		public TElOfficeBinaryInvalidSignatureHandler() : base()
		{
		}
	}
}
