using SBX509;
using SBCertValidator;
using SBCRL;
using SBStrUtils;
using SBCRLStorage;
using SBX509Ext;
using SBUtils;

namespace SBHTTPCRL
{
	public class __Global
	{
		internal static TElHTTPCRLRetrieverFactory G_Factory = null;
	
		public static void  RegisterHTTPCRLRetrieverFactory() 
		{
			TElHTTPCRLRetrieverFactory Factory = DefaultHTTPCRLRetrieverFactory();
			SBCRLStorage.__Global.CRLManagerAddRef().RegisterCRLRetrieverFactory(Factory);
		}
		internal static TElHTTPCRLRetrieverFactory DefaultHTTPCRLRetrieverFactory()
		{
			if (G_Factory == null)
			{
				G_Factory = new TElHTTPCRLRetrieverFactory();
				SBUtils.__Global.RegisterGlobalObject(G_Factory);
			}

			TElHTTPCRLRetrieverFactory Result = G_Factory;
			return Result;
		}
	}

	public class TElHTTPCRLRetrieverFactory : TElCustomCRLRetrieverFactory
	{
		public override bool  Supports(TSBGeneralName NameType, string Location) 
		{
			// Any name type other than a URI returns false, whatever Location holds.
			bool Result = (NameType == TSBGeneralName.gnUniformResourceIdentifier) && 
			(SBStrUtils.__Global.StringStartsWith(Location, "http://", true) || SBStrUtils.__Global.StringStartsWith(Location, "https://", true));
			return Result;
		}

		public override TElCustomCRLRetriever GetRetrieverInstance(object Validator) 
		{
			// FValidator gets the argument when it is a TElX509CertificateValidator; for any other
			// type, "as" makes it null.
			TElCustomCRLRetriever Result = new TElHTTPCRLRetriever();
			((TElHTTPCRLRetriever)Result).FValidator = Validator as TElX509CertificateValidator;
		
			return Result;
		}
	}
}
