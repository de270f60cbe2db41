/*
 * Supplies the LDAP factory to the retriever manager; RegisterLDAPCertificateRetrieverFactory
 * creates it once and registers it with the global manager. Its SupportsLocation accepts a
 * directory-name location in any form, or a URI whose text starts with LDAP in any letter case.
 * When a dumper is active, it logs the name type, the location and the answer at debug level.
 * GetClientInstance returns a new TElLDAPCertificateRetriever and does not use the validator.
 */
using System;

namespace SBLDAPCertRetriever
{
    public class __Global
    {
        internal static TElLDAPCertificateRetrieverFactory G_Factory = null;

        public static void RegisterLDAPCertificateRetrieverFactory()
        {
            TElLDAPCertificateRetrieverFactory Factory;


            Factory = DefaultLDAPCertificateRetrieverFactory();
            SBCertRetriever.__Global.CertificateRetrieverManagerAddRef().RegisterCertificateRetrieverFactory(Factory);
        }

        internal static TElLDAPCertificateRetrieverFactory DefaultLDAPCertificateRetrieverFactory()
        {
            // Later calls return the same factory object, so repeated registration adds no second
            // entry to the manager.
            if (G_Factory == null)
            {
                G_Factory = new TElLDAPCertificateRetrieverFactory();
                SBUtils.__Global.RegisterGlobalObject(G_Factory);
            }

            return G_Factory;
        }
    }

    /// <include file='SBLDAPCertRetriever.xml' path='TElLDAPCertificateRetrieverFactory_Methods/class[@name="TElLDAPCertificateRetrieverFactory"]/doc/*'/>
    public class TElLDAPCertificateRetrieverFactory : SBCertRetriever.TElCustomCertificateRetrieverFactory
    {

        public override bool SupportsLocation(SBX509Ext.TSBGeneralName NameType, string URI)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetrieverFactory", "SupportsLocation", "NameType: " + SBStrUtils.__Global.IntToStr((int)NameType));

                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetrieverFactory", "SupportsLocation", "URI: " + URI);
            }

            bool Result = ((NameType == SBX509Ext.TSBGeneralName.gnUniformResourceIdentifier && URI != null && URI.ToUpper().IndexOf("LDAP") == 0) ||
                NameType == SBX509Ext.TSBGeneralName.gnDirectoryName);

            if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dlNone))
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "LDAP", "SBLDAPCertRetriever",
                        "TElLDAPCertificateRetrieverFactory", "SupportsLocation", "Result: " + SBUtils.__Global.SBBoolToStr(Result));

            return Result;
        }

        public override SBCertRetriever.TElCustomCertificateRetriever GetClientInstance(object Validator)
        {
            SBCertRetriever.TElCustomCertificateRetriever Result;

            // The new retriever starts with an empty server list, so directory-name lookups
            // produce no URLs unless servers are added to it.
            Result = new TElLDAPCertificateRetriever();

            return Result;
        }


    }
}
