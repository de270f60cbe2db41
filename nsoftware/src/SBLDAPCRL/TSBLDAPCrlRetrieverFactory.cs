/*
 * Keeps one lazily created LDAP CRL retriever factory and registers it with the CRL manager. The
 * factory decides whether a distribution point can be fetched over LDAP and creates a retriever
 * per request.
 */
using System;
using SBX509;
using SBCertValidator;
using SBCRLStorage;
using SBStrUtils;
using SBX509Ext;
using SBDumper;
using SBUtils;

namespace SBLDAPCRL
{
    public class __Global
    {
        internal static TElLDAPCRLRetrieverFactory G_Factory = null;

    	public static void RegisterLDAPCRLRetrieverFactory()
        {
            TElLDAPCRLRetrieverFactory Factory = DefaultLDAPCRLRetrieverFactory();
            SBCRLStorage.__Global.CRLManagerAddRef().RegisterCRLRetrieverFactory(Factory);
        }
        /// <summary>
        /// Creates the factory on the first call and records it with RegisterGlobalObject. Later
        /// calls, including repeated registrations, reuse that same instance.
        /// </summary>
        internal static TElLDAPCRLRetrieverFactory DefaultLDAPCRLRetrieverFactory()
        {
            if (G_Factory == null)
            {
                G_Factory = new TElLDAPCRLRetrieverFactory();
                SBUtils.__Global.RegisterGlobalObject(G_Factory);
            }

            TElLDAPCRLRetrieverFactory Result = G_Factory;
            return Result;
        }

    }

	/* Creates TElLDAPCrlRetriever instance */
	public class TElLDAPCRLRetrieverFactory : TElCustomCRLRetrieverFactory
	{

		public override bool Supports(TSBGeneralName NameType, string Location)
		{
			bool Result;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetrieverFactory", "Supports", "NameType: " + SBStrUtils.__Global.IntToStr((int)NameType));
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetrieverFactory", "Supports", "Location: " + Location);
			}
			// Applies the same test as TElLDAPCRLRetriever.Supports: a URI starting with LDAP in
			// any letter case, or any directory name whatever its Location.
			Result = ((NameType == TSBGeneralName.gnUniformResourceIdentifier) && (Location != null) && 
				(Location.ToUpper().IndexOf("LDAP") == 0)) || 
				(NameType == TSBGeneralName.gnDirectoryName);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlError)
			{
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCRL",
					"TElLDAPCRLRetrieverFactory", "Supports", "Result: " + SBUtils.__Global.SBBoolToStr(Result));
			}
			return Result;
		}

		public override TElCustomCRLRetriever GetRetrieverInstance(object Validator)
		{
			// Each call builds a separate retriever with its own LDAP client and an empty server
			// list.
			TElCustomCRLRetriever Result = new TElLDAPCRLRetriever();
			
			return Result;
		}

	}

}
